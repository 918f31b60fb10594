// The game's own AI movement strategy: the base of AIMoveArea, AIMoveCircle, AIMoveInfinite, AIMoveLeftRight and AIMoveUpDown.
using UnityEngine;
using DuelX;

/// <summary>
/// A movement strategy added to an AI plane; AIFighter asks it each update for the direction to steer toward.
/// </summary>
public abstract class AIMove : MonoBehaviour
{
	/// <summary>The steering direction for this update, from the plane's position.</summary>
	public abstract Vector2 MoveDirUpdate(float deltaTime, Fighter fighter);
}
