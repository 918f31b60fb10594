/*
 * Randomly places a turret obstacle at a given depth by mounting its turrets on pillar children.
 * Enabling it points every turret at the shared attack target and turns on auto fire.
 */
using UnityEngine;
using System.Collections.Generic;
using Exploder;

public class ObstacleGArc : Obstacle
{
	public Turret[] _turrents;
	public Transform _installPillar;

	private void OnEnable()
	{
		for (int i = 0; i < _turrents.Length; i++)
		{
			_turrents[i].SetTarget(GArcBackground._attackTarget);
			_turrents[i]._autoFire = true;
		}
	}

	public override Transform SetObstacle(float zPosition)
	{
		gameObject.SetActive(true);

		if (resetGameObject != null)
		{
			// The pending reset runs once and is cleared, so a later placement does not repeat it.
			resetGameObject();
			resetGameObject = null;
		}

		Transform thisTrans = transform;
		thisTrans.position = new Vector3(0, Random.Range(0, -30), zPosition);

		List<int> installIndexList = new List<int>();

		for (int i = 0; i < _turrents.Length; i++)
		{
			int randomIndex = Random.Range(0, _installPillar.childCount);
			// Rerolls until an unused pillar is found, while free ones remain. With 3 pillars and
			// 4 turrets, the fourth shares a pillar.
			while (installIndexList.Contains(randomIndex) && installIndexList.Count < _installPillar.childCount)
			{
				randomIndex = Random.Range(0, _installPillar.childCount);
			}
			installIndexList.Add(randomIndex);

			if (!_turrents[i].gameObject.activeSelf)
			{
				// Turrets are reactivated along with all their children.
				ExploderUtils.SetActiveRecursively(_turrents[i].gameObject, true);
			}

			_turrents[i].thisTrans.parent = _installPillar.GetChild(randomIndex);
			// Each turret sits 1.5 units along its pillar's local x axis.
			_turrents[i].thisTrans.localPosition = Vector3.right * 1.5f;
		}

		return thisTrans;
	}
}
