using UnityEngine;
using System.Collections;
using DuelX;
using System.Collections.Generic;

/// <summary>
/// Summoned ally: flies to a move target, fires homing missiles for playTime seconds, then flies
/// off a corner and is destroyed.
/// </summary>
public class AIDiplomaticAbility : AITendency {

    //미사일을 쏘는 기준이 되는 플레이어
    public Fighter _player;
    //자기자신을 파이터로 선언하여
    public Fighter _thisPlayer;
    //시간을 받아옴
    public float _playTime;
    //개수를 받아옴
    public int _missileCount;

    /// <summary>
    /// The active stage runs through this delegate: StartUpdate, then ControlUpdate, then
    /// EndUpdate.
    /// </summary>
    delegate void StateUpdate(float deltaTime);                   // 타이머이고 state업데이트 되면구현
    StateUpdate stateUpdate;                                      // 구현하는 것이 첫번 째이고 이 action을 fighter의 state에 등록
    float _attackDelay;                                //시간을 받아옴
    float _curAttackDelay;                             // current


    //AI 인스턴스의 행동에 대한 기본 구조를 코딩 타입 int (템플릿ID)  vector pos
    public static Fighter InstanceAI(int templateID, Vector3 position, Fighter player, float playTime, int missileCount) {
        // 위치시키고 미사일의 갯수를 지정, 이 것을 적용하기 위해 똑같이 생성
        PlaneManager instance = PlaneManager.instance; //인스턴스에서 인스턴스의 매니저를 가져옴
        // PlaneInfo is wrapped in a new instance so this summon's settings stay apart from the
        // template object.
        AIFighter aifighter = instance.CreateAIPlane(new PlaneInfo(instance.GetPlaneInfo(templateID)), position, true); //이 템플릿ID를 특정 위치에 인스턴스를 생성하는 것
        aifighter.SetTarget(player._attackTarget); //즉 이 aifighter는 플레이어가 적을 골라 공격을 하면 나도 같은 타겟으로 고정
        // The plane first flies to the origin; StartUpdate waits for MoveTargetFinish before
        // attacking.
        aifighter.SetMoveTarget(Vector2.zero); //타겟의 값을 Vector2로 셋팅하면 확인하면 그 목표지점을 지정
        aifighter.Init(false); //fighter의 범위가 설정, false를 해서 aifighter를 초기화 시거나 재생성 
        aifighter.EnableLauncher(false); //발사기를 비활성화
        aifighter.name = "AIDiplomaticAbility"; //객체에 있는 이름을 변경시킴
        aifighter.tag = player.tag; //플레이어와 같은 태그로 설정
        aifighter._outLineRenderer.material = player._outLineRenderer.material; //AI객체에서 생성하면 AIDiplomaticAbility 아웃라인이 플레이어의 아웃라인 매터리얼로 변경
        aifighter._lifeCountText.effectColor = player._lifeCountText.effectColor;
        //라이프 카운트에 대한 변수로 게임오브젝트에 활성화를 설정해줌
        aifighter._outLineRenderer.gameObject.SetActive(true);

        // 이 AIDiplomaticAbility에 이 것들을 실행시킬 것
        AIDiplomaticAbility _AI = aifighter.gameObject.AddComponent<AIDiplomaticAbility>();
        //이 코드를 실행 시킴 aifighter의 게임오브젝트에 AIDiplomaticAbility를 가져옴
        _AI._thisPlayer = aifighter;
        //_thisPlayer자기 자신을 aifighter로 설정
        _AI._playTime = playTime;
        //플에어 타임을 설정
        _AI._missileCount = missileCount;
        //미사일의 갯수를 추가
        _AI._player = player;
        // 플레이어의 변수에 player를 넣어줌
        _AI.stateUpdate = _AI.StartUpdate;
        //업데이트가 되면 c#에서 리스너와 유사한 역할을 하는 전달하는 함수
        aifighter.aiTendency = _AI;
        return aifighter; // aifighter 를 반환
    }

    public override void AIUpdate(float deltaTime) //기본 AI가 적용되는 Update
    {
        if (stateUpdate != null)
        {
            stateUpdate(deltaTime);
        }
    }

    //사이클 A 이동하면서 미사일 공격을 하는 
    void StartUpdate(float deltaTime)
    {
        if (_thisPlayer.state == FighterState.MoveTargetFinish)  // 만약 Fighter를 지닌 _thisPlayer가 last포인트에 도달을 했다면
        {
            _thisPlayer.state = FighterState.Control; // 다시 컨트롤로 돌아가도록 설정
            // Spreads the shots evenly, e.g. 6 seconds and 3 missiles fire one every 2 seconds; a
            // missileCount of 0 gives an infinite delay and no shots.
            _attackDelay = _playTime / (float)_missileCount; //플레이 타임을 미사일의 갯수로 나눈 것을 attackDelay에 넣음
            _curAttackDelay = 0f; //초기값 0

            //현재 코드를 명시하여 실행시킴
            stateUpdate = new StateUpdate(ControlUpdate);
            // The timer starts only on arrival, so travel time is not counted against playTime.
            StartCoroutine(EndPlay(_playTime)); //코루틴을 활용
        }

        //아래 PhaseUpdate함수를 실행시키는 코드
        PhaseUpdate();
    }

    //사이클 B 일정 간격으로 유도 미사일을 발사
    void ControlUpdate(float deltaTime)
    {
        _curAttackDelay += deltaTime;
        // The delay keeps adding while there is no target, so a shot fires at once when a target
        // reappears.
        if ((_player == null) || (_player.target == null))     // plater가 null이거나  target이 null이라면
        {
            return; // 이 코드를 실행을 시키지 않고 그냥 나가기
        }

        if(_curAttackDelay >= _attackDelay) // 현재의 공격딜레이를 받아온 인스턴스의 공격한의 딜레이보다 현재의 딜레이가 더 길다면
        {
            _curAttackDelay = 0f; // 제로로 초기화
            GameObject attackBullet = PoolingSystem.Instance.InstantiateAPS(BulletKind.AroundPointMissile.ToString()); //Sstring의 내용을 부분에서 AroundPointMissile을 찾아 생성시켜서 반환함
            Bullet bulletScript = attackBullet.GetComponent<Bullet>(); // 공격대상의 게임 오브젝트에서 bullet 스크롤을 가져옴
            // Missiles are credited to the player, not to this plane, and aimed at the player's
            // current target.
            bulletScript.Init(_thisPlayer.thisTrans.position, _player, _player.target, SkillType.Induction);  // 총알 스크립트의 초기화를 시켜줄 것
        }

        //아래 PhaseUpdate함수를 실행시키는 코드
        PhaseUpdate();
    }

    //사이클 C
    void EndUpdate(float deltaTime)
    {
        if (_thisPlayer.state == FighterState.MoveTargetFinish) // 만약 Fighter를 지닌 _thisPlayer가 last포인트에 도달을 했다면
        {
            //객체 파괴로 코드 실행
            MonoBehaviour.Destroy(base.gameObject);
        }
    }

    IEnumerator EndPlay(float waitTime) {
        yield return new WaitForSeconds(waitTime); //특정 실행한 다음에 다음 코드를 실행
        // Picks one of the four corners at plus or minus 25 on each axis to leave the field.
        _thisPlayer.SetMoveTarget(new Vector2(25 * (Random.Range(0, 2) != 0 ? 1 : -1), 25 * (Random.Range(0, 2) != 0 ? 1 : -1)));
        // 랜덤으로 실행이 되면서 어디로 향하는지는 모름

        _thisPlayer._boostbutton = 1f; // boost버튼을 활성화
        //지정한 코드들중에서 스위치문처럼 사용하여 상황판단을 하여 코드를 지정 action으로 함수의 action별로 실행
        stateUpdate = EndUpdate; //그렇게 실행된 코드를 stateupdate로 전달하여 endUpdate를 진행
    }

    void PhaseUpdate() {
        //부스터 상황에 대한 판단
        if (_player.boosterOn == true) {
            _thisPlayer._boostbutton = 1f;
        }
    }
}
