/*
 * Tracks whether the fighter's current target is in front of it and close enough on Z, and manages
 * the target outline and the aiming accuracy GUI from that. Each frame Update clears or sets
 * _isTarget, and only a fighter tagged "Player" switches the outline or shows the GUI. While
 * locked in Control state, SideMark phase and with the attack button enabled, it measures the
 * squared offset to the target. ShowAccuracyGUI then shows, colours or hides the marker. Other
 * code reads isTarget and sqrAimAccuracy.
 */
using UnityEngine;

namespace DuelX
{
    public class Radar : MonoBehaviour
    {
        private Fighter _player;

        private bool _isTarget;

        public AccuracyGUI _accuracyGUI;
        private GameObject _aimGUIObject;

        /// <summary>
        /// Squared X/Y offset to the target while aiming; reset to 100 when the GUI is hidden.
        /// </summary>
        private float _sqrAimAccuracy = 100.0f;

        private Color _noFireColor = new Color(1.0f, 0.7f, 0.0f);

        void Awake()
        {
            if (_player == null)
            {
                _player = GetComponent<Fighter>();
            }

            if (_accuracyGUI != null)
            {
                _aimGUIObject = _accuracyGUI.gameObject;
            }

            // Registers itself on the fighter, so a Fighter must be on the same GameObject.
            _player.radar = this;
        }

        void Update()
        {
            if (_player.target == null)
            {
                if (_isTarget)
                {
                    // Only the flag is cleared here, because there is no target object whose
                    // outline could be switched.
                    _isTarget = false;
                }
                
                ShowAccuracyGUI(false);

                return;
            }

            // Find target
            Vector3 targetGap = _player.target.thisTrans.position - _player.thisTrans.position;

            // Gap이 30 초과일 때
            if(Mathf.Abs(targetGap.z) > 30.0f)
            {
                // Only Z is compared, so a target 40 units ahead is dropped even if it is level in
                // X and Y.
                if (_isTarget)
                {
                    _isTarget = false;

                    if (_player.tag == "Player")
                    {
                        _player.target.outLine.gameObject.SetActive(false);
                    }
                }

                ShowAccuracyGUI(false);

                return;
            }

            // Caculate Angle
            float angle = Vector3.Angle(_player.thisTrans.forward, targetGap);

            // angle 150 이하
            if (angle <= 150.0f)
            {
                // The outline is switched only on the change into range, not on every frame.
                if (!_isTarget)
                {
                    _isTarget = true;

                    // Target found
                    if (_player.tag == "Player")
                    {
                        // Only the player's own radar switches the target outline. It is cleared
                        // when the target leaves the angle or the Z distance.
                        _player.target.outLine.gameObject.SetActive(true);
                    }
                }
				// 핵발사 UI + 보정샷 UI
                if (_player.state == FighterState.Control &&
                    _player.phaseState == PhaseState.SideMark  &&
                    Joystick.joystick.enableAttackBtn == true)
                {
                    
                    // The cast to Vector2 drops Z, so only the X/Y offset counts. An offset of (3,
                    // 4) gives 25 and shows the GUI, while (4, 4) gives 32 and hides it.
                    _sqrAimAccuracy = ((Vector2)(_player.target.thisTrans.position - _player.thisTrans.position)).sqrMagnitude;
                    if (_sqrAimAccuracy <= 25.0f)
                    {
                        if (_player.tag == "Player")
                        {
                            ShowAccuracyGUI(true);

                            // For plane kinds above 122 the marker is moved 15 units back along Z;
                            // the number is compared as it stands.
                            if (_player.target.planeInfo.planeKind <= 122)
                            {
                                _accuracyGUI.SetPosition(_player.target.thisTrans.position);
                            }
                            else
                            {
                                _accuracyGUI.SetPosition(_player.target.thisTrans.position + Vector3.forward * -15.0f);  // 비행기보다 후방에 위치시킴.
                            }
                            // The squared value is passed, not the distance.
                            _accuracyGUI.SetAccuracy(_sqrAimAccuracy);
                        }
                    }
                    else 
                    {
                        ShowAccuracyGUI(false);
                    }
                    
                }
                else 
                {
                    ShowAccuracyGUI(false);
                }
            }
            else
            {
                if (_isTarget)
                {
                    _isTarget = false;

                    if (_player.tag == "Player")
                    {
                        _player.target.outLine.gameObject.SetActive(false);
                    }
                }
                
                ShowAccuracyGUI(false);
            }
        }

        public bool isTarget
        {
            get { return _isTarget; }
        }

        public float sqrAimAccuracy
        {
            get { return _sqrAimAccuracy; }
        }

        private void ShowAccuracyGUI(bool state)
        {
            // SetActive is called only on a change, since this runs on most frames.
            if(_aimGUIObject != null && _aimGUIObject.activeSelf != state)
            {
                _aimGUIObject.SetActive(state);
            }

            // Change accuracy number color
            if(state)
            {
                // The colour depends only on the first launcher: red while it holds missiles,
                // _noFireColor when it is empty.
                if(_player.launcher[0].currentMissileCount > 0)
                {
                    _accuracyGUI.SetColor(Color.red);
                }
                else
                {
                    _accuracyGUI.SetColor(_noFireColor);
                }
                    
            }
            else // reset accuracy
            {
                // Every hide resets the value to 100, above the threshold of 25.
                _sqrAimAccuracy = 100.0f;
            }
        }
    }
}
