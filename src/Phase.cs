using UnityEngine;
using DuelX;


/// <summary>
/// Classifies where the target sits along Z relative to the player and fires updatePhaseCallback on
/// every assignment, even when the value does not change.
/// </summary>
public class Phase {

    private PhaseState _phase;
    private float _targetGap;

    /// <summary>
    /// Callback when update phase
    /// </summary>
    public EventCall updatePhaseCallback;

    public Phase(PhaseState phaseState)
    {
        phase = phaseState;
    }

    /// <summary>
    /// Update state depend on target and player position.
    /// </summary>
    /// <param name="player"></param>
    public void UpdatePhase(Fighter player)
    {
        // Using by PVP Match Set almost OneOnOne
        if(_phase == PhaseState.OneOnOne)
        {
            return;
        }

        if(player.target == null)
        {
            phase = PhaseState.Null;
            return;
        }
        
        // Positive gap means the target is ahead. A gap of 40 gives Mark, -40 Defence, 10 SideMark
        // and -10 SideDefence. A gap of exactly 0 counts as a defence state.
        _targetGap = player.target.thisTrans.position.z - player.thisTrans.position.z;

        // Difference of Z is greater than 30, State is Mark or Defence.
        if (Mathf.Abs(_targetGap) > 30.0f)
        {
            if(_targetGap > 0)
            {
                phase = PhaseState.Mark;
            }
            else
            {
                phase = PhaseState.Defence;
            }
        }
        else
        {
            if(_targetGap > 0)
            {
                phase = PhaseState.SideMark;
            }
            else
            {
                phase = PhaseState.SideDefence;
            }
        }
    }


    public PhaseState phase
    {
        get { return _phase; }
        set 
        { 
            _phase = value;

            if(updatePhaseCallback != null)
            {
                updatePhaseCallback();
            }
        }
    }

    public float gap
    {
        get { return _targetGap; }
    }

}
