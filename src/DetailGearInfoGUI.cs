/*
 * Builds and runs a popup that shows one plane's details in three scrollable sections: skill, gear
 * and stat. The static SetDetailGearInfoGUI instantiates the prefab under a GUI root and calls
 * ShowDetailGearInfoGUI. That method registers the popup with PopupManager, fills the labels, stat
 * rows and first skill, and requests the 3D model, which arrives later through SetModel. Tab
 * buttons set a target scroll value that Update eases toward each frame, while also highlighting
 * the tab whose band holds the current scroll value. CloseGUI undoes the push, runs the caller's
 * callback and destroys the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class DetailGearInfoGUI : MonoBehaviour, IPopup
{
	/// <summary>
	/// Points to the most recently created popup; each call to SetDetailGearInfoGUI overwrites it.
	/// </summary>
	public static DetailGearInfoGUI _detailGearInfoGUI = null;
	
	public UILabel _skill;
	public UILabel _gear;
	public UILabel _stat;
	
	public UILabel _hp;
	public UILabel _sp;
	public UILabel _exp;
	public UILabel _workmanship;
	public UILabel _import;
	public UILabel _skillCoolTime;
	public UILabel _missileMinimum;
	public UILabel _missileFullCount;
	public UILabel _identify;
	
	public UISprite _typeIcon;
	public UISprite _gradeImg;
	public UILabel _level;
	public UILabel _planeName;
	public UILabel _assembleCount;
	public SkillSlotInfoGUI _skillSlot;
	public UISprite _classIcon;
	
	public GameObject _scrollView;
	
	public Transform _gearObjPoint;
	
	[Header("Stat")]
	public StatValueGUI _mainStat;
	public StatValueGUI _resultStat;
	public StatValueGUI[] _gradeStats;
	public StatValueGUI _defaultUpgradeStat;
	
	[Header("Skill")]
	public UILabel _skillName;
	public UILabel _skillType;
	public UISprite _skillIcon;
	public UILabel _skillExp;
	public UILabel _skillSp;
	public UILabel _skillRsetTime;
	public UILabel _skillContinueTime;
	public UILabel _skillEnableLevel;
	
	public UIScrollBar _infoScrollBar;
	
	/// <summary>
	/// While true, Update moves _infoScrollBar toward _targetScrollValue; it is cleared once the
	/// bar is snapped to the target.
	/// </summary>
	private bool _autoScroll = false;
	private float _targetScrollValue = 0.5f;
	
	public GameObject _skillTabChoice;
	public GameObject _gearTabChoice;
	public GameObject _statTabChoice;
	
	[Header("Left/Right Button")]
	public GameObject _left;
	public GameObject _right;

	/// <summary>
	/// Kept from ShowDetailGearInfoGUI so the skill slot buttons can later look up skillKinds.
	/// </summary>
	private PlaneInfo _planeInfo;
	
	private EventCall closeCallback;
	
	public IPopup getInstance ()
	{
		return this;
	}
	
	public void Close ()
	{
		CloseGUI();
	}
	
	/// <summary>
	/// Pops the popup stack before invoking the callback, then destroys the whole prefab instance
	/// including the model under _gearObjPoint.
	/// </summary>
	public void CloseGUI()
	{
		PopupManager.getInstance.Pop();
		
		if(closeCallback != null)
		{
			closeCallback();
		}
		
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Entry point for opening the popup; isMixResult decides whether the total-stat row is shown.
	/// The instance gets an identity local transform so it sits at the root's origin at its prefab
	/// size.
	/// </summary>
	public static void SetDetailGearInfoGUI(PlaneInfo planeInfo, Transform guiRoot, bool isMixResult, EventCall closeCallback)
	{
		Transform DetailGearInfoGUITransForm = Instantiate(Resources.Load<GameObject>("Prefab/GUI/DetailGearInfo")).transform;
		DetailGearInfoGUITransForm.parent = guiRoot;
		DetailGearInfoGUITransForm.localPosition = Vector3.zero;
		DetailGearInfoGUITransForm.localScale = Vector3.one;
		DetailGearInfoGUITransForm.localRotation = Quaternion.identity;
		
		_detailGearInfoGUI = DetailGearInfoGUITransForm.GetComponent<DetailGearInfoGUI>();
		
		_detailGearInfoGUI._classIcon.spriteName = "Class_" + planeInfo.gearClass.ToString();
		_detailGearInfoGUI.ShowDetailGearInfoGUI(planeInfo, isMixResult);
		_detailGearInfoGUI.closeCallback = closeCallback;
		
		SoundManager.instance.PlayOneShotGUI(SoundManager.instance._popupView);
	}
	
	private void ShowDetailGearInfoGUI(PlaneInfo planeInfo, bool isMixResult)
	{
		// Registers with PopupManager; CloseGUI later undoes this with Pop.
		PopupManager.getInstance.Push(this);
		_planeInfo = planeInfo;
		
		gameObject.SetActive(true);
		
		_skill.text = TextLanguage.GetText("Skill");
		_gear.text = TextLanguage.GetText("Gear");
		_stat.text = TextLanguage.GetText("Stat");
		
		_hp.text = TextLanguage.GetText("HP");
		_sp.text = TextLanguage.GetText("SP");
		_exp.text = TextLanguage.GetText("ExpBonus");
		_workmanship.text = TextLanguage.GetText("WorkmanshipBonus");
		_import.text = TextLanguage.GetText("ImportBonus");
		_skillCoolTime.text = TextLanguage.GetText("SkillCoolTime");
		_missileMinimum.text = TextLanguage.GetText("MissileMinimum");
		_missileFullCount.text = TextLanguage.GetText("MissileFullCount");
		_identify.text = TextLanguage.GetText("Identify");
		
		_typeIcon.spriteName = Calculator.GetGearTypeIconName (planeInfo); 
		
		_typeIcon.color = Calculator.GearAssembleCountToColor (planeInfo.assembleCount);
		_gradeImg.spriteName = Calculator.GearGradeSpriteNmae (planeInfo.assembleCount);
		
		_level.text = planeInfo.level.ToString();
		_planeName.text = TextLanguage.GetText(Calculator.TemplateIDToPrefabName(planeInfo.planeKind));
		_assembleCount.text = planeInfo.assembleCount.ToString();
		
		_skillSlot.SetSkillSlot( planeInfo );
		
		
		
		_mainStat.SetPlaneStat(planeInfo.defaultStat);
		
		if(isMixResult)
		{
			_resultStat.SetPlaneStat(planeInfo.TotalStat);
		}
		else
		{
			_resultStat.gameObject.SetActive(false);
		}
		
		// upgradeStat[0] is not placed in _gradeStats: the loop starts from entry 1, so slot i
		// shows entry i+1 and slots past the list's end are hidden. For example, with 3 entries,
		// slots 0 and 1 show entries 1 and 2 and every later slot is hidden.
		List<PlaneStat> tempStats = planeInfo.upgradeStat;
		int currentStat = 1;
		for ( int i = 0; i < _gradeStats.Length; ++i)
		{
			if(currentStat < tempStats.Count)
			{
				_gradeStats[i].gameObject.SetActive(true);
				_gradeStats[i].SetPlaneStat(planeInfo.upgradeStat[currentStat]);
			}
			else
			{
				_gradeStats[i].gameObject.SetActive(false);
			}
			currentStat++;
		}
		
		// Step between two adjacent grade rows, which needs at least two _gradeStats. The base row
		// upgradeStat[0] is placed Count-1 steps past the first slot, just after the last visible
		// row: with 3 entries it lands at slot 2's position.
		Vector3 dir = _gradeStats[1].transform.position - _gradeStats[0].transform.position;
		
		_defaultUpgradeStat.transform.position = _gradeStats[0].transform.position + (tempStats.Count-1) * dir;
		_defaultUpgradeStat.SetPlaneStat(planeInfo.upgradeStat[0]);
		
		// gearClass becomes a zero-based skill slot: class value 1 opens slot 0, and a value of 0
		// gives -1, which SetSkillInfoGUI maps to slot 0.
		SetSkillInfoGUI((int)(planeInfo.gearClass)-1);
		
		// Removes a model left from an earlier display so only the newly requested one remains;
		// the new model is attached later by SetModel through the PlaneManager callback.
		if(_gearObjPoint.childCount > 0)
		{
			Destroy(_gearObjPoint.GetChild(0).gameObject);	
		}
		
		PlaneManager.instance.PlaneKindToPrefabInstance(planeInfo.planeKind, SetModel);
		
		// Opens on the gear section; Update eases the bar there.
		_targetScrollValue = 0.4f;
		_autoScroll = true;
	}
	
	/// <summary>
	/// Places the loaded plane model under _gearObjPoint at a fixed pose and half its prefab scale,
	/// and hides booster effects where the model has them.
	/// </summary>
	void SetModel(GameObject obj)
	{
		Transform planObj = obj.transform;
		planObj.parent = _gearObjPoint; 
		planObj.localPosition = new Vector3(-115, -20, -100);
		planObj.localEulerAngles = new Vector3(20, 190, 0);
		planObj.localScale *= 0.5f;
		
		PlaneModel planeModel = obj.GetComponent<PlaneModel>();
		if(planeModel != null && planeModel._boosterEffects != null)
		{
			planeModel._boosterEffects.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Fills the skill section from _planeInfo.skillKinds, treating index -1 as 0. An Empty slot
	/// shows only the name and clears the other labels and the icon. Needs _planeInfo, so it works
	/// only after ShowDetailGearInfoGUI.
	/// </summary>
	public void SetSkillInfoGUI(int skillIndex)
	{
		if(skillIndex == -1)
		{
			skillIndex = 0;
		}
		
		SkillKind skillKind = _planeInfo.skillKinds[skillIndex];
		
		if(skillKind != SkillKind.Empty)
		{
			SkillInfo skillInfo = SkillManager.instance.GetSkillInfo(skillKind);
			_skillName.text = TextLanguage.GetText(skillKind.ToString());
			_skillType.text = TextLanguage.GetText(skillInfo.skillType.ToString());
			_skillExp.text = TextLanguage.GetText(skillKind.ToString() + "Exp");
			_skillSp.text = string.Format(TextLanguage.GetText("SkillSP"), skillInfo.consumeSp);
			_skillRsetTime.text = string.Format(TextLanguage.GetText("SkillReuseTime"), (int)skillInfo.coolTime);
			_skillContinueTime.text = string.Format(TextLanguage.GetText("SkillContinueTime"), (int)skillInfo.continueTime);
			_skillEnableLevel.text = string.Format(TextLanguage.GetText("SkillNeedLevel"), skillInfo.enableLevel);
			_skillIcon.spriteName = skillKind.ToString();
		}
		else
		{
			_skillName.text = TextLanguage.GetText(skillKind.ToString());
			_skillType.text = string.Empty;
			_skillExp.text = string.Empty;
			_skillSp.text = string.Empty;
			_skillRsetTime.text = string.Empty;
			_skillContinueTime.text = string.Empty;
			_skillEnableLevel.text = string.Empty;
			_skillIcon.spriteName = string.Empty;
		}
	}
	
	/// <summary>
	/// Button handlers for the four skill slots, passing zero-based indexes.
	/// </summary>
	public void SkillSlot1()
	{
		SetSkillInfoGUI(0);
	}
	
	public void SkillSlot2()
	{
		SetSkillInfoGUI(1);
	}
	
	public void SkillSlot3()
	{
		SetSkillInfoGUI(2);
	}
	public void SkillSlot4()
	{
		SetSkillInfoGUI(3);
	}
	
	/// <summary>
	/// Tab buttons only set a scroll target; 0.0, 0.4 and 1.0 each fall inside the band Update uses
	/// for the skill, gear and stat tab.
	/// </summary>
	public void SkillButton()
	{
		_targetScrollValue = 0.0f;
		_autoScroll = true;
	}
	
	public void GearButton()
	{
		_targetScrollValue = 0.4f;
		_autoScroll = true;
	}
	
	public void StatButton()
	{
		_targetScrollValue = 1.0f;
		_autoScroll = true;
	}
	
	void Update()
	{
		if( _autoScroll )
		{
			// Eases by a fraction deltaTime*10 of the remaining distance per frame, about 0.17 at
			// 60 fps, so going from 0.0 to 1.0 first reaches about 0.17. Once within 0.1, the bar
			// snaps to the target and easing stops instead of creeping ever closer.
			if(_targetScrollValue != _infoScrollBar.value)
			{
				_infoScrollBar.value = Mathf.Lerp(_infoScrollBar.value, _targetScrollValue, Time.deltaTime * 10.0f);

				if ( Mathf.Abs(_targetScrollValue - _infoScrollBar.value) <= 0.1f )
				{
					_autoScroll = false;
					_infoScrollBar.value = _targetScrollValue;
				}
			}
		}
		
		// Runs every frame, also during manual scrolling: values up to 0.3 highlight skill, up to
		// 0.6 gear, and up to 1.0 stat. The choice markers are toggled only when the band's marker
		// is inactive, so they change once per band switch.
		if(_infoScrollBar.value <= 0.3f)
		{
			_skill.alpha = 1.0f;
			_gear.alpha = 0.5f;
			_stat.alpha = 0.5f;
			
			if(!_skillTabChoice.activeSelf)
			{
				_skillTabChoice.SetActive(true); 
				_gearTabChoice.SetActive(false); 
				_statTabChoice.SetActive(false); 
			}
		}
		else if(_infoScrollBar.value <= 0.6f)
		{
			_skill.alpha = 0.5f;
			_gear.alpha = 1.0f;
			_stat.alpha = 0.5f;
			
			if(!_gearTabChoice.activeSelf)
			{
				_skillTabChoice.SetActive(false); 
				_gearTabChoice.SetActive(true); 
				_statTabChoice.SetActive(false); 
			}
		}
		else if(_infoScrollBar.value <= 1.0f)
		{
			_skill.alpha = 0.5f;
			_gear.alpha = 0.5f;
			_stat.alpha = 1.0f;
			if(!_statTabChoice.activeSelf)
			{
				_skillTabChoice.SetActive(false); 
				_gearTabChoice.SetActive(false); 
				_statTabChoice.SetActive(true); 
			}
		}
	}
	
	/// <summary>
	/// Hides the left arrow at the start (below 0.01) and the right arrow at the end (above 0.99)
	/// of a scroll; both show in between.
	/// </summary>
	public void UpdateLeftRightButton (float scrollValue)
	{
		if (scrollValue < 0.01f)
		{
			_left.SetActive (false);
			_right.SetActive (true);
		}
		else if (scrollValue > 0.99f)
		{
			_left.SetActive (true);
			_right.SetActive (false);
		}
		else
		{
			_left.SetActive (true);
			_right.SetActive (true);
		}
	}
}
