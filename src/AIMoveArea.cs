using UnityEngine;
using DuelX;

public class AIMoveArea : AIMove {

    Vector2 _moveTargetPoint;  //이동하는 타겟포인트

    float _moveArea; //비행기가 멀어지면 되돌아오는 지점
    float _moveRange;

    public static AIMoveArea SetMoveAI(AIFighter fighter, float moveArea, float moveRange) {
        // AI를 addcompoent를 통해서 매개변수만큼 받아오고 게임오브젝트에 하고 moveAI에 새로운 AIMoveArea를 반환
        // 이동하는 타겟포인트
        AIMoveArea _moveAI = fighter.gameObject.AddComponent<AIMoveArea>();
        // Scales the fraction moveArea by the half-width of the play square, so 0.5 with a
        // half-width of 20 gives a wander radius of 10.
        _moveAI._moveArea = moveArea * Content.CenterSquare.x;
        _moveAI._moveRange = moveRange;
        // The first target is a random point in the play rectangle scaled by moveArea, so it may
        // sit outside the circle used for later picks.
        _moveAI._moveTargetPoint = new Vector2(Random.Range(-Content.CenterSquare.x, Content.CenterSquare.x), Random.Range(-Content.CenterSquare.y, Content.CenterSquare.y)) * moveArea;
        fighter.aiMove = _moveAI;
        return _moveAI;
    }


    public override Vector2 MoveDirUpdate(float deltaTime, Fighter fighter) {
        // Fighter의 매개변수를 가진 함수로 우리가 갈수 범위내의 타겟을 향해 이동하는 함수
        // fighter가 랜덤 재생성 위치를 정하고 그 포인트를 기준으로 이동
        Vector2 monsterPoint = fighter.thisTrans.position;
        Vector2 dirVector = _moveTargetPoint - monsterPoint;

        // From PHASE3 on the plane ignores its target and only wanders; earlier phases home toward
        // the target when one exists.
        if(fighter.phaseState >= PhaseState.PHASE3) {
            if(dirVector.sqrMagnitude <= 0.1f) {
                _moveTargetPoint = Random.insideUnitCircle * Random.Range(0f, _moveArea);
                dirVector = _moveTargetPoint - monsterPoint;

                // When the new offset exceeds moveRange, the new target is pulled to moveRange
                // along that direction from the current position.
                if(dirVector.sqrMagnitude > _moveRange * _moveRange) {
                    dirVector = dirVector.normalized;
                    _moveTargetPoint = monsterPoint + dirVector * _moveRange;
                }
            } else {
                dirVector = (_moveTargetPoint - monsterPoint).normalized;
            }
        } else {
            if(dirVector.sqrMagnitude <= 0.5f) {
                if(fighter.target != null) {
                    // Random.Range(0, 1) with ints always returns 0, so this target is the
                    // target's exact position.
                    _moveTargetPoint = fighter.target.thisTrans.position + Random.insideUnitSphere * Random.Range(0, 1);
                    dirVector = _moveTargetPoint - monsterPoint;
                    //우리가 갈수있는 범위를 토대로 운동

                    if(dirVector.sqrMagnitude > _moveRange * _moveRange) {
                        // 움직이는 범위안에 이동
                        dirVector = dirVector.normalized;
                        _moveTargetPoint = monsterPoint + dirVector * _moveRange;
                    }
                } else {
                    _moveTargetPoint = Random.insideUnitCircle * Random.Range(0f, _moveArea);
                    dirVector = _moveTargetPoint - monsterPoint;
                    //우리가 이동하는 조건에 대한 절대기준으로 이동 무작위로 이동하기 위해 basic으로 부터의 양을 곱해서 적을 무작위 운동

                    if(dirVector.sqrMagnitude > _moveRange * _moveRange) {
                        // 움직이는 범위안에 이동
                        dirVector = dirVector.normalized;
                        _moveTargetPoint = monsterPoint + (dirVector * _moveRange);
                    }
                }
            } else {
                dirVector = (_moveTargetPoint - monsterPoint).normalized;
            }
        }
        // Outside the reached branches this is normalized; on the frame a new point is picked it
        // can be the raw offset to the new point or its direction of length one.
        return dirVector;
    }


}
