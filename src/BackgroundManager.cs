/*
 * Drives the scenery behind play: each frame it hands the target camera's transform to the square
 * background, the moving particle effect, the current map's MapObjectBlock and the ObstacleManager
 * so they can follow it. Reset is the entry point for a stage. When the requested BackgroundKind
 * differs from the stored one, it loads a map prefab, parents it under this object and destroys
 * the previous map. It then rewrites the camera clear flags, directional light, fog, ambient light
 * and skybox for that kind. The loaded map supplies the new _mapObjBlock, so later Reset and
 * Update calls act on the new map's block.
 */
using UnityEngine;
using System.Collections;

public class BackgroundManager : MonoBehaviour {

    /// <summary>
    /// Backing field for instance. It is assigned in Start, so it stays null until this component's
    /// Start has run, and the last manager to start replaces any earlier one.
    /// </summary>
    static BackgroundManager _instance;

	/*-************
	 * エディタUI
	 ***************************/
	/// <summary>表示カメラの参照( 空の場合メインカメラを使用 )</summary>
	public Transform _targetCam;
	/// <summary>四角背景</summary>
	public Square _square;
	/// <summary>移動パーティクルエフェクト</summary>
	public MoveParticleEffect _moveParticleEffect;
	/// <summary>マップオブジェクト</summary>
	public MapObjectBlock _mapObjBlock;
	/// <summary>機械オブジェクト</summary>
	public ObstacleManager _obstacleManager;
	/// <summary>背景配置のデフォルト指向性ライト</summary>
	public Light _directionalLight;

    /// <summary>
    /// Kind actually loaded, which is Map1 when the requested prefab was missing. Reset compares
    /// against it to skip reloading the same map.
    /// </summary>
    BackgroundKind _backgroundKind;
    /// <summary>
    /// Map spawned by SetBackground. It is null until the first load and is destroyed and replaced
    /// on each later load.
    /// </summary>
    GameObject _mapInstance;

    /// <summary>
    /// SetBackgroundOption applies these colors as the fog color and flat ambient light of the
    /// matching map, and in some maps also as the cloud tint and sun color. _spaceAmbient is used
    /// instead as the Trilight ground color of Map7 and Map13.
    /// </summary>
    public Color _heightSkyAmbient;    // 空高い
	public Color _sunsetAmbient;       // 5.夕日
	public Color _darkSkyAmbient;      // 6.夕暮れの空
	public Color _tunnelAmbient;       // 12.光
	public Color _cityAmbient;         // 7.都市
	public Color _smallTunnelAmbient;  // 13小光
	public Color _spaceAmbient;        //黒色
	public Color _shipTunnel;          // 8.飛行船
	public Color _desertAmbient;       // 9.砂漠
	public Color _canyonAmbient;       // 10.キャニオン
	public Color _arcticAmbient;       // 11.北極海
	public Color _volcanoAmbient;      // 14.噴火活動火山
	public Color _mineAmbient;         // 15.廃鉱（ロボット墓場）
	/// <summary>前方に表示するフレア</summary>
	public Flare _sunFlare;

    /// <summary>
    /// Falls back to the camera tagged MainCamera when no target is set, then requests Map13 as the
    /// starting background.
    /// </summary>
    void Start() {
        _instance = this;
		if (_targetCam == null) {
			_targetCam = Camera.main.transform;
		}
		// Map13 takes the Prefab/BackgroundMap path in ChangeBackground because the strict range
		// check there excludes it.
		Reset(false, BackgroundKind.Map13);
	}

	/// <summary>
	/// isFightResetPoint is passed on to the particle effect and the square background;
	/// obstacleKind defaults to ObstacleKind.Null for the ObstacleManager.
	/// </summary>
	public void Reset(bool isFightResetPoint, BackgroundKind background, ObstacleKind obstacleKind = ObstacleKind.Null) {
        // StartCoroutine runs ChangeBackground up to its first yield at once, so the new map and
        // its MapObjectBlock are already in place when _mapObjBlock.Reset runs below.
        if (this._backgroundKind != background) {
            StartCoroutine(this.ChangeBackground(background));
        }
        _moveParticleEffect.SetState(isFightResetPoint);
        // A map prefab may lack a MapObjectBlock, in which case the field is null and map-object
        // handling is skipped here and in Update.
        if (_mapObjBlock != null) {
            _mapObjBlock.Reset();
        }
        _square.Reset(isFightResetPoint);
        if (_obstacleManager != null) {
            _obstacleManager.Init(obstacleKind);
        }
        else {
            // Without an assigned ObstacleManager, one is created on a new root GameObject and
            // kept in the field, so later calls reuse it.
            _obstacleManager = new GameObject("ObstacleManager").AddComponent<ObstacleManager>();
            _obstacleManager.Init(obstacleKind);
        }
    }

    /// <summary>
    /// Same create-or-reuse logic as the end of Reset, for switching obstacles without touching the
    /// background, square or particles.
    /// </summary>
    public void SetObstacle(ObstacleKind obstacleKind) {
        if (_obstacleManager != null) {
            _obstacleManager.Init(obstacleKind);
        }
        else {
            _obstacleManager = new GameObject("ObstacleManager").AddComponent<ObstacleManager>();
            _obstacleManager.Init(obstacleKind);
        }
    }

	/// <summary>
	/// Every frame passes the target camera's transform to each background layer. _square and
	/// _moveParticleEffect are used without null checks, so both must be assigned.
	/// </summary>
	void Update () {
		/* 四角背景 */
		_square.SquareUpdate(_targetCam);
		/* 移動パーティクル */
		_moveParticleEffect.EffectUpdate(_targetCam);
		/* マップオブジェクト */
		if (_mapObjBlock != null) {
			_mapObjBlock.MapUpdate(_targetCam);
		}

        if (_obstacleManager != null) {
            _obstacleManager.ObstacleUpdate(_targetCam);
        }
	}

	/// <summary>
	/// Halts background motion with the same particle and square calls Reset makes when
	/// isFightResetPoint is false, leaving the map and obstacles as they are.
	/// </summary>
	public void StopBackgroundMove() {
		/* 移動パーティクル */
		_moveParticleEffect.SetState(false);
		/* 四角背景 */
		_square.Reset(false);
	}

	public static BackgroundManager instance {
		get {
			return _instance;
		}
	}

    /// <summary>
    /// Moves only the Y coordinate of the effect's cloud, keeping X and Z, and sets the color that
    /// newly emitted particles start with.
    /// </summary>
    void SetMoveEffect(float cloudHeight, Color color) {
        var pos = _moveParticleEffect._cloud.transform.position;
        pos.y = cloudHeight;
        _moveParticleEffect._cloud.transform.position = pos;
        _moveParticleEffect._cloud.startColor = color;
    }

    /// <summary>
    /// Points the directional light by Euler angles and sets its color, lens flare (null removes
    /// it) and intensity, which defaults to 1.
    /// </summary>
    void SetSun(Vector3 sunAngle, Color color, Flare flare, float intensity = 1f) {
        _directionalLight.transform.eulerAngles = sunAngle;
        _directionalLight.color = color;
        _directionalLight.flare = flare;
        _directionalLight.intensity = intensity;
    }

    /// <summary>
    /// Chooses the Resources folder by enum order: kinds strictly between Map2 and Map13 come from
    /// LoadBundle/Prefab/Map, and the rest, including Map2 and Map13 themselves, come from
    /// Prefab/BackgroundMap. The enum name is appended, so Map13 loads Prefab/BackgroundMap/Map13.
    /// </summary>
    IEnumerator ChangeBackground(BackgroundKind backgroundKind) {
        if (backgroundKind > BackgroundKind.Map2 && backgroundKind < BackgroundKind.Map13) {
            SetBackground(Resources.Load<GameObject>("LoadBundle/Prefab/Map/" + backgroundKind), backgroundKind);
            yield return null;
        }
        else {
            SetBackground(Resources.Load<GameObject>("Prefab/BackgroundMap/" + backgroundKind), backgroundKind);
        }
    }

    /// <summary>
    /// Spawns the map, records which kind was really loaded, removes the old map and applies the
    /// per-kind scene settings, in that order.
    /// </summary>
    void SetBackground(GameObject prefab, BackgroundKind backgroundKind) {
        GameObject instance;
        // A missing prefab falls back to Map1, and Map1 is stored as the kind. A later Reset for
        // the same missing kind therefore sees a difference and tries loading again.
        if (prefab == null) {
            instance = Instantiate(Resources.Load<GameObject>("Prefab/BackgroundMap/" + BackgroundKind.Map1));
            this._backgroundKind = BackgroundKind.Map1;

            var tr = instance.transform;
            // Parenting keeps the world position, so localPosition is zeroed afterwards to place
            // the map exactly on this manager.
            tr.parent = transform;
            tr.localPosition = Vector3.zero;
        }
        else {
            instance = Instantiate(prefab);
            this._backgroundKind = backgroundKind;

            var tr = instance.transform;
            tr.parent = transform;
            tr.localPosition = Vector3.zero;
        }
        // The first load has no _mapInstance yet, so the MapObjectBlock assigned in the scene is
        // destroyed instead; later loads destroy the previously spawned map.
        if (this._mapInstance != null) {
            Destroy(this._mapInstance);
        }
        else if (this._mapObjBlock != null) {
            Destroy(this._mapObjBlock.gameObject);
        }
        this._mapInstance = instance;
        // Null when the prefab has no MapObjectBlock on its root object.
        this._mapObjBlock = instance.GetComponent<MapObjectBlock>();
        // Uses the stored kind, so a fallback to Map1 also gets Map1's lighting and sky.
        this.SetBackgroundOption(this._backgroundKind);
    }

    /// <summary>背景ごとに使用するカメラ設定等を行う</summary>
    void SetBackgroundOption(BackgroundKind background) {
        // Rewrites global RenderSettings and the main camera. Values a case does not set stay as
        // the previous background left them, and a kind without a case changes nothing here.
        switch (background) {
            case BackgroundKind.Map1:
                Camera.main.clearFlags = CameraClearFlags.Skybox;
                SetMoveEffect(-80, this._heightSkyAmbient);
                SetSun(new Vector3(47.42587f, 180f, 180f), this._heightSkyAmbient, this._sunFlare, 0.2f);
                RenderSettings.fog = true;
                RenderSettings.fogColor = this._heightSkyAmbient;
                RenderSettings.fogStartDistance = 100;
                RenderSettings.fogEndDistance = 600;
                RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
                RenderSettings.ambientLight = this._heightSkyAmbient;
                RenderSettings.skybox = Resources.Load<Material>("Material/SkyBox/Day Sun High Clear");
                break;
            case BackgroundKind.Map2:
                Camera.main.clearFlags = CameraClearFlags.Skybox;
                SetMoveEffect(0, this._sunsetAmbient);
                SetSun(new Vector3(1.968246f, 178.7495f, -0.2991943f), this._sunsetAmbient, this._sunFlare, 1f);
                RenderSettings.fog = false;
                RenderSettings.fogColor = this._sunsetAmbient;
                RenderSettings.fogStartDistance = 100;
                RenderSettings.fogEndDistance = 2000;
                RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
                RenderSettings.ambientLight = this._sunsetAmbient;
                RenderSettings.skybox = Resources.Load<Material>("Material/SkyBox/Day Sun Low Autumnal");
                break;
            case BackgroundKind.Map3:
                Camera.main.clearFlags = CameraClearFlags.Skybox;
                SetMoveEffect(-80, this._darkSkyAmbient);
                SetSun(new Vector3(47.42587f, 180f, 180f), new Color(0.32941177f, 0.2901961f, 0.24705882f), null, 0.7f);
                RenderSettings.fog = true;
                RenderSettings.fogColor = this._darkSkyAmbient;
                RenderSettings.fogStartDistance = 100;
                RenderSettings.fogEndDistance = 3500;
                RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
                RenderSettings.ambientLight = this._darkSkyAmbient;
                RenderSettings.skybox = Resources.Load<Material>("Material/SkyBox/AllSky_Overcast4_Low");
                break;
            case BackgroundKind.Map4:
                Camera.main.clearFlags = CameraClearFlags.Skybox;
                // Map4 is the only case that also sets the camera's background color, and it
                // clears the skybox material.
                Camera.main.backgroundColor = this._tunnelAmbient;
                SetMoveEffect(-80, Color.white);
                SetSun(new Vector3(0f, 180f, 0f), new Color(1, 1, 1), null, 0.35f);
                RenderSettings.fog = true;
                RenderSettings.fogColor = this._tunnelAmbient;
                RenderSettings.fogStartDistance = 900;
                RenderSettings.fogEndDistance = 6000;
                RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
                RenderSettings.ambientLight = this._tunnelAmbient;
                RenderSettings.skybox = null;
                break;
            case BackgroundKind.Map5:
                Camera.main.clearFlags = CameraClearFlags.Skybox;
                SetMoveEffect(0, this._cityAmbient);
                SetSun(new Vector3(28.57104f, 177.0242f, 157.0236f), this._cityAmbient, this._sunFlare, 0.8f);
                RenderSettings.fog = true;
                RenderSettings.fogColor = this._cityAmbient;
                RenderSettings.fogStartDistance = 100;
                RenderSettings.fogEndDistance = 600;
                RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
                RenderSettings.ambientLight = this._cityAmbient;
                RenderSettings.skybox = Resources.Load<Material>("Material/SkyBox/Day Sun MId HorizonRich 2");
                break;
            case BackgroundKind.Map6:
                Camera.main.clearFlags = CameraClearFlags.Skybox;
                SetMoveEffect(0, this._shipTunnel);
                SetSun(new Vector3(90, 0f, 0f), this._shipTunnel, null, 0.35f);
                RenderSettings.fog = true;
                RenderSettings.fogColor = this._shipTunnel;
                RenderSettings.fogStartDistance = 100;
                RenderSettings.fogEndDistance = 1000;
                RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
                RenderSettings.ambientLight = this._shipTunnel;
                RenderSettings.skybox = Resources.Load<Material>("Material/SkyBox/FantasySky_Fire");
                break;
            case BackgroundKind.Map7:
                // Depth clears only the depth buffer each frame and leaves earlier color contents
                // in place. Map7, Map11 and Map13 use it.
                Camera.main.clearFlags = CameraClearFlags.Depth;
                SetMoveEffect(0, Color.white);
                SetSun(new Vector3(29.55039f, -164.9615f, -49.31049f), Color.white, this._sunFlare, 0.4f);
                RenderSettings.fog = false;
                RenderSettings.fogColor = this._spaceAmbient;
                // Trilight lights by direction from three colors: a grey sky, a black equator and
                // _spaceAmbient below. Fog distances are not set because fog is off.
                RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Trilight;
                RenderSettings.ambientSkyColor = new Color(0.75f, 0.75f, 0.75f);
                RenderSettings.ambientEquatorColor = Color.black;
                RenderSettings.ambientGroundColor = this._spaceAmbient;
                RenderSettings.skybox = Resources.Load<Material>("Material/SkyBox/Stars-010");
                break;
            case BackgroundKind.Map8:
                Camera.main.clearFlags = CameraClearFlags.Skybox;
                SetMoveEffect(0, this._desertAmbient);
                SetSun(new Vector3(22.43017f, 154.8521f, -55.75735f), this._desertAmbient, this._sunFlare, 0.4f);
                RenderSettings.fog = true;
                RenderSettings.fogColor = this._desertAmbient;
                RenderSettings.fogStartDistance = 2000;
                RenderSettings.fogEndDistance = 7000;
                RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
                RenderSettings.ambientLight = this._desertAmbient;
                RenderSettings.skybox = Resources.Load<Material>("Material/SkyBox/Map8_Desert_Sky_Mat");
                break;
            case BackgroundKind.Map9:
                Camera.main.clearFlags = CameraClearFlags.Skybox;
                SetMoveEffect(0, this._canyonAmbient);
                SetSun(new Vector3(33.17857f, 160.0036f, -61.76117f), Color.white, this._sunFlare, 0.9f);
                RenderSettings.fog = true;
                RenderSettings.fogColor = this._canyonAmbient;
                RenderSettings.fogStartDistance = 4000;
                RenderSettings.fogEndDistance = 5000;
                RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
                RenderSettings.ambientLight = this._canyonAmbient;
                RenderSettings.skybox = Resources.Load<Material>("Material/SkyBox/Map9_Canyon_Hdri_Material");
                break;
            case BackgroundKind.Map10:
                Camera.main.clearFlags = CameraClearFlags.Skybox;
                SetMoveEffect(0, this._arcticAmbient);
                SetSun(new Vector3(33.60888f, 178.4864f, -56.10446f), Color.white, this._sunFlare, 0.6f);
                RenderSettings.fog = true;
                RenderSettings.fogColor = this._arcticAmbient;
                RenderSettings.fogStartDistance = 5000;
                RenderSettings.fogEndDistance = 20000;
                RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
                RenderSettings.ambientLight = this._arcticAmbient;
                RenderSettings.skybox = Resources.Load<Material>("Material/SkyBox/Day Sun Mid SummerSky 3");
                break;
            case BackgroundKind.Map11:
                Camera.main.clearFlags = CameraClearFlags.Depth;
                SetMoveEffect(0, this._volcanoAmbient);
                SetSun(new Vector3(45.32321f, -177.8415f, -46.06516f), this._volcanoAmbient, this._sunFlare, 0.6f);
                RenderSettings.fog = true;
                RenderSettings.fogColor = this._volcanoAmbient;
                // These distances apply when the fog mode is linear; here the fog begins at the
                // camera itself and reaches full strength at 35000.
                RenderSettings.fogStartDistance = 0;
                RenderSettings.fogEndDistance = 35000;
                RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
                RenderSettings.ambientLight = this._volcanoAmbient;
                RenderSettings.skybox = Resources.Load<Material>("Material/SkyBox/FantasyClouds2_High");
                break;
            case BackgroundKind.Map12:
                Camera.main.clearFlags = CameraClearFlags.Skybox;
                SetMoveEffect(0, this._mineAmbient);
                SetSun(new Vector3(70.6825f, -180f, -180f), this._mineAmbient, null, 0.35f);
                RenderSettings.fog = true;
                RenderSettings.fogColor = this._mineAmbient;
                RenderSettings.fogStartDistance = 2000;
                RenderSettings.fogEndDistance = 20000;
                RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
                RenderSettings.ambientLight = this._mineAmbient;
                RenderSettings.skybox = Resources.Load<Material>("Material/SkyBox/FantasySky_Heavy_1");
                break;
            case BackgroundKind.Map13:
                Camera.main.clearFlags = CameraClearFlags.Depth;
                SetMoveEffect(0, Color.white);
                SetSun(new Vector3(13.2254f, 108.0359f, 112.9122f), Color.white, this._sunFlare, 0.4f);
                RenderSettings.fog = false;
                RenderSettings.fogColor = this._spaceAmbient;
                RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Trilight;
                // Same space setup as Map7, with a slightly brighter sky color and a different sun
                // direction.
                RenderSettings.ambientSkyColor = new Color(0.8f, 0.8f, 0.8f);
                RenderSettings.ambientEquatorColor = Color.black;
                RenderSettings.ambientGroundColor = this._spaceAmbient;
                RenderSettings.skybox = Resources.Load<Material>("Material/SkyBox/Stars-010");
                break;
        }
    }
}
