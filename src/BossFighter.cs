/*
 * Scripted boss opponent. For a fixed fight window it turns the current phase into held booster or
 * brake buttons. Every few seconds while its launcher is enabled, it fires a randomly chosen
 * special skill plus one random skill. When the window ends it stops taking damage, drifts
 * sideways with the brake held and removes itself five seconds later. While it is active the
 * player's movement box is narrowed around the centre, and OnDisable restores the Content limits.
 * It replaces the base MoveUpdate with one that eases into the boost speed and sets no pitch or
 * roll on the model.
 */
using UnityEngine;

public class BossFighter : DuelX.Fighter
{
	private bool _isAttakc = false;
	/// <summary>
	/// Half of this width is added to CenterSquare.x in Start to size the player's movement limits
	/// around the boss.
	/// </summary>
	private float _bossWidthSize = 5;
	/// <summary>
	/// Seconds between volleys; _currentFireTime counts up to it and is reset by each volley and by
	/// EnableLauncher.
	/// </summary>
	private float _fireDelayTime = 3;
	private float _currentFireTime;
	/// <summary>
	/// Seconds of active fighting; _currentLifeTime is zeroed when this runs out and then times the
	/// five-second exit instead.
	/// </summary>
	private float _lifeTime = 60;
	private float _currentLifeTime;
	private bool _isFight  = false;
	/// <summary>
	/// Chance out of 100 that a volley uses Deluge; it also shifts the Rocket/ShockWave split
	/// point.
	/// </summary>
	private int _runawayPercentage;
	
	/// <summary>
	/// Starts in fight mode so the first control ticks run the attack branch.
	/// </summary>
	public BossFighter()
		:base()
	{
		_isFight = true;
	}
	
	private void Start()
	{
		PlayFighterManager.instance.player.horizontalMaxDistance = Content.CenterSquare.x + _bossWidthSize * 0.5f;
		PlayFighterManager.instance.player.verticalMaxDistance = Content.CenterSquare.x + _bossWidthSize * 0.5f;
	}
	
	public void OnDisable()
	{
		PlayFighterManager.instance.player.horizontalMaxDistance = Content.HorizontalMaxDistance;
		PlayFighterManager.instance.player.verticalMaxDistance = Content.VerticalMaxDistance;
	}
	
	protected override void ControlUpdate (float deltaTime)
	{
		if(_isFight)
		{
			_currentLifeTime += deltaTime;
			if(_currentLifeTime >= _lifeTime)
			{
				// Zeroed here so the same counter then measures the exit delay in the else branch.
				_currentLifeTime = 0;
				_isFight = false;				
			}
			
			// Phases become held buttons that MoveUpdate reads: Defence holds brake, Mark holds
			// boost, the side phases release both, and any other phase keeps the last values.
			switch (phaseState) 
			{
			case PhaseState.Defence :
				_breakbutton = 1;
				break;
			case PhaseState.Mark :
				_boostbutton = 1;
				break;
			case PhaseState.SideMark :
			case PhaseState.SideDefence :
				_breakbutton = 0;
				_boostbutton = 0;
				break;
			}
			
			_currentFireTime += deltaTime;
			if(_isAttakc && _currentFireTime >= _fireDelayTime)
			{
				_currentFireTime = 0;
				// Each volley forces the Mark phase, so on the next tick the switch above holds
				// the booster button.
				phaseState = PhaseState.Mark;
				int percent = Random.Range(0, 100);
				// Splits the roll 0-99 into three bands. With _runawayPercentage 20 the bound is
				// 20 + 80/2 = 60: rolls 0-19 fire Deluge, 20-59 Rocket and 60-99 ShockWave.
				int runAndFireSpcialAttackPer = _runawayPercentage + (100 - _runawayPercentage)/2;
				if(percent < _runawayPercentage)
				{//도망 치거나 스페셜 어택
					Fire(SkillKind.Deluge);
				}
				else if(percent < runAndFireSpcialAttackPer)
				{
					Fire(SkillKind.Rocket);
				}
				else
				{
					Fire(SkillKind.ShockWave);
				}	
				// Fires one more skill at a random index. The int overload of Random.Range
				// excludes the upper bound, and with no skills it yields 0, which SkillOn rejects.
				SkillOn (Random.Range(0, skills.Count));
			}
		}
		else
		{
			_currentLifeTime += deltaTime;
			// Five seconds after the fight window closes, the boss credits its target in the kill
			// GUI, drops the target and launcher, and asks the manager to remove it.
			if(_currentLifeTime >= 5f)
			{
				DuelX.PlayGUI.playGUI.SetFighterKillCountGUI(_attackTarget);				
				SetTarget(null);
				EnableLauncher(false);
				PlayFighterManager.instance.DestroyFighter(this);
			}
			// Until removal it steers fully right with the brake held and the booster released.
			currentHorizontal = 1;
			_boostbutton = 0;	
			_breakbutton = 1;
		}
	}
	
	private void Fire(SkillKind skillKind)
	{
		// Every slot whose kind matches is fired, so duplicate kinds in planeInfo all trigger.
		for(int i = 0; i < planeInfo.skillKinds.Count; i++)
		{
			if(planeInfo.skillKinds[i] == skillKind)
			{
				SkillOn(i);					
			}
		}
	}
	
	/// <summary>
	/// The booster cooldown counter grows on every tick, even while boosting. Boost eases toward
	/// _boosterToSpeed instead of snapping, and ending a boost leaves controlMaxSpeed and the
	/// target unchanged.
	/// </summary>
	public override void MoveUpdate ()
	{		
		Vector3 position = _thisTrans.position;
		float moveSpeed = _currentSpeed;
		float maxControlSpeed = controlMaxSpeed;
		
		_coolTimeBoosterFrequency += Time.fixedDeltaTime;	
		
		if (_boostbutton != 0 && _coolTimeBoosterFrequency >= _coolTimeBooster && !_boosterOn && phaseState != PhaseState.OneOnOne)
		{
			_coolTimeBoosterFrequency = 0;
			_boosterOn = true;
			_planeModel.OnBooster(true);
		}
		
		if (_boosterOn)		
		{
			_onBoosterTimeFrequency += Time.fixedDeltaTime;
			if (_onBoosterTimeFrequency >= _onBoosterTime)
			{
				_onBoosterTimeFrequency = 0;
				_boosterOn = false;
				_planeModel.OnBooster(false);
			}
			moveSpeed = Mathf.Lerp(moveSpeed, _boosterToSpeed, _boosterVelocity * Time.fixedDeltaTime);
		}
		else if (_breakbutton != 0)
		{
			// The lerp factor scales with _breakbutton, so a stronger press slows the boss faster.
			moveSpeed = Mathf.Lerp(moveSpeed, _breakToSpeed, _breakbutton * _breakVelocity * Time.fixedDeltaTime);
			// Lateral control follows speed; with the base defaults (_breakA 0.045, _breakB -0.8)
			// it is 1.0 at speed 40 and 0.1 at speed 20.
			maxControlSpeed = _breakA * moveSpeed + _breakB;
			
			if (maxControlSpeed > controlMaxSpeed)
			{
				maxControlSpeed = controlMaxSpeed;
			}
		}
		else if (_currentSpeed < _forwardSpeed)
		{
			moveSpeed = Mathf.Lerp(_currentSpeed, _forwardSpeed, 1.0f * Time.fixedDeltaTime);
		}
		else if(_currentSpeed > _forwardSpeed)
		{
			moveSpeed = Mathf.Lerp (_currentSpeed, _forwardSpeed, 3.0f * Time.fixedDeltaTime);
		}

		_currentSpeed = moveSpeed;		
		moveSpeed *= Time.fixedDeltaTime;
		position += new Vector3(currentHorizontal * maxControlSpeed, currentVertical * maxControlSpeed, 0) * _speed * Time.fixedDeltaTime;
		position.z += moveSpeed;
		
		if(_planeModel){
			_planeModel.SetBoosterEffect(_currentSpeed, _forwardSpeed, _boosterToSpeed);
		}

		// These are the boss's own limits, set from Content in Awake; Start changes only the
		// player's.
		position.x = Mathf.Clamp(position.x, -horizontalMaxDistance, horizontalMaxDistance);
		position.y = Mathf.Clamp(position.y, -verticalMaxDistance, verticalMaxDistance);
		
		_thisTrans.position = position;
	}
	
	public override void Damage (DuelX.Fighter attackFighter, int damage = 1)
	{
		// Hits are ignored while the boss has no target and after its fight window has ended.
		if((_attackTarget == null) || !_isFight)
		{
			return;
		}
		base.Damage (attackFighter, damage);
	}
	/// <summary>
	/// Enabling switches on the model's launchers and then disables every Launcher component. It
	/// also makes every skill cost no SP and gives all but Deluge a cooldown of 1. Disabling only
	/// stops volleys. Unlike the base, nothing is queued when the model is missing.
	/// </summary>
	public override void EnableLauncher(bool enable)
	{
		_isAttakc = enable;
		_currentFireTime = 0;
		if(_planeModel)
		{
			if(enable)
			{
				_planeModel.EnableLauncher (enable);
				for(int i = 0; i < _planeModel._launcher.Length; ++i)
				{
					_planeModel._launcher[i].enabled = false;
				}
				if(skills.Count > 0)
				{
					for(int i = 0; i < skills.Count; ++i)
					{
						skills[i]._consumeSp = 0;
						if(planeInfo.skillKinds[i] != SkillKind.Deluge)
						{
							skills[i]._coolTime = 1;
						}
					}						
				}				
			}
		}
	}
	
	/// <summary>
	/// Maps the player's league, taken from their level, to the Deluge chance: 5 for Trainee rising
	/// to 20 for Veteran, and 22 for any other league.
	/// </summary>
	private void SetRaunawayPercentage()
	{
		LeagueKind kind = LeagueSystem.instance.GetLeaguekind(PlayerLevelExpData.instance.level);
		
		switch (kind)
		{
		case LeagueKind.Trainee :
			_runawayPercentage = 5;
			break;
		case LeagueKind.Junior :
			_runawayPercentage = 8;
			break;
		case LeagueKind.Airman :
			_runawayPercentage = 12;
			break;
		case LeagueKind.Wingman :
			_runawayPercentage = 15;
			break;
		case LeagueKind.Ace :
			_runawayPercentage = 18;
			break;
		case LeagueKind.Veteran :
			_runawayPercentage = 20;
			break;
		default :
			_runawayPercentage = 22;
			break;
		}
		
	}
	
	/// <summary>
	/// Empty, so the boss keeps whatever target it already has.
	/// </summary>
	public override void Retargetting ()
	{
		
	}
	
	public override void SkillOn (int skillIndex)
	{
		// Only the upper bound needs checking here; callers pass a loop index or a non-negative
		// Random.Range result.
		if (skillIndex >= skills.Count)
		{
			return;
		}
		
		skills[skillIndex].SkillOn(this);
	}
}
