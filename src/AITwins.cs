using UnityEngine;
using System.Collections;
using DuelX;

/// <summary>
/// Summoned double that mirrors the player's movement and steals enemy missiles homing on the
/// player until playTime runs out.
/// </summary>
public class AITwins : AITendency {

    public Fighter _player;
    public Fighter _thisPlayer;

    public float _playTime;

    delegate void StateUpdate(float deltaTime);
    StateUpdate stateUpdate;

    LayerMask _layer;

    Vector2 _targetPoint;

    public static Fighter InstanceAI(int templateID, Vector3 position, Fighter player, float playTime) {
        //인스턴스의 매니저를 가져옴
        PlaneManager instance = PlaneManager.instance;
        PlaneInfo planeInfo = new PlaneInfo(instance.GetPlaneInfo(templateID));
        // The copy starts with the player's current hp.
        planeInfo.SetHp(player.hp); //플레이어의 hp를 설정

        AIFighter aifighter = instance.CreateAIPlane(planeInfo, position, true);
        aifighter.SetTarget(player._attackTarget);//플레이어의 타겟을 설정하도록 함수를 활용
        // Control state is set at once, so this summon begins mirroring without flying to a move
        // target first.
        aifighter.state = FighterState.Control; // fighter의 state에서 값을 가지고 있는 클래스를 사용
        aifighter.Init(false);
        aifighter.EnableLauncher(false); //발사기를 비활성화
        aifighter.name = "AITwins"; // 플레이어 이름을 변경
        aifighter.tag = player.tag; // 플레이어와 같은 태그로 설정
        // Radar is turned off so this plane does not pick targets itself; its aiming marker is
        // driven from the player's target below.
        aifighter.radar.enabled = false; //  레이더를 비활성화
        aifighter._outLineRenderer.material = player._outLineRenderer.material; //게임오브젝트에 스프라이트 랜더러 컴퍼넌트에 나오는 변수 material에 참조
        aifighter._lifeCountText.effectColor = player._lifeCountText.effectColor; // 키워드의 color를 참조
        aifighter._outLineRenderer.gameObject.SetActive(true);

        //AI(인공지능)을 플레이어에 추가
        AITwins _AI = aifighter.gameObject.AddComponent<AITwins>();
        _AI._thisPlayer = aifighter; //자신,플레이어
        _AI._playTime = playTime;
        _AI._player = player;
        _AI.stateUpdate = _AI.ControlUpdate;
        _AI._targetPoint = aifighter.thisTrans.position + Random.insideUnitSphere * Random.Range(0, 10); //처음 이동할 타겟포인트
        aifighter.aiTendency = _AI;
        return aifighter;
    }

    #region Startup(플레이어Duplicate일때)기반의 로직
    void Start() {
        // Bit mask for the Missile layer, used to limit the overlap query below.
        _layer = 1 << LayerMask.NameToLayer("Missile");
        // Lifetime is counted from Start, so the double is destroyed playTime seconds later
        // whatever state it is in.
        StartCoroutine(EndPlay(_playTime));
    }

    public override void AIUpdate(float deltaTime) {
        if (stateUpdate != null) {
            stateUpdate(deltaTime);
        }
    }

    void ControlUpdate(float deltaTime) {
        if ((_player == null) || (_player.target == null)) {
            // Losing the player or the player's target ends the double at once.
            MonoBehaviour.Destroy(gameObject);
            return;
        }
        Vector2 monsterPoint = _thisPlayer.thisTrans.position;
        Vector2 dirVector = _targetPoint - monsterPoint;

        // A new point is chosen within 10 units of the player and clamped to the plus or minus 25
        // field.
        if (dirVector.sqrMagnitude <= 1f) {
            _targetPoint = _player.thisTrans.position + Random.insideUnitSphere * Random.Range(0, 10); //런덤범위
            _targetPoint.x = Mathf.Clamp(_targetPoint.x, -25, 25);
            _targetPoint.y = Mathf.Clamp(_targetPoint.y, -25, 25);

            dirVector = _targetPoint - monsterPoint;
        }
        dirVector = (_targetPoint - monsterPoint).normalized;

        // Steering is eased toward the wanted direction instead of snapped, at a rate of
        // accelration per second.
        _thisPlayer.currentHorizontal = Mathf.Lerp(_thisPlayer.currentHorizontal, dirVector.x, _thisPlayer.accelration * deltaTime);
        _thisPlayer.currentVertical = Mathf.Lerp(_thisPlayer.currentVertical, dirVector.y, _thisPlayer.accelration * deltaTime);

        //They find Missiles
        Collider[] missileColls = Physics.OverlapSphere(_thisPlayer.thisTrans.position, 10, _layer); //overlapsphere 
        if (missileColls.Length > 0) {
            for (int i = 0; i < missileColls.Length; i++) {
                Bullet b = missileColls[i].GetComponent<Bullet>();
                // Only missiles homing on the player are moved onto this plane, pulling them off
                // the player.
                if (b._target == _player.thisTrans) {
                    b.SetTarget(_thisPlayer);
                }
            }
        }

        //플레이어에서 특정 타겟의 radar의 _accuracyGUI에 게임오브젝트의 참조를 가져와서
        //bool true일때
        if (_player.target != null) {
            // The double shows its own lock marker only while the player's target shows one,
            // copying its scale.
            bool targetSelect = _player.target.radar._accuracyGUI.gameObject.activeSelf;
            // 만약 from의 _accuracyGUI 의 gameobject의 활성화 되어 있다면
            if (targetSelect) {
                //thisplayer의 레이더의  _accuracyGUI에 있는거에 게임오브젝트의 활성화를 활성화 시킴
                _thisPlayer.radar._accuracyGUI.gameObject.SetActive(true);
                //_accuracyGUI의 localscale을 target의 _accuracyGUI localscale과 동일하게 설정
                _thisPlayer.radar._accuracyGUI._accuracyGUITrans.localScale = _player.target.radar._accuracyGUI._accuracyGUITrans.localScale;

                // Uses Time.deltaTime, not the passed deltaTime, so spin speed follows Unity's
                // frame time.
                float rotate = Time.deltaTime * 180f; // 초당 180도 회전
                _thisPlayer.radar._accuracyGUI._accuracyGUITrans.Rotate(0f, 0f, rotate); //mesh를 특정 축 을 기준으로 회전시키는 함수
                _thisPlayer.radar._accuracyGUI._targetGUITrans.Rotate(0f, 0f, -rotate); // 위 동일
            } else {
                _thisPlayer.radar._accuracyGUI.gameObject.SetActive(false); //비활성화
            }
        }

        PhaseUpdate();
    }

    void EndUpdate(float deltaTime) {
        if (_thisPlayer.state == FighterState.MoveTargetFinish) // 만약 Fighter를 지닌 _thisPlayer가 last포인트에 도달을 했다면
        {
            MonoBehaviour.Destroy(base.gameObject);
        }
    }

    IEnumerator EndPlay(float waitTime) {
        yield return new WaitForSeconds(waitTime); 
        Destroy(gameObject);
    }
    #endregion

    void PhaseUpdate() {
        if (_player.boosterOn == true) {
            _thisPlayer._boostbutton = 1f;
        }

        // Mirrors braking as well as boost, so the double keeps formation with the player.
        if (_player.breakOn == true) {
            _thisPlayer._breakbutton = 1f;
        }
    }

}
