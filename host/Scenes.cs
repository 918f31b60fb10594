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

		LinkOption((Option)states[(int)GameState.Option]);
		LinkBackKey(states[(int)GameState.Play], result);

		new GameObject("GameManager").AddComponent<GameManager>();
	}

	/// <summary>The option screen hides its help button through the help label's parent widget.</summary>
	static void LinkOption(Option option)
	{
		option._helpLabel.transform.parent = EngineHost.Blank("HelpButton", option.transform).AddComponent<UISprite>().transform;
	}

	/// <summary>
	/// The back key answers the pause view in play, the result panel and the reward gear popup only
	/// while they show, so they start hidden.
	/// </summary>
	static void LinkBackKey(StateBase play, PlayResultView result)
	{
		play.transform.FindChild("PlayGUI").GetComponent<PlayGUI>()._stopOptionView.SetActive(false);
		result._view.SetActive(false);
		GameObject.Find("RewardGearGUI").GetComponent<RewardGearGUI>()._guiObj.SetActive(false);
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
