/*
 * Steers a fighter up and down in its own column, taking a new target height from a sine of
 * accumulated time whenever the last target is reached.
 */
using UnityEngine;
using DuelX;

public class AIMoveUpDown :AIMove {

    float _time;
    Vector2 _moveTargetPoint;  //이동하는 타겟포인트

    public static AIMoveUpDown SetAIMove(AIFighter fighter) {
        AIMoveUpDown _moveAI = fighter.gameObject.AddComponent<AIMoveUpDown>();
        fighter.aiMove = _moveAI;
        return _moveAI;
    }

    public override Vector2 MoveDirUpdate(float deltaTime, Fighter fighter) {
        Vector2 monsterPoint = fighter.thisTrans.position;
        Vector2 dirVector = _moveTargetPoint - monsterPoint;

        if (dirVector.sqrMagnitude <= 0.1f) {
            _time += deltaTime * fighter.accelration;
            // Keeping x at the current position makes the step vertical; y swings between
            // ±CenterSquare.x.
            _moveTargetPoint = new Vector2(fighter.thisTrans.position.x, Mathf.Sin(_time) * Content.CenterSquare.x);
            dirVector = _moveTargetPoint - monsterPoint;
        }

        return dirVector.normalized;
    }
}
