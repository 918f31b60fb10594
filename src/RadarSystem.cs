/*
 * Draws a radar marker between the player fighter and its attack target each frame, scaled and
 * turned toward the target. In Mark or Defence phase it also shows an attack-target marker level
 * with the player. Both objects are hidden when there is no target.
 */
using UnityEngine;
using DuelX;

public class RadarSystem : MonoBehaviour
{
    public PlayerFighter _playerfigher;
    private Vector3 radarPosition;
    public GameObject _radarobject;
    public GameObject _attacktarget;

    void Start()
    {
        _radarobject.SetActive(false);
    }

    void Update()
    {
        if (_playerfigher._attackTarget != null)
        {
            _radarobject.SetActive(true);
			
            // Sits 15% of the way from the player to the target.
            radarPosition = Vector3.Lerp(_playerfigher.thisTrans.position, _playerfigher._attackTarget.thisTrans.position, 0.15f);
			
            Transform radarTrans = _radarobject.transform;
            radarTrans.position = radarPosition;
            // Scale is the squared distance to the player, clamped to 1..3. With the target 20
            // units ahead the radar is 3 away and 9 clamps to 3; with the target 5 ahead it is
            // 0.75 away and 0.5625 clamps to 1.
            radarTrans.localScale = Vector3.one * Mathf.Clamp((radarTrans.position - _playerfigher.thisTrans.position).sqrMagnitude, 1.0f, 3.0f);

            _radarobject.LookAt(_playerfigher._attackTarget.thisTrans.position);


            if (_playerfigher.phase.phase == PhaseState.Mark || _playerfigher.phase.phase == PhaseState.Defence)
            {
                _attacktarget.SetActive(true);
                // Keeps the player's X and Y but takes the target's Z, then faces the player.
                _attacktarget.transform.position = new Vector3(_playerfigher.thisTrans.position.x, _playerfigher.thisTrans.position.y, _playerfigher._attackTarget.thisTrans.position.z); ;
                _attacktarget.LookAt(_playerfigher.thisTrans.position);
            }
            else
            {
                _attacktarget.SetActive(false);
            }
        }
        else
        {
            _attacktarget.SetActive(false);
            _radarobject.SetActive(false);
        }
    }
}
