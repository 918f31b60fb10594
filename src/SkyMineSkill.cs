/*
 * Drops a group of pooled sky mines at the midpoint between the fighter and its target on
 * activation, then only refills the cooldown.
 */
using UnityEngine;
using DuelX;

public class SkyMineSkill : Skill {
	int _missileCount;

	public override void SetSkillInfo (SkillInfo skillInfo) {
		_skillType = skillInfo.skillType;
		_consumeSp = skillInfo.consumeSp;
		_coolTime = skillInfo.coolTime;
		_currentCoolTime = _coolTime;
		_enableLevel = skillInfo.enableLevel;
		_missileCount = skillInfo.attackMissileCount;
	}

	public override void Init (Fighter fighter)
	{
		_isSkill = true;
		_currentCoolTime = _coolTime;
	}
	
	public override void SkillOn (Fighter player) {
		if(_isSkill) {
			player.sp -= _consumeSp;
			_isSkill = false;
			_currentCoolTime = player.planeInfo.totalSkillCoolTimeBonus;
			Fire(player);
		}
	}
	
	public override void SkillUpdate (Fighter player, float deltaTime) {
		if(_isSkill) {
			return;
		}
		
		_currentCoolTime += deltaTime;
		if(_currentCoolTime >= _coolTime) {
			_currentCoolTime = _coolTime;
			_isSkill = true;
		}
	}
	
	public override bool SkillEnable (Fighter player) {
		return _isSkill;
	}
	private void Fire(Fighter player) {
		// Unity's object comparison also treats a destroyed fighter as false here.
		if(!player) {
			return;
		}
		int count = _missileCount;
		Vector3 point = player.thisTrans.position;
		// The point lies halfway toward the target: player z 0 and target z 10 put the mines at z
		// 5. With no target, they land on the player's own position.
		point += ((player.target == null ? player.thisTrans.position : player.target.thisTrans.position) - point) * 0.5f;
		for(int i=0; i<count; i++) {
			GameObject obj = PoolingSystem.Instance.InstantiateAPS("SkyMine");
			// All mines of one activation get the same point.
			obj.GetComponent<SkyMine>().Init(player, 5f, 3f, 6f, point);
		}
	}
}
