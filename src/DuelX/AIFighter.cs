/*
 * Drives an enemy fighter without player input. The non-control, continue and hit-to-move hooks
 * always run the default tendency routine, which presses booster or brake according to the target
 * and the phase, rolls for skills on a timer and starts firing bursts on random delays. In the
 * control state, movement comes from an attached AIMove if one is set, otherwise from a random
 * heading picked once per second, and the result is eased into the horizontal and vertical inputs.
 * Attack permission is recomputed whenever the state or the launcher changes, and it gates firing,
 * skills and retargeting in the default routine. The _isFire flag keeps a second firing coroutine
 * from starting while one is running.
 */
using UnityEngine;
using System.Collections;

namespace DuelX
{
    public class AIFighter : Fighter
    {
        #region field

        protected AITendency _aiTendency;
        protected AIMove _aiMove;

        
        private float _changeMoveFrequency = 0f; //방향을 바꾸는 시간 체크
        private float _changeMoveDirectionTime = 1f; //이 시간마다 한번씩 방향 전환
        protected Vector2 _moveDir;

        /// <summary>
        /// Accumulates frame time; SkillOnTimeCheck resets it each time it reaches _skillOnTime and
        /// then rolls for a skill.
        /// </summary>
        private float _currentSkillTime = 0f;
        private float _skillOnTime = 4f;

        /// <summary>
        /// When set, the default tendency copies the target's booster or brake instead of following
        /// the phase rules.
        /// </summary>
        protected bool _intervalPreservation;
        /// <summary>
        /// Recomputed by the state setter and EnableLauncher; true only in Control, NoControlAttack
        /// or ContinueAttack.
        /// </summary>
        protected bool _enableAttack;

        
        /// <summary>
        /// Set for the whole life of a FireState or FireStateDelay run, including its cooldown.
        /// </summary>
        protected bool _isFire = false;

        /// <summary>
        /// When false, the default tendency never sets the booster or brake buttons.
        /// </summary>
        public bool _boosterBreakSelfControl = true;
        /// <summary>
        /// Counts down only outside interval preservation; the side phases press their button when
        /// it drops below zero and reset it to a whole 5 to 10 seconds.
        /// </summary>
        protected float _boosterBreakTime = 10f; //부스터나 브레이크를 이 시간이 경과하면 내가 알아서 하게 만든다 
        #endregion

        protected override void NonControlUpdate(float deltaTime)
        {
            base.NonControlUpdate(deltaTime);

            //AI 는 조종 상태가 아니여도 무조건 돌게 만든다.
            AITendencyDefault(deltaTime);
        }

        /// <summary>
        /// Does not call the base method, so only the default tendency routine runs in this state.
        /// </summary>
        protected override void ContinueUpdate(float deltaTime)
        {
            //AI 는 조종 상태가 아니여도 무조건 돌게 만든다.
            AITendencyDefault(deltaTime);
        }

		protected override void HitToMoveUpdate (float deltaTime)
		{
            base.HitToMoveUpdate(deltaTime);

            //AI 는 조종 상태가 아니여도 무조건 돌게 만든다.
            AITendencyDefault(deltaTime);
		}

		/// <summary>
		/// Mathf.Lerp clamps accelration * deltaTime to 1, so the input closes that fraction of the
		/// gap per frame; for example, 5 at 0.02 s moves 0 toward 1 by 10%, giving 0.1.
		/// </summary>
		public void SetMoveDirControl(Vector2 moveDir, float deltaTime)
		{
			currentHorizontal = Mathf.Lerp(currentHorizontal, moveDir.x, accelration * deltaTime);
			currentVertical = Mathf.Lerp(currentVertical, moveDir.y, accelration * deltaTime);
		}

        /// <summary>
        /// An attached AIMove replaces the random wander, and an attached AITendency replaces the
        /// default routine, so with a tendency attached the default booster, firing and skill logic
        /// does not run here.
        /// </summary>
        protected override void ControlUpdate(float deltaTime)
		{
			

			if (_aiMove == null)
			{
				AIMoveDefault(deltaTime);
			}
			else 
			{
				_moveDir = _aiMove.MoveDirUpdate(deltaTime, this);
			}

			SetMoveDirControl(_moveDir, deltaTime);

			if (_aiTendency == null)
			{
				AITendencyDefault(deltaTime);
			}
			else
			{
				_aiTendency.AIUpdate(deltaTime);
			}
            
        }

        /// <summary>
        /// Holds fire for 0.1 to 0.8 s, then keeps _isFire set for a further 1 to 14 whole seconds
        /// (the integer Random.Range excludes 15), so no new burst starts meanwhile.
        /// </summary>
        public IEnumerator FireState(int currentMissileCount)
        {
            

            if (!_isFire)
            {
                _isFire = true;
                FireButton(_isFire);
                yield return new WaitForSeconds(Random.Range(0.1f, 0.8f));
                FireButton(false);
                yield return new WaitForSeconds(Random.Range(1, 15));
                _isFire = false;
            }
        }

        /// <summary>
        /// Random.Range(0, 2) is the integer overload, so the button is held for 0 or 1 second; the
        /// cooldown is minTime up to maxTime - 1 whole seconds, or exactly minTime when both are
        /// equal.
        /// </summary>
        public IEnumerator FireStateDelay(int currentMissileCount, int minTime, int maxTime)
        {
            if (!_isFire)
            {
                _isFire = true;
                FireButton(_isFire);
                yield return new WaitForSeconds(Random.Range(0, 2));
                FireButton(false);
                yield return new WaitForSeconds(Random.Range(minTime, maxTime));
                _isFire = false;
            }
        }

        /// <summary>
        /// Passes on about half of the ticks: 50 of the 100 values from Random.Range(0, 100) are
        /// below 50. Time past the threshold is dropped, so a total of 4.3 s restarts at 0, not
        /// 0.3.
        /// </summary>
        public bool SkillOnTimeCheck(float deltaTime)
        {
            _currentSkillTime += deltaTime;

            if (_currentSkillTime >= _skillOnTime)
            {
                _currentSkillTime = 0;

                if (Random.Range(0, 100) < 50)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// With four or more missiles aimed at this fighter, only defend skills are tried;
        /// otherwise only non-defend ones. Skills are tried in list order and the loop stops at the
        /// first that passes the level and enable checks, so at most one fires.
        /// </summary>
        public void SkillOn()
        {
            if (_fighterPlayInfo == null) return;

            if (DangerMissielCheck())
            {
                for (int i = 0; i < skills.Count; ++i)
                {
                    if (skills[i].EnableSkillLevel(_fighterPlayInfo._playerLevel))
                    {
                        if (Calculator.IsDefendSkill(skills[i].skillType))
                        {
                            if (skills[i].SkillEnable(this))
                            {
                                SkillOn(i);
                                break;
                            }
                        }
                    }                     
                }
            }
            else
            {
                for (int i = 0; i < skills.Count; ++i)
                {
                    if (skills[i].EnableSkillLevel(_fighterPlayInfo._playerLevel))
                    {
                        if (!Calculator.IsDefendSkill(skills[i].skillType))
                        {
                            if (skills[i].SkillEnable(this))
                            {
                                SkillOn(i);
                                break;
                            }
                        }
                    }                    
                }
            }
        }

        /// <summary>
        /// Scans every active Bullet in the scene, at any distance, and reports danger from four
        /// bullets targeting this transform.
        /// </summary>
        public bool DangerMissielCheck()
        {
            int dangerCount = 0;

            Bullet[] bullets = FindObjectsOfType<Bullet>();
            foreach (Bullet bullet in bullets)
            {
                if (bullet._target == _thisTrans)
                {
                    dangerCount += 1;
                }
            }

            if (dangerCount >= 4)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Unlike DangerMissielCheck, counts only Missile-layer colliders within 5 units that
        /// target this fighter, and returns the raw count.
        /// </summary>
        public int DangerMissielCheckCount()
        {
            int dangerCount = 0;

            Collider[] hits = Physics.OverlapSphere(_thisTrans.position, 5.0f, LayerMask.GetMask("Missile"));
            if (hits.Length > 0)
            {
                foreach (Collider hit in hits)
                {
                    if (hit.GetComponent<Bullet>()._target == _thisTrans)
                    {
                        dangerCount += 1;
                    }
                }
            }

            return dangerCount;
        }

        /// <summary>
        /// Indices past the end are ignored; the skill fires only when the level allows it and SP
        /// covers its cost. Non-defend skills also show a 0.5 s warning box.
        /// </summary>
        public override void SkillOn(int skillIndex)
        {
            if (skillIndex >= skills.Count)
                return;

            if (skills[skillIndex].EnableSkillLevel(_fighterPlayInfo._playerLevel))
            {
                if (_sp >= skills[skillIndex]._consumeSp)
                {
                    skills[skillIndex].SkillOn(this);
                    PlayGUI.playGUI.SkillEventDialogue(_fighterPlayInfo._playerName, false);

                    if (!Calculator.IsDefendSkill(skills[skillIndex].skillType))
                    {
                        MessageBox.instance.PlayWarninigBox(0.5f); 
                    }
                } 
            }
        }

        /// <summary>
        /// Always aims at the player fighter; if there is none, the current target stays unchanged.
        /// </summary>
        public override void Retargetting()
        {
            Fighter targetFighter = PlayFighterManager.instance.player;

            if (targetFighter == null)
            {
                return;
            }

            SetTarget(targetFighter);
        }

        /// <summary>
        /// Disabling the launcher always clears attack permission; enabling it grants permission
        /// only in the three attacking states.
        /// </summary>
        public override void EnableLauncher(bool enable)
        {
            base.EnableLauncher(enable);

            if (enable)
            {
                if (_state == FighterState.Control || _state == FighterState.NoControlAttack || _state == FighterState.ContinueAttack)
                {
                    _enableAttack = true;
                }
                else
                {
                    _enableAttack = false;
                }
            }
            else
            {
                _enableAttack = false;
            }
        }

        /// <summary>
        /// A null target toggles the mode but keeps the current target.
        /// </summary>
        public override void SetIntervalPreservation(bool enable, Fighter target = null)
        {
            _intervalPreservation = enable;

            if (target != null)
            {
                SetTarget(target);
            }
        }

        /// <summary>
        /// Picks a new heading once per _changeMoveDirectionTime seconds and holds it in between.
        /// From Finish1 onward in the enum order, or with no attack target, it heads for a random
        /// point within 5 units of the origin; otherwise it heads for the target's position with a
        /// random offset.
        /// </summary>
        protected void AIMoveDefault(float deltaTime)
        {
            _changeMoveFrequency += deltaTime;
            if (_changeMoveFrequency >= _changeMoveDirectionTime)
            {
                _changeMoveFrequency = 0f;

                if (phase.phase >= PhaseState.Finish1)
                {
                    Vector3 targetPos = Random.insideUnitCircle * 5.0f;
                    // Using this fighter's own depth makes the difference vector's z zero, so the
                    // heading stays in the XY plane.
                    targetPos.z = _thisTrans.GetPositionZ();

                    _moveDir = (targetPos - _thisTrans.position).normalized;

                }
                else if (_attackTarget != null)
                {
                    Vector3 targetPos = _attackTarget.thisTrans.position;
                    // With CenterSquare (2, 1), for example, the aim point lands anywhere in a 4
                    // by 2 box centred on the target.
                    targetPos.x += Random.Range(-Content.CenterSquare.x, Content.CenterSquare.x);
                    targetPos.y += Random.Range(-Content.CenterSquare.y, Content.CenterSquare.y);

                    _moveDir = (targetPos - _thisTrans.position).normalized;

                }
                else
                {
                    Vector3 targetPos = Random.insideUnitCircle * 5.0f;
                    targetPos.z = _thisTrans.GetPositionZ();

                    _moveDir = (targetPos - _thisTrans.position).normalized;

                }

            }
           
        }

        /// <summary>
        /// With interval preservation, presses the booster when the target boosts and the brake
        /// when it brakes, unless already on. Otherwise the phase decides: Defence always brakes,
        /// Mark always boosts, the side phases press only when the countdown expires, and OneOnOne
        /// touches neither.
        /// </summary>
        void AITendencyDefault(float deltaTime)
        {
            if (_boosterBreakSelfControl && _attackTarget != null)
            {
                if (_intervalPreservation)
                {
                    if (_attackTarget.boosterOn)
                    {
                        if (!_boosterOn)
                        {
                            _boostbutton = 1.0f;
                        }
                    }
                    else if (_attackTarget.breakOn)
                    {
                        if (!_breakOn)
                        {
                            _breakbutton = 1.0f;
                        }
                    }
                }
                else
                {
                    _boosterBreakTime -= deltaTime;

                    switch (phaseState)
                    {
                        case PhaseState.Defence:
                            _breakbutton = 1.0f;
                            break;
                        case PhaseState.Mark:
                            _boostbutton = 1.0f;
                            break;
                        case PhaseState.SideMark:
                            if (_boosterBreakTime < 0.0f)
                            {
                                _boosterBreakTime = Random.Range(5, 11);
                                _boostbutton = 1.0f;
                            }
                            break;
                        case PhaseState.SideDefence:
                            if (_boosterBreakTime < 0.0f)
                            {
                                _boosterBreakTime = Random.Range(5, 11);
                                _breakbutton = 1.0f;
                            }
                            break;
                        case PhaseState.OneOnOne:
                            break;
                    }
                }
            }



            // Runs even when the booster logic is skipped: the skill roll, a new firing burst when
            // idle with a target, and a retarget when the target is lost.
            if (_enableAttack)
            {
                if (SkillOnTimeCheck(deltaTime))
                {
                    SkillOn();
                }

                if (!_isFire && target != null)
                {
                    // The coroutine runs on this MonoBehaviour and takes the first launcher's
                    // missile count.
                    StartCoroutine(FireState(launcher[0].currentMissileCount));
                }

                if (target == null)
                {
                    Retargetting();
                }
            }

            
        }

        #region property

        public Vector2 moveDir
        {
            get
            {
                return _moveDir;
            }
        }

        public bool intervalPreservation
        {
            get
            {
                return _intervalPreservation;
            }
        }

        public bool enableAttack
        {
            get
            {
                return _enableAttack;
            }
        }

        public bool isFire
        {
            get
            {
                return _isFire;
            }
        }

        /// <summary>
        /// Destroys the previous move component when it is replaced.
        /// </summary>
        public AIMove aiMove
        {
            get
            {
                return _aiMove;
            }
            set
            {
                if (_aiMove != null)
                {
                    Destroy(_aiMove);
                }

                _aiMove = value;
            }
        }

        /// <summary>
        /// Follows the same replace-and-destroy rule as aiMove.
        /// </summary>
        public AITendency aiTendency
        {
            get
            {
                return _aiTendency;
            }
            set
            {
                if (_aiTendency != null)
                {
                    Destroy(_aiTendency);
                }

                _aiTendency = value;
            }
        }

		/// <summary>
		/// Only an attached tendency runs here; without one, this state has no booster, firing or
		/// skill logic.
		/// </summary>
		protected override void MoveTargetUpdate (float deltaTime)
		{
			base.MoveTargetUpdate (deltaTime);

			if (_aiTendency != null)
			{
				_aiTendency.AIUpdate(deltaTime);
			}
		}

        /// <summary>
        /// Setting the state also recomputes attack permission from the state alone, without the
        /// launcher check that EnableLauncher applies.
        /// </summary>
        public override FighterState state
        {
			get { return _state; }
			set
			{
                base.state = value;

				if (_state == FighterState.Control || _state == FighterState.NoControlAttack || _state == FighterState.ContinueAttack)
				{
					_enableAttack = true;
				}
				else
				{
					_enableAttack = false;
				}
			}
        }
        #endregion 
    }
}
