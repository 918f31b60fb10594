using UnityEngine;

/* 스킬 슬롯에 대한 정보 GUI */
public class SkillSlotInfoGUI : MonoBehaviour
{
    public UISprite[] _skillIcon;
	
	/* 스킬 슬롯에 해당 항목 정보 설정 */
	public void SetSkillSlot(PlaneInfo planeInfo)
	{
		int skillCount = Calculator.GetSkillMaxCount(planeInfo);
		
		UISprite thisSprite = GetComponent<UISprite>();
		if(thisSprite != null)
		{
			// 높이 기준으로 스킬 갯수에 따른 너비 계산
			int mainWidth = thisSprite.height * 120 / 57;
			int skillSpriteWidth = thisSprite.height * 50 / 57;
			
			thisSprite.width = mainWidth + (skillSpriteWidth * (skillCount - 1));			
		}
	
		// 스킬 아이콘 셋팅
		int checkCount = 0;
		for(int i = 0; i < _skillIcon.Length; i++)
		{
			// checkCount always equals i. Icons past skillCount are hidden, and skillKinds needs
			// at least skillCount entries.
			if(checkCount >= skillCount)
			{
				_skillIcon[i].gameObject.SetActive(false);
			}
			else
			{
				_skillIcon[i].gameObject.SetActive(true);
				_skillIcon[i].spriteName = planeInfo.skillKinds[i].ToString();
				// 현재 플레이어의 스킬 오픈 횟수에 따른 처리
				
				if(checkCount < planeInfo.skillOpenCount)
				{
					_skillIcon[i].color = Color.white;
				}
				else
				{
					// Skills at or beyond skillOpenCount are dimmed to 30% alpha.
					_skillIcon[i].color = new Color(1f, 1f, 1f, 0.3f);
				}
			}

			checkCount++;
		}
	}
}
