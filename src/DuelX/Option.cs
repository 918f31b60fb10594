/*
 * Options screen that holds the player's control, sound, music and vibration settings in static
 * flags, shows them in the popup's widgets and saves each change. Init loads the flags from
 * PlayerPrefs and must run before the static properties at the end are read or Enter draws the
 * screen. Enter pushes the screen onto PopupManager and redraws every widget from the flags. Each
 * button handler flips one flag, saves it through PlayerPrefsElite, then redraws only its own
 * widget. MainButton unwinds the popup stack and returns to the previous game state, and
 * FacebookButton either logs out or starts a login whose result comes back through
 * AccountSystemResult.
 */
using System;
using UnityEngine;
using Facebook.Unity;

namespace DuelX
{
	public
	class Option : StateBase, IPopup
	{
		[Header("UID")]
		public UILabel _uidLabel;
		[Header("Label")]
		public UILabel  _optionLabel;
		public UILabel _accountConnectLabel;
		public UILabel _controlTypeLabel;
		public UILabel _touchPositionLabel;
		public UILabel _touchLeftLabel;
		public UILabel _touchRightLabel;
		public UILabel _vibrationLabel;

		public UILabel _effectSoundLabel;

		public UILabel _backgroundMusicLabel;

		public UIButton _facebookBtnImg;

		[Header("Control Type")]
		public GameObject _padAndKeyboardType;
		public GameObject _touchType;
		public UILabel _currentControlTypeLabel;

		public UIToggle _touchLeft;
		public UIToggle _touchRight;

		[Header("Vibration")]
		public UISprite _vibrationImg;

		[Header("Effect Sound")]
		public UISprite _effectSoundImg;

		[Header("BGM")]
		public UISprite _bgmImg;

		public GameObject _optionGUIObj;

		[Header("Help")]
		public UILabel _helpLabel;

		[Header("Version")]
		public UILabel _ver;

		/// <summary>
		/// These flags are static, so every instance and every caller of the properties below
		/// shares one copy; Enter and the buttons read and change the same values.
		/// </summary>
		static
		bool _isTouchControl;

		static
		bool	_isTouchLeft;

		static
		bool _backgroundMusicEnable;

		static
		bool _effectSoundEnable;

		static
		bool	_vibrationEnable;

		public
		IPopup	getInstance()
		{
			return this;
		}

		public
		void Close()
		{
			MainButton();
		}

		/// <summary>
		/// Decodes the stored integers into the static flags, then calls SoundManager.SetOption
		/// after all flags are set so it runs with the loaded values.
		/// </summary>
		public static
		void	Init()
		{
			int value = PlayerPrefs.GetInt("TouchControl");

			// A TouchControl value of 0 (no saved value) counts as touch and writes 1 back; 1
			// means touch and any other value means pad or keyboard. For example, the 2 that
			// ControlTypeChange stores gives false.
			if(0 == value)
			{
				_isTouchControl = true;
				PlayerPrefsElite.SetInt("TouchControl", 1);
			}
			else if(1 == value)
			{
				_isTouchControl = true;
			}
			else
			{
				_isTouchControl = false;
			}

			// TouchLeft uses 0 for the right side and any other value for the left.
			if(0 == PlayerPrefs.GetInt("TouchLeft"))
			{
				_isTouchLeft = false;
			}
			else
			{
				_isTouchLeft = true;
			}

			// Music, Sound and Vibration are stored inverted: 0, including no saved value, means
			// enabled and any other value means disabled.
			if(0 == PlayerPrefs.GetInt("Music"))
			{
				_backgroundMusicEnable = true;
			}
			else
			{
				_backgroundMusicEnable = false;
			}

			if(0 == PlayerPrefs.GetInt("Sound"))
			{
				_effectSoundEnable = true;
			}
			else
			{
				_effectSoundEnable = false;
			}

			if(0 == PlayerPrefs.GetInt("Vibration"))
			{
				_vibrationEnable = true;
			}
			else
			{
				_vibrationEnable = false;
			}

			SoundManager.instance.SetOption();
		}

		/// <summary>
		/// Hides the UID label, the help label's parent and the Facebook button, and shows the app
		/// version.
		/// </summary>
		void Start()
		{
			_uidLabel.gameObject.SetActive(false);
			_helpLabel.parent.gameObject.SetActive(false);
			_facebookBtnImg.gameObject.SetActive(false);

			_ver.text = Calculator.GetAppVersionLabelString();
		}

		private
		void	SetLabel()
		{
			_optionLabel.text = TextLanguage.GetText("GameOption");

			_controlTypeLabel.text = TextLanguage.GetText("ControlType");
			_touchPositionLabel.text = TextLanguage.GetText("TouchPositionOption");
			_touchLeftLabel.text = TextLanguage.GetText("Left");
			_touchRightLabel.text = TextLanguage.GetText("Right");

			if(_isTouchControl)
			{
				_currentControlTypeLabel.text = TextLanguage.GetText("Touch");
			}
			else
			{
				_currentControlTypeLabel.text = TextLanguage.GetText("GPadKey");
			}

			_helpLabel.text = TextLanguage.GetText("Help");

		}

		/// <summary>
		/// Resume calls this too, so each resume pushes the popup again and rebuilds the labels and
		/// widgets.
		/// </summary>
		public override
		void Enter()
		{
			PopupManager.getInstance.Push(this);

			gameObject.SetActive(true);

			SetLabel();

			_touchType.SetActive(_isTouchControl);
			_padAndKeyboardType.SetActive(!_isTouchControl);
			_touchPositionLabel.gameObject.SetActive(_isTouchControl);
			// The touch side toggle is set only in touch mode, and only the toggle for the saved
			// side is set true.
			if(_isTouchControl)
			{
				if(_isTouchLeft)
				{
					_touchLeft.value = true;
				}
				else
				{
					_touchRight.value = true;
				}
			}

			SetVibrationGUI(_vibrationEnable);
			SetEffectSoundGUI(_effectSoundEnable);
			SetBackgroundMusic(_backgroundMusicEnable);
		}

		public override
		void Exit()
		{
			gameObject.SetActive(false);
		}

		public override
		void Pause()
		{
			gameObject.SetActive(false);
		}

		public override
		void Resume()
		{
			Enter();
		}

		/// <summary>
		/// Runs as the login result callback that FacebookButton sets. It first shows the GUI that
		/// was hidden when login began, and redraws the options only on success.
		/// </summary>
		public
		void AccountSystemResult(bool result)
		{
			StateMainGUI.instance.ShowGUI(true);
			_optionGUIObj.SetActive(true);

			if(result)
			{
				Enter();
			}
		}

		public
		void FacebookButton()
		{
			// When logged in, it logs out, greys the button, reinitialises PlayFighterManager and
			// switches to the Account state.
			if(FB.IsLoggedIn)
			{
				FacebookSystem.facebook.Logout();

				_facebookBtnImg.defaultColor = Color.grey;

				PlayFighterManager.instance.Init();

				StateBase.SwitchState(GameState.Account);
			}
			else
			{
				// The callback is assigned before login starts so the result comes back here; the
				// options GUI stays hidden until then.
				AppStartAccountSystem.instance.accountReslut = AccountSystemResult;
				AppStartAccountSystem.instance.FacebookButton();

				_optionGUIObj.SetActive(false);
			}
		}

		public
		void MusicButton()
		{
			_backgroundMusicEnable = !_backgroundMusicEnable;

			// Music uses the inverted encoding, so 0 is saved when music is on.
			PlayerPrefsElite.SetInt("Music", _backgroundMusicEnable ? 0 : 1);
			SetBackgroundMusic(_backgroundMusicEnable);

			SoundManager.instance.SetOption();
		}

		public
		void SoundButton()
		{
			_effectSoundEnable = !_effectSoundEnable;

			PlayerPrefsElite.SetInt("Sound", _effectSoundEnable ? 0 : 1);
			SetEffectSoundGUI(_effectSoundEnable);
			SoundManager.instance.SetOption();

			// EventFunction is told about effect sound changes as well as SoundManager.
			EventFunction.effectSoundEnable(_effectSoundEnable);

		}

		public
		void VibrationButton()
		{
			_vibrationEnable = !_vibrationEnable;

			// The phone vibrates once only when vibration is turned on.
			if(_vibrationEnable)
			{
				Handheld.Vibrate();
			}

			PlayerPrefsElite.SetInt("Vibration", _vibrationEnable ? 0 : 1);
			SetVibrationGUI(_vibrationEnable);
		}

		public
		void ControlTypeChange()
		{
			_isTouchControl = !_isTouchControl;

			// This stores 1 or 2 and never 0, so the first-run branch in Init will not run again
			// after a change.
			PlayerPrefsElite.SetInt("TouchControl", _isTouchControl ? 1 : 2);

			_touchType.SetActive(_isTouchControl);
			_padAndKeyboardType.SetActive(!_isTouchControl);
			_touchPositionLabel.gameObject.SetActive(_isTouchControl);

			if(_isTouchControl)
			{
				if(_isTouchLeft)
				{
					_touchLeft.value = true;
				}
				else
				{
					_touchRight.value = true;
				}

				_currentControlTypeLabel.text = TextLanguage.GetText("Touch");
			}
			else
			{
				_currentControlTypeLabel.text = TextLanguage.GetText("GPadKey");
			}
		}

		public
		void SetTouchLeft(bool isLeft)
		{
			// 1 means left and 0 means right, matching the check in Init.
			PlayerPrefsElite.SetInt("TouchLeft", isLeft ? 1 : 0);
			_isTouchLeft = isLeft;
		}

		/// <summary>
		/// Each of the three Set...GUI methods shows label text as "name: On/Off" and picks a
		/// sprite. The off state draws the label at half alpha.
		/// </summary>
		void SetVibrationGUI(bool enable)
		{
			if(enable)
			{
				_vibrationLabel.text = string.Format("{0}: {1}", TextLanguage.GetText("Vibration"), TextLanguage.GetText("On"));
				_vibrationLabel.color = Color.white;
				_vibrationImg.spriteName = "icon_vive_on";
			}
			else
			{
				_vibrationLabel.text = string.Format("{0}: {1}", TextLanguage.GetText("Vibration"), TextLanguage.GetText("Off"));
				_vibrationLabel.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
				_vibrationImg.spriteName = "icon_vive_off";
			}
		}

		void SetEffectSoundGUI(bool enable)
		{
			 if(enable)
			{
				_effectSoundLabel.text = string.Format("{0}: {1}", TextLanguage.GetText("EffectSound"), TextLanguage.GetText("On"));
				_effectSoundLabel.color = Color.white;

				_effectSoundImg.spriteName = "icon_soundeffect_on";
			}
			else
			{
				_effectSoundLabel.text = string.Format("{0}: {1}", TextLanguage.GetText("EffectSound"), TextLanguage.GetText("Off"));
				_effectSoundLabel.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);

				_effectSoundImg.spriteName = "icon_soundeffect_off";
			}
		}

		void SetBackgroundMusic(bool enable)
		{
			if(enable)
			{
				_backgroundMusicLabel.text = string.Format("{0}: {1}", TextLanguage.GetText("BackgroundMusic"), TextLanguage.GetText("On"));
				_backgroundMusicLabel.color = Color.white;

				_bgmImg.spriteName = "icon_sound_on";
			}
			else
			{
				_backgroundMusicLabel.text = string.Format("{0}: {1}", TextLanguage.GetText("BackgroundMusic"), TextLanguage.GetText("Off"));
				_backgroundMusicLabel.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);

				_bgmImg.spriteName = "icon_sound_off";
			}
		}

		/// <summary>
		/// Plays the button sound, then copies the local profile ID to the clipboard after the
		/// clipboard manager is initialised.
		/// </summary>
		public
		void CopyClipboardUID()
		{
			SoundManager.instance.PlayButtonSound();

			ClipboardMgr.Instance.Init();
			ClipboardMgr.Instance.SetCopyToClipBoard(Brasavel.Profile.instance.localID);
		}

		public
		void HelpButton()
		{
			// Shows the help text in a left-aligned message box with an exclamation icon.
			MessageBox.instance.YesNoPopup(TextLanguage.GetText("MsgHelp"), string.Empty, TextLanguage.GetText("Identify"), null, null, NGUIText.Alignment.Left, 25, "icon_exclamation");
		}

		public
		void MainButton()
		{
			// Two pops remove this popup and the one beneath it. A scenario stage GUI and then a
			// scenario map are also popped, each only if it is on top, before the state switches
			// back to beforeGameState.
			PopupManager.getInstance.Pop();
			PopupManager.getInstance.Pop();

			if(PopupManager.getInstance.GetTop() is ScenarioStageGUI)
			{
				PopupManager.getInstance.Pop();
			}

			if(PopupManager.getInstance.GetTop() is ScenarioMap)
			{
				PopupManager.getInstance.Pop();
			}

			StateBase.SwitchState(beforeGameState);
		}

		/// <summary>
		/// These read-only static properties expose the flags loaded by Init to other code.
		/// </summary>
		public
		static
		bool	isTouchControl
		{
			get
			{
				return _isTouchControl;
			}
		}

		public
		static
		bool	isTouchLeft
		{
			get
			{
				return _isTouchLeft;
			}
		}

		public
		static
		bool	enableMusic
		{
			get
			{
				return _backgroundMusicEnable;
			}
		}

		public
		static
		bool	enableSound
		{
			get
			{
				return _effectSoundEnable;
			}
		}

		public
		static
		bool	enableVibration
		{
			get
			{
				return _vibrationEnable;
			}
		}
	}
}
