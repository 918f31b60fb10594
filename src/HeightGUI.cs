/*
 * Converts a space height into a displayed height and flags whether it lies in the danger zone;
 * the three-argument SetDangerHeightGUI must run first to store the threshold and direction.
 */
using UnityEngine;
using DuelX;

public class HeightGUI : MonoBehaviour {
	
	float _dangerHeight;
	float _dangerHeightPercentage;
	DangerHeightAear _dangerArea;
	public UILabel _height;
	public UISprite _background;
	
	public bool SetDangerHeightGUI(float targetSpaceHeight)
	{
		float spaceToFeet = 0.01f;
		// Example: a height of 500 gives (5+25)/50 = 0.6.
		float currPer = (targetSpaceHeight*spaceToFeet + 25f)/50f;
		
		// _dangerHeight : _dangerHeightPercentage = heightCM : currPer
		float heightCM = _dangerHeight*currPer/_dangerHeightPercentage;
		_height.text = heightCM.ToString("#");
		
		bool boost = false;
		// Up flags heights above the threshold, Down flags heights at or below it; the flag turns
		// the background white instead of green.
		switch(_dangerArea)
		{
		case DangerHeightAear.Up:
			if(heightCM>_dangerHeight)
			{
				boost = true;
			}
			else
			{
				boost = false;
			}
			
			break;
		case DangerHeightAear.Down:
			if(heightCM <= _dangerHeight)
			{
				boost = true;
			}
			else
			{
				boost = false;
			}
			break;
		}
		
		if(boost)
		{
			_background.color = Color.white;
		}
		else
		{
			_background.color = Color.green;
		}
		
		return boost;
	}
	
	/// <summary>
	/// Stores the danger threshold; the space height is normalised with the same 0.01 scale the other
	/// overload applies.
	/// </summary>
	public float SetDangerHeightGUI(float dangerHeight, float dangerSpaceHeight, DangerHeightAear dangerArea)
	{
		this._dangerArea = dangerArea;
		this._dangerHeight = dangerHeight;
		
		this._dangerHeightPercentage = (dangerSpaceHeight*0.01f + 25f)/50f;
		return _dangerHeightPercentage;
	}
}
