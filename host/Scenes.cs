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
		// The play screen lives in its state; the result view outlives the paused play.
		EngineHost.Blank("PlayGUI", states[(int)GameState.Play].transform).AddComponent<PlayGUI>();
		PlayResultView result = EngineHost.Blank("PlayResultView").AddComponent<PlayResultView>();
		result._starScore.star = Children(result._starScore, "Star", 3);
		result._rewardSlots = Children<UISprite>(result, "RewardSlot", 4);
		result._rewardCountLabels = Children<UILabel>(result, "RewardCount", 4);
		result._itemInfoLabels = Children<UILabel>(result, "ItemInfo", 4);

		// TitleIntro finds the login view by name, and the view hides its buttons through their labels.
		AccountLoginView view = ((Account)states[(int)GameState.Account])._accountLoginView;
		view.gameObject.name = "AccountView";
		foreach (UILabel label in new[] { view._otherAccountLogin, view._facebookLogin, view._backGo })
			label.transform.parent = EngineHost.Blank(label.name + "Button", view.transform).AddComponent<UISprite>().transform;

		LinkMainMenu();
		LinkAccountList(view._accountListGUI);
		LinkHangar((Info)states[(int)GameState.Info]);
		LinkRanking(states);

		new GameObject("GameManager").AddComponent<GameManager>();
	}

	/// <summary>The main menu's prefabs: the week attendance popup's seven day checks, which start hidden.</summary>
	static void LinkMainMenu()
	{
		WeekAttendanceGUI week = Resources.Load<GameObject>("Prefab/GUI/WeekAttendanceGUI").AddComponent<WeekAttendanceGUI>();
		week._checkIcon = Children(week, "CheckIcon", 7);
		foreach (GameObject icon in week._checkIcon)
			icon.SetActive(false);
	}

	/// <summary>The account list's cells are made from the cell prefab into a grid inside the drop-down.</summary>
	static void LinkAccountList(AccountListGUI list)
	{
		list._accountCellPrefab.name = "AccountCell";
		list._grid.transform.parent = list._popupObj.transform;
	}

	/// <summary>
	/// The hangar: the skill slots of its panels show four icons; the gear list prefab has pages of
	/// three by three cells, whose "chosen" mark starts hidden; the detail prefab has three grade rows.
	/// </summary>
	static void LinkHangar(Info info)
	{
		SkillIcons(info._gearInfoGUI._skillSlot);
		foreach (MixSubGearCellGUI subGear in info._mixGUI._mainGearView._subGearCell)
			SkillIcons(subGear._skillSlotInfoGUI);
		SkillIcons(info._mixGUI._mainGearView._mainGearCell._skillSlotInfoGUI);

		GearListView gearList = Resources.Load<GameObject>("Prefab/GUI/GearListView").AddComponent<GearListView>();
		gearList._tableWidthCellCount = 3;
		gearList._tableHeightCellCount = 3;
		PlaneCell cell = gearList._cellPrefab.AddComponent<PlaneCell>();
		cell._choiceGUI.SetActive(false);
		SkillIcons(cell._skillSlotInfoGUI);

		DetailGearInfoGUI detail = Resources.Load<GameObject>("Prefab/GUI/DetailGearInfo").AddComponent<DetailGearInfoGUI>();
		detail._gradeStats = Children<StatValueGUI>(detail, "GradeStat", 3);
		SkillIcons(detail._skillSlot);
	}

	static void SkillIcons(SkillSlotInfoGUI slot)
	{
		slot._skillIcon = Children<UISprite>(slot, "SkillIcon", 4);
	}

	/// <summary>The ranking screen's season reward panel waits hidden until the reward check shows it.</summary>
	static void LinkRanking(List<StateBase> states)
	{
		((Rank)states[(int)GameState.Rank])._rewardGUI.gameObject.SetActive(false);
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
