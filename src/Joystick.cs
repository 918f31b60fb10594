// The game's own on-screen controls (missing from the sources): the virtual stick and the attack, booster, break and skill buttons.
using System;
using UnityEngine;
using DuelX;

/// <summary>
/// The player's in-flight controls. PlayerFighter reads moveValue and btn each frame; the attack
/// button holds the launchers' fire and a skill button fires that skill slot. Scenarios lock and
/// unlock each control: SetJoysticCondition switches attack, skills, booster and break, and the
/// skill slots open by the plane's open count unless a scenario opens or closes them.
/// The stick is an NGUI drag on this object (OnPress, then OnDrag with the pixel delta); the buttons
/// are SkillButtons whose OnPress comes here.
/// </summary>
public class Joystick : MonoBehaviour
{
	private static Joystick _instance;

	public static Joystick joystick
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("Joystick").AddComponent<Joystick>();
			}
			return _instance;
		}
	}

	const int SkillSlotCount = 4;

	public SkillButton _attack;
	public SkillButton _booster;
	public SkillButton _break;
	public SkillButton[] _skills;

	public Transform _moveCenterTrans;
	public Transform _moveDragTrans;
	/// <summary>How far, in UI pixels, the stick is dragged for a full deflection.</summary>
	public float _moveRadius = 100f;

	/// <summary>The auto-pilot button's picture; its parent is the button, its first child the spinning part.</summary>
	public UITexture _autobuttonsprite;

	/// <summary>Stick deflection, each axis in -1..1.</summary>
	public Vector2 moveValue;
	/// <summary>[0] booster held, [1] break held.</summary>
	public bool[] btn = new bool[2];
	/// <summary>Whether each skill slot may be used now.</summary>
	public bool[] enableSkillBtn = new bool[SkillSlotCount];

	private bool _enableAttack = true;
	private bool _enableSkill = true;
	private bool _enableBooster = true;
	private bool _enableBreak = true;
	private bool[] _slotOpen = new bool[SkillSlotCount];

	private Vector2 _dragOffset;
	private Scenario _mission;

	public bool enableAttackBtn
	{
		get { return _enableAttack; }
	}

	public bool enableBoosterBtn
	{
		get { return _enableBooster; }
	}

	public bool enableBreakBtn
	{
		get { return _enableBreak; }
	}

	void Update()
	{
		Fighter player = PlayFighterManager.instance.player;
		if (player == null)
		{
			return;
		}

		float boosterPercentage = player.boosterCoolTimePercentage;
		_booster.UpdateProgress(RemainSeconds(player.boosterCoolTime, boosterPercentage), boosterPercentage);
		float breakPercentage = player.breakCoolTimePercentage;
		_break.UpdateProgress(RemainSeconds(player.breakCoolTime, breakPercentage), breakPercentage);

		for (int i = 0; i < _skills.Length; ++i)
		{
			if (i < player.skills.Count)
			{
				Skill skill = player.skills[i];
				float percentage = skill.CoolTimePercentage();
				_skills[i].UpdateProgress(RemainSeconds(skill._coolTime, percentage), percentage);
				_skills[i].SetSkillEnableEffect(enableSkillBtn[i] && skill.SkillEnable(player));
			}
		}
	}

	static float RemainSeconds(float coolTime, float percentage)
	{
		return (float)Math.Ceiling(coolTime * (1f - percentage));
	}

	/// <summary>
	/// Sets which controls work: the attack button, the skill slots, the booster and the break.
	/// The stick is always live while the joystick is enabled.
	/// </summary>
	public void SetJoysticCondition(bool isAttack, bool isSkill, bool isBooster, bool isBreak = true)
	{
		_enableAttack = isAttack;
		_enableSkill = isSkill;
		_enableBooster = isBooster;
		_enableBreak = isBreak;

		if (!_enableAttack)
		{
			Fire(false);
		}
		if (!_enableBooster)
		{
			btn[0] = false;
		}
		if (!_enableBreak)
		{
			btn[1] = false;
		}
		UpdateSkillSlots();
	}

	/// <summary>
	/// Shows or hides the controls and turns all input on or off. A new mission starts with the
	/// controls reset.
	/// </summary>
	public void EnableJoystick(bool enable)
	{
		if (enable)
		{
			gameObject.SetActive(true);
			Scenario mission = ScenarioManager.instance.currentMission;
			if (mission != _mission)
			{
				_mission = mission;
				Init();
			}
		}
		else
		{
			ReleaseInput();
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Centres the stick, releases every button, enables every control and opens the skill slots
	/// that the player's plane has unlocked.
	/// </summary>
	public void Init()
	{
		ReleaseInput();
		_enableAttack = true;
		_enableSkill = true;
		_enableBooster = true;
		_enableBreak = true;

		Fighter player = PlayFighterManager.instance.player;
		for (int i = 0; i < SkillSlotCount; ++i)
		{
			_slotOpen[i] = player != null && i < player.skills.Count && i < player.planeInfo.skillOpenCount;
		}
		UpdateSkillSlots();
	}

	/// <summary>Opens or closes the slot of the player's skill of that kind.</summary>
	public void SetSkillSlotIsOpen(SkillKind skillKind, bool isOpen)
	{
		Fighter player = PlayFighterManager.instance.player;
		if (player == null)
		{
			return;
		}
		int slot = player.planeInfo.skillKinds.IndexOf(skillKind);
		if (slot >= 0 && slot < SkillSlotCount)
		{
			_slotOpen[slot] = isOpen;
			UpdateSkillSlots();
		}
	}

	/// <summary>Leaves only the unlocked defensive skills (defence, evade, subtype) usable.</summary>
	public void OpenOnlyDefenceSkillTypeSlot()
	{
		Fighter player = PlayFighterManager.instance.player;
		for (int i = 0; i < SkillSlotCount; ++i)
		{
			_slotOpen[i] = player != null && i < player.skills.Count && i < player.planeInfo.skillOpenCount
				&& Calculator.IsDefendSkill(player.skills[i].skillType);
		}
		UpdateSkillSlots();
	}

	/// <summary>
	/// A button press (isDown) or release. The attack button holds fire, booster and break are held
	/// while pressed, and a skill fires on press.
	/// </summary>
	public void OnSkillButton(SkillButtonKind kind, bool isDown = true)
	{
		switch (kind)
		{
		case SkillButtonKind.Attack:
			Fire(isDown && _enableAttack);
			break;
		case SkillButtonKind.Booster:
			btn[0] = isDown && _enableBooster;
			break;
		case SkillButtonKind.Break:
			btn[1] = isDown && _enableBreak;
			break;
		case SkillButtonKind.Skill1:
		case SkillButtonKind.Skill2:
		case SkillButtonKind.Skill3:
		case SkillButtonKind.Skill4:
			int slot = kind - SkillButtonKind.Skill1;
			Fighter player = PlayFighterManager.instance.player;
			if (isDown && enableSkillBtn[slot] && player != null)
			{
				player.SkillOn(slot);
			}
			break;
		}
	}

	/// <summary>Shows the launcher's missile count on the attack button.</summary>
	public void MissileCountUpdate(int currentCount, int maxCount)
	{
		_attack.UpdateUnhideProgress(currentCount, maxCount > 0 ? (float)currentCount / maxCount : 0f);
	}

	void OnPress(bool isDown)
	{
		_dragOffset = Vector2.zero;
		SetStick();
	}

	void OnDrag(Vector2 delta)
	{
		_dragOffset = _dragOffset + delta;
		SetStick();
	}

	void SetStick()
	{
		Vector2 offset = _dragOffset;
		if (offset.sqrMagnitude > _moveRadius * _moveRadius)
		{
			offset = offset.normalized * _moveRadius;
		}
		moveValue = offset * (1f / _moveRadius);
		_moveDragTrans.localPosition = _moveCenterTrans.localPosition + (Vector3)offset;
	}

	/// <summary>
	/// Passes each press and release on to the launchers, which forget a held fire when a scenario
	/// re-inits the plane.
	/// </summary>
	void Fire(bool isFire)
	{
		Fighter player = PlayFighterManager.instance.player;
		if (player != null)
		{
			player.FireButton(isFire);
		}
	}

	void ReleaseInput()
	{
		_dragOffset = Vector2.zero;
		SetStick();
		btn[0] = false;
		btn[1] = false;
		Fire(false);
	}

	/// <summary>A slot works when skills are on and the slot is open; a closed slot shows its lock.</summary>
	void UpdateSkillSlots()
	{
		Fighter player = PlayFighterManager.instance.player;
		for (int i = 0; i < SkillSlotCount; ++i)
		{
			enableSkillBtn[i] = _enableSkill && _slotOpen[i];
			if (i >= _skills.Length)
			{
				continue;
			}
			bool hasSkill = player != null && i < player.skills.Count;
			_skills[i].gameObject.SetActive(hasSkill);
			if (hasSkill)
			{
				_skills[i].SetIcon(player.planeInfo.skillKinds[i].ToString());
				_skills[i].SetUnlock(enableSkillBtn[i]);
			}
		}
	}
}
