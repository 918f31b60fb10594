/*
 * Fills the skill popup. The name and description come from localized keys built from the skill
 * kind, with "Exp" added for the description, and the SP cost, cooldown and required level go into
 * localized format strings.
 */
using UnityEngine;

/* 스킬 정보 팝업 GUI */
public class SkillInfoPopupGUI : MonoBehaviour
{
    public UILabel _name;
	public UILabel _explanation;
	public UILabel _sp;
	public UILabel _time;
	public UILabel _enableLevel;
	
	/* 스킬 종류에 따른 팝업 정보 셋팅 */
	public void SetSkillInfo(SkillKind skillKind)
	{
        _name.text = TextLanguage.GetText(skillKind.ToString());
		_explanation.text = TextLanguage.GetText(skillKind.ToString() + "Exp");
		
        SkillInfo info = SkillManager.instance.GetSkillInfo(skillKind);

		_sp.text = string.Format(TextLanguage.GetText("SkillSP"), info.consumeSp);
		_time.text = string.Format(TextLanguage.GetText("SkillReuseTime"), info.coolTime);
		_enableLevel.text = string.Format(TextLanguage.GetText("SkillNeedLevel"), info.enableLevel);
	}
}
