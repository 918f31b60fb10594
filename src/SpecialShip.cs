/*
 * A special AI ship that reuses AIFighter but has its own booster and brake policy, movement,
 * damage handling and break-apart death. The non-control, hit-move and continue paths call the
 * private AITendencyDefault, and ControlUpdate calls it when no _aiTendency is set; it sets button
 * requests and handles skills, firing and retargeting. MoveUpdate later honours those requests
 * against cooldowns. At zero HP, Damage spawns pooled explosions and hands the ship to the shared
 * Exploder instance, which is reset to other settings once the explosion finishes and the ship is
 * destroyed.
 */
using UnityEngine;

public class SpecialShip : DuelX.AIFighter
{
	protected override void NonControlUpdate (float deltaTime)
	{
		base.NonControlUpdate (deltaTime);
		
		AITendencyDefault(deltaTime);
	}
	
	protected override void HitToMoveUpdate (float deltaTime)
	{
		base.HitToMoveUpdate (deltaTime);
		
		AITendencyDefault(deltaTime);
	}
	
	/// <summary>
	/// Replaces the base behavior completely and runs only the tendency logic.
	/// </summary>
	protected override void ContinueUpdate (float deltaTime)
	{
		AITendencyDefault(deltaTime);
	}
	
	protected override void ControlUpdate (float deltaTime)
	{
		// A custom _aiMove supplies the direction when present; otherwise AIMoveDefault runs.
		// Either way, _moveDir is then eased into the axes.
		if(_aiMove == null)
		{
			AIMoveDefault(deltaTime);
		}
		else
		{
			_moveDir = _aiMove.MoveDirUpdate(deltaTime, this);
		}
		SetMoveDirControl(_moveDir, deltaTime);

		if(_aiTendency == null)
		{
			AITendencyDefault(deltaTime);
		}
		else
		{
			_aiTendency.AIUpdate(deltaTime);
		}
	}

	private void AITendencyDefault(float deltaTime)
	{
		_boosterBreakTime -= deltaTime;
		if(_boosterBreakSelfControl && _attackTarget != null)
		{
			// While holding interval, the ship mirrors its attack target: booster if the target
			// boosts and this ship does not, otherwise brake if the target brakes. Otherwise the
			// phase decides, and SideDefence clears both requests. Unlike the player autopilot, no
			// joystick button state is checked.
			if(_intervalPreservation)
			{
				if(_attackTarget.boosterOn && !_boosterOn)
				{
					_boostbutton = 1;
				}
				else if(_attackTarget.breakOn && !_breakOn)
				{
					_breakbutton = 1;
				}
			}
			else
			{
				switch(phaseState)
				{
				case PhaseState.Defence:
					_breakbutton = 1;
					break;
				case PhaseState.Mark:
					_boostbutton = 1;
					break;
				case PhaseState.SideMark:
					_boostbutton = 1;
					break;
				case PhaseState.SideDefence:
					_boostbutton = 0;
					_breakbutton = 0;
					break;
				case PhaseState.OneOnOne:
					break;
				}
			}
		}
		//폭격 시점
		if(_enableAttack)
		{
			if(SkillOnTimeCheck(deltaTime))
			{
				SkillOn();
			}
			
			// A new firing coroutine starts whenever none is running and a target exists; it
			// receives the missile count and the bounds 1 and 3.
			if(!_isFire && target != null)
			{
				StartCoroutine(FireStateDelay(launcher[0].currentMissileCount, 1, 3));
			}
			
			if(target == null)
			{
				Retargetting();
			}
		}
	}
	
	public override void MoveUpdate ()
	{
		Vector3 workPos = thisTrans.position;
		float moveSpeed = _currentSpeed;
		float currentControlMaxSpeed = controlMaxSpeed;

		//boosterCoolTime
		if(!_boosterOn && _coolTimeBoosterFrequency < _coolTimeBooster)
		{
			_coolTimeBoosterFrequency += Time.fixedDeltaTime;
		}
		//breakCoolTime
		if(!_breakOn && _coolTimeBreakFrequency < _coolTimeBreak)
		{
			_coolTimeBreakFrequency += Time.fixedDeltaTime;
		}
		
		// A request is honoured only when neither effect is active, the phase is not OneOnOne and
		// the cooldown is full; honouring it clears the request and restarts the cooldown. Both
		// can start in the same step, and booster then takes precedence in the speed logic below.
		if(!_boosterOn && !_breakOn && phaseState != PhaseState.OneOnOne)
		{
			if(_boostbutton != 0 && _coolTimeBoosterFrequency >= _coolTimeBooster)
			{
				_boostbutton = 0f;
				_coolTimeBoosterFrequency = 0;
				_onBoosterTimeFrequency = 0;
				_boosterOn = true;
				_planeModel.OnBooster(true);
				controlMaxSpeed = 1.5f;
			}
			if(_breakbutton != 0 && _coolTimeBreakFrequency >= _coolTimeBreak)
			{
				_breakbutton = 0f;
				_coolTimeBreakFrequency = 0;
				_onBreakTimeFrequency = 0;
				_breakOn = true;
				_planeModel.SetCobraEffect(true);
			}
		}
		
		// Booster holds speed at _boosterToSpeed with control scale 1.5; when it expires, the
		// scale returns to 1 and a new target is sought.
		if(_boosterOn)
		{
			_onBoosterTimeFrequency += Time.fixedDeltaTime;
			if(_onBoosterTimeFrequency >= _onBoosterTime)
			{
				_boosterOn = false;
				_planeModel.OnBooster(false);
				controlMaxSpeed = 1f;
				Retargetting();
			}
			moveSpeed = _boosterToSpeed;
		}
		else if(_breakOn)
		{
			_onBreakTimeFrequency += Time.fixedDeltaTime;
			if(_onBreakTimeFrequency >= _onBreakTime)
			{
				_breakOn = false;
				_planeModel.SetCobraEffect(false);	
				controlMaxSpeed = 1f;
				Retargetting();
			}
			moveSpeed = _breakToSpeed;
			// Brake speed also limits steering: the scale is _breakA*speed+_breakB, capped at
			// controlMaxSpeed. E.g. with _breakA 0.1, _breakB 0.2 and speed 5, the scale is 0.7.
			currentControlMaxSpeed = _breakA * moveSpeed + _breakB;
			if(currentControlMaxSpeed > controlMaxSpeed)
			{
				currentControlMaxSpeed = controlMaxSpeed;
			}
		}
		else if( _currentSpeed < _forwardSpeed)
		{
			// With neither effect on, speed eases toward _forwardSpeed at 3*fixedDeltaTime per
			// step, from either side.
			moveSpeed = Mathf.Lerp(_currentSpeed, _forwardSpeed, 3 * Time.fixedDeltaTime);
		}
		else if( _currentSpeed > _forwardSpeed)
		{
			moveSpeed = Mathf.Lerp(_currentSpeed, _forwardSpeed, 3 * Time.fixedDeltaTime);
		}

		_currentSpeed = moveSpeed;
		moveSpeed *= Time.fixedDeltaTime;
		// Lateral motion is axis*scale*_speed per second and z advances by the current speed; x
		// and y are then clamped to the play area.
		workPos += new Vector3(currentHorizontal * currentControlMaxSpeed, currentVertical * currentControlMaxSpeed, 0) * _speed * Time.fixedDeltaTime;
		workPos.z += moveSpeed;
		if(_planeModel)
		{
			_planeModel.SetBoosterEffect(_currentSpeed, _forwardSpeed, _boosterToSpeed);
		}
		workPos.x = Mathf.Clamp(workPos.x, - horizontalMaxDistance, horizontalMaxDistance);
		workPos.y = Mathf.Clamp(workPos.y, - verticalMaxDistance, verticalMaxDistance);
		thisTrans.position = workPos;
	}
	
	/// <summary>
	/// A non-null target also becomes the current target; null keeps the existing one.
	/// </summary>
	public override void SetIntervalPreservation(bool enable, DuelX.Fighter target = null)
	{
		_intervalPreservation = enable;
		if(target != null)
		{
			SetTarget(target);
		}
	}
	
	public override void Damage (DuelX.Fighter attackFighter, int damage = 1)
	{
		// Ignored when HP is already 0 or below, or when _isPlayDataCalculator is false, so a dead
		// ship cannot be killed again.
		if(_hp <= 0 || !_isPlayDataCalculator)
			return;
		
		_hp -= damage;
		SetLifeCountGUI(_hp);
		DuelX.PlayGUI.playGUI.SetPlayHpGUI(this);
		
		// Vibration happens only when this ship is the manager's player.
		if(DuelX.Option.enableVibration && PlayFighterManager.instance.player == this)
			Handheld.Vibrate();
		
		DuelX.CamControl camControl = DuelX.CamControl.camControl;
		if(camControl.targetTrans == _camTarget)
		{
			StartCoroutine(camControl.ShakeCam(0.5f, 0.25f, 0.05f));
		}
		
		// With an attacker, its hit count rises, and on the kill its kill count and kill GUI are
		// updated if it has play info; the explosions run either way.
		if(attackFighter != null)
		{
			FighterPlayInfo playInfo = attackFighter._fighterPlayInfo;
			if(playInfo != null)
			{
				playInfo.AddHitCount();
			}

			// The kill and the explosion come once HP reaches 0 or below.
			if(_hp <= 0)
			{
				if(playInfo != null)
				{
					playInfo.AddKill(this);
					DuelX.PlayGUI.playGUI.SetFighterKillCountGUI(attackFighter);
				}

				// Three pooled explosions are placed one frame ahead along z, two of them
				// scattered up to 10 units away.
				PoolingSystem.Instance.InstantiateAPS("SpecialShipExplosion", thisTrans.position + Vector3.forward * _currentSpeed * Time.deltaTime, Quaternion.identity);
				PoolingSystem.Instance.InstantiateAPS("SpecialShipExplosion", thisTrans.position + Random.insideUnitSphere * 10 + Vector3.forward * _currentSpeed * Time.deltaTime, Quaternion.identity);
				PoolingSystem.Instance.InstantiateAPS("SpecialShipExplosion", thisTrans.position + Random.insideUnitSphere * 10 + Vector3.forward * _currentSpeed * Time.deltaTime, Quaternion.identity);
				OnExploder();
			}
		}
		else if(_hp <= 0)
		{
			PoolingSystem.Instance.InstantiateAPS("SpecialShipExplosion", thisTrans.position + Vector3.forward * _currentSpeed * Time.deltaTime, Quaternion.identity);
			PoolingSystem.Instance.InstantiateAPS("SpecialShipExplosion", thisTrans.position + Random.insideUnitSphere * 10 + Vector3.forward * _currentSpeed * Time.deltaTime, Quaternion.identity);
			PoolingSystem.Instance.InstantiateAPS("SpecialShipExplosion", thisTrans.position + Random.insideUnitSphere * 10 + Vector3.forward * _currentSpeed * Time.deltaTime, Quaternion.identity);
			OnExploder();
		}
	}
	
	private void OnExploder ()
	{
		tag = "Exploder";
		Exploder.ExploderObject _exploder = Exploder.Utils.ExploderSingleton.ExploderInstance;
		
		// Sets the shared Exploder to a wide radius with near-zero force and low fragment
		// velocities, centered on this object's centroid.
		_exploder.Radius = 20.0f;
		_exploder.Force = 0.000001f;
		_exploder.FragmentOptions.MaxVelocity = 1.0f;
		_exploder.FragmentOptions.MaxAngularVelocity = 5.0f;
		_exploder.transform.position = Exploder.ExploderUtils.GetCentroid(gameObject);
		
		_exploder.Explode(OnExplosion);
	}
	
	private void OnExplosion(float time, Exploder.ExploderObject.ExplosionState state)
	{
		// Only the finished state destroys the fighter and resets the shared Exploder to a
		// different fixed set of values, so later explosions do not use this ship's wide, gentle
		// settings.
		if (state == Exploder.ExploderObject.ExplosionState.ExplosionFinished)
		{
			PlayFighterManager.instance.DestroyFighter(this);
			Exploder.ExploderObject _exploder = Exploder.Utils.ExploderSingleton.ExploderInstance;
			_exploder.Radius = 1.0f;
			_exploder.Force = 40.0f;
			_exploder.FragmentOptions.MaxVelocity = 10.0f;
			_exploder.FragmentOptions.MaxAngularVelocity = 7.0f;
		}
	}
}
