/*
 * Moves a single camera rig each physics step according to the current CamMode, following a
 * Fighter's camera target, orbiting it under touch or tilt control, holding a fixed offset, or
 * standing still while turning toward a target. Other code changes the mode through the camMode
 * setter or the SetFixedTargetMove, SetFiexdCam, SetStopCam and PlaneChageCam helpers, and sets
 * the followed fighter with SetTarget. Distances and directions are kept as a goal value and a
 * smoothed current value, and each update eases the current value toward the goal. Time-scale
 * skill effects and shakes run as coroutines that change the field of view and the child camera's
 * local offset.
 */
using System.Collections;
using UnityEngine;

namespace DuelX
{
    public class CamControl : MonoBehaviour
    {
        /// <summary>
        /// Filled by Awake; the accessor below falls back to the main camera, adding the component
        /// there if it has none.
        /// </summary>
        private static CamControl _camControl;

        public static CamControl camControl
        {
            get
            {
                if (_camControl == null)
                {
                    _camControl = Camera.main.GetComponent<CamControl>();
                    if (_camControl == null)
                        _camControl = Camera.main.gameObject.AddComponent<CamControl>();
                }
                return _camControl;
            }
        }

        private Camera _cam;
        [SerializeField]
        private CamMode _camMode;

        private Camera _nguiCam;

        /// <summary>
        /// Cached in Awake so every update writes to the rig's transform without another lookup.
        /// </summary>
        public Transform _thisTrans;
        /// <summary>
        /// Point the camera looks at and follows; for fighters this is their _camTarget, not the
        /// fighter's own transform.
        /// </summary>
        private Transform _target;
        /// <summary>
        /// Fighter whose booster and break flags choose the follow distance, and whose transform is
        /// the orbit pivot in the touch, tilt and plane-change modes.
        /// </summary>
        private Fighter _player;

        public float _camTranslateSpeed = 10f;
        public float _camTranslateXYSpeed = 0.7f;

        public float _camRotateSpeed = 10f;
        public float _boosterCamSpeed = 5f;
        public float _breakCamSpeed = 20f;

        public float _targetBoosterDistance = 10f;
        public float _targetBreakDistance;
        /// <summary>
        /// Resting follow distance that Normal and ZoomInPlay ease back to when neither booster nor
        /// break is on.
        /// </summary>
        private float _targetDistance = 5f;
        [SerializeField]
        private float _targetToCamDistance = 4f;
        /// <summary>
        /// Smoothed distance actually used for placement; each mode eases it toward its own goal.
        /// </summary>
        private float _currentTargetToCamDistance = 4f;

        private float _currentCamSpeed;
        /// <summary>
        /// Goal offset direction from pivot to camera; _currentTargetToCamDir below trails it for
        /// smooth motion.
        /// </summary>
        private Vector3 _targetToCamDir = Vector3.one;
        private Vector3 _currentTargetToCamDir = Vector3.one;
        private float _fixedCamMoveSpeed;

        private bool _isTouch = false;
        private Vector3 _beforeTouchPoint;

        private float _screenWidth;
        private float _screenHeight;

        /// <summary>
        /// Device tilt captured on entering Acceleration mode, so later tilt is measured from how
        /// the device was held then.
        /// </summary>
        private Vector3 _normalAcceleration;
        /// <summary>
        /// Squared pinch spread of the previous frame, with each axis divided by screen size so it
        /// does not depend on resolution.
        /// </summary>
        private float _duelTouchSqrDistance;
        private bool _isDuelTouch;

        public bool _controlEnable = true;

        /// <summary>
        /// Number of time-zone effects turned on and not yet turned off; time scale and FOV return
        /// to normal only when it falls back to zero.
        /// </summary>
        private int _timeZoneOnCount;

        private void Awake()
        {
            _thisTrans = transform;
            // Searches this object and its children, so the Camera can sit on a child while shakes
            // move only that child.
            _cam = GetComponentInChildren<Camera>();

            _camControl = this;

            // Only looked up when no UI camera is set yet.
            if (_nguiCam == null)
                _nguiCam = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
        }

        private void Start()
        {
            _currentCamSpeed = _camTranslateSpeed;
            _currentTargetToCamDistance = _targetDistance;

            // Screen size is read once here; touch and drag amounts are divided by it.
            _screenWidth = Screen.width;
            _screenHeight = Screen.height;
        }

        /// <summary>
        /// Snaps the smoothed distance back to the rest value and puts the rig at the given depth,
        /// keeping x and y.
        /// </summary>
        public void Init(float zPosition = -10f)
        {
            _currentTargetToCamDistance = _targetDistance;
            _thisTrans.position = new Vector3(_thisTrans.position.x, _thisTrans.position.y, zPosition);
        }

        /// <summary>
        /// Inside FixedUpdate Unity returns the fixed step from Time.deltaTime as well, so every
        /// mode advances by the same step whichever time value it is passed.
        /// </summary>
        private void FixedUpdate()
        {
            switch (_camMode)
            {
                case CamMode.Normal:
                    NormalUpdate(Time.fixedDeltaTime);
                    break;
                case CamMode.FixedTarget:
                    FixedTargetUpdate(Time.fixedDeltaTime);
                    break;
                case CamMode.TouchControl:
                    TouchControlUpdate(Time.deltaTime);
                    break;
                case CamMode.Acceleration:
                    AccelerationUpdate(Time.deltaTime);
                    break;
                case CamMode.PlaneChange:
                    PlaneChangeUpdate(Time.deltaTime);
                    break;
                case CamMode.StopCam:
                    StopCamUpdate(Time.deltaTime);
                    break;
                case CamMode.ZoomInPlay:
                    ZoomInPlayUpdate(Time.deltaTime);
                    break;
            }
        }

        /// <summary>
        /// Same follow logic as NormalUpdate, except the rotation snaps straight at the target each
        /// step instead of turning gradually.
        /// </summary>
        private void ZoomInPlayUpdate(float deltaTime)
        {
            if (_target == null)
                return;

            float currentCamSpeed = _currentCamSpeed;
            float currentTargetDistance = _currentTargetToCamDistance;

            if (_player.boosterOn)
            {
                // Booster and break blend at 5 x step and the return to rest at 1 x step; with a
                // 0.02 s step that is 10% and 2% of the remaining gap per step, so the camera
                // pulls out fast and settles back slowly.
                currentCamSpeed = Mathf.Lerp(currentCamSpeed, _boosterCamSpeed, 5f * deltaTime);
                currentTargetDistance = Mathf.Lerp(currentTargetDistance, _targetBoosterDistance, 5f * deltaTime);
            }
            else if (_player.breakOn)
            {
                currentCamSpeed = Mathf.Lerp(currentCamSpeed, _breakCamSpeed, 5f * deltaTime);
                currentTargetDistance = Mathf.Lerp(currentTargetDistance, _targetBreakDistance, 5f * deltaTime);
            }
            else
            {
                currentCamSpeed = Mathf.Lerp(currentCamSpeed, _camTranslateSpeed, 1f * deltaTime);
                currentTargetDistance = Mathf.Lerp(currentTargetDistance, _targetDistance, 1f * deltaTime);
            }
            _currentCamSpeed = currentCamSpeed;
            _currentTargetToCamDistance = currentTargetDistance;

            _thisTrans.rotation = Quaternion.LookRotation(_target.position - _thisTrans.position);

            Vector2 camPosVector2 = new Vector2(_thisTrans.position.x, _thisTrans.position.y);
            Vector2 targetPosVector2 = new Vector2(_target.position.x, _target.position.y);
            camPosVector2 = Vector2.Lerp(camPosVector2, targetPosVector2 * 0.3f, _camTranslateXYSpeed * deltaTime);

            float zPosition = Mathf.Lerp(_thisTrans.position.z, _target.position.z - _currentTargetToCamDistance, _currentCamSpeed * deltaTime);

            _thisTrans.position = new Vector3(camPosVector2.x, camPosVector2.y, zPosition);
        }

        /// <summary>
        /// Chases the target from behind along world z; the distance and speed follow the fighter's
        /// booster or break state.
        /// </summary>
        private void NormalUpdate(float deltaTime)
        {
            if (_target == null)
                return;

            float currentCamSpeed = _currentCamSpeed;
            float currentTargetDistance = _currentTargetToCamDistance;

            if (_player.boosterOn)
            {
                currentCamSpeed = Mathf.Lerp(currentCamSpeed, _boosterCamSpeed, 5f * deltaTime);
                currentTargetDistance = Mathf.Lerp(currentTargetDistance, _targetBoosterDistance, 5f * deltaTime);
            }
            else if (_player.breakOn)
            {
                currentCamSpeed = Mathf.Lerp(currentCamSpeed, _breakCamSpeed, 5f * deltaTime);
                currentTargetDistance = Mathf.Lerp(currentTargetDistance, _targetBreakDistance, 5f * deltaTime);
            }
            else
            {
                currentCamSpeed = Mathf.Lerp(currentCamSpeed, _camTranslateSpeed, 1f * deltaTime);
                currentTargetDistance = Mathf.Lerp(currentTargetDistance, _targetDistance, 1f * deltaTime);
            }
            _currentCamSpeed = currentCamSpeed;
            _currentTargetToCamDistance = currentTargetDistance;

            // Normalized only to measure how far the view is off target; LookRotation alone would
            // not need it.
            Vector3 toTargetDir = (_target.position - _thisTrans.position).normalized;
            // The blend grows with misalignment, squared rotate speed x (1 - dot) x 20 x dt; with
            // speed 10, dot 0.99 and a 0.02 s step, t = 0.4, and Slerp clamps anything above 1, so
            // small errors turn slowly and large ones almost at once.
            _thisTrans.rotation = Quaternion.Slerp(_thisTrans.rotation, Quaternion.LookRotation(toTargetDir),
                _camRotateSpeed * (1 - Vector3.Dot(_thisTrans.forward, toTargetDir)) * _camRotateSpeed * 20f * deltaTime);

            Vector2 camPosVector2 = new Vector2(_thisTrans.position.x, _thisTrans.position.y);
            Vector2 targetPosVector2 = new Vector2(_target.position.x, _target.position.y);
            // The x,y goal is 30% of the target's x,y, so a target at x = 10 draws the camera
            // toward x = 3, keeping it between the world origin and the target sideways.
            camPosVector2 = Vector2.Lerp(camPosVector2, targetPosVector2 * 0.3f, _camTranslateXYSpeed * deltaTime);
            // Depth aims at the target's z minus the follow distance, so the camera stays behind
            // the target on the z axis.
            float zPosition = Mathf.Lerp(_thisTrans.position.z, _target.position.z - _currentTargetToCamDistance, _currentCamSpeed * deltaTime);

            _thisTrans.position = new Vector3(camPosVector2.x, camPosVector2.y, zPosition);
        }

        /// <summary>
        /// Orbits the player under touch input: two fingers change distance by pinching, and one
        /// finger or mouse drag turns the orbit direction.
        /// </summary>
        private void TouchControlUpdate(float deltaTime)
        {
            if (_target == null)
                return;

            if (Input.touchCount == 2)
            {
                if (_isDuelTouch)
                {
                    Touch beforeTouch = Input.GetTouch(0);
                    Vector2 beforeTouchDir = beforeTouch.position - Input.GetTouch(1).position;
                    beforeTouchDir.x /= _screenWidth;
                    beforeTouchDir.y /= _screenHeight;
                    float nowDistance = beforeTouchDir.sqrMagnitude;
                    // A smaller spread than last frame gives a positive change, so pinching in
                    // moves the camera away; spread 0.25 to 0.16 adds 0.09 x 10 = 0.9 units.
                    _targetToCamDistance += (_duelTouchSqrDistance - nowDistance) * 10f;
                    _targetToCamDistance = Mathf.Clamp(_targetToCamDistance, 2f, 10f);
                    _duelTouchSqrDistance = nowDistance;
                }
                else
                {
                    // The first frame with two touches only records the spread, so no jump happens
                    // when the second finger lands.
                    _isDuelTouch = true;
                    Touch beforeTouch = Input.GetTouch(0);
                    Vector2 beforeTouchDir = beforeTouch.position - Input.GetTouch(1).position;
                    beforeTouchDir.x /= _screenWidth;
                    beforeTouchDir.y /= _screenHeight;
                    _duelTouchSqrDistance = beforeTouchDir.sqrMagnitude;
                }
            }
            else if (_isDuelTouch)
            {
                _isDuelTouch = false;
            }

            if (Input.GetMouseButton(0) && _controlEnable)
            {
                // On press the current view direction becomes the goal, so the camera does not
                // move until the pointer is dragged.
                if (_isTouch == false)
                {
                    _beforeTouchPoint = Input.mousePosition;
                    _targetToCamDir = -_thisTrans.forward;
                    _isTouch = true;
                }
                else if (_isDuelTouch == false)
                {
                    Vector2 touchMoveSize = Input.mousePosition - _beforeTouchPoint;
                    if (touchMoveSize != Vector2.zero)
                    {
                        // Dragging one full screen width turns the camera 720 degrees around the
                        // player's vertical axis.
                        _thisTrans.RotateAround(_player.thisTrans.position, Vector3.up, touchMoveSize.x / _screenWidth * 720f);

                        _targetToCamDir = -_thisTrans.forward;
                        // Vertical drag tilts the orbit direction, scaled by the current distance
                        // so the feel stays similar when zoomed out.
                        _targetToCamDir.y -= touchMoveSize.y / _screenHeight * _targetToCamDistance * 3f;
                        _targetToCamDir.Normalize();

                        _beforeTouchPoint = Input.mousePosition;
                    }
                }
            }
            else
            {
                _isTouch = false;
            }

            _currentTargetToCamDir = Vector3.Lerp(_currentTargetToCamDir, _targetToCamDir, deltaTime * 5f);
            _currentTargetToCamDistance = Mathf.Lerp(_currentTargetToCamDistance, _targetToCamDistance, deltaTime * 3f);
            // Placement uses the player's transform rather than _target, so the pivot here is the
            // fighter itself.
            _thisTrans.position = _player.thisTrans.position + _currentTargetToCamDir * _currentTargetToCamDistance;

            // While dragging the camera locks onto the player; after release it turns toward the
            // player gradually.
            if (_isTouch)
                _thisTrans.LookAt(_player.thisTrans.position);
            else
                _thisTrans.rotation = Quaternion.Lerp(_thisTrans.rotation, Quaternion.LookRotation(_player.thisTrans.position - _thisTrans.position), deltaTime * 2f);
        }

        /// <summary>
        /// Eases to the offset given by SetFixedTargetMove or SetFiexdCam at _fixedCamMoveSpeed and
        /// faces back along it; without a target only the rotation changes.
        /// </summary>
        private void FixedTargetUpdate(float deltaTime)
        {
            _currentTargetToCamDir = Vector3.Lerp(_currentTargetToCamDir, _targetToCamDir, deltaTime * _fixedCamMoveSpeed);
            _currentTargetToCamDistance = Mathf.Lerp(_currentTargetToCamDistance, _targetToCamDistance, deltaTime * _fixedCamMoveSpeed);

            if (_target != null)
            {
                _thisTrans.position = _target.position + _currentTargetToCamDir * _currentTargetToCamDistance;
            }
            _thisTrans.rotation = Quaternion.LookRotation(-_currentTargetToCamDir);
        }

        /// <summary>
        /// Sets the mode field directly rather than through camMode, so the field of view stays as
        /// it was.
        /// </summary>
        public void SetFixedTargetMove(Vector3 toDir, float toDistance, float moveSpeed = 1f)
        {
            _camMode = CamMode.FixedTarget;
            _targetToCamDir = toDir;
            _targetToCamDistance = toDistance;
            _fixedCamMoveSpeed = moveSpeed;
        }

        private void StopCamUpdate(float deltaTime)
        {
            if (_target != null)
            {
                _thisTrans.rotation = Quaternion.Lerp(_thisTrans.rotation, Quaternion.LookRotation(_target.position - _thisTrans.position), deltaTime * 10f);
            }
        }

        /// <summary>
        /// Maps tilt since entering the mode to an orbit direction: sideways tilt x 10 is an angle
        /// in radians around the player in the x-z plane, and forward tilt sets the height.
        /// </summary>
        private void AccelerationUpdate(float deltaTime)
        {
            if (_player == null)
                return;

            Vector3 accel = Input.acceleration - _normalAcceleration;

            _targetToCamDir.x = Mathf.Cos(accel.x * 10f);
            _targetToCamDir.y = -accel.z * 10f;
            _targetToCamDir.z = Mathf.Sin(accel.x * 10f);
            _targetToCamDir.Normalize();

            _currentTargetToCamDir = Vector3.Lerp(_currentTargetToCamDir, _targetToCamDir, deltaTime);
            _thisTrans.position = _player.thisTrans.position + _currentTargetToCamDir * _targetToCamDistance;
            _thisTrans.LookAt(_player.thisTrans.position);
        }

        /// <summary>
        /// Flies the camera forward along world z at 40 units per second while turning toward the
        /// player, until the player finishes its move.
        /// </summary>
        private void PlaneChangeUpdate(float deltaTime)
        {
            if (_player == null)
                return;

            _thisTrans.Translate(Vector3.forward * deltaTime * 40f, Space.World);
            _thisTrans.rotation = Quaternion.Lerp(_thisTrans.rotation, Quaternion.LookRotation(_player.thisTrans.position - _thisTrans.position), deltaTime);

            // On finishing, hands over to touch control with the current offset as both goal and
            // smoothed value, so the orbit starts where the camera already is.
            if (_player != null && _player.state == FighterState.MoveTargetFinish)
            {
                _camMode = CamMode.TouchControl;
                Vector3 toDir = (_thisTrans.position - _player.thisTrans.position);
                _targetToCamDir = toDir.normalized;
                _currentTargetToCamDir = _targetToCamDir;
                _currentTargetToCamDistance = toDir.magnitude;
            }
        }

        public void PlaneChageCam(Fighter afterPlane, float delayTime)
        {
            _camMode = CamMode.PlaneChange;
            SetTarget(afterPlane);
        }

        /// <summary>
        /// A null fighter clears both references and puts the rig at the world origin.
        /// </summary>
        public void SetTarget(Fighter plane)
        {
            if (plane == null)
            {
                _player = null;
                _target = null;
                _thisTrans.position = Vector3.zero;
                return;
            }
            _player = plane;
            _target = plane._camTarget;
        }

        public Transform targetTrans { get { return _target; } }

        public Fighter targetFighter { get { return _player; } }

        public CamMode camMode
        {
            get { return _camMode; }
            // Switching mode also resets that mode's field of view and, for the orbit modes, its
            // goal direction and a distance of 4.
            set
            {
                _camMode = value;
                switch (value)
                {
                    case CamMode.Acceleration:
                        // Records the current tilt as the neutral pose for AccelerationUpdate.
                        _normalAcceleration = Input.acceleration;
                        _targetToCamDir = Vector3.one;
                        _targetToCamDistance = 4f;
                        _cam.fieldOfView = 60;
                        break;

                    case CamMode.TouchControl:
                        _targetToCamDir = new Vector3(-1f, 1f, 1f);
                        _targetToCamDistance = 4f;
                        _cam.fieldOfView = 60;
                        break;

                    case CamMode.ZoomInPlay:
                        _cam.fieldOfView = 40f;
                        break;

                    default:
                        _cam.fieldOfView = 60f;
                        break;
                }
            }
        }

        /// <summary>
        /// Sets both goal and smoothed values, so the camera jumps to the new offset instead of
        /// easing into it.
        /// </summary>
        public void SetFiexdCam(Transform target, Vector3 targetToCamDir, float targetToCamDistance, Quaternion rotation)
        {
            _target = target;
            _targetToCamDir = targetToCamDir;
            _currentTargetToCamDir = _targetToCamDir;
            _targetToCamDistance = targetToCamDistance;
            _currentTargetToCamDistance = _targetToCamDistance;
            _camMode = CamMode.FixedTarget;
            _thisTrans.rotation = rotation;
        }

        /// <summary>
        /// Fixes the camera at a position; with a target it only turns toward it, and with none it
        /// stays as it is.
        /// </summary>
        public void SetStopCam(Vector3 camPosition, Transform target = null)
        {
            _thisTrans.position = camPosition;
            _target = target;
            _camMode = CamMode.StopCam;
        }

        /// <summary>
        /// Calls nest: two enables and one disable leave the count at 1, so slow motion stays on
        /// until the last disable, and extra disables are clamped at zero.
        /// </summary>
        public void SetTimeZoneSkillEffect(bool enable, float timeSclae)
        {
            if (enable)
            {
                Time.timeScale = timeSclae;
                _timeZoneOnCount++;
                StartCoroutine(TimeZoneFOVUpdate(enable));
            }
            else
            {
                _timeZoneOnCount--;
                if (_timeZoneOnCount <= 0)
                {
                    _timeZoneOnCount = 0;
                    Time.timeScale = 1f;
                    StartCoroutine(TimeZoneFOVUpdate(enable));
                }
            }
        }

        /// <summary>
        /// Widens the view toward 90 while any effect is on and narrows it toward 60 once none is;
        /// each loop ends early if the count changes.
        /// </summary>
        private IEnumerator TimeZoneFOVUpdate(bool timeZoneEnable)
        {
            if (timeZoneEnable)
            {
                while (_cam.fieldOfView < 90f && _timeZoneOnCount > 0)
                {
                    _cam.fieldOfView = Mathf.Lerp(_cam.fieldOfView, 90f, Time.deltaTime * 2f);
                    yield return null;
                }
            }
            else
            {
                while (_cam.fieldOfView > 60f && _timeZoneOnCount <= 0)
                {
                    float nextFov = Mathf.Lerp(_cam.fieldOfView, 60f, Time.deltaTime * 2f);
                    // Stops once Lerp no longer narrows the view, so float rounding cannot keep
                    // the loop going; while deltaTime is zero the loop keeps waiting instead.
                    if (nextFov >= _cam.fieldOfView && Time.deltaTime > 0f)
                        break;
                    _cam.fieldOfView = nextFov;
                    yield return null;
                }
                // Snaps to the mode's own field of view, matching what the camMode setter gives.
                if (_camMode != CamMode.ZoomInPlay)
                {
                    _cam.fieldOfView = 60f;
                }
                else
                {
                    _cam.fieldOfView = 40f;
                }
            }
        }

        /// <summary>
        /// Public coroutine that callers must start themselves; with the defaults it jitters the
        /// child camera about ten times, then puts it back to zero offset.
        /// </summary>
        public IEnumerator ShakeCam(float playTime = 0.5f, float power = 0.1f, float updateTime = 0.05f)
        {
            Transform trans = _cam.transform;
            while (playTime > 0)
            {
                trans.localPosition = Random.insideUnitSphere * power;
                yield return new WaitForSeconds(updateTime);
                playTime -= updateTime;
            }
            trans.localPosition = Vector3.zero;
        }

        public Camera cam { get { return _cam; } }

        public Vector3 targetToCamDir { get { return _targetToCamDir; } }

        public Camera nguiCam { get { return _nguiCam; } }

        public void SetAnimationZoomInOut(float trargetDistance, float time)
        {
            StartCoroutine(ZoomInOut(trargetDistance, time));
        }

        /// <summary>
        /// Jumps the smoothed distance at once; the modes that ease it toward a goal (Normal,
        /// ZoomInPlay, touch, fixed) start pulling it back the next step, and after the wait it is
        /// set to the rest distance.
        /// </summary>
        IEnumerator ZoomInOut(float trargetDistance, float time)
        {
            _currentTargetToCamDistance = trargetDistance;
            yield return new WaitForSeconds(time);
            _currentTargetToCamDistance = _targetDistance;
        }
    }
}
