using UnityEngine;

public class SkillButton : MonoBehaviour
{
	public SkillButtonKind _buttonKind;		// 스킬 버튼 종류
	public UISprite _icon;					// 스킬 아이콘
    public GameObject _unlock;				// 스킬 최초 락상태
	public UIProgressBar _progressBar;		// 스킬 쿨 프로그래스바
	public UILabel _progressLabel;			// 스킬 소모횟수 라벨
	
	public UITweener _iconEffect;			// 아이콘 이펙트
	
	void OnPress(bool isDown)
	{
		// Forwards both press and release.
		Joystick.joystick.OnSkillButton(_buttonKind, isDown);
	}

	/* 스킬 종류에 따른 아이콘 이미지 이름 표시 */
	public void SetIcon(string icon)
	{
		_icon.spriteName = icon;
	}

	/* 스킬 락 상태 정보 표시 */
	public void SetUnlock(bool enable)				// 락 상태 표시
	{
        // With no lock overlay, the whole button is hidden while the skill is locked.
        if(_unlock != null)
        {
            _unlock.SetActive(!enable);
        }
        else
        {
            gameObject.SetActive(enable);
        }
	}
	
	/* 스킬에 대한 쿨타임 처리 */
	public void UpdateProgress(float count, float percentage)
	{
		// A percentage below 1 means cooldown is running, and the bar is shown only then. The
		// activeSelf checks skip redundant SetActive calls.
		if(percentage < 1f)
		{
			// 쿨타임이라면 활성화
			if(_progressBar.gameObject.activeSelf == false)
			{
				_progressBar.gameObject.SetActive(true);
			}
			
			// 강제언락을 위한 스킬 소모횟수
			_progressLabel.text = count.ToString();
			// 프로그래스바 설정
			_progressBar.value = percentage;
		}
		else
		{
			if(_progressBar.gameObject.activeSelf == true)
			{
				// 언락상태라면 비활성화
				_progressBar.gameObject.SetActive(false);
			}
		}
	}
	
	/* 59(강제 언락) 스킬은 쿨타임 조건을 만족 시키지 못해도 갱신시켜주기 위해 만듦 */
	/* (스킬 쿨타임이 끝나지 않은 상태에서도 갱신시켜줌) */
	public void UpdateUnhideProgress(float count, float percentage)
	{
		
		// Unlike UpdateProgress, this never shows or hides the bar.
		_progressLabel.text = count.ToString();
		// 프로그래스바 설정
		_progressBar.value = percentage;
	}

	/* 스킬 발동 가능할 때 이펙트 */
	public void SetSkillEnableEffect(bool enable)
	{
		if(enable)
		{
			// Acts only on state changes: white while usable, gray otherwise.
			if(_iconEffect.isActiveAndEnabled == false)
			{
				_iconEffect.enabled = true;
				_icon.color = Color.white;
			}
		}
		else
		{
			if(_iconEffect.isActiveAndEnabled == true)
			{
				_iconEffect.enabled = false;
				_icon.color = Color.gray;
			}
		}
	}
}
