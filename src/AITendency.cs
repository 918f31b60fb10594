/*
 * Base for AI behaviours; subclasses act in AIUpdate given elapsed deltaTime.
 */
using UnityEngine;

public abstract class AITendency : MonoBehaviour {

    public abstract void AIUpdate(float deltaTime);

}
