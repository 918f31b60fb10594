/*
 * Shows a plane's workmanship gain and animates the experience bar through level-ups. SetResultExp
 * takes a snapshot of the current plane's level and workmanship for display, then applies the gain
 * to the inventory at once and reports any levels gained to the daily mission. On success below
 * level 10, ExpProgress lets the display catch up. At level 10 the max state is shown. Each level
 * spans 100 experience. Without a percentage label, numeric exp and max labels are used instead.
 */
using UnityEngine;
using System.Collections;
using DuelX;

public class WorkmanshipResultView : MonoBehaviour 
{
    /// <summary>
    /// Display-side level and exp, advanced by the animation; the inventory values are already
    /// final.
    /// </summary>
    private int 	_currentLevel;
    private double 	_currentLevelExp;

    public UILabel 	    _levelLabel;
    public UILabel 	    _expLabel;
    public UILabel 	    _maxExpLabel;
    public UIProgressBar 	_expProgress;
    public UILabel _expPercentage;

    public Transform _levelUpTrans;

    public void SetResultExp(double addExp, bool isSuccess, EventCall finishCall)
    {
        _levelUpTrans.localScale = Vector3.one;
        _currentLevelExp = PlaneInventory.instance.currentPlaneInfo.currentWorkmanship;
        _currentLevel     = PlaneInventory.instance.currentPlaneInfo.level;

		if (_expPercentage == null)
		{
	        _levelLabel.text  	  = _currentLevel.ToString();
	        _expLabel.text        = _currentLevelExp.ToString("0");
	        _maxExpLabel.text	  = "100";    
	        _expProgress.value    = (float)(_currentLevelExp / 100d);
		}
		else
		{
            _levelLabel.text  	  = _currentLevel.ToString();
            _expProgress.value    = (float)(_currentLevelExp / 100d);
			_expPercentage.text   = (_expProgress.value * 100).ToString("0");
		}

        // The data is updated before the animation, so the plane's new level is compared against
        // the snapshot to count level-ups.
        PlaneInventory.instance.SetPlaneDataAddWorkmanship(PlaneInventory.instance.PlaneInfoToUID(PlaneInventory.instance.currentPlaneInfo), (float)addExp);

        if(_currentLevel != PlaneInventory.instance.currentPlaneInfo.level)
        {
            DailyMissionSystem.instance.dailyMission.AddGearLevelUp(PlaneInventory.instance.currentPlaneInfo.level - _currentLevel);
        }

        // finishCall is only invoked at the end of ExpProgress, so only this branch calls it.
        if (_currentLevel < 10 && isSuccess != false)
        {
            StartCoroutine(ExpProgress(addExp, finishCall));
        }
        else if (_currentLevel == 10)
        {
			_levelLabel.text = "10";
			if (_expPercentage == null)
			{
				_expLabel.text   = "0";
				_maxExpLabel.text = "Max";
			}
			else
			{
				_expPercentage.text = "100";
			}
			_expProgress.value = 1;
        }
    }

    IEnumerator ExpProgress(double addExp, EventCall callback)
    {
        // Fills at half the gain per second, so the whole gain animates in about two seconds; 60
        // exp fills at 30 a second.
        float expSpeed    = (float)(addExp / 2);
        double addTotalExp = addExp;

        while (addTotalExp > 0)
        {
            float addValue = Time.deltaTime * expSpeed;
            // The last frame is clamped so addTotalExp reaches exactly zero.
            if (addTotalExp < addValue)
            {
                addValue = (float)addTotalExp;
            }

            addTotalExp -= addValue;
            _currentLevelExp += addValue;

            if (_currentLevelExp >= 100)
            {
                _currentLevel++;

                if (_currentLevel < 10)
                {
                    // After a level-up, the remaining amount comes from the plane's total
                    // workmanship minus 100 per level below the new one. With a total of 250,
                    // reaching level 3 leaves 250 - 200 = 50 to fill. Any overshoot past 100 is
                    // dropped by the reset below.
                    addTotalExp = PlaneInventory.instance.currentPlaneInfo.totalWorkmanship - ((_currentLevel - 1) * 100);
                    _currentLevelExp = 0;

                    _levelLabel.text = _currentLevel.ToString();

					if (_expPercentage == null)
					{
						_maxExpLabel.text = "100";
					}
                }
                else
                {
                    // Reaching level 10 ends the loop without the level-up pulse, but the callback
                    // below still runs.
                    SetMaxLevelState();
                    break;
                }

                StartCoroutine(LevelUpEffect());
            }

            _expProgress.value = (float)(_currentLevelExp / 100);
			if (_expPercentage == null)
			{
				_expLabel.text = _currentLevelExp.ToString("0");
			}
			else
			{
				_expPercentage.text = (_expProgress.value * 100).ToString("0");
			}

            yield return null;
        }

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Shows level 10 with a full bar, as either 0/Max or 100 percent depending on the layout.
    /// </summary>
    void SetMaxLevelState()
    {
        _levelLabel.text = "10";
        _expProgress.value = 1;
		if (_expPercentage == null)
		{
	        _expLabel.text = "0";
			_maxExpLabel.text = "Max";
		}
		else
		{
			_expPercentage.text = "100";
		}
    }

    /// <summary>
    /// Plays the level-up sound and grows the marker from 1 to about 2.5 times over half a second,
    /// then snaps it back. SetResultExp also resets it in case a pulse was cut off.
    /// </summary>
    IEnumerator LevelUpEffect()
    {
        SoundManager.instance.PlayOneShotGUI(SoundManager.instance._gearLevelUp);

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
