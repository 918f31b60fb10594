/*
 * Shows a plane's level as text and its assemble count as a star score.
 */
using UnityEngine;

public class PlaneListCell : MonoBehaviour {
	
	public UILabel _level;
	
	public StarScoreGUI _starLevel;
	
	public void SetPlaneListCell(PlaneInfo planeInfo)
	{
		_level.text = planeInfo.level.ToString();
		_starLevel.SetStarScore(planeInfo.assembleCount);
	}
}
