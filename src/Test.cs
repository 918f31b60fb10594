/*
 * Moves fifty particles as wandering points: Start makes one Bot per particle, and each
 * FixedUpdate eases every bot toward its random target and copies the positions into the particle
 * system.
 */
using UnityEngine;

public class Test : MonoBehaviour {

    // Use this for initialization
    void Start()
    {
        _thisTrans = this.transform;
        _bots = new Bot[_botCount];

        for (int i = 0; i < _botCount; i++)
        {
            _bots[i] = new Bot();
        }

        _particleSystem = this.GetComponent<ParticleSystem>();

        // Sized like _bots, so particle i always shows bot i.
        _points = new ParticleSystem.Particle[_botCount];

        for (int i = 0; i < _botCount; i++ )
        {
            _points[i].position = Vector3.zero;
            _points[i].color = Color.white;
            _points[i].size = _botSize;
        }
    }

    public class Bot {
        public Vector3 _targetPoint;
        public Vector3 _currentPoint;
        public float _range = 5f;

        public float _accel = 10f;


        public Bot()
        {
            // Range can be negative, which flips the direction; targets stay within radius five of
            // the origin.
            _targetPoint = Random.insideUnitSphere * Random.Range(-_range, _range);
            _currentPoint = Vector3.zero; 
        }

        public Vector3 MoveVector(float deltaTime, bool isContinue)
        {
            // Lerp moves deltaTime times _accel of the remaining gap: with a 0.02 step, that is a
            // fifth per call.
            _currentPoint = Vector3.Lerp(_currentPoint, _targetPoint, deltaTime * _accel);
            // With isContinue false, the bot keeps easing toward its last target.
            if ((_targetPoint - _currentPoint).sqrMagnitude <= 0.09f)//목표 지점과 0.3보다 가까우면
            {
                if (isContinue)
                {
                    _targetPoint = Random.insideUnitSphere * Random.Range(-_range, _range);
                }
            }
            return _currentPoint;
        }
    }

    void FixedUpdate()
    {
        for (int i = 0; i < _botCount; i++)
        {
            _points[i].position = _bots[i].MoveVector(Time.fixedDeltaTime, _isEnableBot);
        }

        _particleSystem.SetParticles(_points, _botCount);
    }


    public ParticleSystem _particleSystem;
    private Transform _thisTrans;

    private Bot[] _bots;
    private ParticleSystem.Particle[] _points;

    private int _botCount = 50;
    private float _botSize = 0.5f;

    private bool _isEnableBot = true;
}
