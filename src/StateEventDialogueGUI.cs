// The game's own in-battle speech bubble: one for the player's side and one for the enemy's (StateEventDialogue).
using UnityEngine;

/// <summary>Shows a speaker's name and line for some seconds, then hides.</summary>
public class StateEventDialogueGUI : MonoBehaviour
{
	public UILabel _name;
	public UILabel _dialogue;

	private float _remainTime;

	public void Init()
	{
		_remainTime = 0f;
		_name.text = string.Empty;
		_dialogue.text = string.Empty;
		gameObject.SetActive(false);
	}

	/// <summary>A new line replaces the one showing and starts its own time.</summary>
	public void Play(string name, string dialogue, float seconds)
	{
		_name.text = TextLanguage.GetText(name);
		_dialogue.text = dialogue;
		_remainTime = seconds;
		gameObject.SetActive(true);
	}

	void Update()
	{
		_remainTime -= Time.deltaTime;
		if (_remainTime <= 0f)
		{
			gameObject.SetActive(false);
		}
	}
}
