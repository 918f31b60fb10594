// The game's own scenario conversation window (missing from the sources): a speaker and a localised line per scenario step.
using UnityEngine;

/// <summary>
/// Shows one scenario line at a time in its DialogueBox. A tap (or a click on the background)
/// first completes the typing, then moves the current scenario on; the skip button jumps to the
/// scenario's next play step. While open it sits on the popup stack, and closing it from there
/// (the back key) counts as a skip while a line shows.
/// </summary>
public class DialogueGUI : MonoBehaviour, IPopup
{
	private static DialogueGUI _instance;

	public static DialogueGUI instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("DialogueGUI").AddComponent<DialogueGUI>();
			}
			return _instance;
		}
	}

	/// <summary>The full-screen layer behind the box; touching it moves the conversation on.</summary>
	public UISprite _background;
	public DialogueBox _dialogueBox;
	public UIButton _skipButton;

	private bool _isOpen;
	private bool _isNextScenario = true;
	private bool _writeFinish;
	private bool _ignoreTap;

	public bool isOpenDialogue
	{
		get { return _isOpen; }
	}

	public IPopup getInstance()
	{
		return this;
	}

	void Awake()
	{
		ShowParts(false);
	}

	/// <summary>
	/// Shows speakerName saying the localised dialogueKey (with addText after it). With
	/// isNextScenario false the line stands outside the scenario's list: moving on closes it and
	/// lets the scenario carry on (Scenario.CurrentScenario) instead of going to the next line.
	/// Tutorials offer no skip.
	/// </summary>
	public void SetDialogueBox(string speakerName, string dialogueKey, ScenarioKind kind, string addText = "", bool isNextScenario = true)
	{
		if (!_isOpen)
		{
			_isOpen = true;
			PopupManager.getInstance.Push(this);
		}
		_isNextScenario = isNextScenario;
		_writeFinish = false;
		_ignoreTap = Input.GetMouseButtonDown(0);

		ShowParts(true);
		_skipButton.gameObject.SetActive(kind != ScenarioKind.Tutorial);
		_dialogueBox.SetDialogue(speakerName, TextLanguage.GetText(dialogueKey) + addText);
	}

	/// <summary>Hides the window while the scenario keeps the conversation open.</summary>
	public void HideDialogueBox()
	{
		ShowParts(false);
	}

	public void CloseDialogue()
	{
		ShowParts(false);
		if (!_isOpen)
		{
			return;
		}
		_isOpen = false;
		if (PopupManager.getInstance.GetTop() is DialogueGUI)
		{
			PopupManager.getInstance.Pop();
		}
	}

	/// <summary>
	/// Closing from the popup stack skips the lines shown; a dialogue the scenario keeps open, hidden,
	/// through a play step is closed, so the back key that follows pauses play.
	/// </summary>
	public void Close()
	{
		if (_isOpen && _dialogueBox.gameObject.activeSelf)
		{
			SkipButton();
		}
		else if (_isOpen)
		{
			CloseDialogue();
		}
		else if (PopupManager.getInstance.GetTop() is DialogueGUI)
		{
			PopupManager.getInstance.Pop();
		}
	}

	void Update()
	{
		if (!_dialogueBox.gameObject.activeSelf)
		{
			return;
		}
		if (!_writeFinish && !_dialogueBox._wirteEffect.isActive && !_dialogueBox._zinaWirteEffect.isActive)
		{
			_writeFinish = true;
			_dialogueBox.WriteFinish();
		}
		if (Input.GetMouseButtonDown(0) && !_ignoreTap)
		{
			NextButton();
		}
		_ignoreTap = false;
	}

	/// <summary>Completes the typing, or moves on once the line is written out.</summary>
	public void NextButton()
	{
		if (!_dialogueBox.gameObject.activeSelf || !_dialogueBox.IsNextDialogue())
		{
			return;
		}
		Scenario mission = ScenarioManager.instance.currentMission;
		if (mission == null)
		{
			CloseDialogue();
		}
		else if (_isNextScenario)
		{
			mission.NextScenario();
		}
		else
		{
			mission.CurrentScenario();
		}
	}

	/// <summary>Jumps to the scenario's next play step.</summary>
	public void SkipButton()
	{
		Scenario mission = ScenarioManager.instance.currentMission;
		if (mission == null)
		{
			CloseDialogue();
		}
		else if (_isNextScenario)
		{
			mission.SkipDialogue();
		}
		else
		{
			mission.CurrentScenario();
		}
	}

	void ShowParts(bool show)
	{
		_background.gameObject.SetActive(show);
		_dialogueBox.gameObject.SetActive(show);
		_skipButton.gameObject.SetActive(show);
	}
}
