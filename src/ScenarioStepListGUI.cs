/*
 * Rebuilds the step list each time it is enabled: it groups each scenario's progress data and
 * difficulty flag by step from the ScenarioManager tables, fills each cell, and opens cells in
 * order up to the first step that is not fully completed. It then scrolls to that point and sets
 * the current chapter, which ScrollUpdate keeps in step with later scrolling. Start opens the
 * current step's stage map directly when returning from a game.
 */
using UnityEngine;
using System.Collections.Generic;

/* 시나리오 스텝들을 보기위한 리스트 (스텝: chapter, step 묶음) */
public class ScenarioStepListGUI : MonoBehaviour
{
    /// <summary>
    /// Start indexes this array by the ScenarioStep value, and the opening pass depends on its
    /// order, so cell i must hold step i.
    /// </summary>
    public ScenarioStepCell[] cells;                            // chapter, step 조합 리스트 (캐쉬)
    /// <summary>
    /// Counts cells up to and including the first incomplete step; it sets both the scroll position
    /// and the chapter.
    /// </summary>
    private int _openStepCount;                                 // 오픈된 스텝 갯수 카운팅
    private UIScrollBar _scrollBar;                             // 스크롤바에 대한 것 (현재 스크롤 위치에 대한 정보를 가져오기 위해 사용됨)
    public UILabel _chapterLabel;                               // 챕터 타이틀
    public TweenScale _tweenScale;
    
    /* 시나리오 단계 목록 켜질때의 갱신 */
    public void OnEnable()
    {
        if(_scrollBar == null)
        {
            // Fetched once on the first enable, so a UIScrollBar must sit on this same object.
            _scrollBar = GetComponent<UIScrollBar>();
        }
        
        // 캐시에 데이터 붙이기
        Dictionary<ScenarioStep, List<ScenarioData>> listOfStep = new Dictionary<ScenarioStep, List<ScenarioData>>();
        Dictionary<ScenarioStep, List<bool>> listOfStepDifficulty = new Dictionary<ScenarioStep, List<bool>>();
        Dictionary<string, ScenarioData> scenarioData = ScenarioManager.instance.scenarioData;
        Dictionary<string, ScenarioInfo> scenarioInfo = ScenarioManager.instance.scenarioInfo;
        
        // Scenario IDs are the string keys "1" up to Count-1; each key must exist in both
        // scenarioInfo and scenarioData.
        for(int i = 1; i < scenarioInfo.Count; i++)
        {
            ScenarioStep step = scenarioInfo[i.ToString()].scenarioStep;
            // The data list and the difficulty list for a step are filled together, so index k
            // refers to the same scenario in both, which SetGUI relies on.
            if(listOfStep.ContainsKey(step) == true)
            {
                listOfStep[step].Add(scenarioData[i.ToString()]);
                listOfStepDifficulty[step].Add(scenarioInfo[i.ToString()].isLevelOfDifficulty);
            }
           
			else
            {
                List<ScenarioData> templist = new List<ScenarioData>();
                templist.Add(scenarioData[i.ToString()]);
                listOfStep.Add(step, templist);
				
                List<bool> templist2 = new List<bool>();
                templist2.Add(scenarioInfo[i.ToString()].isLevelOfDifficulty);
                listOfStepDifficulty.Add(step, templist2);
            }
        }
        
        // 셀에 정보 설정 
        bool openCheck = true;
        _openStepCount = 0;
        // Example: steps 0 and 1 are complete and step 2 is not, so cells 0 to 2 are open and the
        // count stays at 3, while every later cell is locked.
        for(int i = 0; i < cells.Length; i++)
        {
            if(openCheck == true)
            {
                _openStepCount++;
            }
            
            // SetGUI returns true only when every mission in the step has its reward completed and
            // the step is not step 13; a cell whose step has no scenarios makes this lookup throw.
            if(cells[i].SetGUI(listOfStep[cells[i]._step], listOfStepDifficulty[cells[i]._step], openCheck) == true)
            {
                openCheck = true;
				cells[i]._curFinishStepEffect.SetActive(false);
            }
            else
            {
				if(openCheck == true)
				{
					// Only the first open, unfinished step shows the in-progress effect.
					cells[i]._curFinishStepEffect.SetActive(true);
				}
				else
				{
					cells[i]._curFinishStepEffect.SetActive(false);
				}

                openCheck = false;
            }
        }
        
        // 오픈된 스텝까지 스크롤 해놓기
        _scrollBar.value = (float)(_openStepCount)/(float)(cells.Length);        

        // 챕터 정보 설정
        if(_openStepCount >= 8)    // ScenarioStep.ScenarioStep8
        {
            // 챕터
            ScenarioManager.instance.currentChapter = 2;
            _chapterLabel.text = TextLanguage.GetText("Chapter") + " - 2";
        }
        else
        {
            // 챕터
            ScenarioManager.instance.currentChapter = 1;
            _chapterLabel.text = TextLanguage.GetText("Chapter") + " - 1";
        }
        // Restarting the tween plays the scale-in animation each time the list appears.
        _tweenScale.ResetToBeginning();
        _tweenScale.PlayForward();
    }
    
    /* 게임 진행상황 셋팅에 따른 스크롤 사전설정 */
    void Start()
    {
		// After a Play or PlayReady state, the stage map for the current step opens at once.
		// OnEnable has already run, so a locked cell is ignored by SelectScenarioStep.
		if(DuelX.StateBase.currentState.beforeGameState == GameState.Play || DuelX.StateBase.currentState.beforeGameState == GameState.PlayReady)
		{
			(DuelX.StateBase.currentState as DuelX.ScenarioMap)._chapter1.SelectScenarioStep(
			   	cells[(int)ScenarioManager.instance.currentScenarioStep]);
		}
    }

    /* 스크롤에 따른 챕터 정보 표시 GUI 갱신 */
    public void ScrollUpdate(float scroll)
    {
        // The halfway scroll point separates the chapters, and the label is rewritten only when
        // the chapter actually changes.
        if(scroll >= 0.5f)
        {
            if(ScenarioManager.instance.currentChapter != 2)
            {
                ScenarioManager.instance.currentChapter = 2;
                _chapterLabel.text = TextLanguage.GetText("Chapter") + " - 2";
            }
        }
        else
        {
            if(ScenarioManager.instance.currentChapter != 1)
            {
                ScenarioManager.instance.currentChapter = 1;
                _chapterLabel.text = TextLanguage.GetText("Chapter") + " - 1";
            }
        }
    }
}
