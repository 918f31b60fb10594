using UnityEngine;
using System.Collections.Generic;

/* 각 스텝목록의 셀 스크립트 */
public class ScenarioStepCell : MonoBehaviour
{
    public ScenarioStep _step;      // 각 스텝 정보 (ScenarioStep)
	public UILabel _maxStarCount;	// 최대 획득 가능한 별 갯수 라벨
    public UILabel _getStarCount;   // 획득한 별 갯수 라벨
    public Transform _thisTrans;    // 현재의 트랜스폼
    public GameObject _off;         // 비활성화된 상태의 오브젝트
    public GameObject _on;          // 활성화된 상태의 오브젝트
    public GameObject _curFinishStepEffect; // 진행 중이면서 이펙트를 표시해야 할 위치

	/// <summary>
	/// Transform cached for outside use.
	/// </summary>
	void Start()
	{
		_thisTrans = transform;
	}
   
	/* 현재 스텝 임무 정보 셋팅 */
    public bool SetGUI(List<ScenarioData> data, List<bool> isLevelOfDifficulty, bool isOpen)
    {
		// data and isLevelOfDifficulty must have the same length and the same mission order.
		int completeMissionCount = 0;
        int starCount = 0;
		int curMissionMaxStarCount = 0;
 
		/* 최대 별 갯수 계산 */
		for(int i=0 ; i<data.Count ; i++)
		{
			if(isLevelOfDifficulty[i] == true)
			{
				// A mission with difficulty levels counts 9 stars, a plain one 3. For example, two
				// plain missions and one with levels give "/ 15".
				curMissionMaxStarCount += 9;
			}
			else
			{
				curMissionMaxStarCount += 3;
			}
		}
		
		_maxStarCount.text = "/ " + curMissionMaxStarCount;
		
        for(int i = 0; i < data.Count; i++)
        {
            if(data[i]._rewardCompletion == true)
            {
				completeMissionCount++;
				
				if(isLevelOfDifficulty[i] == true)
				{
					// Sums every MissionLevel from Trainee through Hero inclusive.
					for(MissionLevel curMissionLevel = MissionLevel.Trainee ; curMissionLevel <= MissionLevel.Hero ; curMissionLevel++)
					{
						// The stored scores are boxed longs, so they are unboxed as long first. A
						// direct (int) unbox would throw InvalidCastException.
						starCount += (int)(long)data[i]._starScores[curMissionLevel.ToString()];
					}
				}
				else
				{
					starCount += (int)(long)data[i]._starScores[MissionLevel.Trainee.ToString()];
				}
			}
        }
        _getStarCount.text = starCount.ToString();
        
		_off.SetActive(!isOpen);
        _on.SetActive(isOpen);
        
		// True means every mission is complete and the next cell may open. ScenarioStep13 returns
		// false because no step follows it. Empty data counts as complete.
		if(data.Count == completeMissionCount)
        {
            if(_step == ScenarioStep.ScenarioStep13)
            {
                return false;
            }

            return true;            
        }

        return false;
    }
}
