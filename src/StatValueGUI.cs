/*
 * Copies a PlaneStat's fields into their labels as plain ToString text with no rounding or units,
 * except that _second1 gets the localized "Second" word. The caller must supply a stat, and the
 * labels change only when SetPlaneStat is called.
 */
using UnityEngine;

/* 능력치 정보 출력 GUI */
public class StatValueGUI : MonoBehaviour
{
	public UILabel _hp;
	public UILabel _sp;
	public UILabel _exp;
	public UILabel _workmanship;
	public UILabel _import;
	public UILabel _skillCoolTime;
	public UILabel _missileMinimum;
	public UILabel _missileFullCount;
	public UILabel _second1;
	
    /* 능력치 셋팅 */
	public void SetPlaneStat(PlaneStat planeStat)
	{
        _second1.text = TextLanguage.GetText("Second");
        _hp.text = planeStat._hp.ToString();
        _sp.text = planeStat._sp.ToString();
        _exp.text = planeStat._expBonus.ToString();
        _workmanship.text = planeStat._workmanshipBonus.ToString();
        _import.text = planeStat._importBonus.ToString();
        _skillCoolTime.text = planeStat._skillCoolTimeBonus.ToString();
        _missileMinimum.text = planeStat._missileMinimum.ToString();
        _missileFullCount.text = planeStat._missileFullCount.ToString();
	}

}
