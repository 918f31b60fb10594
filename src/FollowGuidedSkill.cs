/*
 * Launches a spread-out volley of pooled guided missiles at the target captured on activation and
 * makes them all start homing at about the same moment. SkillOn spends SP and fires the first one.
 * SkillUpdate then fires one more each interval during the continue window while the cooldown
 * refills. Each launch runs the Fire coroutine.
 */
using UnityEngine;
using DuelX;

public class FollowGuidedSkill : Skill {
	private Fighter _target;
	private float _skillContinueTime = 3f;
	private string _missileName;
	private float _currentSkillContinueTime;
	private float _fireDelayTime;
	private float _currentDelayTime;
	private float _waitTime;

	public override void SetSkillInfo (SkillInfo skillInfo) {
		_missileName = BulletKind.NormalMissile.ToString();
		_skillType = skillInfo.skillType;
		_consumeSp = skillInfo.consumeSp;
		_coolTime = skillInfo.coolTime;
		_currentCoolTime = _coolTime;
		_enableLevel = skillInfo.enableLevel;
		_skillContinueTime = skillInfo.continueTime;
		// The window is split evenly among the missiles, so a 3 s window with 3 missiles gives one
		// launch per second.
		_fireDelayTime = _skillContinueTime / skillInfo.attackMissileCount;
	}

	public override void Init (Fighter fighter)
	{
		_isSkill = true;
		_currentCoolTime = _coolTime;
	}
	
	public override void SkillOn (Fighter player) {
		if(_isSkill && player.phaseState <= PhaseState.FightCount) {
			player.sp -= _consumeSp;
			_isSkill = false;
			_currentCoolTime = player.planeInfo.totalSkillCoolTimeBonus;
			_currentSkillContinueTime = 0f;
			_currentDelayTime = 0f;
			// _waitTime shrinks by one interval before each later launch: with a 3 s window and a
			// 1 s interval, missiles launched at 0, 1 and 2 s wait 3, 2 and 1 s, so all of them
			// home near 3 s.
			_waitTime = _skillContinueTime;
			_target = player.target;
			StartCoroutine(Fire(player));
		}
	}
	
	public override void SkillUpdate (Fighter player, float deltaTime) {
		if(_isSkill) {
			return;
		}
		
		if(_currentSkillContinueTime <= _skillContinueTime) {
			_currentSkillContinueTime += deltaTime;
			_currentDelayTime += deltaTime;
			if(_currentDelayTime >= _fireDelayTime) {
				_currentDelayTime = 0f;
				_waitTime -= _fireDelayTime;
				StartCoroutine(Fire(player));
			}
		}
		
		_currentCoolTime += deltaTime;
		if(_currentCoolTime >= _coolTime) {
			_currentCoolTime = _coolTime;
			_isSkill = true;
		}
	}
	
	public override bool SkillEnable (Fighter player) {
		return _isSkill && player.phaseState <= PhaseState.FightCount;
	}
	
	/* 웨이팅 후 미사일 발사
	 */
	private System.Collections.IEnumerator Fire(Fighter player) {
		// The missile keeps whatever state Init gives it and only switches to homing after the
		// wait; every missile of one activation shares the captured _target.
		GameObject obj = PoolingSystem.Instance.InstantiateAPS(_missileName);
		Bullet missile = obj.GetComponent<DuelX.Bullet>();
		missile.Init (player.thisTrans.position, player, _target, skillType);
		yield return new WaitForSeconds(_waitTime);
		missile.state = MissileState.HomingState;
	}
}
