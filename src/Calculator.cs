/*
 * Static helpers shared across the game. They turn gameplay values into levels, scores and reward
 * points, build sprite, icon and prefab names from numbers and enums, and parse a compact
 * timestamp. They also resolve a writable file path per platform and map between legacy and
 * protocol item enums. Most are pure functions of their arguments; the rest read ScenarioManager,
 * VersionManager, Application or the game state, or change scene objects, and ShakeChildTrans
 * keeps a shared list of transforms being shaken.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
public class Calculator {
	/// <summary>
	/// Transforms currently being shaken. ShakeChildTrans checks this list so one transform never
	/// gets two overlapping shakes fighting over its position.
	/// </summary>
	private static List <Transform> _shakeObjs = new List<Transform>();

	public static int GetPlaneLevel(float workmanship)
	{
		// The cast applies before the division, so 250.7 becomes 250, then 2, and the result is
		// level 3. Any value from 0 up to 99.99 gives level 1.
		int level = (int)workmanship / 100; 
		return level += 1;
	}

	public static float GetPlaneGapDistance(float dirValue){
		// Scales by 30 and shifts the result 15 toward zero: 1 gives 15, -1 gives -15 and 2 gives
		// 45. 0 counts as non-negative and gives -15.
		return dirValue * 30f + (dirValue >= 0? -15f : 15f);
	}
	
	public static bool IsDefendSkill(SkillType skillType)
	{
		bool result = false;
		if(skillType == SkillType.Defence
		   || skillType == SkillType.Evade
		   || skillType == SkillType.Subtype)
		{
			result = true;
		}

		return result;
	}

	/// <summary>
	/// Most modes share score + starScore * 50 and differ only in a bonus: remaining time or
	/// fighter HP. PVP counts kills alone, and unlisted modes score 0.
	/// </summary>
	public static int ScoreResult (FighterPlayInfo playInfo, ScoreType scoreType, float remainTime, int starScore)
	{
		int finalScore = 0;
		
		switch (scoreType) {
		case ScoreType.Normal:
		case ScoreType.TargetGearAttack:
		case ScoreType.RTT:
			finalScore += playInfo.score;
			finalScore += starScore * 50;
			
			break;
		case ScoreType.TimeMinus:
		case ScoreType.NRTm:
		case ScoreType.RT_N:
			// The float is truncated before multiplying, so 12.9 seconds left adds 12 * 50 = 600.
			finalScore = (int)remainTime * 50;
			finalScore += playInfo.score;
			finalScore += starScore * 50;
			
			break;
		case ScoreType.TimePlus:
		case ScoreType.NRTp:
			// Without a fighter there is no HP bonus, only score and stars.
			if (playInfo.fighter != null)
				finalScore = playInfo.fighter.hp * 100;
			finalScore += playInfo.score;
			finalScore += starScore * 50;
			
			break;
		case ScoreType.PVP:
 			// PVP ignores score and stars. For example, 3 kills against 5 enemies give 3 * 20 - 30
 			// = 30, while killing all 5 gives 100.
 			int killCount = playInfo.killCount;
			finalScore = killCount * 20;
			if (killCount < ScenarioManager.instance.currentScenarioInfo.enemyCount){
				finalScore -= 30;
			}
			
			break;
		default:
			
			break;
		}
		
		return finalScore;
		
	}
	
	public static string GearGradeSpriteNmae(int assembleCount)
	{
		return String.Format("rank_hyper_{0}", assembleCount);
	}

	public static string GearCellSpriteNmae(int assembleCount)
	{
		return String.Format("list_hyper_{0}", assembleCount);
	}

	public static Color GearAssembleCountToColor(int assembleCount)
	{
		// The assemble count is read directly as a grade value. Counts matching no listed grade
		// stay white, and Purple shows as magenta.
		GearGrade gearGrade = (GearGrade)assembleCount;
		Color result = Color.white;
		
		switch (gearGrade) {
		case GearGrade.Blue:
			result = Color.blue;
			break;
		case GearGrade.Green:
			result = Color.green;
			break;
		case GearGrade.Purple:
			result = Color.magenta;
			break;
		case GearGrade.Red:
			result = Color.red;
			break;
		case GearGrade.Yellow:
			result = Color.yellow;
			break;
		}
		return result;
	}

	public static string GetCodeName(PlaneInfo planeInfo)
	{
		// Reads skillKinds[0] and skillKinds[1], so the plane needs at least two skill entries.
		// Their numbers are joined without a separator into the last field.
		string result = string.Format("{0}-{1}-{2:D4}-{3}", 
		                              planeInfo.planeType,
		                              planeInfo.gearClass.ToString(), 
		                              planeInfo.planeKind,
		                              string.Format("{0}{1}",(int)planeInfo.skillKinds[0] ,(int)planeInfo.skillKinds[1]));
		return result;
	}
	
	public static string GetGearTypeIconName(PlaneInfo planeInfo)
	{
		string result = string.Empty;
		switch (planeInfo.planeType) {
		case PlaneType.I:
			result = "icon_class_attack";
			break;
		case PlaneType.G:
			result = "icon_class_balance";
			break;
		case PlaneType.D:
			result ="icon_class_defense";
			break;
		}
		return result;
	}

	public static IEnumerator ShakeChildTrans(Transform target, float playTime = 0.5f, float power = 0.1f, float updateTime = 0.05f){
		// Transforms without a parent, and ones already shaking, are ignored. The coroutine must
		// be started with StartCoroutine to run over time.
		if (!_shakeObjs.Contains(target) && target.parent != null) {
			_shakeObjs.Add(target);
			var originPosition = target.localPosition;
			while (playTime > 0f) {
				// Each step jumps to a fresh random offset within radius power of the starting
				// local position, not of the previous offset. With the defaults this repeats about
				// ten times over half a second.
				target.localPosition = originPosition + UnityEngine.Random.insideUnitSphere * power;
				yield return new WaitForSeconds (updateTime);
				playTime -= updateTime;
			}
			// Restores the exact start position and frees the transform for another shake.
			target.localPosition = originPosition;
			_shakeObjs.Remove (target);
		}
	}

	public static T EnumPars <T> (string value)
	{
		// Matching ignores case, and a name that is not a member throws an ArgumentException.
		return (T)Enum.Parse (typeof(T), value, true);
	}

	public static DateTime STimeStringToDateTime(string stime)
	{
		// Expects date digits before T and time digits between T and Z, as in YYYYMMDDTHHMMSSZ.
		// The last four date digits are month and day, and everything before them is the year. A
		// string lacking T or Z makes Substring throw, and the returned DateTime has Unspecified
		// kind.
		int dIndex = stime.IndexOf("T");
		int zIndex = stime.IndexOf("Z");
		string ymd = stime.Substring(0, dIndex);
		string hms = stime.Substring(dIndex+1, zIndex - (dIndex+1));
		return new DateTime(int.Parse(ymd.Substring(0, ymd.Length - 4)), 
		                    int.Parse(ymd.Substring(ymd.Length  - 4, 2)),
		                    int.Parse(ymd.Substring(ymd.Length - 2, 2)),
		                    int.Parse(hms.Substring(0, 2)),
		                    int.Parse(hms.Substring(2,2)),
		                    int.Parse(hms.Substring(4,2)));
	}

	public static string PathForDocumentsFile(string filename)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return Path.Combine(Application.persistentDataPath, filename);
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			return Path.Combine(Application.persistentDataPath, filename); 
		}
		else
		{
			// Outside mobile the file goes beside the data folder: the path is cut at its last
			// slash, so in the editor this is the project root next to Assets.
			string path = Application.dataPath;
			path = path.Substring(0, path.LastIndexOf('/'));
			return Path.Combine(path, filename);
		}
	}
	
	public static string TemplateIDToPrefabName(int templateID)
	{
		// Pads to at least four digits: 7 gives Gear0007, while 12345 gives Gear12345.
		return string.Format ("Gear{0:D4}", templateID);
	}

	public static string GetTopRankImgIcon(int ranking)
	{
		string spriteName = string.Empty;
		// The ranking screen and other states use different icon sets. Only ranks 1 to 3 get an
		// icon; others get an empty name.
		if(DuelX.StateBase.gameState == GameState.Rank)
		{
			switch(ranking)
			{
				case 1:
				    spriteName = "Rank_Icon1";
					break;
				case 2:
					spriteName = "Rank_Icon2";
					break;
				case 3:
					spriteName = "Rank_Icon3";
					break;
			}
		}
		else
		{
			switch(ranking)
			{
				case 1:
					spriteName = "Pvp_Icon1";
					break;
				case 2:
					spriteName = "Pvp_Icon2";
					break;
				case 3:
					spriteName = "Pvp_Icon3";
					break;
			}
		}

		return spriteName;
	}
	
	public static int GetRankingReward(int ranking)
	{
		int point = 0;
		// 0 means unranked and pays nothing. Ranks pay by band: 1 gets 5000, 2-5 get 2500, 6-10
		// get 1500, 11-100 get 500, 101-300 get 300, 301-500 get 100, and anything above 500 gets
		// 0.
		if(ranking == 0)
		{
			return point;
		}

		if(ranking == 1)
		{
			point =  5000;
		}
		else if(ranking <= 5)
		{
			point = 2500;
		}
		else if(ranking <= 10)
		{
			point =  1500;
		}
		else if(ranking <= 100)
		{
			point =  500;
		}
		else if(ranking <= 300)
		{
			point =  300;
		}
		else if(ranking <= 500)
		{
			point = 100;
		}
		
		return point;

	}

	public static void CollectionNotGearColorSetting(GameObject go)
	{
		// GetComponentsInChildren skips inactive objects by default, so only active MeshRenderers
		// receive the loaded material.
		var children = go.GetComponentsInChildren<MeshRenderer>();
		Material material = Resources.Load<Material>("Material/CollectionGearBlackColor");
		for(var i = 0 ; i < children.Length ; i++)
		{
			children[i].material = material;
		}
	}
	
	public static int GetSkillMaxCount(PlaneInfo planeInfo){
		
		// Gear class P allows three skills; every other class allows two.
		return planeInfo.gearClass == GearClass.P? 3 : 2;
	}

	public static string GetAppVersionLabelString()
	{
		// Builds Ver, then the application version with PublishVersionCode in parentheses, then
		// VersionManager's appVersion in parentheses. Version A and app version B give Ver A(44)
		// (B).
		return string.Format ("Ver {0} ({1})", Application.version+ "("+PublishVersionCode+")", VersionManager.instance.appVersion);
	}
    const int PublishVersionCode = 44;

    /// <summary>レガシーなアイテム列挙子からProtocolなアイテム列挙子を生成する</summary>
    public static NewItemKind ToNewItemKind(ItemKind kind) {
        // Eight legacy kinds map one-to-one to protocol kinds, and any other kind becomes
        // AssembleItem. ToLegacyItemKind is the exact inverse for those eight.
        NewItemKind result = NewItemKind.AssembleItem;

        switch (kind) {
            case ItemKind.AttackSkillItem:
                result = NewItemKind.Exp200;
                break;

            case ItemKind.DefenceSkillItem:
                result = NewItemKind.Workmanship200;
                break;

            case ItemKind.ExpItem:
                result = NewItemKind.Exp100;
                break;

            case ItemKind.HPItem:
                result = NewItemKind.Workmanship50;
                break;

            case ItemKind.ImportItem:
                result = NewItemKind.Exp70;
                break;

            case ItemKind.ShieldItem:
                result = NewItemKind.Workmanship70;
                break;

            case ItemKind.SPItem:
                result = NewItemKind.Exp50;
                break;

            case ItemKind.WorkmanshipItem:
                result = NewItemKind.Workmanship100;
                break;
        }
        return result;
    }

    /// <summary>新Protocolにある列挙子からレガシーの列挙子を保管する</summary>
    public static ItemKind ToLegacyItemKind(NewItemKind kind) {
        // Mirrors ToNewItemKind, so converting one of the eight kinds there and back returns it
        // unchanged; unmatched kinds fall back to AssembleItem.
        var result = ItemKind.AssembleItem;

        switch (kind) {
        case NewItemKind.Exp200:
            result = ItemKind.AttackSkillItem;
            break;
            
        case NewItemKind.Workmanship200:
            result = ItemKind.DefenceSkillItem;
            break;
            
        case NewItemKind.Exp100:
            result = ItemKind.ExpItem;
            break;
            
        case NewItemKind.Workmanship50:
            result = ItemKind.HPItem;
            break;
            
        case NewItemKind.Exp70:
            result = ItemKind.ImportItem;
            break;
            
        case NewItemKind.Workmanship70:
            result = ItemKind.ShieldItem;
            break;
            
        case NewItemKind.Exp50:
            result = ItemKind.SPItem;
            break;
            
        case NewItemKind.Workmanship100:
            result = ItemKind.WorkmanshipItem;
            break;
        }
        return result;
    }
}
