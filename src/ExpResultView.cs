// The game's own player-EXP part of the mission result: the gain is applied to the player and the level bar runs up to it.
using UnityEngine;
using System.Collections;
using DuelX;

/// <summary>
/// Built like WorkmanshipResultView, for the player's level (PlayerLevelExpData) in place of the
/// gear's workmanship. Each level spans its own amount of exp from the D_Exp table.
/// </summary>
public class ExpResultView : MonoBehaviour
{
	/// <summary>
	/// The animated level and exp within it, starting from the values read before the gain is applied.
	/// </summary>
	private int _currentLevel;
	private double _currentLevelExp;
	private double _needExp;

	public UILabel _levelLabel;
	public UILabel _expLabel;
	public UILabel _maxExpLabel;
	public UIProgressBar _expProgress;
	public UILabel _expPercentage;

	public Transform _levelUpTrans;

	/// <summary>
	/// Snapshots the level and exp first, then adds addExp to the player, so the animation runs from
	/// the old values. A failed result, or the top level, skips the animation and finishCall.
	/// </summary>
	public void SetResultExp(double addExp, bool isSuccess, EventCall finishCall)
	{
		PlayerLevelExpData levelExp = PlayerLevelExpData.instance;

		_levelUpTrans.localScale = Vector3.one;
		_currentLevel = levelExp.level;
		_currentLevelExp = levelExp.currentLevelExp;
		_needExp = levelExp.nextLevelNeedExp;
		SetLabels();

		levelExp.AddExp(addExp);

		if (_currentLevel < LevelExpData.GetMaxLevel() && isSuccess)
		{
			StartCoroutine(ExpProgress(addExp, finishCall));
		}
		else if (_currentLevel >= LevelExpData.GetMaxLevel())
		{
			SetMaxLevelState();
		}
	}

	IEnumerator ExpProgress(double addExp, EventCall callback)
	{
		// The gain fills in about 2 seconds.
		float expSpeed = (float)(addExp / 2);
		double addTotalExp = addExp;

		while (addTotalExp > 0)
		{
			float addValue = Time.deltaTime * expSpeed;
			if (addTotalExp < addValue)
			{
				addValue = (float)addTotalExp;
			}

			addTotalExp -= addValue;
			_currentLevelExp += addValue;

			if (_needExp > 0 && _currentLevelExp >= _needExp)
			{
				_currentLevelExp -= _needExp;
				_currentLevel++;

				if (_currentLevel >= LevelExpData.GetMaxLevel())
				{
					SetMaxLevelState();
					break;
				}

				_needExp = LevelExpData.GetNextLevelNeedExp(_currentLevel);
				StartCoroutine(LevelUpEffect());
			}

			SetLabels();

			yield return null;
		}

		if (callback != null)
		{
			callback();
		}
	}

	void SetLabels()
	{
		float progress = _needExp > 0 ? (float)(_currentLevelExp / _needExp) : 1f;

		_levelLabel.text = _currentLevel.ToString();
		_expLabel.text = _currentLevelExp.ToString("0");
		_maxExpLabel.text = _needExp.ToString("0");
		_expProgress.value = progress;
		if (_expPercentage != null)
		{
			_expPercentage.text = (progress * 100).ToString("0");
		}
	}

	void SetMaxLevelState()
	{
		_levelLabel.text = LevelExpData.GetMaxLevel().ToString();
		_expLabel.text = "0";
		_maxExpLabel.text = "Max";
		_expProgress.value = 1;
		if (_expPercentage != null)
		{
			_expPercentage.text = "100";
		}
	}

	IEnumerator LevelUpEffect()
	{
		SoundManager.instance.PlayOneShotGUI(SoundManager.instance._gearLevelUp);

		// Grows the level marker from 1x to about 2.5x over half a second, then snaps it back.
		float time = 0;
		while (time <= 0.5f)
		{
			time += Time.deltaTime;
			_levelUpTrans.localScale = Vector3.one * (1 + time * 3);
			yield return null;
		}

		_levelUpTrans.localScale = Vector3.one;
	}
}
