/*
 * Keeps the gear template table loaded from design data and spawns fighters from it. Load fills a
 * dictionary of PlaneInfo keyed by template id, once; GetPlaneInfo hands out those shared entries.
 * The Create methods instantiate player, AI, ace or special-ship prefabs from Resources, put them
 * in NonControl state and attach the given PlaneInfo. When asked, the AI variants first pass the
 * plane info to MissionLevelSystem. PlaneKindToPrefabInstance picks a model prefab path by
 * template id and passes the instance to a callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlaneManager : MonoBehaviour {

	private static PlaneManager _instance = null;

	/// <summary>
	/// Lazy singleton: if no instance exists, the first access creates a GameObject named
	/// PlaneManager with this component. Awake then keeps it across scene loads.
	/// </summary>
	public static PlaneManager instance {
		get {
			if(_instance == null) {
				_instance = new GameObject("PlaneManager").AddComponent<PlaneManager>();
			}
			return _instance;
		}
	}

	Dictionary<int, PlaneInfo> _planes = new Dictionary<int, PlaneInfo>();

	void Awake() {
		DontDestroyOnLoad(gameObject);
	}


	//skills
	List<SkillKind> GetSkillKind (Dictionary<string,object> planeInfo)
	{
		// Expects the row to hold Skill, Skill2, Skill3 and Skill4 as integer strings and returns
		// them in that order; a missing key or non-numeric value throws.
		List<SkillKind> _kinds = new List<SkillKind> ();

		_kinds.Add ((SkillKind)int.Parse (planeInfo ["Skill"].ToString ()));
		_kinds.Add ((SkillKind)int.Parse (planeInfo ["Skill2"].ToString ()));
		_kinds.Add ((SkillKind)int.Parse (planeInfo ["Skill3"].ToString ()));
		_kinds.Add ((SkillKind)int.Parse (planeInfo ["Skill4"].ToString ()));

		return _kinds;
	}

	public void Load(Dictionary<string, object> table) {
		// Returns early once any plane is loaded, so later calls with another table are ignored.
		if(_planes.Count > 0) {
			return;
		}

		Dictionary<string, object> planes = table["DualX_Design_Database - D_Gear"] as Dictionary<string, object>;
		foreach(KeyValuePair<string, object> row in planes) {
			// Each row key is the template id and also serves as the model id. Every cell is read
			// as a string and parsed, so a missing column or bad number throws midway, keeping the
			// planes added so far.
			int planeTemplateID = int.Parse(row.Key);
			Dictionary<string, object> item = row.Value as Dictionary<string, object>;

			// The GoldIncrease column fills the importBonus parameter. Every plane starts at
			// GearGrade.Default with no skill slot open.
			_planes.Add(planeTemplateID,
                            new PlaneInfo(planeTemplateID, planeTemplateID,
                                          Calculator.EnumPars<PlaneType>((string)item["Kind"]),
			                              GetSkillKind(item),
			                                  int.Parse((string)item["GearPriceGold"]),
			                                  int.Parse((string)item["GearPriceJewel"]),
                                              int.Parse((string)item["MissileFullCount"]),
                                              int.Parse((string)item["HP"]),
     		                                  int.Parse((string)item["SP"]),
                                              int.Parse((string)item["MissileMinmum"]),
                                              float.Parse((string)item["WorkmanshipBonus"]),
                                              int.Parse((string)item["GoldIncrease"]),
		                                      float.Parse((string)item["SkillCooltime"]),
		                                      float.Parse((string)item["ExpBonus"]),
		                                      Calculator.EnumPars<GearClass>((string)item["Class"]),
		                                      GearGrade.Default,
                                              0
		                                      )
                          );
		}
	}

	/// <summary>
	/// The launcher is disabled, and the camera follows the fighter only when setCam is true.
	/// </summary>
	public DuelX.PlayerFighter CreatePlayerPlane(PlaneInfo planeInfo, Vector3 position, bool setCam = false) {
		GameObject go = Instantiate(Resources.Load<GameObject>("Prefab/Player"), position, Quaternion.identity) as GameObject;
		DuelX.PlayerFighter fighter = go.GetComponent<DuelX.PlayerFighter>();
		fighter.state = FighterState.NonControl;
		fighter.EnableLauncher(false);
		fighter.planeInfo = planeInfo;
		if(setCam) fighter.SetCameraTarget();
		return fighter;
	}

	/// <summary>
	/// With isMissionLevel, the plane info goes to MissionLevelSystem before the fighter receives
	/// it. Move speed comes from the current scenario step, and a null missileKinds leaves the
	/// prefab's launcher setup unchanged.
	/// </summary>
	public DuelX.AIFighter CreateAIPlane(PlaneInfo planeInfo, Vector3 position, bool isMissionLevel = true, string[] missileKinds=null) {
		MissionLevelSystem ins = MissionLevelSystem.instance;
		if (isMissionLevel)
		{
			ins.SetCurrentMissionLevelEnemyPlaneInfo (planeInfo);
		}
		GameObject go = Instantiate (Resources.Load<GameObject> ("Prefab/AI"), position, Quaternion.identity) as GameObject;
		DuelX.AIFighter fighter = go.GetComponent<DuelX.AIFighter> ();
		fighter.state = FighterState.NonControl;
		fighter.planeInfo = planeInfo;
	
		ins.SetAIMoveSpeed (fighter, ScenarioManager.instance.currentScenarioInfo.scenarioStep);

		if (missileKinds == null) {
		} else { 
			fighter.SetLauncherMissileKind (missileKinds);
		}


		return fighter;
	}

	/// <summary>
	/// Plays the ace appearance sound, then builds the fighter like CreateAIPlane but from the
	/// actor's plane info, defaulting to a single normal missile. It applies the actor's move area
	/// and AI tendency instead of setting move speed.
	/// </summary>
	public DuelX.AIFighter CreateAIAcePlane(ActorPlayerInfo actorInfo, Vector3 position, bool isMissionLevel = true, string[] missileKinds=null)
	{
		//기체출현 사운드
		SoundManager.instance.PlayOneShotBGM  (SoundManager.instance._aceGearAppear);	
	
		if (isMissionLevel)
		{
			MissionLevelSystem.instance.SetCurrentMissionLevelEnemyPlaneInfo (actorInfo.planeInfo);
		}
		GameObject go = Instantiate (Resources.Load<GameObject> ("Prefab/AI"), position, Quaternion.identity) as GameObject;
		DuelX.AIFighter fighter = go.GetComponent<DuelX.AIFighter> ();
		fighter.state = FighterState.NonControl;

		fighter.planeInfo = actorInfo.planeInfo;


		if (missileKinds == null) {
			fighter.SetLauncherMissileKind (new string[]{BulletKind.NormalMissile.ToString()});
		} else { 
			fighter.SetLauncherMissileKind (missileKinds);
		}

		AIMoveArea.SetMoveAI (fighter, actorInfo.moveArea, actorInfo.moveRange);

		AITypeControl.SetAITendency (fighter, actorInfo.aiPatern, actorInfo.favoriSkill,actorInfo.defencePhaseTime,actorInfo.markPhaseTime);

		return fighter;
	}

	/// <summary>
	/// Uses the special ship prefab; with no missile kinds given it loads rocket, then normal
	/// missiles.
	/// </summary>
	public DuelX.AIFighter CreateAISpecialShip(PlaneInfo planeInfo, Vector3 position, bool isMissionLevel = true, string[] missileKinds=null) {
		//기체출현 사운드
		SoundManager.instance.PlayOneShotBGM  (SoundManager.instance._specialBossAppear);		
		if (isMissionLevel) {
			MissionLevelSystem.instance.SetCurrentMissionLevelEnemyPlaneInfo (planeInfo);
		}

		GameObject go = Instantiate (Resources.Load<GameObject> ("Prefab/SpecialShip"), position, Quaternion.identity) as GameObject;
		DuelX.AIFighter fighter = go.GetComponent<DuelX.AIFighter> ();
		fighter.state = FighterState.NonControl;
		fighter.planeInfo = planeInfo;
		if (missileKinds == null) {
			fighter.SetLauncherMissileKind (new string[]{ BulletKind.RocketMissile.ToString (), BulletKind.NormalMissile.ToString () });
		} else { 
			fighter.SetLauncherMissileKind (missileKinds);
		}

		return fighter;
	}



	/// <summary>
	/// Attaches an existing model and skills to an existing empty fighter instead of instantiating
	/// a prefab. The model is parented under the fighter and its PlaneModel component stored, then
	/// the fighter is moved. Each skill is parented at the fighter's origin and appended to its
	/// skill list.
	/// </summary>
	public DuelX.Fighter CreateAIEmptyFighterPrefabObj(DuelX.Fighter empty, GameObject planeModel, Vector3 position
	                                                  ,List<Skill> skills=null)
	{
		Transform modelTrans = planeModel.transform;
		modelTrans.parent = empty.thisTrans;


		empty._planeModel = planeModel.GetComponent<PlaneModel>(); 

		empty.thisTrans.position = position;

		//Left Skills..
		if (skills != null) {

			for (int i = 0; i < skills.Count; i++) {
				skills [i].transform.parent = empty.thisTrans;
				skills [i].transform.localPosition = Vector3.zero;

				empty.skills.Add (skills [i]);
			}
			
		}

		return empty;


	}


	/// <summary>
	/// Returns the stored table object itself, so changes to it affect every later caller; a
	/// missing id throws KeyNotFoundException. The PlaneInfo copy constructor gives a separate
	/// instance.
	/// </summary>
	public PlaneInfo GetPlaneInfo(int templateID) {
		return _planes[templateID];
	}


	public void PlaneKindToPrefabInstance(int templateID, EventGameObjectResult resultFun)
	{
		// Ids above 130 fall back to template 1's prefab. Listed ids up to 130 load from
		// Prefab/Plane, other ids up to 130 from LoadBundle/Prefab/Plane; e.g. 111 uses
		// Prefab/Plane and 2 uses LoadBundle. The callback runs before this method returns.
		if(templateID <=130)
		{
			switch(templateID)
			{
			case 1:
			case 3:
			case 5:
			case 111:
			case 123:
			case 124:
			case 125:
			case 126:
			case 127:
			case 128:
			case 129:
			case 130:
				resultFun(Instantiate(Resources.Load<GameObject>("Prefab/Plane/" + Calculator.TemplateIDToPrefabName(templateID)) as GameObject));
				return;
			default:
			{
				resultFun(Instantiate(Resources.Load<GameObject>("LoadBundle/Prefab/Plane/"+ Calculator.TemplateIDToPrefabName(templateID)) as GameObject));
				return;
			}

			}
		}
		else
		{
			resultFun(Instantiate(Resources.Load<GameObject>("Prefab/Plane/" + Calculator.TemplateIDToPrefabName(1)) as GameObject));
			return;
		}
	}
}
