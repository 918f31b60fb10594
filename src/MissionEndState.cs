using UnityEngine;

/// <summary>
/// Values start at 1, so default(MissionEndState), 0, matches no member.
/// </summary>
public enum MissionEndState
{       
    Success = 1,        // 성공
    Stop = 2,           // 일시정지로 끝남
    Fail = 3            // 실패    
}
