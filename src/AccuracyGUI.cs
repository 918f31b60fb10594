/*
 * Moves, scales, spins and tints an aiming marker whose size grows with a squared distance.
 */
using UnityEngine;
using DuelX;

public class AccuracyGUI : MonoBehaviour
{
	private Transform _thisTrans;
	public Transform _accuracyGUITrans;
	public Transform _targetGUITrans;
	public UISprite[] _sprite;
	
	void Awake()
	{
		_thisTrans = transform;
	}
	
	public void SetPosition(Vector3 position)
	{
		// Fetches the transform here too, since this may run before Awake.
		if (_thisTrans == null) _thisTrans = transform;
		_thisTrans.position = position;
	}
	public void SetAccuracy(float sqrDistance)
	{
		// For example, sqrDistance 0.5 gives scale 1.5.
		_accuracyGUITrans.localScale = Vector3.one * (1 + sqrDistance);
		float rotationSpeed = Time.deltaTime * 180;
		_accuracyGUITrans.Rotate(0,0,rotationSpeed);
		_targetGUITrans.Rotate(0,0,-rotationSpeed);
	}
	public void SetColor(Color color)
	{
		for(int i=0;i<_sprite.Length;++i)
		{
			_sprite[i].color = color;
		}
	}
}
