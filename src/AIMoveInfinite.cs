/*
 * Steers a fighter along a figure-eight about the origin, chasing one point at a time and picking
 * the next only once the current one is reached.
 */
using UnityEngine;
using DuelX;

public class AIMoveInfinite :AIMove {

    float _time;
    Vector2 _moveTargetPoint = Vector2.zero;

    public static AIMoveInfinite SetAIMove(AIFighter fighter) {
        AIMoveInfinite _moveAI = fighter.gameObject.AddComponent<AIMoveInfinite>();
        fighter.aiMove = _moveAI;
        return _moveAI;
    }

    public override Vector2 MoveDirUpdate(float deltaTime, Fighter fighter) {
        Vector2 monsterPoint = fighter.thisTrans.position;
        Vector2 dirVector = _moveTargetPoint - monsterPoint;

        if (dirVector.sqrMagnitude <= 0.1f) {
            _time += deltaTime * fighter.accelration;
            // x cycles at half the rate of y, tracing the figure-eight; at _time 0 the point is
            // (CenterSquare.x, 0).
            _moveTargetPoint = new Vector2(Mathf.Cos(_time * 0.5f), Mathf.Sin(_time) * 0.5f) * Content.CenterSquare.x;
            dirVector = _moveTargetPoint - monsterPoint;
        }

        return dirVector.normalized;
    }
}
