// The game's own gear panel of the hangar (Info): the chosen plane's name, level, workmanship, grade, stats and skills, with a skill tooltip on press.
using UnityEngine;

/// <summary>
/// Shows one plane. Pressing a skill icon (SkillInfoPressEvent) shows that skill's details beside
/// the icon until the press ends.
/// </summary>
public class GearInfoGUI : MonoBehaviour
{
	public UILabel _planeName;
	public UILabel _level;
	public UILabel _workmanship;
	public UIProgressBar _workmanshipProgress;
	public UILabel _assembleCount;
	public UISprite _typeIcon;
	public UISprite _classIcon;
	public UISprite _gradeImg;
	public SkillSlotInfoGUI _skillSlot;
	public StatValueGUI _stat;
	public SkillInfoPopupGUI _skillInfoPopup;
	/// <summary>The label of the mix (assemble) button; the button is its parent.</summary>
	public UILabel _mixText;

	private PlaneInfo _planeInfo;

	public void SetPlaneInfo(PlaneInfo planeInfo)
	{
		_planeInfo = planeInfo;

		_planeName.text = TextLanguage.GetText(Calculator.TemplateIDToPrefabName(planeInfo.planeKind));
		_level.text = planeInfo.level.ToString();
		// Each level holds 100 workmanship; level 10 is the top and shows full.
		float progress = planeInfo.level >= 10 ? 1f : planeInfo.currentWorkmanship / 100f;
		_workmanshipProgress.value = progress;
		_workmanship.text = string.Format("{0}/100", (int)(progress * 100f));
		_assembleCount.text = planeInfo.assembleCount.ToString();

		_typeIcon.spriteName = Calculator.GetGearTypeIconName(planeInfo);
		_typeIcon.color = Calculator.GearAssembleCountToColor(planeInfo.assembleCount);
		_classIcon.spriteName = "Class_" + planeInfo.gearClass.ToString();
		_gradeImg.spriteName = Calculator.GearGradeSpriteNmae(planeInfo.assembleCount);

		_skillSlot.SetSkillSlot(planeInfo);
		_stat.SetPlaneStat(new PlaneStat(planeInfo.totalHp, planeInfo.totalSp, planeInfo.totalMissileMinimum, planeInfo.totalWorkmanshipBonus,
			planeInfo.totalMissileFullCount, planeInfo.totalImportBonus, planeInfo.totalSkillCoolTimeBonus, planeInfo.totalExpBonus));

		_mixText.text = TextLanguage.GetText("AssembleSort");
		_skillInfoPopup.gameObject.SetActive(false);
	}

	public PlaneInfo planeInfo
	{
		get { return _planeInfo; }
	}

	/// <summary>
	/// While pressed, shows the skill in slot skillIndex next to the pressed icon; an empty or
	/// missing slot shows nothing. Releasing hides it.
	/// </summary>
	public void SkillInfoPopup(bool isDown, int skillIndex, Transform pressTrans)
	{
		if (!isDown || _planeInfo == null || skillIndex < 0 || skillIndex >= _planeInfo.skillKinds.Count
			|| _planeInfo.skillKinds[skillIndex] == SkillKind.Empty)
		{
			_skillInfoPopup.gameObject.SetActive(false);
			return;
		}

		_skillInfoPopup.SetSkillInfo(_planeInfo.skillKinds[skillIndex]);
		_skillInfoPopup.transform.position = pressTrans.position;
		_skillInfoPopup.gameObject.SetActive(true);
	}
}
