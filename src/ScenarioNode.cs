/*
 * Drives one node on the scenario map. Start wires the button to ChoiceNode and labels the node
 * with its object name. OnEnable looks up any unassigned references by child paths built from the
 * node's own name and resets the star display. It then asks ScenarioManager whether the node is
 * locked, open but incomplete, or complete, and sets sprites, line colours and animations to
 * match. If this node is the next mission in the current step, it selects itself. ChoiceNode
 * forwards to the ScenarioMap chapter only for open scenarios.
 */
using UnityEngine;
using System.Collections;
using DuelX;

public class ScenarioNode : MonoBehaviour {
    public string _scenarioID;

    [Header("Star ProgressBar")]
    public UIProgressBar _starProgressBar;
    [Header("Star Count Label")]
    public UILabel _starCountLabel;

    [Header("Scenario Node Info&State")]
    public UISprite _nodeSprite;
    public UISprite _beforeLScenarioLine;
    public UILabel _nodeLabel;
	private Transform _notClearRoll;
	public UIButton _uiBtn;

	void Start () {
		EventDelegate eventDel = new EventDelegate();
		eventDel.Set(this, "ChoiceNode");
		_uiBtn.onClick.Add(eventDel);
        _nodeLabel.text = name;
    }

    public void OnEnable () {
		if( _notClearRoll == null ) {
			// Every lookup path starts with the object's own name, so it expects a child named
			// like the node itself holding these parts.
			_notClearRoll = transform.FindChild( name + "/NoClearRoll" );
		}
		// 텍스쳐 교체
		if( _uiBtn == null ) {
			_uiBtn = _nodeSprite.GetComponent<UIButton>();
		}
		// 별의 개수
		if( _starCountLabel == null ) {
			_starCountLabel = transform.FindChild( name + "/StarScore/Label_num" ).GetComponent<UILabel>();
		}
		if( _starProgressBar == null ) {
			_starProgressBar = transform.FindChild( name + "/Progress Bar" ).GetComponent<UIProgressBar>();
		}

		// The bar and count are reset on each enable, so the progress animation always starts from
		// zero.
		_starProgressBar.value = 0f;
		_starCountLabel.text = "0";

		ScenarioManager scenarioMgr = ScenarioManager.instance;

		if( scenarioMgr.CheckScenarioOpenState( _scenarioID ) ) {
			transform.FindChild( name + "/StarScore/" ).gameObject.SetActive( true );
			_nodeSprite.color = Color.white;
            if(_beforeLScenarioLine != null)
            {
                _beforeLScenarioLine.color = new Color( 1, 1, 1, 0.5f );
            }
            _nodeLabel.gameObject.SetActive( true );
			_uiBtn.defaultColor = Color.white;

			// 시나리요 노드가 오픈되어있다면
			// 완료했다면
			if( scenarioMgr.CheckMissionCompleteState( _scenarioID ) ) {
				int starMaxCount = 0;
				// For example, a difficulty scenario with 3, 2 and 1 stars gives 6 of a maximum of
				// 9, so it gets the incomplete sprite.
				int starCount = GetTotalStarCount( scenarioMgr, out starMaxCount );
				_starCountLabel.text = starCount.ToString();
				StartCoroutine( ProgressBarAnimation( starCount, starMaxCount ) );
				// 모든 스테이지를 1회 이상 클리어하지 못했다면.
				if( starCount < starMaxCount ) {
					_uiBtn.normalSprite = "stage_icon_incomplete";
				}
				// 모든걸 클리어 했다면.
				else {
					_uiBtn.normalSprite = "stage_icon_complete";
				}
				_notClearRoll.gameObject.SetActive( false );
                if(_beforeLScenarioLine != null)
                {
                    _beforeLScenarioLine.color = new Color( 1, 1, 1, 0.5f );
                }
            }
			// 오픈되었지만 완료 못한곳은 빨간색으로.
			else {
				_uiBtn.normalSprite = "stage_icon_next";
				_notClearRoll.gameObject.SetActive( true );
                if(_beforeLScenarioLine != null)
                {
                    _beforeLScenarioLine.color = new Color( 1, 0, 0, 0.5f );
                }
                // Unity stops a GameObject's coroutines when the object is deactivated, so each
                // enable starts a fresh rotation.
                StartCoroutine( NotClearAnimation() );
			}
		}
		// 시나리오 노드가 오픈되지 않았다면.
		else {
			transform.FindChild( name + "/StarScore/" ).gameObject.SetActive( false );
			if (_beforeLScenarioLine != null) {
				_beforeLScenarioLine.color = new Color( 0, 0, 0, 0.5f );
			}
			_nodeLabel.gameObject.SetActive( false );
            _uiBtn.normalSprite = "stage_icon_lock";
			_notClearRoll.gameObject.SetActive( false );
        }
        // This auto-selects the node only when it is the next mission and the manager's current
        // step equals this scenario's step.
        if(scenarioMgr.nextMissionID == _scenarioID && scenarioMgr.currentScenarioStep == scenarioMgr.scenarioInfo[_scenarioID].scenarioStep ) {
            ChoiceNode();
        }
    }

	private IEnumerator NotClearAnimation() {
		while( true ) {
			// The marker turns 90 degrees per second around z, decreasing its angle, and the loop
			// runs until the object is disabled.
			_notClearRoll.localEulerAngles -= Vector3.forward * 90 * Time.deltaTime;
			yield return null;
		}
	}

    private int GetTotalStarCount( ScenarioManager scenarioMgr, out int starMaxCount ) {
        int starCount = 0;
        // Difficulty scenarios sum three levels of up to 3 stars each, for a maximum of 9; others
        // count only Trainee, for a maximum of 3.
        if (scenarioMgr.scenarioInfo[_scenarioID].isLevelOfDifficulty) {
            starCount = scenarioMgr.GetStarScore(_scenarioID, MissionLevel.Trainee);
            starCount += scenarioMgr.GetStarScore(_scenarioID, MissionLevel.Ace);
            starCount += scenarioMgr.GetStarScore(_scenarioID, MissionLevel.Hero);
            starMaxCount = 9;
        }
        else {
            starCount = scenarioMgr.GetStarScore(_scenarioID, MissionLevel.Trainee);
            starMaxCount = 3;
        }
        return starCount;
    }

    public void ChoiceNode () {
        if( ScenarioManager.instance.CheckScenarioOpenState( _scenarioID ) ) {
            ( (ScenarioMap)StateBase.currentState )._chapter1.SelectScenarioNode( this );
        }
    }

    private IEnumerator ProgressBarAnimation(float count, float maxCount) {
        // The float parameters avoid integer division, so 6 and 9 give 0.667. The bar grows by
        // deltaTime each frame, so a full bar takes about one second and 0.667 takes about 0.67
        // seconds.
        float targetValue = count / maxCount;
        while( _starProgressBar.value < targetValue ) {
            _starProgressBar.value += Time.deltaTime;
            yield return null;
        }
        // This snaps the last frame's overshoot back to the exact ratio.
        _starProgressBar.value = targetValue;
    }
}
