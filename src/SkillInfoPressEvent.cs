/*
 * Passes press and hover changes to the gear-info popup along with this slot's index and
 * transform; the current state must be DuelX.Info.
 */
using UnityEngine;

public class SkillInfoPressEvent : MonoBehaviour
{
	public int _skillIndex;			// 스킬/스킬팝업의 번호

	void OnPress(bool isDown)
	{
        (DuelX.StateBase.currentState as DuelX.Info)._gearInfoGUI.SkillInfoPopup(isDown, _skillIndex, transform);
	}

	void OnHover(bool isOver)
	{
        (DuelX.StateBase.currentState as DuelX.Info)._gearInfoGUI.SkillInfoPopup(isOver, _skillIndex, transform);
	}
}
