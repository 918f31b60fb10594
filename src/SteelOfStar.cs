/*
 * A skill gun parented to a center transform that slides out to an offset, fires rockets on a
 * timer, then slides back and hides. FixedUpdate calls whichever step the skillUpdate delegate
 * holds. GunMoveUpdate moves the gun out while _skillOn is set and hands over to FireUpdate on
 * arrival. FireUpdate switches back once the duration is spent, and the return leg deactivates the
 * object. Init must be called before SkillOn.
 */
using DuelX;
using UnityEngine;

public class SteelOfStar : MonoBehaviour
{
    delegate void PlayUpdate(float time);
    Skill _thisSkill;

    Transform _centerAxis;
    Transform _thisTrans;
    Vector3 _targetPosition;
    bool _skillOn;

    Fighter _player;

    float _skillContinueTime;
    float _currentContinueTime;

    float _fireDelayTime;
    float _currentDelayTime;

    string _missileName;

    PlayUpdate skillUpdate;

    public void Init(Transform center,float skillContinueTime, float fireDelayTime, Vector3 targetPosition,Fighter fighter, Skill thisSkill)
    {
        _missileName = BulletKind.RocketMissile.ToString();
        _centerAxis = center;
        _thisTrans = transform;
        // Parenting makes _targetPosition a local offset, so the gun follows the center as it
        // moves.
        _thisTrans.parent = _centerAxis;
        _thisTrans.position = _centerAxis.position;
        _skillContinueTime = skillContinueTime;
        _fireDelayTime = fireDelayTime;

        _targetPosition = targetPosition;
        _player = fighter;
        _thisSkill = thisSkill;
    }
    public void SkillOn()
    {
        gameObject.SetActive(true);
        _currentContinueTime = 0;
        _currentDelayTime = 0;
        _skillOn = true;
        skillUpdate = GunMoveUpdate;
        _thisTrans.position = _centerAxis.position;
    }
    void FixedUpdate()
    {
        if (skillUpdate != null)
        {
            skillUpdate(Time.fixedDeltaTime);
        }
        if (_player == null)
        {
            Destroy(gameObject);
        }
    }
    private void GunMoveUpdate(float deltaTime)
    {
        // The spin follows the offset's x sign and size and grows with elapsed game time, so guns
        // at x = -5 and x = 5 turn in opposite directions.
        _thisTrans.Rotate(0, 0,_targetPosition.x * Time.fixedTime);
        if (_skillOn)
        {
            // Arrival means within 0.2 units (squared 0.04). Each step closes 3·deltaTime of the
            // remaining gap, about 6 percent at a 0.02 s fixed step.
            if ((_targetPosition - _thisTrans.localPosition).sqrMagnitude >= 0.04f)
            {
                _thisTrans.localPosition = Vector3.Lerp(_thisTrans.localPosition, _targetPosition, 3 * deltaTime);
            }
            else
            {
                skillUpdate = FireUpdate;
            }
        }
        else
        {
            if ((Vector3.zero - _thisTrans.localPosition).sqrMagnitude >= 0.04f)
            {
                _thisTrans.localPosition = Vector3.Lerp(_thisTrans.localPosition, Vector3.zero, 3 * deltaTime);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
    public void FireUpdate(float deltaTime)
    {
        _currentContinueTime += deltaTime;
        if (_currentContinueTime <= _skillContinueTime)
        {
            _currentDelayTime += deltaTime;
            // The first shot comes after one full delay, and the counter resets to zero on each
            // shot instead of carrying over the excess.
            if (_currentDelayTime>=_fireDelayTime)
            {
                _currentDelayTime = 0;
                Fire();
            }
        }
        else
        {
            _skillOn = false;
            skillUpdate = GunMoveUpdate;
        }
    }
    private void Fire()
    {
        GameObject go = PoolingSystem.Instance.InstantiateAPS(_missileName);
        Bullet missile = go.GetComponent<Bullet>();
        missile.Init(_thisTrans.position, _player, _player.target, _thisSkill.skillType);
    }
}
