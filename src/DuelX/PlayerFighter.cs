/*
 * Drives the player's fighter from the joystick or, when auto mode is on, from an autopilot that
 * picks random waypoints near the target, steers around obstacles, presses booster and brake by
 * combat phase, fires and fires skills at random intervals. ControlUpdate is the per-frame entry
 * point: manual mode copies the stick axes and buttons, auto mode runs MoveDirUpdate,
 * SetMoveDirControl and AITendencyDefault, and both retarget when no target is set. Phase changes
 * reach the joystick icons through the callback that SetPhaseStaeUpdate registers. Booster, brake
 * and skill use also add to the daily mission tally.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace DuelX
{
	public class PlayerFighter : Fighter
	{
		//--------------------
		//- Variables
		//--------------------
		public	bool		_boosterBreakSelfControl	= true;

		/// <summary>
		/// Selects the autopilot branch in ControlUpdate and the nearest-enemy search in
		/// Retargetting.
		/// </summary>
		private	bool		_isAuto						= false;
		private Vector2		_moveDir;
		private	bool		_enableAttack 				= true;
		private	bool		_isFire						= false;
		private float		_currentSkillTime			= 0;
		private float		_skillOnTime				= 5f;//스킬 발동 간격

		private	float		_moveArea					= 12; // target 중심 반경
		private float		_moveRange					= 5; // 이동 반경
		/// <summary>
		/// The autopilot's current waypoint in the XY plane; a new one is chosen once the fighter
		/// is within about 0.32 units of it (squared distance 0.1).
		/// </summary>
		private Vector2 	_moveTargetPoint;
		
		private	float		_obstacleSensorDistance		= 0;

		private float		_sensorTime					= 0.1f; //진행 방향 체크 시간
		/// <summary>
		/// Accumulates frame time so the obstacle check runs once every _sensorTime seconds instead
		/// of every frame.
		/// </summary>
		private	float		_currentSensroTime			= 0;
		//--------------------
		//- Mono Functions
		//--------------------
		public override void SetPhaseStaeUpdate ()
		{
			phase.updatePhaseCallback = UpdatePhaseToGUI;
		}

		private void UpdatePhaseToGUI ()
		{
			// Relies on the PhaseState order: phases up to Mark highlight the booster icon, later
			// phases up to SideDefence highlight the brake icon, and the Null branch clears both
			// effects and resets both colors; any other phase leaves the icons unchanged.
			if(phase.phase <= PhaseState.Mark)
			{
				Joystick.joystick._booster._iconEffect.enabled = true;
				Joystick.joystick._break._iconEffect.enabled = false;
				Joystick.joystick._break._icon.color = Color.white;
			}
			else if(phase.phase <= PhaseState.SideDefence)
			{
				Joystick.joystick._booster._iconEffect.enabled = false;
				Joystick.joystick._booster._icon.color = Color.white;
				Joystick.joystick._break._iconEffect.enabled = true;
			}
			else if(phase.phase == PhaseState.Null)
			{
				Joystick.joystick._booster._iconEffect.enabled = false;
				Joystick.joystick._booster._icon.color = Color.white;
				Joystick.joystick._break._iconEffect.enabled = false;
				Joystick.joystick._break._icon.color = Color.white;
			}
		}

		protected override void ControlUpdate (float deltaTime) 
		{
			Joystick joystick = Joystick.joystick;
			if(!_isAuto)
			{
				float workHorizontal;
				float workVertical;
				// Manual mode eases the axes toward the stick by accelration*deltaTime per frame;
				// e.g. with accelration 5 and 0.02 s frames, each frame closes 10% of the
				// remaining gap.
				workHorizontal = joystick.moveValue.x;
				workVertical = joystick.moveValue.y;				
				currentHorizontal = Mathf.Lerp(currentHorizontal, workHorizontal, accelration * deltaTime);
				currentVertical = Mathf.Lerp(currentVertical, workVertical, accelration * deltaTime);
				
				// Buttons map directly to 1 or 0, so releasing a button clears its request.
				_boostbutton = (joystick.btn[0])? 1:0;
				_breakbutton = (joystick.btn[1])? 1:0;
			}
			else
			{
				_moveDir = MoveDirUpdate(deltaTime);
				SetMoveDirControl(_moveDir, deltaTime);
				AITendencyDefault(deltaTime);

				// In auto mode a request the AI has already set is kept; the joystick can only add
				// a request.
				if(_boostbutton == 0)
				{
					_boostbutton = (joystick.btn[0])? 1:0;
				}
				if(_breakbutton == 0)
				{
					_breakbutton = (joystick.btn[1])? 1:0;
				}
			}

			if(target == null)
			{
				Retargetting();
			}
		}

		protected override void OnBooster ()
		{
			base.OnBooster ();
			DailyMissionSystem.instance.dailyMission.AddUseBooster();
		}

		protected override void OnBreak ()
		{
			base.OnBreak ();
			DailyMissionSystem.instance.dailyMission.AddUseBreak();
		}
		/// <summary>
		/// 새로운 타겟을 찾는다.
		/// </summary>
		public override void Retargetting ()
		{
			List<Fighter> enemys_ = PlayFighterManager.instance.enemys;
			if(enemys_.Count > 0)
			{
				int enemyMinDistanceNum = 0;
				float enemyMinDistance = 10000;
				
				// Manual mode takes the first enemy in list order that is ahead in z by at most 30
				// units; if none qualifies, the target is left unchanged.
				if(!_isAuto)
				{
					for(int i=0;i<enemys_.Count;++i)
					{
						if(enemys_[i].thisTrans.position.z > _thisTrans.position.z)
						{
							if(Mathf.Abs(enemys_[i].thisTrans.position.z-_thisTrans.position.z) <= 30)
							{
								SetTarget(enemys_[i]);
								PlayGUI.playGUI.InitEnemyInfoGUI(enemys_[i]._fighterPlayInfo);								
								return;
							}
						}
					}
				}
				else
				{
					// Auto mode tracks the enemy with the smallest z gap while scanning. An enemy
					// ahead within 30 becomes the target; the first enemy 30 or more away that is
					// not holding interval ends the scan by requesting booster if it is ahead or
					// brake if it is behind. The cast throws InvalidCastException for an enemy
					// that is not an AIFighter.
					for(int i=0;i<enemys_.Count;++i)
					{
						float tempDistance = Mathf.Abs(enemys_[i].thisTrans.position.z-_thisTrans.position.z);
						if(tempDistance < enemyMinDistance)
						{
							enemyMinDistance = tempDistance;
							enemyMinDistanceNum = i;
						}
						if(enemys_[i].thisTrans.position.z > _thisTrans.position.z && tempDistance <= 30)
						{
							SetTarget(enemys_[i]);
							PlayGUI.playGUI.InitEnemyInfoGUI(enemys_[i]._fighterPlayInfo);
							return;
						}
						else if(!((AIFighter)enemys_[i]).intervalPreservation && tempDistance >= 30)
						{
							if(enemys_[i].thisTrans.position.z > _thisTrans.position.z)
							{
								if(Joystick.joystick.enableBoosterBtn)
								{
									_boostbutton = 1;
								}
							}
							else
							{
								if(Joystick.joystick.enableBreakBtn)
								{
									_breakbutton = 1;
								}
							}
							return;
						}
					}

					// When the scan ends without a match, the nearest enemy decides; ties keep the
					// earlier one. E.g. enemies 40 behind and 50 ahead, both holding interval: the
					// one behind is nearest, so brake is requested.
					if(enemys_[enemyMinDistanceNum].thisTrans.position.z > _thisTrans.position.z)
					{
						if(Joystick.joystick.enableBoosterBtn)
						{
							_boostbutton = 1;
						}
					}
					else
					{
						if(Joystick.joystick.enableBreakBtn)
						{
							_breakbutton = 1;
						}
					}
				}
			}
		}
		//--------------------
		//- Functions
		//--------------------		
		public override void SkillOn (int skillIndex)
		{
			// Out-of-range indices are ignored. The skill fires only if the player level unlocks
			// it and SP covers its _consumeSp, and the SP bar is refreshed afterwards.
			if(skillIndex >= skills.Count)
				return;

			if(skills[skillIndex].EnableSkillLevel(_fighterPlayInfo._playerLevel) && _sp >= skills[skillIndex]._consumeSp)
			{
				DailyMissionSystem.instance.dailyMission.AddUseSkill();
				skills[skillIndex].SkillOn(this);
				PlayGUI.playGUI.SetSP(this);
				PlayGUI.playGUI.SkillEventDialogue(_fighterPlayInfo._playerName);
			}
		}

		/// <summary>
		/// 자동 조종을 한다.
		/// </summary>
		public bool isAuto
		{
			get{ return _isAuto;}
			set{ _isAuto = value;}
		}
		/// <summary>
		/// Eases the axes toward an autopilot direction the same way manual mode eases toward the
		/// stick.
		/// </summary>
		public void SetMoveDirControl(Vector2 moveDir, float deltaTime)
		{
			currentHorizontal = Mathf.Lerp(currentHorizontal, moveDir.x, accelration * deltaTime);
			currentVertical = Mathf.Lerp(currentVertical, moveDir.y, accelration * deltaTime);	
		}

		private Vector2 MoveDirUpdate(float deltaTime)
		{
			// Converting to Vector2 drops z, so all waypoint math happens in the XY plane.
			Vector2 currentPointToVect2 = thisTrans.position;
			Vector2 moveDir = _moveTargetPoint - currentPointToVect2;
			
			ObstacleManager ObsManager= BackgroundManager.instance._obstacleManager;
			if(moveDir.sqrMagnitude <= 0.1f)
			{
				Vector3 targetToPointDir;
				// Before SideMark, with an attack target, the new waypoint lies 1 to _moveArea
				// units around the target; otherwise it lies 2 to _moveArea units around the
				// origin. The Vector3 sum loses its z when it is assigned to the Vector2.
				if(_attackTarget != null && phaseState < PhaseState.SideMark )
				{
					_moveTargetPoint = _attackTarget.thisTrans.position + Random.insideUnitSphere * Random.Range(1.0f, _moveArea);
					targetToPointDir = _moveTargetPoint - currentPointToVect2;
				}
				else
				{
					_moveTargetPoint = Random.insideUnitCircle * Random.Range(2.0f, _moveArea);	
					targetToPointDir = _moveTargetPoint - currentPointToVect2;
				}
		
				// A waypoint farther than _moveRange is pulled in along its direction; e.g. one 8
				// units away with _moveRange 5 becomes the point 5 units along that line.
				if(targetToPointDir.sqrMagnitude > _moveRange * _moveRange)
				{
					moveDir = targetToPointDir.normalized;
					_moveTargetPoint = currentPointToVect2 + moveDir * _moveRange;
				}

				if(ObsManager._obstacleKind != ObstacleKind.Null)
				{
					_moveTargetPoint = ObstacleSensorCheckToDirection(_moveTargetPoint);
				}
			}

			// While obstacles exist, the waypoint is checked again on every sensor tick even if it
			// has not changed.
			if(ObsManager._obstacleKind != ObstacleKind.Null)
			{
				_currentSensroTime += deltaTime;
				if(_currentSensroTime >= _sensorTime)
				{
					_currentSensroTime = 0;
					_moveTargetPoint = ObstacleSensorCheckToDirection(_moveTargetPoint);
				}
			}		
			
			// Returns a unit vector, or zero when the fighter sits on the waypoint.
			moveDir = (_moveTargetPoint - currentPointToVect2).normalized;
			return moveDir;
		}

		//자동 조종시 각 상태마다 부스터 브레이크 사용
		private void AITendencyDefault(float deltaTime)
		{
			// With self control on, Defence requests brake, Mark requests booster, and SideDefence
			// requests brake unless booster is already requested; SideMark and OneOnOne request
			// nothing. Each request also needs the matching joystick button to be enabled.
			if(_boosterBreakSelfControl)
			{
				switch(phaseState)
				{
				case PhaseState.Defence:
					if(Joystick.joystick.enableBreakBtn)
					{
						_breakbutton = 1;
					}
					break;
				case PhaseState.Mark:
					if(Joystick.joystick.enableBoosterBtn)
					{
						_boostbutton = 1;
					}
					break;
				case PhaseState.SideMark:
					break;
				case PhaseState.SideDefence:
					if(_boostbutton != 1 && Joystick.joystick.enableBreakBtn)
					{
						_breakbutton = 1;
					}
					break;
				case PhaseState.OneOnOne:
					break;
				}
			}
			//폭격 시점
			if(_enableAttack)
			{
				if(SkillOnTimeCheck(deltaTime))
				{
					SkillOn();
				}

				// Fires when the radar's squared aim error is under 25, meaning within 5 units.
				// _isFire stops a second burst coroutine from starting while one is running.
				if(!_isFire && radar.sqrAimAccuracy < 25)
				{
					StartCoroutine(FireState(launcher[0].currentMissileCount));
				}
			}
		}
		
		public bool SkillOnTimeCheck(float deltaTime)
		{
			// Every _skillOnTime seconds the timer resets and rolls a 30% chance:
			// Random.Range(0,100) yields 0 to 99, and 0 to 29 pass.
			_currentSkillTime += deltaTime;
			if(_currentSkillTime >= _skillOnTime)
			{
				_currentSkillTime = 0;
				if(Random.Range(0,100) < 30)
					return true;
				else
					return false;
			}
			return false;
		}
		
		private void SkillOn()
		{
			Joystick joystick = Joystick.joystick;
			// With four or more missiles homing on this fighter, the first usable defensive skill
			// is pressed through the joystick; otherwise the first usable non-defensive one. At
			// most one skill is pressed per call.
			if(DangerMissielCheck())
			{	
				for(int i=0;i<skills.Count;++i)
				{
					if(Calculator.IsDefendSkill(skills[i].skillType) && skills[i].SkillEnable(this) && joystick.enableSkillBtn[i])
					{
						joystick.OnSkillButton(joystick._skills[i]._buttonKind);
						return;
					}
				}
			}
			else
			{
				for(int i=0;i<skills.Count;++i)
				{
					if(!Calculator.IsDefendSkill(skills[i].skillType) && skills[i].SkillEnable(this) && joystick.enableSkillBtn[i])
					{
						joystick.OnSkillButton(joystick._skills[i]._buttonKind);
						return;
					}
				}
			}
		}

		public IEnumerator FireState(int currentMissileCount)
		{
			// Holds fire for the wait, then releases it and clears _isFire so AITendencyDefault
			// can start another burst.
			_isFire = true;
			FireButton(_isFire);
			yield return new WaitForSeconds(Random.Range(0,1));
			FireButton(false);
			_isFire = false;	
		}
		/// <summary>
		/// 나를 쫓아 오는 미사일 검사
		/// </summary>
		/// <returns></returns>
		public bool DangerMissielCheck()
		{
			int count = 0;
			// Scans every active Bullet on each call and counts those whose _target is this
			// transform.
			foreach(Bullet missile in Object.FindObjectsOfType<Bullet>())
			{
				if(missile._target == thisTrans)
				{
					count++;
				}
			}
			if(count >= 4)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		bool ObstacleSensor(Vector2 targetPoint, float distance, out float hitDistance)
		{
			RaycastHit hit;
			// Casts a line from the fighter to targetPoint in XY, distance+1 units ahead in z,
			// against layer mask 2048. On a hit, hitDistance is the z gap to the hit point;
			// otherwise it equals distance.
			Vector3 sendCenter = new Vector3(targetPoint.x, targetPoint.y, thisTrans.position.z + distance + 1);
			if (Physics.Linecast(thisTrans.position, sendCenter, out hit, 2048))
			{
				hitDistance = hit.point.z - thisTrans.position.z;
				return true;
			}
			else
			{
				hitDistance = distance;
				return false;
			}
		}

		Vector3 ObstacleSensorCheckToDirection(Vector3 targetDir)
		{
			Vector3 finalDir = targetDir;
			float checkDistance;
			// Probes the current waypoint with the current speed as look-ahead; if that path is
			// clear, the waypoint is returned unchanged.
			if( ObstacleSensor(targetDir, _currentSpeed, out checkDistance) )
			{
				// Twelve probes at 30-degree steps around the z axis, each _moveArea units from
				// the XY origin, record which directions are clear.
				bool[] openDirections = new bool[12];
				int greatDistancePlaneCount = 0;
				float greatDistanceAngle = 0;

				int openCount = 0;
				float meanOpenAngle = 0;//모든 평면에서 장애물이 없는 부분의 평균 각도
				for(int i=0;i<openDirections.Length;++i)
				{
					float currentAngle = i * 30;
					// Every probe uses the hit distance of the forward check as its length.
					float probeDistance;
					openDirections[i] = !ObstacleSensor(Quaternion.AngleAxis(currentAngle, Vector3.forward) * Vector3.up * _moveArea, checkDistance, out probeDistance );

					if(openDirections[i])
					{
						openCount++;
						meanOpenAngle += currentAngle;
						//마지막 평면
						if(i == 11)
						{
							for(int j=0;j<i;++j)
							{
								if(openDirections[j])
								{
									openCount++;
									meanOpenAngle += j * 30 + 360;
								}
								else
								{
									break;
								}
							}
							if(openCount > greatDistancePlaneCount)
							{
								greatDistanceAngle = meanOpenAngle / (float)openCount;
								greatDistancePlaneCount = openCount;
							}
						}
					}
					else if(openCount > 0)
					{
						if(openCount > greatDistancePlaneCount)
						{
							// Averages the angles of the run, e.g. clear at 60, 90 and 120 gives
							// 90.
							greatDistanceAngle = meanOpenAngle / (float)openCount;
							greatDistancePlaneCount = openCount;
						}
						meanOpenAngle = 0;
						openCount = 0;
					}
				}
				// The longest clear run wins and ties keep the earlier run; if no probe is clear,
				// the angle stays 0, pointing along +y. The new waypoint lies _moveArea units from
				// the origin at that run's mean angle.
				finalDir = Quaternion.AngleAxis(greatDistanceAngle, Vector3.forward) * Vector3.up * _moveArea;
			}

			return finalDir;
		}
	}
}
