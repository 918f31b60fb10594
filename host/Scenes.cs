using System;
using System.Collections.Generic;
using System.Globalization;
using DuelX;
using Exploder.Utils;
using UnityEngine;
using UnityEngine.Audio;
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

	/// <summary>
	/// A player's line: a public handler of a screen object (a state, or a popup, view, cell or widget
	/// of the GUI) or GameManager's debug hooks, with exactly the argument given. Scenarios,
	/// ScenarioManager and the manager and SDK objects are out of a player's reach.
	/// </summary>
	public static bool Press(string objectName, string method, string arg = null)
	{
		return EngineHost.SendMessage(objectName, method, arg, b => b is GameManager || b is StateBase || b is Joystick || b is MessageBox
			|| !(b is Scenario) && (b.GetType().Name.StartsWith("UI") || Array.Exists(ScreenKinds, b.GetType().Name.EndsWith)));
	}

	static readonly string[] ScreenKinds = { "GUI", "View", "Popup", "Cell", "Button", "Node", "Panel", "Event" };

	static void BuildLogo()
	{
		GameObject logo = new GameObject("Logo");
		PermissionTest permission = logo.AddComponent<PermissionTest>();
		// The permissions the scene asks for at start.
		permission.permissions = new[] { "android.permission.WRITE_EXTERNAL_STORAGE" };
		permission.needPermissions = permission.permissions;
		LinkMessageBox(permission._msgBox);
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
		LinkMissionPlay();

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
		LinkPlayResult(result);

		// TitleIntro finds the login view by name, and the view hides its buttons through their labels.
		AccountLoginView view = ((Account)states[(int)GameState.Account])._accountLoginView;
		view.gameObject.name = "AccountView";
		foreach (UILabel label in new[] { view._otherAccountLogin, view._facebookLogin, view._backGo })
			label.transform.parent = EngineHost.Blank(label.name + "Button", view.transform).AddComponent<UISprite>().transform;

		LinkMainMenu();
		LinkAccountList(view._accountListGUI);
		LinkMix(((Info)states[(int)GameState.Info])._mixGUI._mainGearView);
		LinkHangar((Info)states[(int)GameState.Info]);
		LinkRanking(states);
		LinkScenarioMap((ScenarioMap)states[(int)GameState.ScenarioMap]);
		LinkPlayReady((PlayReady)states[(int)GameState.PlayReady]);
		LinkShop((Shop)states[(int)GameState.Shop]);
		LinkGamble((Gamble)states[(int)GameState.Gamble]);
		LinkMissionOffers();
		LinkOption((Option)states[(int)GameState.Option]);
		LinkBackKey(states[(int)GameState.Play]);
		LinkMaps();

		// The scene's popups, menu frame, controls and sound, which their instances make.
		LinkMessageBox(MessageBox.instance);
		LinkDialogue(DialogueGUI.instance);
		LinkMenuFrame(StateMainGUI.instance);
		LinkJoystick(Joystick.joystick, states[(int)GameState.Play].transform.FindChild("PlayGUI").GetComponent<PlayGUI>());
		LinkSound(SoundManager.instance);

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
	/// The mix screen's main panel: two sub-gear slots ("SubGears/SubGearCell0" and "SubGearCell1"), each a
	/// button that opens the gear list for itself, and a close button.
	/// </summary>
	static void LinkMix(MixMainGearView view)
	{
		view._subGearCell = Children<MixSubGearCellGUI>(EngineHost.Blank("SubGears", view.transform).transform, "SubGearCell", 2);
		foreach (MixSubGearCellGUI cell in view._subGearCell)
		{
			EventDelegate select = new EventDelegate(view, "SelectSubGearCell");
			select.parameters[0].obj = cell;
			select.parameters[0].expectedType = typeof(MixSubGearCellGUI);
			EventDelegate.Add(cell.GetComponent<UIButton>().onClick, select);
		}
		EventDelegate.Add(EngineHost.Blank("CloseButton", view.transform).AddComponent<UIButton>().onClick, new EventDelegate(view, "CloseButton"));
	}

	/// <summary>
	/// The hangar: the skill slots of its panels show four icons; the gear list prefab has pages of
	/// three by three cells ("GearCell"), whose "chosen" mark starts hidden; the detail prefab has three
	/// grade rows.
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
		gearList._cellPrefab.name = "GearCell";
		PlaneCell cell = gearList._cellPrefab.AddComponent<PlaneCell>();
		cell._choiceGUI.SetActive(false);
		SkillIcons(cell._skillSlotInfoGUI);

		DetailGearInfoGUI detail = Resources.Load<GameObject>("Prefab/GUI/DetailGearInfo").AddComponent<DetailGearInfoGUI>();
		detail._gradeStats = Children<StatValueGUI>(detail, "GradeStat", 3);
		SkillIcons(detail._skillSlot);

		// The collection has pages of three by three cells; a cell's level and assembly badges, which
		// the collection hides, sit on their own frames; the stats panel shows only for a chosen cell.
		CollectionViewGUI collection = Resources.Load<GameObject>("Prefab/GUI/CollectionViewGUI").AddComponent<CollectionViewGUI>();
		collection._tableWidthCellCount = 3;
		collection._tableHeightCellCount = 3;
		collection._gearinfo.SetActive(false);
		collection._cellPrefab.name = "CollectionCell";
		PlaneCell entry = collection._cellPrefab.AddComponent<PlaneCell>();
		entry._choiceGUI.SetActive(false);
		SkillIcons(entry._skillSlotInfoGUI);
		entry._level.transform.parent = EngineHost.Blank("LevelBadge", entry.transform).transform;
		entry._assembleCountText.transform.parent = EngineHost.Blank("AssembleBadge", entry.transform).transform;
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

	/// <summary>
	/// The mission map: the step list's thirteen cells (a cell's button selects its step), and one
	/// stage per step holding a node per mission of that step, named "step-n" as the map labels them.
	/// The stage panel starts hidden.
	/// </summary>
	static void LinkScenarioMap(ScenarioMap map)
	{
		ScenarioStageGUI stage = map._chapter1;
		// The stage panel ("Scenarios_Stage", where Awake finds its background) holds the stage's
		// labels, map and info panel.
		Transform stagePanel = stage._scenarioStages.transform;
		stagePanel.name = "Scenarios_Stage";
		foreach (Component part in new Component[] { stage._stageStepTitleLabel, stage._stageStepLevelLabel, stage._scenarioInfoGUI,
			stage._mapDragAear, stage._mapScrollView, stage._stageMapGrid, stage._stageMapBackground, stage._mapTouchEvent })
			part.transform.parent = stagePanel;
		stage._choiceNodeGUI.transform.parent = stagePanel;
		stage._scenarioStages.SetActive(false);
		int stepCount = (int)ScenarioStep.Other;
		ScenarioStepCell[] cells = new ScenarioStepCell[stepCount];
		for (int i = 0; i < stepCount; i++)
		{
			cells[i] = EngineHost.Blank(((ScenarioStep)i).ToString(), stage._scenarioSteps.transform).AddComponent<ScenarioStepCell>();
			cells[i]._step = (ScenarioStep)i;
			EventDelegate select = new EventDelegate(stage, "SelectScenarioStep");
			select.parameters[0].obj = cells[i];
			cells[i].gameObject.AddComponent<UIButton>().onClick.Add(select);
		}
		stage._scenarioSteps.cells = cells;

		Dictionary<string, object> table = (Dictionary<string, object>)((Dictionary<string, object>)Brasavel.MsJson.Deserialize(
			Resources.Load<TextAsset>("XML/GameData/DualX_Design_Database - D_Scenario").text))[Content.SCENARIO_TABLE_KEY];
		GameObject[] stages = Children(stage._stageMapGrid, "Stage", stepCount);
		int[] nodeCount = new int[stepCount];
		List<string> ids = new List<string>(table.Keys);
		ids.Sort((a, b) => int.Parse(a).CompareTo(int.Parse(b)));
		foreach (string id in ids)
		{
			ScenarioStep step = Calculator.EnumPars<ScenarioStep>((string)((Dictionary<string, object>)table[id])[Content.SCENARIO_STEP_KIND]);
			if (step == ScenarioStep.Other) continue;
			string label = ((int)step + 1) + "-" + (++nodeCount[(int)step]);
			EngineHost.Blank(label, stages[(int)step].transform).AddComponent<ScenarioNode>()._scenarioID = id;
		}
		foreach (GameObject go in stages)
			go.SetActive(false);
		stage._scenarioStageList = stages;
		stage._scenarioInfoGUI._rewardSlots = Children<UISprite>(stage._scenarioInfoGUI, "RewardSlot", 4);
		stage._scenarioInfoGUI._rewardCountLabels = Children<UILabel>(stage._scenarioInfoGUI, "RewardCount", 4);
		// The difficulty view is made from its prefab when a mission has levels.
		UnityEngine.Object.Destroy(stage._scenarioInfoGUI._lodView.gameObject);
		stage._scenarioInfoGUI._lodView = null;
		Resources.Load<GameObject>("Prefab/GUI/LevelOfDifficultySelectView").AddComponent<LevelOfDifficultySelectView>();
	}

	/// <summary>
	/// The result view's panel ("PlayResult", where the code finds its buttons) holds the view's
	/// labels, stars and slots, and starts hidden until a result is shown.
	/// </summary>
	static void LinkPlayResult(PlayResultView result)
	{
		Transform panel = result._view.transform;
		panel.name = "PlayResult";
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < result.transform.childCount; i++)
			children.Add(result.transform.GetChild(i));
		foreach (Transform child in children)
			if (child != panel)
				child.parent = panel;
		result._view.SetActive(false);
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
	/// passes the contain to BuyGear or BuyItem. The second contain of each kind waits behind the lock,
	/// whose box shows the gold-open label and price.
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
		gamble._openGold.transform.parent = gamble._lockBox.transform;
		gamble._openGoldPrice.transform.parent = gamble._lockBox.transform;
		gamble._gambleGearContain[1].SetActive(false);
		gamble._gambleItemContain[1].SetActive(false);
	}

	static GameObject GambleSlot(Gamble gamble, string kind, int index, string handler, out UILabel buyLabel)
	{
		GameObject frame = EngineHost.Blank(kind + "Slot" + index, gamble.transform);
		frame.AddComponent<UISprite>();
		GameObject contain = EngineHost.Blank(kind + "Contain" + index, frame.transform);
		GameObject button = Button(kind + "Buy" + index, contain.transform, gamble, handler, contain);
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
	/// button to ChoiceItem. Its buy popup starts hidden; the tutorial points at the workmanship item's button.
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
			button.gameObject.AddComponent<UIButton>().onClick.Add(choice);
			buttons.Add(button);
		}
		ready._itemChoiceButtons = buttons.ToArray();
		UnityEngine.Object.Destroy(ready._workmanshipItemBtn.gameObject);
		ready._workmanshipItemBtn = buttons.Find(b => b._itemKind == NewItemKind.Workmanship100).transform;
		view._itemInfoPopup.gameObject.SetActive(false);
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

	/// <summary>
	/// What the fighters, the missiles and event 67's ion cannon carry for mission play: each fighter's outline
	/// renderer sits on a pivot of its own (the radar shows and hides the pivot, a rolling skill turns
	/// it); the around-point missile's flight values, which only its prefab holds: four rings ten units apart,
	/// twenty across at the widest, and a speed above a plane's forty.
	/// </summary>
	static void LinkMissionPlay()
	{
		foreach (Fighter fighter in new Fighter[] { Resources.Load<GameObject>("Prefab/Player").GetComponent<PlayerFighter>(),
			Resources.Load<GameObject>("Prefab/AI").GetComponent<AIFighter>(), Resources.Load<GameObject>("Prefab/SpecialShip").GetComponent<SpecialShip>() })
			fighter._outLineRenderer.transform.parent = EngineHost.Blank("OutLine", fighter.transform).transform;

		AroundPointMissile missile = Resources.Load<GameObject>(BulletKind.AroundPointMissile.ToString()).GetComponent<AroundPointMissile>();
		missile._maxSpeed = 70f;
		missile._minSpeed = 55f;
		missile._horizontalSpeed = 0.3f;
		missile._verticalSpeed = 0.3f;
		missile._forwadSpeed = 1f;
		missile._zControlAcceleration = 2f;
		missile._aroundDivisionCount = 4f;
		missile._aroundDivisionDistance = 10f;
		missile._aroundDivisionMaxCircle = 20f;
		missile._backMoveDistance = 15f;
		missile._targetPointGUIMaxSize = 3f;
		missile._targetPointGUIMinSize = 1f;

		// The normal missile's turn speed by its aim's wobble (0-3): a well-aimed shot homes twice as hard.
		Resources.Load<GameObject>(BulletKind.NormalMissile.ToString()).GetComponent<NormalMissile>()._accuracyTurnSpeedCv =
			new AnimationCurve(new Keyframe(0f, 2f), new Keyframe(3f, 1f));

		// Event 67's ion cannon: a beam that reaches 500 units in two seconds and grows to eight wide and back in four.
		ProvidenceIonCanon canon = EngineHost.Blank("IonCanon", Resources.Load<GameObject>("Prefab/DirectionObject/Providence").transform).AddComponent<ProvidenceIonCanon>();
		canon.gameObject.AddComponent<LineRenderer>();
		canon._canonSpeed = 250f;
		canon._fireTime = 4f;
		canon._maxWidth = 8f;
	}

	/// <summary>The option screen hides its help button through the help label's parent widget.</summary>
	static void LinkOption(Option option)
	{
		option._helpLabel.transform.parent = EngineHost.Blank("HelpButton", option.transform).AddComponent<UISprite>().transform;
	}

	/// <summary>
	/// The pause view, which the back key opens in play: it starts hidden, and its continue and exit
	/// buttons, which carry their labels, hand the view to Play's ContinueButton and ExitButton.
	/// </summary>
	static void LinkBackKey(StateBase play)
	{
		PlayGUI playGUI = play.transform.FindChild("PlayGUI").GetComponent<PlayGUI>();
		GameObject view = playGUI._stopOptionView;
		foreach ((string handler, UILabel label) in new[] { ("ContinueButton", playGUI._continue), ("ExitButton", playGUI._exit) })
			label.transform.parent = Button(handler, view.transform, play, handler, view).transform;
		view.SetActive(false);
	}

	/// <summary>
	/// The message box: the message window holds the text, the warning icon and the OK button, which
	/// closes the message; the PVP window holds both names; the yes/no popup's yes, no and identify
	/// buttons answer it.
	/// </summary>
	static void LinkMessageBox(MessageBox box)
	{
		foreach (Component part in new Component[] { box._messageLabel, box._warningIcon.transform, box._messageButton })
			part.transform.parent = box._messageBox.transform;
		EventDelegate.Add(box._messageButton.onClick, new EventDelegate(box, "MessageBoxButton"));
		box._myNickname.transform.parent = box._pvpNicknameBox.transform;
		box._enemyNickname.transform.parent = box._pvpNicknameBox.transform;

		YesNoPopup popup = box._yesNoPopup;
		EventDelegate.Add(popup._yesBtn.onClick, new EventDelegate(popup, "YesButton"));
		EventDelegate.Add(popup._noBtn.onClick, new EventDelegate(popup, "NoButton"));
		EventDelegate.Add(popup._identityButton.AddComponent<UIButton>().onClick, new EventDelegate(popup, "IdentifyButton"));
	}

	/// <summary>
	/// The dialogue window: its background covers the 1280x720 UI and, touched, moves the conversation
	/// on; the skip button skips.
	/// </summary>
	static void LinkDialogue(DialogueGUI dialogue)
	{
		dialogue._background.width = 1280;
		dialogue._background.height = 720;
		EventDelegate.Add(dialogue._background.gameObject.AddComponent<UIButton>().onClick, new EventDelegate(dialogue, "NextButton"));
		EventDelegate.Add(dialogue._skipButton.onClick, new EventDelegate(dialogue, "SkipButton"));
	}

	/// <summary>
	/// The menu frame: the top bar holds the gold, jewel, fuel and fuel time labels; the exchange
	/// panel has a list per unit of four rows (Jewel_listN, Gold_listN, Energy_listN, N = 1..4), each
	/// with its amount and price labels and a buy button that hands the row to BuyButton.
	/// </summary>
	static void LinkMenuFrame(StateMainGUI frame)
	{
		foreach (UILabel label in new[] { frame._goldLabel, frame._jewelLabel, frame._fuelLabel, frame._fuelTimeLabel })
			label.transform.parent = frame._topBar.transform;

		ExchangeGUI exchange = frame._shopExchange._exchangeGUI;
		foreach ((GameObject list, string rowName) in new[] { (exchange._jewelListObj, "Jewel_list"), (exchange._goldListObj, "Gold_list"), (exchange._fuelListObj, "Energy_list") })
			for (int n = 1; n <= 4; n++)
			{
				GameObject row = EngineHost.Blank(rowName + n, list.transform);
				EngineHost.Blank("Amount", row.transform).AddComponent<UILabel>();
				EngineHost.Blank("Price", row.transform).AddComponent<UILabel>();
				Button("BuyButton", row.transform, exchange, "BuyButton", row);
			}
	}

	/// <summary>
	/// The on-screen controls: the attack, booster and break buttons and four skill slots
	/// ("Skill1"-"Skill4"), each with a pulse tween on its icon that the phase and skill-ready effects
	/// switch on; the auto-pilot button ("AutoButton"), hidden until a three-star clear, holds its
	/// picture, whose first child is the part that spins, and hands the picture to the play screen's
	/// AutoButton. The controls start hidden until play shows them.
	/// </summary>
	static void LinkJoystick(Joystick joystick, PlayGUI playGUI)
	{
		joystick._attack._buttonKind = SkillButtonKind.Attack;
		joystick._booster._buttonKind = SkillButtonKind.Booster;
		joystick._break._buttonKind = SkillButtonKind.Break;
		joystick._skills = new SkillButton[4];
		for (int i = 0; i < joystick._skills.Length; i++)
		{
			joystick._skills[i] = EngineHost.Blank("Skill" + (i + 1), joystick.transform).AddComponent<SkillButton>();
			joystick._skills[i]._buttonKind = SkillButtonKind.Skill1 + i;
		}
		foreach (SkillButton button in new[] { joystick._attack, joystick._booster, joystick._break })
			IconEffect(button);
		foreach (SkillButton button in joystick._skills)
			IconEffect(button);

		GameObject autoButton = EngineHost.Blank("AutoButton", joystick.transform);
		autoButton.AddComponent<BoxCollider>();
		EventDelegate auto = new EventDelegate(playGUI, "AutoButton");
		auto.parameters[0].obj = joystick._autobuttonsprite.gameObject;
		EventDelegate.Add(autoButton.AddComponent<UIButton>().onClick, auto);
		joystick._autobuttonsprite.transform.parent = autoButton.transform;
		autoButton.SetActive(false);
		GameObject autoPart = EngineHost.Blank("AutoPart", joystick._autobuttonsprite.transform);
		autoPart.AddComponent<UITexture>();
		autoPart.AddComponent<TweenRotation>().enabled = false;
		joystick.gameObject.SetActive(false);
	}

	static void IconEffect(SkillButton button)
	{
		button._iconEffect = button._icon.gameObject.AddComponent<TweenScale>();
		button._iconEffect.enabled = false;
	}

	/// <summary>
	/// The sound manager's clips (blank, as the sounds are missing), the mixer and its skill group,
	/// and its two sources, which do not play on awake; the music source loops.
	/// </summary>
	static void LinkSound(SoundManager sound)
	{
		sound._button = Clip("GUI/Button");
		sound._choiceGear = Clip("GUI/ChoiceGear");
		sound._popupView = Clip("GUI/PopupView");
		sound._missionSuccess = Clip("GUI/MissionSuccess");
		sound._missionFail = Clip("GUI/MissionFail");
		sound._pvpResult = Clip("GUI/PVPResult");
		sound._rankingReward = Clip("GUI/RankingReward");
		sound._shopGoldOpen = Clip("GUI/ShopGoldOpen");
		sound._gearLevelUp = Clip("GUI/GearLevelUp");
		sound._aceGearAppear = Clip("BGM/AceGearAppear");
		sound._specialBossAppear = Clip("BGM/SpecialBossAppear");
		sound._epicDirection = Clip("BGM/EpicDirection");
		sound._powerOnGather = Clip("BGM/PowerOnGather");
		sound._titleMusic = Clip("BGM/Title");
		sound._menuMusic = Clip("BGM/Menu");
		sound._playMusic = Clip("BGM/Play");

		sound._audioMixer = Resources.Load<AudioMixer>("Sound/AudioMixer");
		sound._skillGroup = Resources.Load<AudioMixerGroup>("Sound/AudioMixer/Skill");

		sound._guiAudioSource.playOnAwake = false;
		sound._bgmAudioSource.playOnAwake = false;
		sound._bgmAudioSource.loop = true;
	}

	static AudioClip Clip(string path)
	{
		return Resources.Load<AudioClip>("Sound/" + path);
	}

	/// <summary>The background maps (from either folder): a map block whose ground is its one piece "BottomBackground".</summary>
	static void LinkMaps()
	{
		foreach (BackgroundKind kind in Enum.GetValues(typeof(BackgroundKind)))
			if (kind != BackgroundKind.Null)
				foreach (string folder in new[] { "Prefab/BackgroundMap/", "LoadBundle/Prefab/Map/" })
				{
					GameObject map = Resources.Load<GameObject>(folder + kind);
					map.AddComponent<MapObjectBlock>().bottomBackground = new[] { EngineHost.Blank("BottomBackground", map.transform).transform };
				}
	}

	/// <summary>A button widget whose click hands the scene's object to the target's handler.</summary>
	static GameObject Button(string name, Transform parent, MonoBehaviour target, string handler, UnityEngine.Object arg)
	{
		GameObject button = EngineHost.Blank(name, parent);
		button.AddComponent<UISprite>();
		EventDelegate press = new EventDelegate(target, handler);
		press.parameters[0].obj = arg;
		EventDelegate.Add(button.AddComponent<UIButton>().onClick, press);
		return button;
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
