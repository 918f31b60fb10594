/*
 * Shows one dialogue line. SetDialogue picks a portrait from the speaker name, sets the text and
 * restarts a typewriter, and IsNextDialogue lets a tap first finish the typing before the caller
 * moves on. The speaker Jina uses a separate texture, label and typewriter from every other
 * speaker.
 */
using UnityEngine;

public class DialogueBox : MonoBehaviour
{
	public UISprite	_characterImg;
	public UILabel	_name;
	public UILabel _talk;
	public UILabel _zinaTalk;
	public TypewriterEffect	_wirteEffect;
	public TypewriterEffect _zinaWirteEffect;
	public GameObject _writeFinishEffect;
	public AudioClip _showDialogueSound;
	
	[Header("Zina")]
	public UITexture _zinaTexture;
	public Texture	_zina1;
	public Texture	_zina2;
	
	public void SetDialogue(string characterName, string talk)
	{
		// Hidden for each new line; WriteFinish shows it again.
		_writeFinishEffect.SetActive(false);
	
		//캐릭터 정보 설정
		switch( characterName ) 
		{
		case "Gunther":
		case "Astaroth":
			{
				_characterImg.gameObject.SetActive(true);
				_zinaTexture.gameObject.SetActive(false);
				_characterImg.spriteName="Astaroth";
			}break;
		case "ControlTower":
		case "Peacemaker":
		case "SupportRequest":
		case "Morpheus":
			{
				_characterImg.gameObject.SetActive(true);
				_zinaTexture.gameObject.SetActive(false);
				_characterImg.spriteName="OurForces";
			}break;
		case "Unknown":
		case "Hermes":
			{
				_characterImg.gameObject.SetActive(true);
				_zinaTexture.gameObject.SetActive(false);
				_characterImg.spriteName="Unknown";
			}break;
		case "??":
			{
				_characterImg.gameObject.SetActive(true);
				_zinaTexture.gameObject.SetActive(false);
				_characterImg.spriteName="DarkGear";
			}break;
		// Jina's art depends on the scenario chapter: chapter 1 uses _zina1, any other chapter
		// uses _zina2, each with its own size and position.
		case "Jina":
		{
			_characterImg.gameObject.SetActive(false);
			_zinaTexture.gameObject.SetActive(true);
				
			if(ScenarioManager.instance.currentChapter == 1)
			{
				_zinaTexture.mainTexture = _zina1;
				_zinaTexture.width = 532;
				_zinaTexture.height = 793;
				_zinaTexture.gameObject.transform.localPosition = new Vector3(-413f, -77.0f, 0.0f);
			}
			else
			{
				_zinaTexture.mainTexture = _zina2;
				_zinaTexture.width = 600;
				_zinaTexture.height = 782;
				_zinaTexture.gameObject.transform.localPosition = new Vector3(-324f, -86.0f, 0.0f);
			}
			}break;
		// Any other name is used directly as the sprite name.
		default:
			{
				_characterImg.gameObject.SetActive(true);
				_zinaTexture.gameObject.SetActive(false);
				_characterImg.spriteName=characterName;
			}break;
		}

		_name.text = TextLanguage.GetText(characterName);
		// Only the label matching the portrait type is active, and its typewriter is restarted so
		// the text types out from the start.
		if(characterName == "Jina")
		{
			_talk.gameObject.SetActive(false);
			_zinaTalk.gameObject.SetActive(true);
			_zinaTalk.text = talk;
			_zinaWirteEffect.ResetToBeginning();
		}
		else
		{
			_talk.gameObject.SetActive(true);
			_zinaTalk.gameObject.SetActive(false);
			_talk.text = talk;
			_wirteEffect.ResetToBeginning();
		}
		SoundManager.instance.PlayOneShotGUI(_showDialogueSound);
	}
	
	/// <summary>
	/// Returns false and completes the typing if either typewriter is still running, so the first
	/// call skips to the full text; returns true only when neither is active.
	/// </summary>
	public bool IsNextDialogue()
	{
		if(_wirteEffect.isActive)
		{
			_wirteEffect.Finish();
			return false;
		}
		if(_zinaWirteEffect.isActive)
		{
			_zinaWirteEffect.Finish();
			return false;
		}
		
		return true;
	}
	
	public void WriteFinish()
	{
		_writeFinishEffect.SetActive(true);
	}
	
}
