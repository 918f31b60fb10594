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
		LinkCombat();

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

		new GameObject("GameManager").AddComponent<GameManager>();
	}

	/// <summary>
	/// What the combat prefabs carry: each plane model a launcher, each projectile its class on the
	/// Missile layer, and the fighters a collider on the Gear layer that the rounds look for.
	/// </summary>
	static void LinkCombat()
	{
		// Models of template IDs up to 130 load from either folder; higher IDs use template 1's.
		for (int id = 1; id <= 130; id++)
			foreach (string folder in new[] { "Prefab/Plane/", "LoadBundle/Prefab/Plane/" })
			{
				GameObject model = Resources.Load<GameObject>(folder + Calculator.TemplateIDToPrefabName(id));
				Launcher launcher = EngineHost.Blank("Launcher", model.transform).AddComponent<Launcher>();
				model.AddComponent<PlaneModel>()._launcher = new[] { launcher };
			}

		foreach (string name in new[] { "Prefab/Player", "Prefab/AI", "Prefab/SpecialShip" })
		{
			GameObject fighter = Resources.Load<GameObject>(name);
			fighter.layer = LayerMask.NameToLayer("Gear");
			fighter.AddComponent<BoxCollider>();
		}

		// In BulletKind order; the plasma gatling's rounds fly as machine-gun rounds.
		Type[] bullets = { typeof(NormalMissile), typeof(AroundPointMissile), typeof(RocketMissile), typeof(FireBlindlyMissile),
			typeof(MachinGunBullet), typeof(MachinGunBullet), typeof(SpinDivisionMissile), typeof(LaserCannonBullet), typeof(ArcGunBullet) };
		foreach (BulletKind kind in Enum.GetValues(typeof(BulletKind)))
		{
			GameObject bullet = Resources.Load<GameObject>(kind.ToString());
			bullet.layer = LayerMask.NameToLayer("Missile");
			bullet.AddComponent<BoxCollider>();
			bullet.AddComponent(bullets[(int)kind]);
		}
		Resources.Load<GameObject>("SkyMine").AddComponent<SkyMine>();

		// The obstacles the obstacle manager spawns, each with its kind of Obstacle.
		Resources.Load<GameObject>("Prefab/Obstacle/GArcPillar").AddComponent<ObstacleGArc>();
		foreach (string name in new[] { "Pillar", "Wall", "LaserRot" })
			Resources.Load<GameObject>("Prefab/Obstacle/" + name).AddComponent<ObstacleRotaionRandom>();

		// The HUD's pop-ups: a move, then two scale steps.
		foreach (string name in new[] { "Prefab/EnemyHpLabelEffect", "Prefab/KillLabelEffect" })
		{
			GameObject effect = Resources.Load<GameObject>(name);
			effect.AddComponent<TweenPosition>();
			effect.AddComponent<TweenScale>();
			effect.AddComponent<TweenScale>();
		}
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
