/*
 * Abstract base for every plane in a duel. Each physics tick, FixedUpdate advances skills and the
 * phase while a match is playing. It then runs a state-specific steering update that writes
 * _currentHorizontal/_currentVertical, and finally MoveUpdate. MoveUpdate moves the plane forward
 * along z at _currentSpeed, shifts it sideways by the steering values, runs the timed booster and
 * brake modes with their cooldowns, and clamps it inside a box. Assigning planeInfo rebuilds
 * skills and requests a model through PlaneManager; calls that need the model before it arrives
 * wait in setModelQueue. Damage lowers hp, updates GUI and camera, and removes the fighter at zero
 * hp. Subclasses supply ControlUpdate, Retargetting and SkillOn.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace DuelX
{
	public abstract class Fighter : MonoBehaviour
	{
		[SerializeField]
		public FighterPlayInfo _fighterPlayInfo = null;
		/// <summary>
		/// Created in Awake with PhaseState.Null; phaseState reads and writes it, so it must not be
		/// used before Awake.
		/// </summary>
		private Phase _phase;
		private PlaneInfo _planeInfo;
		private List<Skill> _skills = new List<Skill>();
		protected Transform _thisTrans;
		/// <summary>
		/// FixedUpdate advances the phase only while this is non-null; SetTarget keeps the outline
		/// of the current target shown.
		/// </summary>
		public Fighter _attackTarget;
		
		/// <summary>
		/// Lateral speed multiplier: at steering 1 and control 1 the plane moves this many units
		/// per second sideways.
		/// </summary>
		public float _speed = 15;
		/// <summary>
		/// Cruise speed along z that MoveUpdate eases back to when neither booster nor brake is
		/// active.
		/// </summary>
		public float _forwardSpeed = 40;
		private float _accelration = 2.5f;
		public float _boosterToSpeed = 60;
		public float _breakToSpeed = 20;
		public float _boosterVelocity = 10;
		public float _breakVelocity = 10;
		/// <summary>
		/// Scales lateral steering: 1 normally, 2 while boosting (OnBooster), and reset to 1 when
		/// either timed mode ends.
		/// </summary>
		private float _controlMaxSpeed = 1;
		/// <summary>
		/// Half-extents of the movement box; Awake overwrites both from Content.
		/// </summary>
		private float _horizontalMaxDistance = 35;
		private float _verticalMaxDistance = 35;
		
		/// <summary>
		/// Extra nose-up pitch in degrees blended in while braking.
		/// </summary>
		protected float _cobraAngle = 50;
		protected float _onBoosterTime = 1;
		protected float _onBreakTime = 1;
		protected float _coolTimeBooster = 5;
		/// <summary>
		/// Each Frequency field is time since last use. Both start equal to their 5-second
		/// cooldown, so booster and brake are available immediately.
		/// </summary>
		protected float _coolTimeBoosterFrequency = 5;
		protected float _coolTimeBreak = 5;
		protected float _coolTimeBreakFrequency = 5;
		
		protected bool _boosterOn;
		protected bool _breakOn;
		
		protected int _hp;		
		protected int _sp;

		public PlaneModel _planeModel;
		public float _currentSpeed;
		public UILabel _lifeCountText;

		public Renderer _outLineRenderer;
		private Transform _outLinePivot;

		protected FighterState _state;		
		protected float _currentCobraAngle;
		/// <summary>
		/// Coefficients of a linear map from speed to lateral control used while braking; see Awake
		/// for the values.
		/// </summary>
		protected float _breakA;
		protected float _breakB;

		#region Property
		/// <summary>
		/// Setting Control shows the outline and accuracy GUI for a Player-tagged fighter and hides
		/// the accuracy GUI for others. Any other state hides both, fetching the Radar if needed,
		/// and HitToMove also picks a fresh drift point. Before Awake has set _thisTrans,
		/// non-Control states only store the value.
		/// </summary>
		public virtual FighterState state
		{
			get{
				return _state;
			}
			set{
				_state = value;	
				
				if(_state == FighterState.Control)
				{
					if(this.tag == "Player")
					{
						_outLineRenderer.gameObject.SetActive(true);
						_radar._accuracyGUI.gameObject.SetActive(true);
					}
					else
					{
						if(_radar._accuracyGUI != null){
							_radar._accuracyGUI.gameObject.SetActive(false);
						}
					}
				}
				else
				{
					if(_thisTrans == null)
					{
						return;
					}
					_outLineRenderer.gameObject.SetActive(false);
					if(_radar == null)
					{
						_radar = GetComponent<Radar>();
					}
					if(_radar._accuracyGUI != null)
					{
						_radar._accuracyGUI.gameObject.SetActive(false);
					}
					if(_state == FighterState.HitToMove)
					{
						SetHitToMovePosition();
					}
				}
			}
		}
		public Transform _camTarget;
		
		private Radar _radar;
		
		private float _currentHorizontal;
		private float _currentVertical;
		/// <summary>
		/// Button requests; non-zero means pressed. The base OnBooster and OnBreak zero them when
		/// they act.
		/// </summary>
		public float _boostbutton;
		public float _breakbutton;
		private float _nonControlTimeFrequency;

		#endregion
		protected abstract void ControlUpdate(float deltaTime);
		
		/// <summary>
		/// Calls waiting for the plane model; SetLoadModel invokes them once and then clears the
		/// delegate.
		/// </summary>
		public Action setModelQueue;
		// 플레이 데이터 연산기능 On/Off
		public bool _isPlayDataCalculator = false;
	
		protected float _onBoosterTimeFrequency;
		protected float _onBreakTimeFrequency;
		
		/// <summary>
		/// With the defaults, _breakA = 0.9 / (40 - 20) = 0.045 and _breakB = 1 - 40 * 0.045 =
		/// -0.8. Lateral control is therefore 1.0 at cruise speed and 0.1 at full brake speed.
		/// </summary>
		private void Awake() 
		{
			this._thisTrans = this.transform;
			this._currentSpeed = _forwardSpeed;
			this._breakA = 0.9f / (_forwardSpeed - _breakToSpeed);
			this._breakB = 1 - _forwardSpeed * _breakA;
			this._phase = new Phase(PhaseState.Null);
			this._horizontalMaxDistance = Content.HorizontalMaxDistance;
			this._verticalMaxDistance = Content.VerticalMaxDistance;
			
			if(_outLineRenderer)
			{
				_outLinePivot = _outLineRenderer.transform.parent;
			}
			
			SetPhaseStaeUpdate();
		}
		
		public virtual void SetPhaseStaeUpdate()
		{
		}
			
		private void SetPlaneInfo(PlaneInfo planeInfo)
		{
			// Destroys the previous skill objects and makes one child skill per kind, skipping
			// kinds SkillManager returns null for, so skills can be shorter than skillKinds. It
			// also requests the model and resets hp and sp from the new info.
			_planeInfo = planeInfo;

			PlaneManager.instance.PlaneKindToPrefabInstance(planeInfo.planeModel, SetLoadModel);
			
			if(_skills.Count > 0)
			{
				for(int i = 0; i < _skills.Count; ++i)
				{
					Destroy(_skills[i].gameObject);
				}
			}
			_skills.Clear();
			
			for(int i = 0; i < _planeInfo.skillKinds.Count; ++i)
			{
				Skill skill = SkillManager.instance.GetSkillInstance(_planeInfo.skillKinds[i]);					
				if(skill != null)
				{
					_skills.Add(skill);
										
					skill.transform.position = _thisTrans.position;
					skill.transform.parent = _thisTrans;		
				}
			}
			
			_hp = planeInfo.totalHp;			
			SetLifeCountGUI(_hp);			
			_sp = planeInfo.totalSp;
		}
		
		/// <summary>
		/// Replaces any existing model, centres the new one under this fighter, points its
		/// launchers at this fighter, then runs and clears the queued calls.
		/// </summary>
		private void SetLoadModel(GameObject obj)
		{
			if(_planeModel != null)
			{
				Destroy(_planeModel.gameObject);
			}
			obj.transform.parent = _thisTrans;
			obj.transform.localPosition = Vector3.zero;
			_planeModel = obj.GetComponent<PlaneModel>();			
			_planeModel.LauncherInit(this);
			
			if( setModelQueue != null )
			{
				setModelQueue();
				setModelQueue = null;
			}
			
		}
		
		/// <summary>
		/// Resets hp, sp, buttons, launchers and every skill; planeInfo must already be assigned
		/// because its totals are read directly.
		/// </summary>
		public void Init(bool zPositionReset = false)
		{
			if( zPositionReset )
			{
				SetPosition(new Vector3(_thisTrans.position.x, _thisTrans.position.y, 0));
			}
			_hp = _planeInfo.totalHp;
			_sp = _planeInfo.totalSp;			
			SetLifeCountGUI(_planeInfo.totalHp);			
			_breakbutton = 0;
			_boostbutton = 0;
			if(_planeModel != null)
			{
				_planeModel.LauncherInit(this);
			}
			
			if(skills.Count > 0)
			{
				for(int i = 0; i < _skills.Count; ++i)
				{
					skills[i].Init(this);
				}
			}
		}			
		
		/// <summary>
		/// Moves the outline from the old target to the new one; passing null only clears. Any
		/// target passed must have an outline renderer.
		/// </summary>
		public void SetTarget(Fighter target)
		{
			if(_attackTarget != null)
			{
				_attackTarget._outLineRenderer.gameObject.SetActive(false);
			}
			_attackTarget = target;
			if(target != null)
			{
				target._outLineRenderer.gameObject.SetActive(true);				
			}
			if(_planeModel)
			{
				_planeModel.SetTarget(target);
			}
		}
		
		public Fighter target
		{
			get{
				return _attackTarget;	
			}
		}
		#region MyState
		
		/// <summary>
		/// Shared steering goal for the NonControl, HitToMove and MoveTarget states and for
		/// CameraOutRemove.
		/// </summary>
		Vector2 _nonControlTarget = new Vector2(0, 0);
		float _nonControlTime = 3f;
		
		/// <summary>
		/// Wander behaviour. The first goal is picked after 3 s, then every 5-10 s, at a random
		/// point inside CenterSquare. Steering per axis is 0 inside a dead zone of a third of
		/// CenterSquare, otherwise ±1 toward the goal.
		/// </summary>
		protected virtual void NonControlUpdate(float deltaTime)
		{			
			_nonControlTimeFrequency += deltaTime;
			if(_nonControlTimeFrequency >= _nonControlTime)
			{
				_nonControlTarget.x = UnityEngine.Random.Range(-Content.CenterSquare.x, Content.CenterSquare.x);
				_nonControlTarget.y = UnityEngine.Random.Range(-Content.CenterSquare.y, Content.CenterSquare.y);
				_nonControlTimeFrequency = 0;
				_nonControlTime = UnityEngine.Random.Range(5f, 10f);
			
			}
			
			float hor = 0;
			float vec = 0;
			
			if(Mathf.Abs(_thisTrans.position.x - _nonControlTarget.x) < Content.CenterSquare.x / 3f)
			{
				hor = 0;
			}
			else if(_thisTrans.position.x < _nonControlTarget.x)
			{
				hor = 1;
			}
			else if(_thisTrans.position.x > _nonControlTarget.x)
			{
				hor = -1;
			}
			
			if(Mathf.Abs(_thisTrans.position.y - _nonControlTarget.y) < Content.CenterSquare.y / 3f)
			{
				vec = 0;
			}
			else if(_thisTrans.position.y < _nonControlTarget.y)
			{
				vec = 1;
			}
			else if(_thisTrans.position.y > _nonControlTarget.y)
			{
				vec = -1;	
			}
						
			// Eases steering toward the wanted value: with _accelration 2.5 and a 0.02 s step it
			// closes 5% of the gap per tick.
			_currentHorizontal = Mathf.Lerp(_currentHorizontal, hor, _accelration * deltaTime);
			_currentVertical = Mathf.Lerp(_currentVertical, vec, _accelration * deltaTime);
		}
		
		protected virtual void ContinueUpdate(float deltaTime)
		{
		}
		
		/// <summary>
		/// Steers toward the drift point until within about 0.03 units (squared distance 0.001).
		/// The clamp makes steering proportional to distance inside the last unit.
		/// </summary>
		protected virtual void HitToMoveUpdate(float deltaTime)
		{
			Vector2 position = _thisTrans.position;
			if((_nonControlTarget - position).sqrMagnitude > 0.001f)
			{
				float hor = Mathf.Clamp(_nonControlTarget.x - _thisTrans.position.x, -1f, 1f);
				float vec = Mathf.Clamp(_nonControlTarget.y - _thisTrans.position.y, -1f, 1f);
				
				_currentHorizontal = Mathf.Lerp(_currentHorizontal, hor, _accelration * deltaTime);
				_currentVertical = Mathf.Lerp(_currentVertical, vec, _accelration * deltaTime);
			}
		}
		
		/// <summary>
		/// Same steering as HitToMove, but arrival switches to MoveTargetFinish, where FixedUpdate
		/// zeroes steering.
		/// </summary>
		protected virtual void MoveTargetUpdate(float deltaTime)
		{
			float hor = Mathf.Clamp(_nonControlTarget.x - _thisTrans.position.x, -1f, 1f);
			float vec = Mathf.Clamp(_nonControlTarget.y - _thisTrans.position.y, -1f, 1f);
			
			_currentHorizontal = Mathf.Lerp(_currentHorizontal, hor, _accelration * deltaTime);
			_currentVertical = Mathf.Lerp(_currentVertical, vec, _accelration * deltaTime);
			
			Vector2 position = _thisTrans.position;
			if((_nonControlTarget - position).sqrMagnitude <= 0.001f)
			{
				state = FighterState.MoveTargetFinish;
			}
		}
		
		public void SetPosition(Vector3 position)
		{
			_thisTrans.position = position;
		}
		
		/// <summary>
		/// Order matters: skills and phase first, then the state's steering update, then MoveUpdate
		/// applies the resulting steering on the same tick.
		/// </summary>
		private void FixedUpdate()
		{
			if(StateBase.gameState == GameState.Play)
			{
				if(_skills.Count > 0)
				{
					for(int i = 0; i < _skills.Count; ++i)
					{
						_skills[i].SkillUpdate(this, Time.fixedDeltaTime);
					}
				}
				if(_attackTarget)
				{
					_phase.UpdatePhase(this);
				}
			}
			
			switch(_state)
			{
			case FighterState.Control :
				ControlUpdate(Time.fixedDeltaTime);
				break;
			case FighterState.MoveTargetFinish :
			case FighterState.Continue :
			case FighterState.ContinueAttack :
				// These states hold the plane straight by zeroing steering before ContinueUpdate
				// runs.
				_currentHorizontal = 0;
				_currentVertical = 0;
				ContinueUpdate(Time.fixedDeltaTime);
				break;
			case FighterState.NonControl :
			case FighterState.NoControlAttack :
				NonControlUpdate(Time.fixedDeltaTime);
				break;
			case FighterState.MoveTarget :
				MoveTargetUpdate(Time.fixedDeltaTime);
				break;
			case FighterState.HitToMove :
				HitToMoveUpdate(Time.fixedDeltaTime);
				break;
			}
			
			MoveUpdate();
		}
		
		public virtual void MoveUpdate()
		{
			Vector3 position = _thisTrans.position;
			float moveSpeed = _currentSpeed;
			float maxControlSpeed = _controlMaxSpeed;

			// Cooldowns only advance while their mode is off, and stop at the cooldown value.
			if(!_boosterOn && _coolTimeBoosterFrequency < _coolTimeBooster)
			{
				_coolTimeBoosterFrequency += Time.fixedDeltaTime;
			}
			
			
			if(!_breakOn && _coolTimeBreakFrequency < _coolTimeBreak)
			{
				_coolTimeBreakFrequency += Time.fixedDeltaTime;
			}
			
			
			// A new booster or brake can start only when neither is active and the phase is not
			// OneOnOne.
			if(!_boosterOn && !_breakOn && phaseState != PhaseState.OneOnOne)
			{
				if (_boostbutton != 0 && _coolTimeBoosterFrequency >= _coolTimeBooster)
				{
					OnBooster();
				}
				if (_breakbutton != 0 && _coolTimeBreakFrequency >= _coolTimeBreak)
				{
					OnBreak();
				}
			}
			if (_boosterOn)		
			{
				_onBoosterTimeFrequency += Time.fixedDeltaTime;
				if (_onBoosterTimeFrequency >= _onBoosterTime)
				{
					_boosterOn = false;
					_planeModel.OnBooster(false);	
					_controlMaxSpeed = 1;
					Retargetting();
				}
				// Boost snaps speed to _boosterToSpeed and unwinds cobra pitch.
				moveSpeed = _boosterToSpeed;
				_currentCobraAngle = Mathf.Lerp(_currentCobraAngle, 0, _currentSpeed * Time.fixedDeltaTime);
			}
			else if (_breakOn)
			{
				_onBreakTimeFrequency += Time.fixedDeltaTime;

				if (_onBreakTimeFrequency >= _onBreakTime)
				{
					_breakOn = false;
					_planeModel.SetCobraEffect(false);
					_controlMaxSpeed = 1;
					Retargetting();
				}
				
				// Brake snaps speed to _breakToSpeed, blends in cobra pitch and lowers lateral
				// control, capped at _controlMaxSpeed. At speed 20 this gives 0.045 * 20 - 0.8 =
				// 0.1.
				moveSpeed = _breakToSpeed;
				_currentCobraAngle = Mathf.Lerp(_currentCobraAngle, _cobraAngle, _breakVelocity * 2 * Time.fixedDeltaTime);
				maxControlSpeed = _breakA * moveSpeed + _breakB;
				
				if (maxControlSpeed > _controlMaxSpeed)
				{
					maxControlSpeed = _controlMaxSpeed;
				}
			}
			else
			{
				if (_currentSpeed < _forwardSpeed)
				{
					// Both directions ease back to cruise at the same rate, 3 per second.
					moveSpeed = Mathf.Lerp(_currentSpeed, _forwardSpeed, 3.0f * Time.fixedDeltaTime);				
				}
				else if(_currentSpeed > _forwardSpeed)
				{
					moveSpeed = Mathf.Lerp(_currentSpeed, _forwardSpeed, 3.0f * Time.fixedDeltaTime);
				}
				_currentCobraAngle = Mathf.Lerp(_currentCobraAngle, 0, _breakVelocity * 2 * Time.fixedDeltaTime);
			}
			
			_currentSpeed = moveSpeed;		
			moveSpeed *= Time.fixedDeltaTime;
			position += new Vector3(_currentHorizontal * maxControlSpeed, _currentVertical * maxControlSpeed, 0) * _speed * Time.fixedDeltaTime;
			position.z += moveSpeed;
			
			if(_planeModel){
				
				 // The model pitches by -20 degrees per unit of vertical steering minus the cobra
				 // angle, and rolls -50 degrees per unit of horizontal steering.
				 _planeModel.SetEulerAngles(new Vector3(-_currentVertical * 20 - _currentCobraAngle, 0, -_currentHorizontal * 50));
				_planeModel.SetBoosterEffect(_currentSpeed, _forwardSpeed, _boosterToSpeed);
			}
			
			position.x = Mathf.Clamp(position.x, -_horizontalMaxDistance, _horizontalMaxDistance);
			position.y = Mathf.Clamp(position.y, -_verticalMaxDistance, _verticalMaxDistance);
			
			_thisTrans.position = position;
			
		}
		
		/// <summary>
		/// Consumes the press, restarts the cooldown and duration timers, and doubles lateral
		/// control until the boost ends.
		/// </summary>
		protected virtual void OnBooster()
		{
			_boostbutton = 0;			
			_coolTimeBoosterFrequency = 0;
			_onBoosterTimeFrequency = 0;
			_boosterOn = true;
			_planeModel.OnBooster(true);
			_controlMaxSpeed = 2f;			
		}
		
		/// <summary>
		/// Consumes the press and restarts its timers; lateral control drops through the
		/// _breakA/_breakB map in MoveUpdate instead.
		/// </summary>
		protected virtual void OnBreak()
		{
			_breakbutton = 0;
			_coolTimeBreakFrequency = 0;
			_onBreakTimeFrequency = 0;
			_breakOn = true;
			_planeModel.SetCobraEffect(true);
		}
		
		public virtual void SetIntervalPreservation(bool enable, Fighter target = null)
		{
		}
		
		/// <summary>
		/// Picks a drift goal inside a circle of radius 8 around the origin.
		/// </summary>
		protected void SetHitToMovePosition()
		{
			_nonControlTarget = UnityEngine.Random.insideUnitCircle * 8f;
		}
		
		#endregion
		
		/// <summary>
		/// Hits are ignored once hp is at or below 0 or while play-data calculation is off. A hit
		/// vibrates only for the player and shakes the camera only when it follows this fighter.
		/// </summary>
		public virtual void Damage(Fighter attackFighter, int damage = 1)
		{
			if(_hp <= 0 || !_isPlayDataCalculator)
			{
				return;
			}
			if(_state == FighterState.HitToMove)
			{
				SetHitToMovePosition();
			}
			
			_hp -= damage;
			SetLifeCountGUI(_hp);
			PlayGUI.playGUI.SetPlayHpGUI(this);
			
			if (Option.enableVibration && PlayFighterManager.instance.player == this)
			{
				Handheld.Vibrate();
			}
			
			CamControl camCtrl = CamControl.camControl;
			if (camCtrl.targetTrans == _camTarget)
			{
				StartCoroutine(camCtrl.ShakeCam(0.5f, 0.25f, 0.05f));
			}
			
			if(attackFighter != null)
			{
				FighterPlayInfo attackPlayInfo= attackFighter._fighterPlayInfo;
				if(attackPlayInfo!= null)
				{
					attackPlayInfo.AddHitCount();
				}
				// The explosion and removal happen once HP reaches 0 or below, and later hits are
				// ignored by the check above.
				if(_hp <= 0)
				{
					if(attackPlayInfo != null)
					{
						attackPlayInfo.AddKill(this);
						PlayGUI.playGUI.SetFighterKillCountGUI(attackFighter);
					}
					
					// The explosion spawns one frame's travel ahead; for example speed 40 and a
					// 0.02 s frame gives 0.8 units.
					PoolingSystem.Instance.InstantiateAPS("PlaneExplosion", _thisTrans.position + Vector3.forward * _currentSpeed * Time.deltaTime, Quaternion.identity);
					PlayFighterManager.instance.DestroyFighter(this);
				}			
			}
			else
			{
				if(_hp <= 0)
				{
					PoolingSystem.Instance.InstantiateAPS("PlaneExplosion", _thisTrans.position + Vector3.forward * _currentSpeed * Time.deltaTime, Quaternion.identity);					
					PlayFighterManager.instance.DestroyFighter(this);
				}			
			}	
			
			if(_fighterPlayInfo != null)
			{
				PlayGUI.playGUI.DamageEventDialogue(_fighterPlayInfo._playerName, (this.tag == "Player") ? true : false);
			}
		}			
			
		/// <summary>
		/// The label always shows the current _hp.
		/// </summary>
		public void SetLifeCountGUI(int lifeCount)
		{
			if(_lifeCountText)
			{
				_lifeCountText.text = _hp.ToString();
			}
		}
		
		#region Property
		public Transform thisTrans
		{
			get{
				return _thisTrans;	
			}
		}
		/// <summary>
		/// Without a model the call is queued and replayed from SetLoadModel.
		/// </summary>
		public virtual void EnableLauncher(bool enable)
		{
			if(_planeModel)
			{
				_planeModel.EnableLauncher(enable);
			}else
			{
				setModelQueue += delegate { EnableLauncher( enable ); };
			}
		}
		
		public void SetLauncherMissileKind(string[] missileName)
		{
			_planeModel.SetLauncherMissileKind(missileName);
		}
		
		public void FireEventMissile(string missileName, int missileCount, float fireDelay, SkillType skillType)
		{
			// No model means no launchers, so firing does nothing.
			if(launcher == null)
			{
				return;
			}
			for(int i = 0; i < launcher.Length; ++i)
			{
				launcher[i].FireEventMissile(missileName, missileCount, fireDelay, skillType);
			}
		}
		
		public void FireButton(bool isFire)
		{
			if(launcher == null)
			{
				return;
			}
			for(int i = 0; i < launcher.Length; ++i)
			{
				launcher[i].Fire(isFire);
			}
		}
		
		public Launcher[] launcher
		{
			get{
				if(_planeModel == null)
				{
					return null;
				}
				return _planeModel._launcher;	
			}
		}
		
		public void SetCameraTarget()
		{
			CamControl.camControl.SetTarget(this);
		}
		
		public PhaseState phaseState
		{
			set{
				_phase.phase = value;
			}
			get{
				return _phase.phase;	
			}
		}
		
		public Phase phase
		{
			get{
				return _phase;	
			}
		}
		
		public PlaneInfo planeInfo
		{
			get{
				return _planeInfo;
			}
			set{
				_planeInfo = value;
				SetPlaneInfo(planeInfo);
			}
		}
			
		public bool isBreakControl
		{
			get{
				return(_breakbutton != 0);
			}
		}
		
		public List<Skill> skills
		{
			get{
				return _skills;	
			}
		}
		
		public float accelration
		{
			set{
				_accelration = value;
			}
			get{
				return _accelration;	
			}
		}
		
		public float controlMaxSpeed
		{
			set{
				_controlMaxSpeed = value;
			}
			get{
				return _controlMaxSpeed;	
			}
		}
		
		public int hp
		{
			set{
				_hp = value;
				SetLifeCountGUI(_hp);
			}
			get{
				return _hp;
			}
		}
		
		public int sp
		{
			set{
				_sp = value;	
			}
			get{
				return _sp;	
			}
		}
		
		/// <summary>
		/// Adds the bonus and caps at the plane's total; for example sp 8, bonus 5 and total 10
		/// give 10.
		/// </summary>
		public void AddSpBonus(int bonus)
		{
			_sp += bonus;
			int spMax = planeInfo.totalSp;
			
			if(sp > spMax)
			{
				sp = spMax;
			}
		}

		public Transform outLine
		{
			set{
				_outLinePivot = value;	
			}
			get{
				return _outLinePivot;	
			}
		}
		
		public Radar radar
		{
			set{
				_radar = value;	
			}
			get{
				return _radar;	
			}
		}
		
		public bool boosterOn
		{
			get{
				return _boosterOn;
			}
		}
		
		public bool breakOn
		{
			get{
				return _breakOn;	
			}
		}
		
		public float boosterCoolTime
		{
			get{
				return _coolTimeBooster;
			}
		}
		
		/// <summary>
		/// Cooldown progress as a fraction: with defaults it starts at 5/5 = 1, drops to 0 on use
		/// and climbs back.
		/// </summary>
		public float boosterCoolTimePercentage
		{
			get{
				return _coolTimeBoosterFrequency / _coolTimeBooster;
			}
		}
		
		public float breakCoolTime
		{
			get{
				return _coolTimeBreak;
			}
		}
		
		public float breakCoolTimePercentage
		{
			get{
				return _coolTimeBreakFrequency / _coolTimeBreak;
			}
		}
		
		public float currentHorizontal
		{
			set{
				_currentHorizontal = value;	
			}
			get{
				return _currentHorizontal;	
			}
		}
		
		public float currentVertical
		{
			set{
				_currentVertical = value;	
			}
			get{
				return _currentVertical;	
			}
		}
		
		public float horizontalMaxDistance
		{
			set{
				_horizontalMaxDistance = value;	
			}
			get{
				return _horizontalMaxDistance;	
			}
		}
		
		public float verticalMaxDistance
		{
			set{
				_verticalMaxDistance = value;	
			}
			get{
				return _verticalMaxDistance;	
			}
		}
		
		public float onBoosterTime
		{
			get{
				return _onBoosterTime;
			}
		}
		
		public float onBreakTime
		{
			get{
				return _onBreakTime;
			}
		}
		#endregion
		
		#region Internal
		/// <summary>
		/// Holds the booster and sends the wander goal far off. The int Random.Range gives -1 or 0,
		/// so each axis is -1000 or 0. The object is destroyed after 3 seconds.
		/// </summary>
		public void CameraOutRemove()
		{
			_boostbutton = 1;
			_nonControlTarget.x = UnityEngine.Random.Range(-1, 1) * 1000;			
			_nonControlTarget.y = UnityEngine.Random.Range(-1, 1) * 1000;
			Destroy(gameObject, 3);
		}
		
		public void SetMoveTarget(Vector2 position)
		{
			// State is set first because the MoveTarget setter path does not touch the goal; the
			// new goal then applies from the next tick.
			state = FighterState.MoveTarget;
			_nonControlTarget = position;
		}
		
		/// <summary>
		/// Called by the base MoveUpdate whenever a boost or brake ends.
		/// </summary>
		public abstract void Retargetting();
		public abstract void SkillOn(int skillIndex);
		#endregion
	}
}
