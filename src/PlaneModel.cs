using UnityEngine;
using DuelX;

/// <summary>
/// Forwards setup, targeting and effects to the launchers and booster effects of one plane model.
/// </summary>
public class PlaneModel : MonoBehaviour {

    private Transform _thisTrans;

    public Launcher[] _launcher;
    public ParticleSystem _cobraEffect;
    /// <summary>
    /// 사원 / 알톤 / 미하일은 부스터 이펙트 다름.
    /// BoosterEffects _boosterEffects 스크립트에서 각각 구현 내용 다름.
    /// </summary>
    public BoosterEffects _boosterEffects;
    /// <summary>
    /// 알톤, 미하일일 경우 제트기류 연결.
    /// </summary>
    public GameObject _boosterModeling;

    /// <summary>
    /// Launchers start disabled and stay so until EnableLauncher(true) is called.
    /// </summary>
    void Awake()
    {
        for (int i = 0; i < _launcher.Length; i++)
        {
            _launcher[i].enabled = false;
        }

        _thisTrans = transform;

        // 부스터 초기화 추가
        if (_boosterModeling)
        {
            _boosterModeling.SetActive(false);
        }

        // Emission still matches the default at this point, so this call only does work when the
        // particle system starts emitting.
        SetCobraEffect(false);
    }

    /// <summary>
    /// 전투 셋팅시 비행기, 상대 정보 전송
    /// </summary>
    /// <param name="player"></param>
    public void LauncherInit(Fighter player)
    {
        for (int i = 0; i < _launcher.Length; i++)
        {
            _launcher[i].Init(player);
            _launcher[i].enabled = false;
        }
    }
    /// <summary>
    /// 플레이어 타겟일 경우만 True로 변경
    /// </summary>
    /// <param name="enable"></param>
    public void EnableLauncher(bool enable)
    {
        for (int i = 0; i < _launcher.Length; i++)
        {
            _launcher[i].enabled = enable;
        }
    }
    public void SetTarget(Fighter target)
    {
        for (int i = 0; i < _launcher.Length; i++)
        {
            _launcher[i].SetTarget(target);
        }
    }

    public void SetEulerAngles(Vector3 eulerAngles)
    {
        _thisTrans.localEulerAngles = eulerAngles;
    }
    /// <summary>
    /// 브레이크
    /// </summary>
    /// <param name="play"></param>
    public void SetCobraEffect(bool play)
    {
        // Acts only on a change of state. While braking the booster modeling is hidden, and it is
        // shown again afterwards. _boosterEffects is null-checked here, as in the other booster methods.
        if (_cobraEffect != null && _cobraEffect.enableEmission != play)
        {
            // 코브라 이펙트
            _cobraEffect.enableEmission = play;
            // Booster Effect
            if (_boosterEffects != null)
                _boosterEffects.OnBoosterBreak(play);

            if (_boosterModeling == null)
                return;
            // Booster Modeling
            _boosterModeling.SetActive(!play);
        }
    }

	/// <summary>
	/// 부스터ON 이펙트.
	/// </summary>
    public void OnBooster(bool boosterOn)
	{
		if (_boosterEffects != null)
		{
			if (boosterOn)
			{
				// 부스터 효과
				_boosterEffects.OnBoosterMaxPower();
			}
		}
	}

    public void SetBoosterEffect(float currentSpeed, float normalSpeed, float boosterSpeed)
    {
        if (_boosterEffects == null)
            return;

        _boosterEffects.SetBoosterEffect(currentSpeed, normalSpeed, boosterSpeed);
    }

    public void SetLauncherMissileKind(string[] missileName)
    {
        for (int i = 0; i < _launcher.Length; i++)
        {
            _launcher[i].missilePrefabName = missileName;
        }
    }

    public Transform thisTrans
    {
        get { return _thisTrans; }
    }

    /// <summary>
    /// 나에게 미사일 데미지 
    /// </summary>
    /// <param name="other"></param>
    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Missile"))
        {
            Bullet bullet = other.GetComponent<Bullet>();

            if (bullet._target == _thisTrans.root)
            {
                _thisTrans.root.GetComponent<Fighter>().Damage(bullet.player, 1);
                StartCoroutine(bullet.Boom());
            }
        }
    }
}
