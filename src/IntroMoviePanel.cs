/*
 * Plays the intro movie's sound effects and sets its text labels, and mutes the game's music and
 * effect mixer groups while the intro runs, restoring them from the player's options afterwards.
 * Sound methods share one source for one-shot and looping clips and a second source for the engine
 * loop; AudioSourceInit stops both and clears the loop flag.
 */
using UnityEngine;

public class IntroMoviePanel : MonoBehaviour
{
    public AudioSource _audioSource;
    public AudioSource _audioSourceLoop;
    
    [Header("Effect")]
    public AudioClip _gearExplosion;
    public AudioClip _boost;
    public AudioClip _gearEngine;
    public AudioClip _warning;
    public AudioClip _buttonExplosion;
    public AudioClip _energeBeam;

    [Header("Label")]
    public UILabel _labelWide;
    public UILabel _labelSmall;

    [Header("TypewriterEffect")]
    public TypewriterEffect _writeEffect;

    public EventCall closeCallback;

    public bool _isFirstIntro = false;

    /// <summary>
    /// The callback runs before the panel's parent object is destroyed.
    /// </summary>
    public void Close()
    {
        if (closeCallback != null)
            closeCallback();
        Destroy(transform.parent.gameObject);
    }


    public void SetAudioMixer()
    {
        // -80 dB is the audio mixer's lowest level, which silences these groups.
        SoundManager.instance._audioMixer.SetFloat("bgmVolume", -80);
        SoundManager.instance._audioMixer.SetFloat("effectVolume", -80);
        // Only the intro group stays audible, and only when sound is enabled.
        SoundManager.instance._audioMixer.SetFloat("introMovieVolume", DuelX.Option.enableSound ? 0 : -80);
    }

    public void SetRevertAudioMixer()
    {
        SoundManager.instance._audioMixer.SetFloat("bgmVolume", DuelX.Option.enableMusic ? 0 : -80);
        // Effects return at -5 dB rather than 0 dB when sound is enabled.
        SoundManager.instance._audioMixer.SetFloat("effectVolume", DuelX.Option.enableSound ? -5 : -80);
        SoundManager.instance._audioMixer.SetFloat("introMovieVolume", -80);
    }

    public void PlaySoundGearExplosion()
    {
        _audioSource.PlayOneShot(_gearExplosion);
    }

    public void PlaySoundBooster()
    {
        _audioSource.PlayOneShot(_boost);
    }

    public void PlaySoundButtonExplosion()
    {
        _audioSource.PlayOneShot(_buttonExplosion);
    }

    public void PlaySoundEngineLoop()
    {
        // Loop and pitch come from the loop source's own settings; AudioSourceInit resets its
        // pitch to 1.
        _audioSourceLoop.clip = _gearEngine;
        _audioSourceLoop.Play();
    }

    public void PlaySoundWarningLoop()
    {
        // These looping clips take over the one-shot source; AudioSourceInit clears the loop flag
        // afterwards.
        _audioSource.clip = _warning;
        _audioSource.loop = true;
        _audioSource.Play();
    }

    public void PlaySoundEnergeBeamLoop()
    {
        _audioSource.clip = _energeBeam;
        _audioSource.loop = true;
        _audioSource.Play();
    }

    public void AudioSourceInit()
    {
        _audioSource.Stop();
        _audioSource.loop = false;
        _audioSourceLoop.Stop();
        _audioSourceLoop.pitch = 1f;
    }

    public void ShowDate(int sequence)
    {
        // Only the first intro types out the date; later intros clear the small label.
        if (_isFirstIntro)
        {
            _writeEffect.enabled = true;
            _writeEffect.ResetToBeginning();
            _labelSmall.text = TextLanguage.GetText("EDate");
        }
        else
        {
            _labelSmall.text = string.Empty;
        }
    }

    public void DialogueWideLabel(string key)
    {
        _labelWide.text = TextLanguage.GetText(key);
    }

    public void DialogueSmallLabel(string key)
    {
        _labelSmall.text = TextLanguage.GetText(key);
    }

}
