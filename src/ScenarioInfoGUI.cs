/*
 * Fills a popup that describes one scenario: localized title and success text, its enemy list,
 * reward slots, an optional difficulty selector and the fuel cost. Show first clears anything left
 * from the previous showing and then runs the setters in turn. Hide tears down the same state and
 * deactivates the panel. A gear reward loads a plane model through the SetModel callback, which
 * parents it under the first reward slot and records it in _displayObj. The NGUI camera's "Gear"
 * layer bit is set when such a reward is shown and flipped back when the recorded models are
 * destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScenarioInfoGUI : MonoBehaviour
{
	public UILabel _scenarioTitle;
	public UILabel _enemysLabel;
	public EnemyListGUI _enemyListGUI;
	public UILabel _successCondition;
	public UILabel _rewardItemLabel;
	public UISprite[]	_rewardSlots;
	public UILabel[]	_rewardCountLabels;
	public LevelOfDifficultySelectView _lodView;
	
	[Header("Fuel Need")]
	public UILabel _fuelCountLabel;

	/// <summary>
	/// Plane models spawned for gear rewards; a non-empty list means the Gear layer bit was added
	/// to the NGUI camera mask.
	/// </summary>
	List<GameObject> _displayObj = new List<GameObject>();
	
	// Use this for initialization
	void Start () 
	{
		// The panel starts hidden, and Show activates it.
		gameObject.SetActive(false);
	}
	
	public void Show( string scenarioID )
	{
		gameObject.SetActive(true);
		SoundManager.instance.PlayOneShotGUI(SoundManager.instance._popupView);
		
		if( _displayObj.Count > 0 )
		{
			for(int i = 0; i < _displayObj.Count; i++ )
			{
				Destroy( _displayObj[i] );
			}
			_displayObj.Clear();
			// XOR flips the Gear bit back, undoing the OR in SetRewardInfo; it runs only when
			// models were recorded. "& 31" keeps the shift within 0..31.
			DuelX.CamControl.camControl.nguiCam.cullingMask ^= 1 << (LayerMask.NameToLayer("Gear") & 31);
		}
		
		// Destroy Enemy Model
		_enemyListGUI.RemoveCell();
		
		// Title
		_scenarioTitle.text = TextLanguage.GetText(string.Format("snro{0}_Name",scenarioID));
		
		// Enemy List
		_enemysLabel.text = TextLanguage.GetText("AppearEnemys");
		
		// Sucess Condition
		_successCondition.text = TextLanguage.GetText(string.Format("snro{0}_Success",scenarioID));
		
		// Reward Possible
		_rewardItemLabel.text = TextLanguage.GetText("RewardP\u200BossibleItems");
			
		SetAppearEnemys(scenarioID);
		SetRewardInfo(scenarioID);
		ShowLevelOfDifficultyGUI();
		
		SetNeedFuel();
	}
	
	void ShowLevelOfDifficultyGUI()
	{
		ScenarioManager sm = ScenarioManager.instance;
		// Checks the manager's current mission, not the scenarioID given to Show.
		if( sm.scenarioInfo[ sm.currentMissionID ].isLevelOfDifficulty )
		{
			// The selector is created on first need and reused; the else branch destroys it.
			if( _lodView == null )
				_lodView = LevelOfDifficultySelectView.InstantiateGUI(transform);
			
			_lodView.SetLevelData(ScenarioManager.instance.currentMissionID);
		}
		else
		{
			if( _lodView != null )
				Destroy(_lodView.gameObject);
		}
	}
	
	public void Hide()
	{
		if( _displayObj.Count > 0 )
		{
			for(int i = 0; i < _displayObj.Count; i++ )
			{
				Destroy( _displayObj[i] );
			}
			_displayObj.Clear();
			DuelX.CamControl.camControl.nguiCam.cullingMask ^= 1 << (LayerMask.NameToLayer("Gear") & 31);
		}
		
		gameObject.SetActive(false);
		_enemyListGUI.RemoveCell();
		
		if( _lodView != null )
			Destroy(_lodView.gameObject);
	}
	
	void SetAppearEnemys( string scenarioID )
	{
		_enemyListGUI.SetEnemyList(ScenarioManager.instance.scenarioInfo[scenarioID].enemys);
	}
	
	/// <summary>
	/// Fills slot _slotId and advances it only when the key exists. For example, with
	/// {"ExpItem":"3"} and slotId 1, slot 1 gets sprite item_ExpItem and text "3", and slotId
	/// becomes 2. int.Parse throws on a non-numeric value.
	/// </summary>
	void SetRewardItem(Dictionary<string, object> _reward,string _key,ItemKind _itemKind,ref int _slotId)
	{
		if( _reward.ContainsKey(_key) )
		{
			_rewardSlots[_slotId].spriteName = string.Format("item_{0}",_itemKind);
			int cnt = int.Parse((string)_reward[_key]);
			_rewardCountLabels[_slotId].text = cnt.ToString();
			_slotId ++;							
		}
	}
	
	public void SetRewardInfo(string scenarioID)
	{
		Dictionary<string,object> reward = ScenarioReward.instance.GetScenarioReward(scenarioID);
		int slotId = 0;
		
		// Slot 0 is blanked because the 3D model is drawn over it instead of a sprite.
		if( reward.ContainsKey("Gear1"))
		{
			_rewardSlots[slotId].spriteName = string.Empty;
			_rewardCountLabels[slotId].text = string.Empty;
			PlaneInfo pInfo = new PlaneInfo(PlaneManager.instance.GetPlaneInfo(int.Parse((string)reward["Gear1"])));
			if( reward.ContainsKey("GearClass") )
			{
				pInfo.SetGearClass( (GearClass)int.Parse((string)reward["GearClass"]) );
			}
						
			// The model arrives through the SetModel callback, which records it for later cleanup.
			PlaneManager.instance.PlaneKindToPrefabInstance(pInfo.planeKind,SetModel);
			DuelX.CamControl.camControl.nguiCam.cullingMask |= 1 << (LayerMask.NameToLayer("Gear") & 31);						
			
			slotId ++;					
		}	
		
		SetRewardItem(reward,"WorkmanshipItem",ItemKind.WorkmanshipItem,ref slotId);
		SetRewardItem(reward,"DefenceSkillItem",ItemKind.WorkmanshipItem,ref slotId);
		SetRewardItem(reward,"HPItem",ItemKind.WorkmanshipItem,ref slotId);
		SetRewardItem(reward,"ShieldItem",ItemKind.WorkmanshipItem,ref slotId);
		SetRewardItem(reward,"ImportItem",ItemKind.ExpItem,ref slotId);
		SetRewardItem(reward,"ExpItem",ItemKind.ExpItem,ref slotId);
		SetRewardItem(reward,"AttackSkillItem",ItemKind.ExpItem,ref slotId);
		SetRewardItem(reward,"SPItem",ItemKind.ExpItem,ref slotId);

		int mon = 0;
		if( reward.ContainsKey("Gold") )
		{
			mon = int.Parse((string)reward["Gold"]);
		}	
		
		// Gold shows only when positive. In this branch and the next, slotId still advances when
		// the slots are full, but nothing is written.
		if( mon > 0 )
		{
			if( slotId < _rewardSlots.Length )
			{
				_rewardSlots[slotId].spriteName = "money";
				_rewardCountLabels[slotId].text = mon.ToString();			
			}
			slotId ++;			
		}
		
		if( reward.ContainsKey("Jewel") )
		{
			if( slotId < _rewardSlots.Length )
			{
				_rewardSlots[slotId].spriteName = "gem";
				_rewardCountLabels[slotId].text = int.Parse((string)reward["Jewel"]).ToString();
			}
			slotId ++;
		}
		
		// Blanks slots left over from an earlier scenario; with 6 slots and 3 filled, slots 3 to 5
		// are cleared.
		if( slotId < _rewardSlots.Length )
		{
			for(int i=slotId; i < _rewardSlots.Length;i++)
			{
				_rewardSlots[i].spriteName = string.Empty;
				_rewardCountLabels[i].text = string.Empty;				
			}
		}
	}
	
	public void SetNeedFuel()
	{
		// Shows "x" plus the fuel count, e.g. "x5", for the current mission level.
		_fuelCountLabel.text = "x"+ MissionLevelSystem.instance.NeedFuel(MissionLevelSystem.instance.currentMissionLevel).ToString();		
	}
	
	void SetModel(GameObject obj)
	{
		Transform modelTra = obj.transform;
		
		// Places the model 40 local units along the direction from slot 0 toward the camera, so it
		// sits in front of that slot.
		Vector3 pos = -1 * (_rewardSlots[0].transform.position-DuelX.CamControl.camControl.nguiCam.transform.position);
		pos = pos.normalized * 40;
		modelTra.parent = _rewardSlots[0].transform;
		modelTra.localPosition = pos;
		modelTra.localEulerAngles = new Vector3(20,-120,0);
		modelTra.localScale *= 0.1f;
		
		_displayObj.Add(obj);
	}
}
