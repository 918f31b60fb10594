// The game's own modal popups (missing from the sources): the message box, the yes/no popup, the loading box, the warning flash and the PVP name window.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The message box shows one text at a time and closes on a tap (or its OK button), or by itself
/// after closeTime seconds when that is given; then its callback runs, once. Messages that come
/// while one is shown wait their turn. The yes/no popup is the YesNoPopup child, closed by its
/// buttons. The loading box stays up while any request has it up (loadingCount).
/// </summary>
public class MessageBox : MonoBehaviour
{
	public enum MESSAGE_BOX_TYPE
	{
		WARNING,
	}

	private static MessageBox _instance;

	public static MessageBox instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("MessageBox").AddComponent<MessageBox>();
			}
			return _instance;
		}
	}

	[Header("Message")]
	public GameObject _messageBox;
	public UILabel _messageLabel;
	public GameObject _warningIcon;
	public UIButton _messageButton;

	[Header("Yes/No")]
	public YesNoPopup _yesNoPopup;

	[Header("Loading")]
	public GameObject _loadingBox;

	[Header("Warning")]
	public GameObject _warningBox;

	[Header("PVP")]
	public GameObject _pvpNicknameBox;
	public UILabel _myNickname;
	public UILabel _enemyNickname;

	class Message
	{
		public string text;
		public Color color;
		public EventCall callback;
		public float closeTime;
		public int fontSize;
		public bool isWarning;
	}

	private Queue<Message> _messages = new Queue<Message>();
	private float _messageTime;
	private bool _ignoreTap;

	private int _loadingCount;
	private float _warningTime;
	private float _pvpTime;
	private EventCall _pvpCloseCallback;

	public int loadingCount
	{
		get { return _loadingCount; }
	}

	void Awake()
	{
		_messageBox.SetActive(false);
		_yesNoPopup.gameObject.SetActive(false);
		_loadingBox.SetActive(false);
		_warningBox.SetActive(false);
		_pvpNicknameBox.SetActive(false);
	}

	public void PlayMessageBox(string msg, Color color, EventCall callback = null, float closeTime = 0f, int fontSize = 30)
	{
		AddMessage(msg, color, callback, closeTime, fontSize, false);
	}

	public void PlayMessageBox(string msg, Color color, EventCall callback, float closeTime, MESSAGE_BOX_TYPE type)
	{
		AddMessage(msg, color, callback, closeTime, 30, type == MESSAGE_BOX_TYPE.WARNING);
	}

	void AddMessage(string msg, Color color, EventCall callback, float closeTime, int fontSize, bool isWarning)
	{
		Message message = new Message();
		message.text = msg;
		message.color = color;
		message.callback = callback;
		message.closeTime = closeTime;
		message.fontSize = fontSize;
		message.isWarning = isWarning;
		_messages.Enqueue(message);
		if (_messages.Count == 1)
		{
			ShowMessage();
		}
	}

	void ShowMessage()
	{
		Message message = _messages.Peek();
		_messageLabel.text = message.text;
		_messageLabel.color = message.color;
		_messageLabel.fontSize = message.fontSize;
		_warningIcon.SetActive(message.isWarning);
		_messageTime = 0f;
		_ignoreTap = Input.GetMouseButtonDown(0);
		_messageBox.SetActive(true);
	}

	/// <summary>Closes the message on show and runs its callback; the next waiting one follows.</summary>
	public void MessageBoxButton()
	{
		if (_messages.Count == 0)
		{
			return;
		}
		Message message = _messages.Dequeue();
		if (_messages.Count > 0)
		{
			ShowMessage();
		}
		else
		{
			_messageBox.SetActive(false);
		}
		if (message.callback != null)
		{
			message.callback();
		}
	}

	/// <summary>Mirrors YesNoPopup.SetMessage: one button when either text is empty.</summary>
	public void YesNoPopup(string message, string yesText, string noText, EventCall yesCallback, EventCall noCallback, NGUIText.Alignment alignment = NGUIText.Alignment.Left, int fontSize = 25, string iconName = "icon_exclamation")
	{
		_yesNoPopup.gameObject.SetActive(true);
		_yesNoPopup.SetMessage(message, yesText, noText, yesCallback, noCallback, alignment, fontSize, iconName);
	}

	/// <summary>Each true puts the loading box up once more, each false takes one away.</summary>
	public void PlayLoadingBox(bool show)
	{
		if (show)
		{
			_loadingCount++;
		}
		else if (_loadingCount > 0)
		{
			_loadingCount--;
		}
		_loadingBox.SetActive(_loadingCount > 0);
	}

	/// <summary>Flashes the warning for the given seconds.</summary>
	public void PlayWarninigBox(float seconds)
	{
		_warningTime = seconds;
		_warningBox.SetActive(true);
	}

	/// <summary>Shows the two pilots' names for the given seconds, then calls onClose once.</summary>
	public void PVPPlayerNicname(string myName, string enemyName, float seconds, EventCall onClose)
	{
		_myNickname.text = myName;
		_enemyNickname.text = enemyName;
		_pvpTime = seconds;
		_pvpCloseCallback = onClose;
		_pvpNicknameBox.SetActive(true);
	}

	/// <summary>The blocked-account notice: the message and the game ID.</summary>
	public void BlockUI(string msg, string gameId, EventCall callback)
	{
		PlayMessageBox(msg + "\n" + gameId, Color.white, callback);
	}

	void Update()
	{
		// Popups run in unscaled time, as the game may be paused under them.
		float deltaTime = Time.unscaledDeltaTime;

		if (_messageBox.activeSelf)
		{
			Message message = _messages.Peek();
			_messageTime += deltaTime;
			if ((Input.GetMouseButtonDown(0) && !_ignoreTap) || (message.closeTime > 0f && _messageTime >= message.closeTime))
			{
				MessageBoxButton();
			}
			else
			{
				_ignoreTap = false;
			}
		}

		if (_warningBox.activeSelf)
		{
			_warningTime -= deltaTime;
			if (_warningTime <= 0f)
			{
				_warningBox.SetActive(false);
			}
		}

		if (_pvpNicknameBox.activeSelf)
		{
			_pvpTime -= deltaTime;
			if (_pvpTime <= 0f)
			{
				_pvpNicknameBox.SetActive(false);
				EventCall onClose = _pvpCloseCallback;
				_pvpCloseCallback = null;
				if (onClose != null)
				{
					onClose();
				}
			}
		}
	}
}
