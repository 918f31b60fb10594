using UnityEngine;
using DuelX;

/// <summary>
/// Sweeps side to side across the full half-width while holding the current height.
/// </summary>
public class AIMoveLeftRight :AIMove {

    float _time; //시간을 받아서
    Vector2 _moveTargetPoint;  //이동하는 타겟포인트

    public static AIMoveLeftRight SetAIMove(AIFighter fighter) {
        AIMoveLeftRight _moveAI = fighter.gameObject.AddComponent<AIMoveLeftRight>(); // 무브를 실행하는 fighter의 gameobject가져와서 그 AIMove를 리턴
        fighter.aiMove = _moveAI;
        return _moveAI;
    }

    public override Vector2 MoveDirUpdate(float deltaTime, Fighter fighter) {
        Vector2 monsterPoint = fighter.thisTrans.position;         // 비행기 범위내를 업데이트 체크 하는 Move
        Vector2 dirVector = _moveTargetPoint - monsterPoint;

        if (dirVector.sqrMagnitude <= 0.1f) {
            _time += deltaTime * fighter.accelration; //0.1보다 작다면  시간에 frame을 곱해서 계산한후
            // Using the plane's own y keeps vertical drift at zero.
            _moveTargetPoint = new Vector2(Mathf.Sin(_time) * Content.CenterSquare.x, fighter.thisTrans.position.y); //사인을 계산해서 이동할 타겟포인트를 계산
            dirVector = _moveTargetPoint - monsterPoint;
        }

        return dirVector.normalized; //방향벡터 범위내를 계싼한 후에 그 방향벡터를 리턴
    }
}
