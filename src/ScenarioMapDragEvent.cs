/*
 * Forwards each drag on this object to touchEvent with the current touch count.
 */
using UnityEngine;

public class ScenarioMapDragEvent : MonoBehaviour {
	public EventSetIntValue touchEvent;
	public UIScrollView _scrollView;

	private void OnDrag(Vector2 delta) {
		if( touchEvent != null ) {
			touchEvent( Input.touchCount );
		}
	}
}
