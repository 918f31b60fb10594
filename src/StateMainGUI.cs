// The game's own menu frame (missing from the sources): the money and fuel bar, the option, ranking, cloud and invite buttons, the exchange popup and the back key outside play.
using UnityEngine;
using DuelX;

/// <summary>
/// The frame the menu states share. The bar shows gold, jewels, fuel and the time to the next
/// fuel, kept current by the wallet and fuel events. The buttons lead to the Option and Rank
/// states and to the cloud-save and invite popups; the exchange popup is opened by the screens
/// that need it.
/// </summary>
public class StateMainGUI : MonoBehaviour
{
	private static StateMainGUI _instance;

	public static StateMainGUI instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("StateMainGUI").AddComponent<StateMainGUI>();
			}
			return _instance;
		}
	}

	public GameObject _topBar;
	public UILabel _goldLabel;
	public UILabel _jewelLabel;
	public UILabel _fuelLabel;
	public UILabel _fuelTimeLabel;

	public GameObject _buttons;

	public ShopExchangeGUI _shopExchange;

	private IPopup _topPopup;

	void Awake()
	{
		_shopExchange.gameObject.SetActive(false);

		EventFunction.goldUpdate = SetGold;
		EventFunction.jewelUpdate = SetJewel;
		EventFunction.playEnableCountUpdate = SetFuel;
		FuelSystem.instance.setAddFuelNextTime = SetFuelTime;

		ShowGUI(false);
	}

	/// <summary>
	/// The back key outside play closes the top popup, as its close button does. Play, the result
	/// screen and the reward gear popup answer the key themselves; a top that changed since the last
	/// frame was closed by one of them.
	/// </summary>
	void Update()
	{
		IPopup top = PopupManager.getInstance.GetTop();
		if (Input.GetKeyUp(KeyCode.Escape) && top != null && top == _topPopup && StateBase.gameState != GameState.Play
			&& !(top is PlayResultView) && !(top is RewardGearGUI))
		{
			top.Close();
			top = PopupManager.getInstance.GetTop();
		}
		_topPopup = top;
	}

	public void ShowGUI(bool show)
	{
		_topBar.SetActive(show);
		_buttons.SetActive(show);
		if (show)
		{
			int value;
			MoneySystem.instance.Money.TryGetValue(MoneyKind.Gold, out value);
			SetGold(value);
			MoneySystem.instance.Money.TryGetValue(MoneyKind.Jewel, out value);
			SetJewel(value);
			SetFuel(FuelSystem.instance.fuelCount);
			SetFuelTime(FuelSystem.instance.addFuelNextTime);
		}
	}

	void SetGold(int gold)
	{
		_goldLabel.text = gold.ToString();
	}

	void SetJewel(int jewel)
	{
		_jewelLabel.text = jewel.ToString();
	}

	void SetFuel(int fuel)
	{
		_fuelLabel.text = string.Format("{0}/{1}", fuel, Content.FuelMaxCount);
	}

	/// <summary>Minutes and seconds to the next fuel; empty when the tank is not refilling.</summary>
	void SetFuelTime(int seconds)
	{
		_fuelTimeLabel.text = seconds > 0 ? string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60) : string.Empty;
	}

	public void OptionButton()
	{
		SwitchFromMenu(GameState.Option);
	}

	public void RankButton()
	{
		SwitchFromMenu(GameState.Rank);
	}

	void SwitchFromMenu(GameState state)
	{
		if (!_buttons.activeSelf || StateBase.gameState == state)
		{
			return;
		}
		SoundManager.instance.PlayButtonSound();
		StateBase.SwitchState(state);
	}

	/// <summary>Opens the cloud-save popup over the current screen, which resumes when it closes.</summary>
	public void CloudButton()
	{
		GameObject obj = OpenPopup("Prefab/GUI/PlatformCloudGUI");
		if (obj != null)
		{
			obj.GetComponent<PlatformCloudGUI>().ShowPlatformCloudGUI(ClosePopup);
		}
	}

	/// <summary>Opens the list of Facebook friends to invite over the current screen, which resumes when it closes.</summary>
	public void InviteButton()
	{
		GameObject obj = OpenPopup("Prefab/GUI/InviteListGUI");
		if (obj != null)
		{
			obj.GetComponent<InviteListGUI>().ShowInviteGUI(ClosePopup);
		}
	}

	/// <summary>Makes the popup of that prefab over the paused current screen; null while the buttons are hidden.</summary>
	GameObject OpenPopup(string path)
	{
		if (!_buttons.activeSelf)
		{
			return null;
		}
		SoundManager.instance.PlayButtonSound();

		GameObject obj = Instantiate(Resources.Load<GameObject>(path));
		Transform objTrans = obj.transform;
		objTrans.parent = transform.parent;
		objTrans.localPosition = Vector3.zero;
		objTrans.localScale = Vector3.one;

		StateBase.currentState.Pause();
		ShowGUI(false);
		return obj;
	}

	void ClosePopup()
	{
		StateBase.currentState.Resume();
		ShowGUI(true);
	}
}
