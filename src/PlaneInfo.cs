/*
 * Holds one gear's template data and progression: ids, skill list, type, class, grade, prices, a
 * base stat block and a list of upgrade stat blocks. Workmanship accumulates up to 900, and the
 * level is recomputed from it through Calculator.GetPlaneLevel. AddWorkmanship also unlocks fixed
 * upgrade bonuses and skill slots at level thresholds, then writes the plane back to
 * PlaneInventory when something changed. The total properties combine the base block with either
 * all upgrade blocks or only those up to the current gear grade.
 */
using System.Collections.Generic;
using UnityEngine;


public class PlaneInfo {

	int _templateID; //Server Plane Template ID
	int _modelID; //3D Model ID
	List<SkillKind> _skillKinds;//skillList 4  설정 

	PlaneType _planeType;
	GearClass _gearClass; //기어 등급 


	GearGrade _gearGrade;//업그레이드 단계

	int _skillOpenCount;
	int _assembleCount; //Assemble Count of Part.
	float _totalWorkmanship; //Total workmanship of Plane. 값이 100 높을때마다 레벨업 , 총 900 
	int _level; //1 ~ 10

	int _goldPrice; //Plane price
	int _jewelPrice;

	PlaneStat _defaultStat; //default stat
	List<PlaneStat> _upgradeStat = new List<PlaneStat>(); //Upgrade stat

	/// <summary>
	/// Copy constructor. The stat blocks are copied into new PlaneStat objects, but the skill list
	/// is the same List object as the source's, so changing it through one plane changes both.
	/// </summary>
	public PlaneInfo(PlaneInfo planeInfo) {
		_templateID = planeInfo.planeKind;
		_modelID = planeInfo.planeModel;
		_skillKinds = new List<SkillKind>();

		_skillKinds = planeInfo.skillKinds;

		_planeType = planeInfo.planeType;

		_assembleCount = planeInfo.assembleCount;
		_totalWorkmanship = planeInfo.totalWorkmanship;
		_level = planeInfo.level; 
		_goldPrice = planeInfo.goldPrice;
		_jewelPrice = planeInfo.jewelPrice;

		_defaultStat = new PlaneStat (planeInfo.defaultStat);

		_upgradeStat.Clear ();
		// Copies every upgrade block of the source, so grade-limited totals keep working for the
		// copy at the same grade.
		for (int i = 0; i < planeInfo._upgradeStat.Count; i++) {
			_upgradeStat.Add(new PlaneStat(planeInfo.upgradeStat[i]));
		}
		_gearGrade = planeInfo.gearGrade;
		_gearClass = planeInfo.gearClass;
		_skillOpenCount = planeInfo.skillOpenCount;

	}

	/// <summary>
	/// Builds a fresh level-1 plane with no workmanship and no assembled parts. Exactly one
	/// all-zero upgrade block is created at index 0, which AddWorkmanship later fills in.
	/// Grade-limited totals need one block per grade up to the current one.
	/// </summary>
	public PlaneInfo(int templateID, int modelID,
	                 PlaneType planeType,List<SkillKind> skillKinds,
	                 int goldPrice, int jewelPrice,
	                 int missileFullCount, int hp, int sp, int missileMinimum,
	                 float workmanshipBonus, float importBonus, float skillCoolTimeBonus, float expBonus,
	                 GearClass gearClass=GearClass.B, GearGrade gearGrades=GearGrade.Default,int skillOpenCount=0) {

		_templateID = templateID;
		_modelID = modelID;
		_skillKinds = new List<SkillKind>();
		_skillKinds = skillKinds;
		_planeType = planeType;
		_assembleCount = 0;
		_totalWorkmanship = 0;
		_level = 1;
		_goldPrice = goldPrice;
		_jewelPrice = jewelPrice;

		_defaultStat = new PlaneStat (hp, sp, missileMinimum, workmanshipBonus, missileFullCount, importBonus, skillCoolTimeBonus, expBonus);
		_upgradeStat.Add (new PlaneStat(0, 0, 0, 0, 0, 0, 0, 0));
		_gearGrade = gearGrades;
		_gearClass =  gearClass;
		_skillOpenCount = skillOpenCount; //IsSkillOpen 으로 판단하기때문에 0 으로 초기화한다..
	}

	public int planeKind {
		get {
			return _templateID;
		}
	}

	public int planeModel {
		get {
			return _modelID;
		}
	}

	public List<SkillKind> skillKinds {
		get{
			return _skillKinds;}
	}

	/// <summary>
	/// Stores the caller's list itself, not a copy.
	/// </summary>
	public void SetSkillKinds(List<SkillKind> skillList){
		_skillKinds = skillList;
	
	}


	public PlaneType planeType {
		get {
			return _planeType;
		}
	}

	public int assembleCount {
		set {
			_assembleCount = value;
			// Values above 5 are clamped to 5; negative values are stored unchanged.
			if(_assembleCount > 5) {
				_assembleCount = 5;
			}
		}
		get {
			return _assembleCount;
		}
	}

	public float totalWorkmanship {
		get{return _totalWorkmanship;}
	}

	/// <summary>
	/// Progress within the current 100-point step; e.g. a total of 250 gives 50, and the 900 cap
	/// gives 0.
	/// </summary>
	public float currentWorkmanship {
		get{
			return _totalWorkmanship % 100f;
			}
	}

	/// <summary>
	/// Replaces the total (capped at 900) and recomputes the level. Unlike AddWorkmanship, it
	/// unlocks no bonuses and does not save to the inventory.
	/// </summary>
	public void SetWorkmanship(float exp) {
		_totalWorkmanship = exp;
		if(_totalWorkmanship > 900f) {
			_totalWorkmanship = 900f;
		}
		_level = Calculator.GetPlaneLevel(_totalWorkmanship);
	}

	/// <summary>
	/// Adds workmanship, caps the total at 900 and recomputes the level, then applies the unlocks
	/// for that level. Each bonus is set only while its field in the first upgrade block is still
	/// zero, so repeated calls never stack it.
	/// </summary>
	public void AddWorkmanship(float addValue) {
		_totalWorkmanship += addValue;
		if(_totalWorkmanship > 900f) {
			_totalWorkmanship = 900f;
		}

		_level = Calculator.GetPlaneLevel(_totalWorkmanship);

		bool isChangedStat = false;
		bool isChangedSkillCount = false;


		// Example: a level 8 plane with an empty first upgrade block and no skill slot open gets
		// hp 1, sp 15 and one open slot. At level 10 it also gets a skill cooldown bonus of 1 and
		// as many open slots as Calculator.GetSkillMaxCount allows.
		if (_level == 10) {//10랩이면

			if (_upgradeStat [0]._hp == 0) {

				_upgradeStat [0]._hp = 1;
				isChangedStat = true;

			}
			if (_upgradeStat [0]._sp == 0) {

				_upgradeStat [0]._sp = 15;
				isChangedStat = true;
			}

			if (_upgradeStat [0]._skillCoolTimeBonus == 0.0f) {

				_upgradeStat [0]._skillCoolTimeBonus = 1f;
				isChangedStat = true;
			}

			if (_skillOpenCount < Calculator.GetSkillMaxCount(this)) {

				_skillOpenCount = Calculator.GetSkillMaxCount(this);
				isChangedSkillCount = true;
			}
		} else if (_level >= 7) {//7~9
			//강화단계 증가
			if (_upgradeStat [0]._hp == 0) {
				_upgradeStat [0]._hp = 1;
				isChangedStat = true;
			}
			if (_upgradeStat [0]._sp == 0) {
				_upgradeStat [0]._sp = 15;
				isChangedStat = true;
			}

			if (_skillOpenCount < 1) {
				_skillOpenCount = 1; //0이 아닌 1로
				isChangedSkillCount = true;
			}
		} else if (_level >= 5) {
			// Levels 5 and 6 only open the first skill slot and change no stats.
			if (_skillOpenCount < 1) {
				_skillOpenCount = 1;
				isChangedSkillCount = true;
			}
		} else if (_level >= 3) {
			// Levels 3 and 4 add only the hp bonus and open no skill slot.
			if (_upgradeStat [0]._hp == 0) {
				//3, 4 레벨의 기체는 강화 1단계 진행되므로, 체력 증가함.
				_upgradeStat [0]._hp = 1;
				isChangedStat = true;
			}	
		}

		// Saved only when something changed, and only if the inventory holds this exact object,
		// found again through its UID.
		if (isChangedStat || isChangedSkillCount) {
			PlaneInventory ins = PlaneInventory.instance;
			if (ins.planes.ContainsValue (this))
				ins.SetPlaneData (ins.PlaneInfoToUID (this), this);
		}
	}

	public int level{
		get{return _level;}
	}

	public int goldPrice{
		get{return _goldPrice;}
		set{_goldPrice = value;}
	}

	public int jewelPrice{
		get{return _jewelPrice;}
	}

	public PlaneStat defaultStat {
		get{return _defaultStat;}
	}

	public int hp {
		get { return _defaultStat._hp;}
	}

	/// <summary>
	/// Base HP never goes below 1; zero or negative input is stored as 1.
	/// </summary>
	public void SetHp(int hp) {

		if (hp <= 0) {
			hp=1;
		}
		

		_defaultStat._hp = hp;
	}
	public int sp {
		get{return _defaultStat._sp;}
	}

	public void SetSp(int sp) {
		_defaultStat._sp = sp;
	}

	public int missileMinimum{
		get { return _defaultStat._missileMinimum;}
		set{_defaultStat._missileMinimum = value;}
	}

	public float workmanshipBonus{
		get{return _defaultStat._workmanshipBonus;}
		set{_defaultStat._workmanshipBonus = value;}
	}

	public int missileFullCount{
		get{return _defaultStat._missileFullCount;}
		set{_defaultStat._missileFullCount = value;}
	}

	public float importBonus{
		get{return _defaultStat._importBonus;}
		set{_defaultStat._importBonus = value;}
	}

	public float skillCoolTimeBonus{
		get{return _defaultStat._skillCoolTimeBonus;}
		set{_defaultStat._skillCoolTimeBonus = value;}
	}

	public float expBonus{
		get{return _defaultStat._expBonus;}
		set{_defaultStat._expBonus = value;}
	}

	public List<PlaneStat> upgradeStat {
		get{return _upgradeStat;}
	}

	/// <summary>
	/// Sums the base value with every upgrade block regardless of gear grade, unlike TotalStat,
	/// which stops at the current grade.
	/// </summary>
	public int totalHp{
		get{
			int total = 0;
			for (int i=0;i<_upgradeStat.Count;i++)
				total += _upgradeStat[i]._hp;
			return _defaultStat._hp + total;
		}
	}

	public int totalSp{
		get{
			int total = 0;
			for (int i=0;i<_upgradeStat.Count;i++)
				total += _upgradeStat[i]._sp;
			return _defaultStat._sp + total;
		}
	}

	public int totalMissileMinimum{
		get{
			int total = 0;
			for (int i=0;i<_upgradeStat.Count;i++)
				total += _upgradeStat[i]._missileMinimum;
			return _defaultStat._missileMinimum + total;
		}
	}

	public float totalWorkmanshipBonus{
		get{
			float total = 0;
			for (int i=0;i<_upgradeStat.Count;i++)
				total += _upgradeStat[i]._workmanshipBonus;
			return _defaultStat._workmanshipBonus + total;
		}
	}

	public int totalMissileFullCount{
		get{
			int total = 0;
			for (int i=0;i<_upgradeStat.Count;i++)
				total += _upgradeStat[i]._missileFullCount;
			return _defaultStat._missileFullCount + total;
		}
	}

	public float totalImportBonus{
		get{
			float total = 0;
			for (int i=0;i<_upgradeStat.Count;i++)
				total += _upgradeStat[i]._importBonus;
			return _defaultStat._importBonus + total;
		}
	}

	public float totalSkillCoolTimeBonus{
		get{
			float total = 0;
			for (int i=0;i<_upgradeStat.Count;i++)
				total += _upgradeStat[i]._skillCoolTimeBonus;
			return _defaultStat._skillCoolTimeBonus + total;
		}
	}

	public float totalExpBonus{
		get{
			float total = 0;
			for (int i=0;i<_upgradeStat.Count;i++)
				total += _upgradeStat[i]._expBonus;
			return _defaultStat._expBonus + total;
		}
	}

	/// <summary>
	/// Only blocks 0 through (int)_gearGrade are summed, so the list must hold at least that many
	/// blocks plus one. Base stats are not included.
	/// </summary>
	public PlaneStat TotalUpgradeStat {
		get {
			int hp = 0;
			int sp = 0;
			int missileMinimum = 0;
			float workmanshipBonus = 0;
			int missileFullCount = 0;
			float importBonus = 0;
			float skillCoolTimeBonus = 0;
			float expBonus = 0;
			for (int i=0; i<=(int)_gearGrade; i++) {
				hp += _upgradeStat [i]._hp;
				sp += _upgradeStat [i]._sp;
				missileMinimum += _upgradeStat [i]._missileMinimum;
				workmanshipBonus += _upgradeStat [i]._workmanshipBonus;
				missileFullCount += _upgradeStat [i]._missileFullCount;
				importBonus += _upgradeStat [i]._importBonus;
				skillCoolTimeBonus += _upgradeStat [i]._skillCoolTimeBonus;
				expBonus += _upgradeStat [i]._expBonus;
			}
			return new PlaneStat (hp, sp, missileMinimum, workmanshipBonus, missileFullCount, importBonus, skillCoolTimeBonus, expBonus);
		}
	}


	/// <summary>
	/// Base stats plus the upgrade blocks up to the current grade; e.g. base hp 10 with
	/// (int)_gearGrade 1 and blocks of hp 1 and 2 gives 13.
	/// </summary>
	public PlaneStat TotalStat {
		get {
			int hp = _defaultStat._hp;
			int sp = _defaultStat._sp;
			int missileMinimum = _defaultStat._missileMinimum;
			float workmanshipBonus = _defaultStat._workmanshipBonus;
			int missileFullCount = _defaultStat._missileFullCount;
			float importBonus = _defaultStat._importBonus;
			float skillCoolTimeBonus = _defaultStat._skillCoolTimeBonus;
			float expBonus = _defaultStat._expBonus;

			for (int i=0; i<=(int)_gearGrade; i++) {
				hp += _upgradeStat [i]._hp;
				sp += _upgradeStat [i]._sp;
				missileMinimum += _upgradeStat [i]._missileMinimum;
				workmanshipBonus += _upgradeStat [i]._workmanshipBonus;
				missileFullCount += _upgradeStat [i]._missileFullCount;
				importBonus += _upgradeStat [i]._importBonus;
				skillCoolTimeBonus += _upgradeStat [i]._skillCoolTimeBonus;
				expBonus += _upgradeStat [i]._expBonus;
			}

			return new PlaneStat (hp, sp, missileMinimum, workmanshipBonus, missileFullCount, importBonus, skillCoolTimeBonus, expBonus);
		}
	}

	public GearGrade gearGrade {
		get {
			return _gearGrade;
		}
	}

	public void SetGearGrade(GearGrade gearGrade) {
		_gearGrade = gearGrade;
	}

	public GearClass gearClass {
		get {
			return _gearClass;
		}
	}

	public void SetGearClass(GearClass gearClass) {
		_gearClass = gearClass;
	}

	/// <summary>
	/// The setter does no range check; AddWorkmanship only ever raises the count.
	/// </summary>
	public int skillOpenCount {
		get { return _skillOpenCount;}
		set{ _skillOpenCount = value; }
	}

	/// <summary>
	/// Overwrites the fields of the existing base block in place, so anyone holding the object from
	/// defaultStat sees the new values.
	/// </summary>
	public void SetDefaultStat(int hp, int sp, int missileMinimum,
	                           float workmanshipBonus, int missileFullCount, 
	                           float importBonus, float skillCoolTimeBonus, float expBonus) {
		_defaultStat._hp = hp;
		_defaultStat._sp = sp;
		_defaultStat._missileMinimum = missileMinimum;
		_defaultStat._workmanshipBonus = workmanshipBonus;
		_defaultStat._missileFullCount = missileFullCount;
		_defaultStat._importBonus = importBonus;
		_defaultStat._skillCoolTimeBonus = skillCoolTimeBonus;
		_defaultStat._expBonus = expBonus;
	}

	/// <summary>
	/// Stores the given list itself, so later changes to it by the caller show up here. The list
	/// must cover every grade that TotalStat will read.
	/// </summary>
	public void SetUpgradeStat(List<PlaneStat> planeStat) {
		_upgradeStat = planeStat;
	}


}
