/*
 * Builds the reward listing for one scenario from a design table given to Init. PVP missions get
 * an empty result. Scenarios whose reward completion flag is set get gold and experience raised by
 * the current mission level. All other scenarios get each nonzero item, gear and currency entry
 * from the table row, plus experience and workmanship. Init must run before GetScenarioReward,
 * because every lookup reads the stored sub-table.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScenarioReward : MonoBehaviour
{
    static ScenarioReward _instance;
    /// <summary>
    /// Created lazily on first access as a new GameObject carrying this component, so the scene
    /// needs no setup.
    /// </summary>
    static public ScenarioReward instance {
        get {
            if(_instance == null) _instance = new GameObject("ScenarioReward").AddComponent<ScenarioReward>();
            return _instance;
        }
    }

    Dictionary<string, object> _rewardTable;


    public ScenarioReward()
    {

    }

    public void Init(Dictionary<string, object> rewardTable)
    {
        // Keeps only the named sheet. If that entry is not a dictionary, the field becomes null
        // and the later row lookups throw.
        _rewardTable = rewardTable["DualX_Design_Database - D_ScenarioReward"] as Dictionary<string, object>;
    }

    public Dictionary<string, object> GetScenarioReward(string scenarioID)
    {
		Dictionary<string, object> returnVal = new Dictionary<string, object>();

		if(ScenarioManager.instance.currentMission && ScenarioManager.instance.currentMission.scenarioKind == ScenarioKind.PVP) return new Dictionary<string, object>();

		if(ScenarioManager.instance.scenarioData[scenarioID]._rewardCompletion) { // 1회 이상 클리어 시
			Dictionary<string, object> reward = _rewardTable[scenarioID] as Dictionary<string,object>;

			Dictionary<string, object> levelReward = MissionLevelSystem.instance.GetCurrentLevelReward();

			// Table cells are read as strings and parsed, so a missing or non-numeric cell throws
			// here.
			int gold = int.Parse((string) reward["Gold"]);
			double exp = int.Parse((string) reward["Exp"]);

			gold += (int) levelReward["Gold"];
			// The level's Exp is a multiplier on the base, while Gold is added directly. For
			// example, base Exp "100" with a level value of 0.5 gives 150, and base Gold "200"
			// plus 50 gives 250. The casts unbox, so the level dictionary must hold an int for
			// Gold and a double for Exp.
			exp += exp * (double) levelReward["Exp"];

			returnVal.Add("Workmanship", reward["Workmanship"]);
			returnVal.Add("Gold", gold.ToString());
			returnVal.Add("Exp", exp.ToString());
		}
		else {
			// 기체
			Dictionary<string,object> gearReward = _rewardTable[scenarioID] as Dictionary<string,object>;
			// Entries equal to "0" are left out, so callers see only what the row grants. Exp and
			// Workmanship are always added, and values are passed through as stored.
			if((string) gearReward["AssembleItem"] != "0") returnVal.Add("AssembleItem", gearReward["AssembleItem"]);
			if((string) gearReward["AttackSkillItem"] != "0") returnVal.Add("AttackSkillItem", gearReward["AttackSkillItem"]);
			if((string) gearReward["DefenceSkillItem"] != "0") returnVal.Add("DefenceSkillItem", gearReward["DefenceSkillItem"]);
			if((string) gearReward["ExpItem"] != "0") returnVal.Add("ExpItem", gearReward["ExpItem"]);
			if((string) gearReward["HPItem"] != "0") returnVal.Add("HPItem", gearReward["HPItem"]);
			if((string) gearReward["ImportItem"] != "0") returnVal.Add("ImportItem", gearReward["ImportItem"]);
			if((string) gearReward["SPItem"] != "0") returnVal.Add("SPItem", gearReward["SPItem"]);
			if((string) gearReward["ShieldItem"] != "0") returnVal.Add("ShieldItem", gearReward["ShieldItem"]);
			if((string) gearReward["WorkmanshipItem"] != "0") returnVal.Add("WorkmanshipItem", gearReward["WorkmanshipItem"]);
			
			returnVal.Add("Exp", gearReward["Exp"]);

			if((string) gearReward["Gold"] != "0") returnVal.Add("Gold", gearReward["Gold"]);
			if((string) gearReward["Jewel"] != "0") returnVal.Add("Jewel", gearReward["Jewel"]);
			returnVal.Add("Workmanship", gearReward["Workmanship"]);
			
			if((string) gearReward["Gear1"] != "0") returnVal.Add("Gear1", gearReward["Gear1"]);
			if((string) gearReward["Gear2"] != "0") returnVal.Add("Gear2", gearReward["Gear2"]);
			if((string) gearReward["Gear3"] != "0") returnVal.Add("Gear3", gearReward["Gear3"]);
		}

        return returnVal;
    }
}
