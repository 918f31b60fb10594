/*
 * Places an obstacle at the given depth, centred on x and y, with a random z rotation between 0
 * and 180 degrees.
 */
using UnityEngine;

public class ObstacleRotaionRandom : Obstacle
{
	public override Transform SetObstacle(float zPosition)
	{
		gameObject.SetActive(true);

		if (resetGameObject != null)
		{
			resetGameObject();
			resetGameObject = null;
		}

		Transform thisTrans = transform;
		thisTrans.position = new Vector3(0, 0, zPosition);
		thisTrans.eulerAngles = Vector3.forward * Random.Range(0, 181);

		return thisTrans;
	}
}
