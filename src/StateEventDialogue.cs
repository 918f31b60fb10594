using DuelX;
using UnityEngine;

/* 다이얼로그 이벤트 (게임 중에 진행중인 이벤트 중 다이얼로그를 발생시킴) */
public class StateEventDialogue : MonoBehaviour
{
    public StateEventDialogueGUI _playerDialogue;	// 플레이어 측 다이얼로그 GUI
    public StateEventDialogueGUI _enemyDialogue;		// 적 측 다이얼로그 GUI
    
    /// <summary>
    /// Resets both dialogue panels.
    /// </summary>
    public void Init()
    {
        _playerDialogue.Init();
        _enemyDialogue.Init();
    }
    
    /* 다이얼로그 표시 */
    public void PlayEventDialogue(string name, bool isPlayer, string dialogue, float time)
    {
        // 127번 미션이 아니면 미션 진행도에 따라 플레이어 측 이름 설정
        if(ScenarioManager.instance.currentMissionID != "127")
        {   
			// Except in mission "127", the player speaker's name comes from the mission number:
			// 1–70 Gunther, 71–107 Astaroth, 108–111 Morpheus, 112–198 Astaroth, 199+ Michael.
			// Enemy names pass through unchanged.
			if(isPlayer == true)
	        {
	            // int.Parse throws FormatException on a non-numeric mission ID.
	            int temp = int.Parse(ScenarioManager.instance.currentMissionID);

		        if(temp < 71)
		        {
		            name = "Gunther";
		        }
		        else if(temp < 108)
		        {
		            name = "Astaroth";
		        }
		        else if(temp <= 111)
		        {
		            name = "Morpheus";
		        }
		        else if(temp < 199)
		        {
		            name = "Astaroth";
		        }
		        else
		        {
		            name = "Michael";
		        }
	        }
        }

        // 다이얼로그 표시
        if(isPlayer == true)
        {
            _playerDialogue.Play(name, dialogue, time);
        }
        else
        {
            _enemyDialogue.Play(name, dialogue, time);
        }
    }
}
