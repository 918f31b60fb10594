using UnityEngine;

/* 비행기 정렬 팝업 GUI */
public class SortPopupGUI : MonoBehaviour
{
	public UILabel _sortText;       // 정렬 기준 텍스트
    public UILabel _grade;          // 정렬 기준 : 등급
    public UILabel _class;          // 정렬 기준 : 분류
	public UILabel _assemble;      // 정렬 기준 : 조립점수
	public UILabel _level;          // 정렬 기준 : 레벨
	public Transform _popupIcon;    // 정렬 버튼의 아이콘
	public GameObject _sortPopup;   // 정렬 기준 팝업
	public SortKind _sortKind;      // 정렬 종류

	public EventCall sortEvent;		// 정렬 실행에 대한 이벤트 설정 (정렬) - 새로운 기준타입이 선택 됬을 때 액션

	/// <summary>
	/// Each enable relabels the texts and resets the popup to closed.
	/// </summary>
	void OnEnable()			// 초기화 및 텍스트 설정
	{
		_sortText.text = TextLanguage.GetText("Sort");
		_grade.text = TextLanguage.GetText("GradeSort");
		_class.text = TextLanguage.GetText("ClassSort");
		_assemble.text = TextLanguage.GetText("AssembleSort");
		_level.text = TextLanguage.GetText("LevelSort");
		
		// 초기화
		_popupIcon.eulerAngles = Vector3.zero;
		_sortPopup.SetActive(false);
	}
	
	/* 정렬 팝업 보이게 하기 */
	public void Popup()
	{
		// The arrow is flipped while the popup is open.
		_popupIcon.eulerAngles = new Vector3(0f, 0f, 180f);
		_sortPopup.SetActive(true);

		if(PlaneListScrollView._planeListScrollView != null)
		{
			// The plane list is hidden while the popup is open. SetSortEvent shows it again.
			PlaneListScrollView._planeListScrollView.gameObject.SetActive(false);			
		}
	}
	
	/* 정렬 기준 : 등급 */
	public void GradeSort()
	{
		_sortText.text = TextLanguage.GetText("GradeSort");
		_sortKind = SortKind.GradeSort;
		SetSortEvent();
	}
	
	/* 정렬 기준 : 분류 */
	public void ClassSort()
	{
		_sortText.text = TextLanguage.GetText("ClassSort");
		_sortKind = SortKind.ClassSort;
		SetSortEvent();
	}
	
	/* 정렬 기준 : 조립점수 */
	public void AssembleSort()
	{
		_sortText.text = TextLanguage.GetText("AssembleSort");
		_sortKind = SortKind.AssembleSort;
		SetSortEvent();
	}
	
	/* 정렬 기준 : 레벨 */
	public void LevelSort()
	{
		_sortText.text = TextLanguage.GetText("LevelSort");
		_sortKind = SortKind.LevelSort;
		SetSortEvent();
	}
	
	/// <summary>
	/// Every sort option closes the popup and restores the list before the callback runs, so
	/// _sortKind is already updated when sortEvent reads it.
	/// </summary>
	void SetSortEvent()
	{
		if(PlaneListScrollView._planeListScrollView != null)
		{
			PlaneListScrollView._planeListScrollView.gameObject.SetActive(true);						
		}
		
		_popupIcon.eulerAngles = Vector3.zero;
		_sortPopup.SetActive(false);
		
		// 정렬에 대한 이벤트 처리
		if(sortEvent != null)
		{
			sortEvent();
		}
	}
}
