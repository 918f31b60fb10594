/*
 * Steers a fighter around a circle of radius half Content.CenterSquare.x about the origin, chasing
 * one point at a time and moving the point on only once it is reached.
 */
using UnityEngine;
using DuelX;

public class AIMoveCircle :AIMove{

    float _time;
    Vector2 _moveTargetPoint;  //이동하는 타겟포인트

    public static AIMoveCircle SetAIMove(AIFighter fighter) {
        AIMoveCircle _moveAI = fighter.gameObject.AddComponent<AIMoveCircle>();
        fighter.aiMove = _moveAI;
        return _moveAI;
    }

    public override Vector2 MoveDirUpdate(float deltaTime, Fighter fighter) {
        Vector2 monsterPoint = fighter.thisTrans.position;
        Vector2 dirVector = _moveTargetPoint - monsterPoint;

        // A point counts as reached within about 0.32 units (squared 0.1); the angle grows by
        // deltaTime times accelration, so at _time 0 the point is (0.5 × CenterSquare.x, 0).
        if (dirVector.sqrMagnitude <= 0.1f) {
            _time += deltaTime * fighter.accelration;
            _moveTargetPoint = new Vector2(Mathf.Cos(_time), Mathf.Sin(_time)) * 0.5f * Content.CenterSquare.x;
            dirVector = _moveTargetPoint - monsterPoint;
        }

        return dirVector.normalized;
    }
}
