/*
 * A decoy Fighter that flies from the player's position on a falling arc. On the first step that
 * an Induction Bullet aimed at that player is within 10 units, the decoy retargets it to itself.
 * It is deactivated after lifeTime seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FlareObject : DuelX.Fighter
{
    private Transform _playerTrans;
	private Vector3 _startDir;
	private float _startforwardSpeed;
    public LayerMask _layer;
    private bool _isGetMissile;
    private Vector3 _worldPosition;
    
    void Start()
    {
		_isGetMissile = false;
        _thisTrans = transform;
        _layer = 1 << LayerMask.NameToLayer( "Missile" );
    }
    public void Init(DuelX.Fighter player, Vector3 startDir, float forwardSpeed, float lifeTime)
    {
        _worldPosition = player.thisTrans.position;
        _playerTrans = player.thisTrans;
		// The given direction is scaled by 3, and 3 units of upward push are added.
		_startDir = startDir * 3f + Vector3.up * 3f;
		_startforwardSpeed = forwardSpeed;

        StartCoroutine( LifeTimeUpdate( lifeTime ) );
    }
    public override void MoveUpdate()
    {
        Vector3 dir = ( _startDir + new Vector3( 0, 0, _startforwardSpeed ) ) * Time.fixedDeltaTime;
		// Falls 5 units per second faster each second, while forward speed decays toward zero.
		_startDir.y -= 5f * Time.fixedDeltaTime;
        _startforwardSpeed = Mathf.Lerp( _startforwardSpeed, 0f, Time.fixedDeltaTime );
        _worldPosition += dir;

        _thisTrans.position = _worldPosition;

        // Each flare takes at most one missile.
        if( _isGetMissile )
            return;

        foreach (Collider coll in Physics.OverlapSphere(_thisTrans.position, 10f, _layer.value))
        { 
            DuelX.Bullet bullet = coll.GetComponent<DuelX.Bullet>();

            if( bullet._target == _playerTrans &&  bullet.skillType == SkillType.Induction )
            {
                bullet.SetTarget( this );
                _isGetMissile = true;
                break;
            }
        }        
    }

    IEnumerator LifeTimeUpdate( float lifeTime )
    {
        yield return new WaitForSeconds( lifeTime );

        // Deactivated rather than destroyed.
        gameObject.SetActive( false );
    }
    /// <summary>
    /// Empty overrides: the flare has no input handling, retargeting or skills.
    /// </summary>
    protected override void ControlUpdate(float deltaTime) {}
    public override void Retargetting() {}
    public override void SkillOn(int skillIndex) {}
}
