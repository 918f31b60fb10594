using System;
using System.Collections.Generic;
using System.Globalization;
using DuelX;
using Exploder.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's two scenes, which are not in the source: the builders make the objects the code
/// expects to find there and link what blank objects can't stand in for.
/// </summary>
public static class Scenes
{
	/// <summary>Starts the game as Unity would: a fresh engine on the data folder, then scene 0.</summary>
	public static void Start(string dataPath)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		EngineHost.Reset(dataPath);
		EngineHost.RegisterScene(0, BuildLogo);
		EngineHost.RegisterScene(1, BuildGame);
		SceneManager.LoadScene(0);
	}

	static void BuildLogo()
	{
		GameObject logo = new GameObject("Logo");
		PermissionTest permission = logo.AddComponent<PermissionTest>();
		// The permissions the scene asks for at start.
		permission.permissions = new[] { "android.permission.WRITE_EXTERNAL_STORAGE" };
		permission.needPermissions = permission.permissions;
		logo.AddComponent<Logo>();
	}

	static void BuildGame()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<CamControl>();
		new GameObject("Exploder").AddComponent<ExploderSingleton>();

		// What the game's prefabs carry that the code reaches through a base class or another
		// component's Awake rather than by asking for it.
		GameObject ai = Resources.Load<GameObject>("Prefab/AI");
		ai.AddComponent<AIFighter>();
		ai.AddComponent<Radar>();
		Resources.Load<GameObject>("Prefab/SpecialShip").AddComponent<SpecialShip>();

		// Scene objects that register themselves in Awake.
		foreach (Type type in new[] { typeof(BackgroundManager), typeof(TutorialGUI), typeof(RewardGearGUI), typeof(HomeShopingGUI) })
			EngineHost.Blank(type.Name).AddComponent(type);

		StateManager manager = EngineHost.Blank("StateManager").AddComponent<StateManager>();
		List<StateBase> states = new List<StateBase>();
		foreach (GameState state in Enum.GetValues(typeof(GameState)))
		{
			GameObject go = EngineHost.Blank(state.ToString(), manager.transform);
			go.SetActive(false);
			states.Add((StateBase)go.AddComponent(typeof(StateBase).Assembly.GetType("DuelX." + state)));
		}
		manager._states = states.ToArray();
		// The play screen and the hangar's plane list live in their states; the result view outlives the paused play.
		EngineHost.Blank("PlayGUI", states[(int)GameState.Play].transform).AddComponent<PlayGUI>();
		PlayResultView result = EngineHost.Blank("PlayResultView").AddComponent<PlayResultView>();
		result._starScore.star = Children(result._starScore, "Star", 3);
		result._rewardSlots = Children<UISprite>(result, "RewardSlot", 4);
		result._rewardCountLabels = Children<UILabel>(result, "RewardCount", 4);
		result._itemInfoLabels = Children<UILabel>(result, "ItemInfo", 4);
		EngineHost.Blank("PlaneListScrollView", states[(int)GameState.Info].transform).AddComponent<PlaneListScrollView>();

		// TitleIntro finds the login view by name, and the view hides its buttons through their labels.
		AccountLoginView view = ((Account)states[(int)GameState.Account])._accountLoginView;
		view.gameObject.name = "AccountView";
		foreach (UILabel label in new[] { view._otherAccountLogin, view._facebookLogin, view._backGo })
			label.transform.parent = EngineHost.Blank(label.name + "Button", view.transform).AddComponent<UISprite>().transform;

		LinkShop((Shop)states[(int)GameState.Shop]);
		LinkGamble((Gamble)states[(int)GameState.Gamble]);
		LinkPlayReady((PlayReady)states[(int)GameState.PlayReady]);
		LinkMissionOffers();

		new GameObject("GameManager").AddComponent<GameManager>();
	}

	/// <summary>
	/// The shop's six gear slots; each slot's button hands its plane to BuyPopup, as the scene binds
	/// it. The buy popup starts hidden.
	/// </summary>
	static void LinkShop(Shop shop)
	{
		shop._gearSlotGUI = Children<ShopGearSlotGUI>(shop, "GearSlot", 6);
		foreach (ShopGearSlotGUI slot in shop._gearSlotGUI)
		{
			EventDelegate buy = new EventDelegate(shop, "BuyPopup");
			buy.parameters[0].obj = slot;
			buy.parameters[0].field = "_planeInfo";
			EventDelegate.Add(slot.GetComponent<UIButton>().onClick, buy);
		}
		shop._buyPopupGUI.gameObject.SetActive(false);
	}

	/// <summary>
	/// The lucky shop's two gear and two item slots: a frame holding the contain, whose buy button
	/// passes the contain to BuyGear or BuyItem. The second contain of each kind waits behind the lock.
	/// </summary>
	static void LinkGamble(Gamble gamble)
	{
		gamble._gambleGear = Children<UILabel>(gamble, "GambleGear", 2);
		gamble._gambleGearPrice = Children<UILabel>(gamble, "GambleGearPrice", 2);
		gamble._gambleItem = Children<UILabel>(gamble, "GambleItem", 2);
		gamble._gambleItemPrice = Children<UILabel>(gamble, "GambleItemPrice", 2);
		gamble._gambleGearContain = new GameObject[2];
		gamble._gambleItemContain = new GameObject[2];
		gamble._buy = new UILabel[4];
		for (int i = 0; i < 2; i++)
		{
			gamble._gambleGearContain[i] = GambleSlot(gamble, "Gear", i, "BuyGear", out gamble._buy[i]);
			gamble._gambleItemContain[i] = GambleSlot(gamble, "Item", i, "BuyItem", out gamble._buy[2 + i]);
		}
		gamble._gambleGearContain[1].SetActive(false);
		gamble._gambleItemContain[1].SetActive(false);
	}

	static GameObject GambleSlot(Gamble gamble, string kind, int index, string handler, out UILabel buyLabel)
	{
		GameObject frame = EngineHost.Blank(kind + "Slot" + index, gamble.transform);
		frame.AddComponent<UISprite>();
		GameObject contain = EngineHost.Blank(kind + "Contain" + index, frame.transform);
		GameObject button = EngineHost.Blank(kind + "Buy" + index, contain.transform);
		button.AddComponent<UISprite>();
		EventDelegate buy = new EventDelegate(gamble, handler);
		buy.parameters[0].obj = contain;
		EventDelegate.Add(button.AddComponent<UIButton>().onClick, buy);
		buyLabel = EngineHost.Blank("BuyLabel", button.transform).AddComponent<UILabel>();
		return contain;
	}

	/// <summary>
	/// The reward gear and home shopping popups: their labels and model point are parts of the window,
	/// which stays hidden until the game shows it.
	/// </summary>
	static void LinkMissionOffers()
	{
		RewardGearGUI reward = UnityEngine.Object.FindObjectOfType<RewardGearGUI>();
		HomeShopingGUI home = UnityEngine.Object.FindObjectOfType<HomeShopingGUI>();
		foreach ((Component popup, GameObject window) in new (Component, GameObject)[] { (reward, reward._guiObj), (home, home._guiObj) })
		{
			for (int i = popup.transform.childCount - 1; i >= 0; i--)
				if (popup.transform.GetChild(i) != window.transform)
					popup.transform.GetChild(i).parent = window.transform;
			window.SetActive(false);
		}
	}

	/// <summary>
	/// The ready screen's item view: one button per bonus item, named after it, whose click hands the
	/// button to ChoiceItem. Its buy popup starts hidden.
	/// </summary>
	static void LinkPlayReady(PlayReady ready)
	{
		ItemSelectView view = EngineHost.Blank("ItemSelectView", ready._readyGUI.transform).AddComponent<ItemSelectView>();
		List<ItemChoiceButton> buttons = new List<ItemChoiceButton>();
		foreach (NewItemKind kind in Enum.GetValues(typeof(NewItemKind)))
		{
			if (kind == NewItemKind.AssembleItem) continue;
			ItemChoiceButton button = EngineHost.Blank(kind.ToString(), view.transform).AddComponent<ItemChoiceButton>();
			button._itemKind = kind;
			EventDelegate choice = new EventDelegate(view, "ChoiceItem");
			choice.parameters[0].obj = button;
			EventDelegate.Add(button.gameObject.AddComponent<UIButton>().onClick, choice);
			buttons.Add(button);
		}
		ready._itemChoiceButtons = buttons.ToArray();
		view._itemInfoPopup.gameObject.SetActive(false);
	}

	/// <summary>The blank children that stand in for a serialised array of scene objects.</summary>
	static GameObject[] Children(Component owner, string name, int count)
	{
		GameObject[] children = new GameObject[count];
		for (int i = 0; i < count; i++)
			children[i] = EngineHost.Blank(name + i, owner.transform);
		return children;
	}

	static T[] Children<T>(Component owner, string name, int count) where T : Component
	{
		return Array.ConvertAll(Children(owner, name, count), child => child.GetComponent<T>());
	}
}
