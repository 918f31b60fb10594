using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/* 시나리오 단계 및 세부 임무를 선택하는 GUI (DuelX.ScenarioMap에서 사용됨) */
public class ScenarioStageGUI : MonoBehaviour, IPopup
{
    public UILabel _stageStepTitleLabel;		// 현재 단계 타이틀
    public UILabel _stageStepLevelLabel;		// 현재 단계의 추천레벨 정보
	
	/* 챕터 / 스테이지 루트 */
	[UnityEngine.Header("Chapter/Stage Root")]
	public ScenarioStepListGUI _scenarioSteps;			// 세부 임무를 선택하기 위한 스테이지 목록 GUI루트 (ScenarioStepListGUI)
	public GameObject _scenarioStages;					// 선택한 임무 목록을 보기 위한 스테이지 GUI루트

	/* ScenarioStageGUI 정보 */
	[UnityEngine.Header("Stage GUI Info")]
	public ScenarioInfoGUI _scenarioInfoGUI;			// 선택한 시나리오에 대한 정보를 출력하기 위한 GUI (정보창 GUI)
	public GameObject _choiceNodeGUI;					// 선택한 임무 표시 GUI

	/* Stage GUI 맵 패널 */
	[UnityEngine.Header("Stage GUI Map Panel")]
	public UIWidget _mapDragAear;						// 배경 리사이즈에 따른 위젯 리사이즈 (Anchor조정)
	public UIPanel _mapScrollView;		// 배경 리사이즈에 따른 패널 리사이즈 (앵커조정) - 단계 맵 노드 부모
	public Transform _stageMapGrid;						// 단계 맵 그리는 레이아웃 루트
	Transform _targetScenarioNode;		// 스테이지 맵 이동을 위한 타겟노드
	public UISprite _stageMapBackground;				// 스테이지 배경 이미지

	/* 스테이지 터치 */
	[UnityEngine.Header("Stage Touch")]
	public ScenarioMapDragEvent _mapTouchEvent;	// 시나리오 맵 터치 이벤트 (시나리오 정보 그리는 것을 감지하는 용도)
	
	/* 스테이지 목록 */
	[UnityEngine.Header("Stage List")]
	public GameObject[] _scenarioStageList;		// 스테이지 목록 (스테이지 : chapter1 또는 chapter2)

	/// <summary>
	/// IPopup hook; PopupManager gets this component back as the popup it pushes and pops.
	/// </summary>
	public IPopup getInstance()
	{
		return this;
	}

	/// <summary>
	/// Leaves the stage map and returns to the step list. The simulated single touch hides the info
	/// window and restores the full-width drag area.
	/// </summary>
	public void Close()
	{
		PopupManager.getInstance.Pop();
		// Goes to ScenarioMapTouchEvent through the delegate set in Start, so Close must not run
		// before Start.
		_mapTouchEvent.touchEvent(1);
		_scenarioStages.SetActive(false);
		_scenarioSteps.gameObject.SetActive(true);
	}

	/* 초기화 */
	void Awake()
	{
		// NGUI SetAnchor takes left, bottom, right and top offsets. Here the top edge sits 184
		// below the background's top and the right edge is flush. SelectScenarioNode pulls the
		// right edge in by 344 while the info window is open.
		GameObject bgObj = transform.FindChild("Scenarios_Stage/Background").gameObject;
		_mapDragAear.SetAnchor(bgObj, 0, 0, 0, -184);
		_mapDragAear.ResetAnchors();

		_mapScrollView.SetAnchor(bgObj, 0, 0, 0, -184);
		_mapScrollView.ResetAnchors();
	}

	/* 초기화 */
	void Start()
	{
		// Both Close and the drag handler reach ScenarioMapTouchEvent only through this
		// assignment.
		_mapTouchEvent.touchEvent = ScenarioMapTouchEvent;
		
		// 시작시 on/off
		_scenarioSteps.gameObject.SetActive(true);
		_scenarioStages.SetActive(false);
		
		_choiceNodeGUI.SetActive(false);
	}
	
	/* 시나리오 목록중에 하나를 선택하여 선택한 목록을 볼 수 있도록 함 */
	public void SelectScenarioStep(ScenarioStepCell cell)
	{
		// 열린 임무인지 확인
		if(cell._off.activeSelf)
		{
			// A cell whose locked overlay is showing is ignored, and no scenario state is changed.
			return;
		}
		
		// 시나리오 정보 저장
		ScenarioManager.instance.currentScenarioStep = cell._step;
		
		// 시나리오 목록 off
		_scenarioSteps.gameObject.SetActive(false);
		
		// 스테이지 패널 on
		_scenarioStages.SetActive(true);
		
		// 위치 초기화
		_stageMapGrid.localPosition = Vector3.zero;
		
		// 스테이지 정보 설정
		SetStageNodeMap(cell._step);
	}
	
	/* 선텍한 시나리오 스텝에 대한 정보 설정 */
	void SetStageNodeMap(ScenarioStep scenarioStep)
	{
		// 팝업매니져 등록
		PopupManager.getInstance.Push(this);

		// Text keys are the enum member name plus a suffix, e.g. ScenarioStep13 gives
		// "ScenarioStep13Title" and "ScenarioStep13Level".
		_stageStepTitleLabel.text = TextLanguage.GetText(string.Format("{0}Title", scenarioStep.ToString()));
		_stageStepLevelLabel.text = TextLanguage.GetText(string.Format("{0}Level", scenarioStep.ToString()));
		
		// 챕터 설정
		int nowScenarioStepNum = (int)scenarioStep;
		
		// Step ordinals 0 to 7 belong to chapter 1 and 8 and above to chapter 2. The chapter
		// decides which background sprite is used.
		if(nowScenarioStepNum < 8)
		{
			ScenarioManager.instance.currentChapter = 1;
			_stageMapBackground.spriteName = "chapter_C_back1";
		}
		else
		{
			ScenarioManager.instance.currentChapter = 2;
			_stageMapBackground.spriteName = "chapter_C_back2";
		}
		
		// 스테이지 설정
		for(int i=0; i < _scenarioStageList.Length; i++)
		{
			// _scenarioStageList is indexed by step ordinal and only the matching stage stays
			// active. If the ordinal is past the end of the array, every stage is hidden.
			_scenarioStageList[i].SetActive((i == nowScenarioStepNum) ? true : false);
		}
		
		// 스테이지 맵 리셋
		// 스크롤바 리셋
		_mapScrollView.GetComponent<UIScrollView>().ResetPosition();
	}
	
	/* 스테이지 맵의 혀닞 임무 노드를 선택 */
	public void SelectScenarioNode(ScenarioNode node)
	{
		// Starts the map glide, or retargets one already running (see MoveStageMap).
		StartCoroutine(MoveStageMap(node.transform));
		// Current and next mission are set to the same ID, so OnEnable sees no step change unless
		// something else moves nextMissionID.
		ScenarioManager.instance.currentMissionID = node._scenarioID;
		ScenarioManager.instance.nextMissionID = node._scenarioID;
		ScenarioManager.instance._scenarioNumberName = node._nodeLabel.text;
		
		// Every node selection starts at the Trainee difficulty.
		MissionLevelSystem.instance.currentMissionLevel = MissionLevel.Trainee;
		
		// 선택한 미션 on
		_choiceNodeGUI.SetActive(true);
		// The info window is filled one frame later by the coroutine.
		StartCoroutine(SetScenarioInfo(node));
		// Reparented to the node so the marker follows the map while it scrolls.
		_choiceNodeGUI.transform.parent = node.transform;
		_choiceNodeGUI.transform.localPosition = Vector3.zero;

		// 출격 중인 스테이지라면 맵 드래그 영역 줄이기
		GameObject bgObj = transform.FindChild("Scenarios_Stage/Background").gameObject;
		// The right edge moves in by 344 to leave room for the info window. ScenarioMapTouchEvent
		// puts it back to 0.
		_mapDragAear.SetAnchor(bgObj, 0, 0, -344, -184);
		_mapDragAear.ResetAnchors();
		
		_mapScrollView.SetAnchor(bgObj, 0, 0, -344, -184);
		_mapScrollView.ResetAnchors();
	}
	
	/* 시나리오 정보 표시 */
	IEnumerator SetScenarioInfo(ScenarioNode node)
	{
		// Waits one frame before showing the info window.
		yield return null;
		_scenarioInfoGUI.Show(node._scenarioID);
	}

	/* 초기화 */
	public void OnEnable()
	{
		// Only runs when the GUI is re-enabled with a stage map already open, e.g. when coming
		// back from a mission.
		if(_scenarioStages.activeSelf == true)
		{
			// 챕터 체크
			ScenarioManager scenarioManager = ScenarioManager.instance;
			// scenarioInfo is keyed by mission ID strings. A missing ID throws
			// KeyNotFoundException.
			ScenarioStep curScenaroStep = scenarioManager.scenarioInfo[scenarioManager.currentMissionID].scenarioStep;
			ScenarioStep nextScenaroStep = scenarioManager.scenarioInfo[scenarioManager.nextMissionID].scenarioStep;

			// The two steps differ when nextMissionID points into a different step from the
			// mission just played.
			if(curScenaroStep != nextScenaroStep)
			{
				// 현재 단계의 임무를 모두 완료한 경우에만 다음 단계로 변경
				List<ScenarioData> stepDataList = new List<ScenarioData>();
				Dictionary<string, ScenarioData> scenarioData = ScenarioManager.instance.scenarioData;
				Dictionary<string, ScenarioInfo> scenarioInfo = ScenarioManager.instance.scenarioInfo;
				int completeCount = 0;

				// Walks IDs "1" to Count-1. Each ID must exist in both dictionaries.
				for(int i = 1; i < scenarioInfo.Count; i++)
				{
					string id = i.ToString();
					if(scenarioInfo[id].scenarioStep == curScenaroStep)
					{
						stepDataList.Add(scenarioData[id]);
						if(scenarioData[id]._rewardCompletion == true)
						{
							completeCount++;
						}
					}
				}

				// Moves to the next step only when every mission of the current step has its
				// reward completion set. A step with no matching missions also passes, because 0
				// == 0.
				if(completeCount == stepDataList.Count)
				{
					scenarioManager.currentScenarioStep = nextScenaroStep;
				}

				// The map is recentred only when the steps differed, whether or not the step
				// actually changed.
				_stageMapGrid.localPosition = Vector3.zero;
			}

			SetStageNodeMap(scenarioManager.currentScenarioStep);
		}
	}

	/* 비활성화시 이동 타겟 초기화 */
	public void OnDisable()
	{
		// With the target cleared, the next MoveStageMap starts a fresh glide instead of only
		// retargeting.
		_targetScenarioNode = null;
	}
	
	/* 스테이지 맵 이동 */
	IEnumerator MoveStageMap(Transform choiceNode)
	{
		yield return null;
		
		// While a glide is running, a new selection only swaps the target, because the running
		// loop re-reads _targetScenarioNode every frame.
		if(_targetScenarioNode == null)
		{
			_targetScenarioNode = choiceNode;
			
			// The start value has sqrMagnitude 3, which guarantees at least one pass of the loop.
			Vector3 dirVector = Vector3.one;
			
			// Each frame the grid moves by 2 * deltaTime of the remaining offset, an easing
			// approach. At 60 fps that is about 3.3% per frame. It stops once the squared distance
			// is 0.05 or less (about 0.22 units).
			while(dirVector.sqrMagnitude > 0.05f)
			{
				dirVector = transform.position - _targetScenarioNode.position;
				
				_stageMapGrid.position += dirVector * Time.deltaTime * 2f;
				yield return null;
			}
			
			_targetScenarioNode = null;
		}
		else
		{
			_targetScenarioNode = choiceNode.transform;
		}
	}

	/* 시나리오 터치 이벤트 체크 */
	void ScenarioMapTouchEvent(int touchCount)
	{
		// A single touch only has an effect while the info window is open. It hides the window and
		// restores the full-width drag area.
		if(_scenarioInfoGUI.gameObject.activeSelf == true && touchCount == 1)   	// 드래그를 했고 정보창이 켜져 있다면
		{
			_scenarioInfoGUI.Hide();
			GameObject bgObj = transform.FindChild("Scenarios_Stage/Background").gameObject;
			_mapDragAear.SetAnchor(bgObj, 0, 0, 0, -184);
			_mapDragAear.ResetAnchors();
			
			_mapScrollView.SetAnchor(bgObj, 0, 0, 0, -184);
			_mapScrollView.ResetAnchors();
		}
	}

	/* << (이전 스테이지 버튼) */
	public void LeftStepButton()
	{
		SoundManager.instance.PlayButtonSound();

		// Step 0 of chapter 1 is the lower bound, so the step is never decremented below it.
		if(ScenarioManager.instance.currentChapter == 1 && ScenarioManager.instance.currentScenarioStep == 0)								// 현재 스테이지가 첫 스테이지면 변경 안되게끔 막기
		{
			return;
		}

		// 이전 스테이지로 변경
		ScenarioManager.instance.currentScenarioStep--;

		// 터치한 것으로 셋팅
		ScenarioMapTouchEvent(1);

		// 스테이지 정보 설정
		SetStageNodeMap(ScenarioManager.instance.currentScenarioStep);
	}

	/* >> (다음 스테이지 버튼) */
	public void RightStepButton()
	{
		SoundManager.instance.PlayButtonSound();

		// 시나리오 리스트를 모두 돌아보면서 갯수와 완료 갯수 카운팅 해서 같은 경우에만 넘어가도록 설정
		ScenarioManager scenarioManager = ScenarioManager.instance;
		// All missions of the current step must carry their reward completion before the next step
		// opens.
		List<string> stepScenarioIDs = ScenarioManager.instance.GetCurrentStepScenarioIDList(ScenarioManager.instance.currentScenarioStep);
		int scenarioMaxCount = stepScenarioIDs.Count;
		int scenarioCompleteCount = 0;

		for(int i = 0 ; i < scenarioMaxCount ; ++i)
		{
			if(scenarioManager.scenarioData[stepScenarioIDs[i]]._rewardCompletion == true)
			{
				scenarioCompleteCount++;
			}
		}

		// An empty ID list also passes this check.
		if(scenarioCompleteCount == scenarioMaxCount)
		{
			// 챕터 2의 13단계가 마지막 스테이지
			if(ScenarioManager.instance.currentChapter == 2 && scenarioManager.currentScenarioStep == ScenarioStep.ScenarioStep13)
			{
				return;
			}

			// Enum increment. ScenarioStep13 in chapter 2 is blocked above as the last step.
			scenarioManager.currentScenarioStep++;

			// 터치한 것으로 셋팅
			ScenarioMapTouchEvent(1);

			// 스테이지 정보 설정
			SetStageNodeMap(scenarioManager.currentScenarioStep);
		}
	}

	/* 출격 버튼 */
	public void NextButton()
	{
		(DuelX.StateBase.currentState as DuelX.ScenarioMap).NextButton();
	}
}
