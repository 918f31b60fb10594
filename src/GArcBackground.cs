// The game's own G-Arc background: the G-Arc station set into the current map for the G-Arc missions.
using UnityEngine;
using DuelX;

/// <summary>
/// Set into the map block, so it moves with the map and goes with it. The static _attackTarget is
/// the fighter that the G-Arc turrets (ObstacleGArc) aim at.
/// </summary>
public class GArcBackground : MonoBehaviour
{
	public static Fighter _attackTarget;

	/// <summary>Places the station at the origin of the map block; without a block it stays where it is.</summary>
	public void SetBackground(MapObjectBlock mapBlock)
	{
		if (mapBlock == null)
		{
			return;
		}
		Transform thisTrans = transform;
		thisTrans.parent = mapBlock.transform;
		thisTrans.localPosition = Vector3.zero;
		thisTrans.localRotation = Quaternion.identity;
	}
}
