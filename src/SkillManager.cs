/*
 * Loads gear-skill parameters from a parsed design table into a dictionary keyed by SkillKind,
 * then spawns skill components configured with that data. Init must run before GetSkillInstance or
 * GetSkillInfo, because both read the dictionary that Init fills. Callers reach the manager
 * through a lazily created singleton that makes its own GameObject on first access.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class SkillManager : MonoBehaviour
{
	private static SkillManager _instance;
	private Dictionary<SkillKind, SkillInfo> _skills = new Dictionary<SkillKind, SkillInfo>();
	
	public static SkillManager instance {
		get {
			// On first access with no cached manager, a new GameObject and component are created.
			// _instance is assigned only here, so later reads reuse that one object.
			if(_instance == null) {
				GameObject go = new GameObject("SkillManager");
				_instance = go.AddComponent<SkillManager>();
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// Any label not matched below, including a null one, leaves the default of SkillType.Etc.
	/// </summary>
	private SkillType StringToSkillType(string str)
	{
		SkillType skillType = SkillType.Etc;
		switch(str) {
		case "직선형":
			skillType = SkillType.StraightLine;
			break;
		case "유도형":
			skillType = SkillType.Induction;
			break;
		case "에너지형":
			skillType = SkillType.Energy;
			break;
		case "회피형":
			skillType = SkillType.Evade;
			break;
		case "방어형":
			skillType = SkillType.Defence;
			break;
		case "특수형":
			skillType = SkillType.Subtype;
			break;
		}
		return skillType;
	}
	
	public void Init(Dictionary<string, object> table)
	{
		// Clearing first lets Init run again to reload data without Add throwing on duplicate
		// keys.
		if(_skills.Count > 0) {
			_skills.Clear();
		}
		
		Dictionary<string, object> sheet = table["DualX_Design_Database - D_GearSkill"] as Dictionary<string, object>;
		
		// Rows are fetched by the string keys "0", "1", and so on, so the sheet needs consecutive
		// keys from zero. Row i becomes SkillKind i, so the row order must follow the enum order.
		for(int i=0; i<sheet.Count; i++) {
			Dictionary<string, object> row = sheet[i.ToString()] as Dictionary<string, object>;
			
			// The invariant culture makes "0.5" parse the same under any device locale. Only
			// EffectTime is scaled by 0.001, so 1500 becomes 1.5, while the cooldown is stored
			// unscaled.
			_skills.Add((SkillKind)i, new SkillInfo(StringToSkillType((string)row["SkillType"]),
				int.Parse((string)row["RequiredSP"]), float.Parse((string)row["SkillCooltime"], CultureInfo.InvariantCulture), 
				float.Parse((string)row["EffectTime"], CultureInfo.InvariantCulture) * 0.001f, int.Parse((string)row["AttackCount"]), 
				int.Parse((string)row["RequiredLevel"])));
		}
	}
	
	public Skill GetSkillInstance(SkillKind skillKind)
	{
		Skill skill = null;
		
		// Each case creates a new, separately named GameObject carrying the matching component.
		// Empty, and any kind without a case, leaves skill null.
		switch(skillKind) {
		case SkillKind.TimeZone:
			skill = new GameObject("TimeZoneSkill").AddComponent<TimeZoneSkill>();
			break;
		case SkillKind.TurnAround:
			skill = new GameObject("TurnAroundSkill").AddComponent<TurnAroundSkill>();
			break;
		case SkillKind.Flare:
			skill = new GameObject("FlareSkill").AddComponent<FlareSkill>();
			break;
		case SkillKind.Rocket:
			skill = new GameObject("RocketSkill").AddComponent<RocketSkill>();
			break;
		case SkillKind.Deluge:
			skill = new GameObject("DelugeSkill").AddComponent<DelugeSkill>();
			break;
		case SkillKind.ShockWave:
			skill = new GameObject("ShockWaveSkill").AddComponent<ShockWaveSkill>();
			break;
		case SkillKind.Rolling:
			skill = new GameObject("RollingSkill").AddComponent<RollingSkill>();
			break;
		case SkillKind.PlasmaShield:
			skill = new GameObject("PlasmaShieldSkill").AddComponent<PlasmaShieldSkill>();
			break;
		case SkillKind.SkyMine:
			skill = new GameObject("SkyMineSkill").AddComponent<SkyMineSkill>();
			break;
		case SkillKind.MachineGun:
			skill = new GameObject("MachinGunSkill").AddComponent<MachineGunSkill>();
			break;
		case SkillKind.PlasmaGatlingGun:
			skill = new GameObject("PlasmaGatlingGunSkill").AddComponent<PlasmaGatlingGunSkill>();
			break;
		case SkillKind.ConcentratedFire:
			skill = new GameObject("ConcentratedFireSkill").AddComponent<ConcentratedFireSkill>();
			break;
		case SkillKind.SpinDivision:
			skill = new GameObject("SpinDivisionSkill").AddComponent<SpinDivisionSkill>();
			break;
		case SkillKind.FollowGuided:
			skill = new GameObject("FollowGuidedSkill").AddComponent<FollowGuidedSkill>();
			break;
		case SkillKind.LaserCannon:
			skill = new GameObject("LaserCannonSkill").AddComponent<LaserCannonSkill>();
			break;
		case SkillKind.SteelOfStar:
			skill = new GameObject("SteelOfStarSkill").AddComponent<SteelOfStarSkill>();
			break;
		case SkillKind.ArcGun:
			skill = new GameObject("ArcGunSkill").AddComponent<ArcGunSkill>();
			break;
		case SkillKind.DiplomaticAbility:
			skill = new GameObject("DiplomaticAbilitySkill").AddComponent<DiplomaticAbilitySkill>();
			break;
		case SkillKind.Microbot:
			skill = new GameObject("MicrobotSkill").AddComponent<MicrobotSkill>();
			break;
		case SkillKind.BlackHole:
			skill = new GameObject("BlackHoleSkill").AddComponent<BlackHoleSkill>();
			break;
		case SkillKind.ReflectionShield:
			skill = new GameObject("ReflectionShieldSkill").AddComponent<ReflectionShieldSkill>();
			break;
		case SkillKind.Twins:
			skill = new GameObject("TwinsSkill").AddComponent<TwinsSkill>();
			break;
		case SkillKind.Empty:
			skill = null;
			break;
		}
		
		// Only a created skill receives its info. The lookup throws if Init did not load that
		// kind.
		if(skill != null) {
			skill.SetSkillInfo(GetSkillInfo(skillKind));
		}
		
		return skill;
	}
	
	public SkillInfo GetSkillInfo(SkillKind skillKind)
	{
		// The dictionary indexer throws KeyNotFoundException for a kind that Init never added.
		return _skills[skillKind];
	}
}
