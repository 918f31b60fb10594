/*
 * Abstract base for obstacles that position themselves at a z depth.
 */
using UnityEngine;

public abstract class Obstacle : MonoBehaviour
{
	public EventCall resetGameObject;

	public abstract Transform SetObstacle(float zPosition);
}
