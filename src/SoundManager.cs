using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Background music, GUI and one-shot sounds, the mixer that routes them, and the sound options.
/// </summary>
public class SoundManager : MonoBehaviour
{
	private static SoundManager _instance;

	[Header("GUI")]
	public AudioClip _button;
	public AudioClip _choiceGear;
	public AudioClip _popupView;
	public AudioClip _missionSuccess;
	public AudioClip _missionFail;
	public AudioClip _pvpResult;
	public AudioClip _rankingReward;
	public AudioClip _shopGoldOpen;
	public AudioClip _gearLevelUp;

	[Header("BGM one-shots")]
	public AudioClip _aceGearAppear;
	public AudioClip _specialBossAppear;
	public AudioClip _epicDirection;
	public AudioClip _powerOnGather;

	[Header("Background music")]
	public AudioClip _titleMusic;
	public AudioClip _menuMusic;
	public AudioClip _playMusic;

	[Header("Mixer")]
	public AudioMixer _audioMixer;
	public AudioMixerGroup _skillGroup;

	public AudioSource _guiAudioSource;
	public AudioSource _bgmAudioSource;

	public static SoundManager instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new GameObject("SoundManager").AddComponent<SoundManager>();
			}
			return _instance;
		}
	}

	void Awake()
	{
		EventFunction.effectSoundEnable = SetEffectSound;
	}

	/// <summary>
	/// Plays the music of the state entered: the title on Account, the battle music in Play, and
	/// one menu track for the other screens, which keeps playing from one menu screen to the next.
	/// </summary>
	public void PlayBGMAndEffect(GameState state)
	{
		AudioClip music;
		switch(state)
		{
			case GameState.Account:
				music = _titleMusic;
				break;
			case GameState.Play:
				music = _playMusic;
				break;
			default:
				music = _menuMusic;
				break;
		}

		if(_bgmAudioSource.clip == music && _bgmAudioSource.isPlaying)
			return;

		_bgmAudioSource.clip = music;
		_bgmAudioSource.Play();
	}

	public void PlayButtonSound()
	{
		PlayOneShotGUI(_button);
	}

	public void PlayOneShotGUI(AudioClip clip)
	{
		if(clip != null)
			_guiAudioSource.PlayOneShot(clip);
	}

	/// <summary>
	/// Jingles that belong with the music: they go through the music source and its option.
	/// </summary>
	public void PlayOneShotBGM(AudioClip clip)
	{
		if(clip != null)
			_bgmAudioSource.PlayOneShot(clip);
	}

	public void StopBackgroundMusic()
	{
		_bgmAudioSource.Stop();
	}

	/// <summary>
	/// Applies the options that Option stores: "Music" and "Sound", 0 meaning on. -80 dB mutes a
	/// mixer group; effects play at -5 dB.
	/// </summary>
	public void SetOption()
	{
		bool music = PlayerPrefs.GetInt("Music") == 0;
		bool sound = PlayerPrefs.GetInt("Sound") == 0;

		_bgmAudioSource.mute = !music;
		_audioMixer.SetFloat("bgmVolume", music ? 0 : -80);

		SetEffectSound(sound);
	}

	/// <summary>
	/// Effect sounds on or off, as Option's sound button reports through EventFunction.effectSoundEnable.
	/// </summary>
	void SetEffectSound(bool enable)
	{
		_guiAudioSource.mute = !enable;
		_audioMixer.SetFloat("effectVolume", enable ? -5 : -80);
	}
}
