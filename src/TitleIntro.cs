/*
 * Runs the title-screen intro. On the first play it spawns three fighters under this object: two
 * AI planes in the control state at the left and right, and one AI fighter built from the special
 * ship prefab. It then points the camera at the second fighter and starts coroutines that pulse
 * the tap-to-start label and fade in the logo. The first mouse press, caught in Update, shows the
 * account view, enters the current state, turns the label into the version text and sets the logo
 * to full opacity. StateBase.currentState must be an Account with children named "AccountView" and
 * "Logo".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DuelX;

public class TitleIntro : MonoBehaviour {
    static TitleIntro _instance;
    public static TitleIntro instance {
        get {
            // Created on first access as a new GameObject that carries this component.
            if (_instance == null) _instance = (new GameObject("TitleIntro")).AddComponent<TitleIntro>();
            return _instance;
        }
    }
    /// <summary>
    /// Set on the first tap. It ends the label pulse and blocks any further tap handling.
    /// </summary>
    public bool _showAccountView = false;
    private UISprite _logo;
    private UILabel _tapToStart;
    private List<Fighter> _fighters = new List<Fighter>();

    public void PlayIntro() {
        StateBase.currentState.transform.FindChild("AccountView").gameObject.SetActive(false);
        // Fighters are built only once, so a later call reuses them.
        if (_fighters.Count == 0) {
            PlaneManager plnManager = PlaneManager.instance;
            _fighters.Add(CreatePlayerPlane(new PlaneInfo(plnManager.GetPlaneInfo(3)), Vector3.left));
            _fighters.Add(CreatePlayerPlane(new PlaneInfo(plnManager.GetPlaneInfo(5)), Vector3.right));
            var _prefSpecialShip = Resources.Load<GameObject>("Prefab/SpecialShip");
            var _prefHorus_2 = Resources.Load<GameObject>("Prefab/Plane/BCUHorus2");
            var specialShip = Instantiate<GameObject>(_prefSpecialShip);
            var horus2 = Instantiate<GameObject>(_prefHorus_2);
            var mainFighter = plnManager.CreateAIEmptyFighterPrefabObj(specialShip.GetComponent<Fighter>(), horus2, new Vector3(25, 10, 40), null);
            mainFighter.state = FighterState.Continue;
            _fighters.Add(mainFighter);
            for (int i = 0; i < _fighters.Count; ++i) {
                _fighters[i].transform.parent = transform;
                _fighters[i]._speed = 4f;
            }
        }
        // Index 1 is the plane spawned at Vector3.right.
        CamControl.camControl.SetTarget(_fighters[1]);
        CamControl.camControl.camMode = CamMode.Normal;
        StartCoroutine(TapToStart());
        StartCoroutine(PlayLogo());
    }

    public void EndIntro() {
        _fighters.Clear();
        // Fighters parented under this object are destroyed along with it.
        Destroy(gameObject);
    }

    void Update() {
        // Needs PlayIntro to have run first, because its coroutines assign _tapToStart and _logo.
        if (!_showAccountView && Input.GetMouseButtonDown(0)) {
            StateBase.currentState.transform.FindChild("AccountView").gameObject.SetActive(true);
            StateBase.currentState.Enter();
            _tapToStart.text = Calculator.GetAppVersionLabelString();
            _tapToStart.fontSize = 20;
            _tapToStart.color = Color.white;
            StateBase.currentState.transform.FindChild("Logo").localScale = Vector3.one;
            _logo.alpha = 1f;
            _showAccountView = true;
        }
    }

    IEnumerator TapToStart() {
        _tapToStart = (StateBase.currentState as Account)._version;
        _tapToStart.text = "Tap to start";
        _tapToStart.fontSize = 50;
        while(!_showAccountView) {
            // Alpha follows the sine of twice the time, so one cycle lasts pi seconds, about 3.14
            // s.
            _tapToStart.alpha = Mathf.Sin(Time.time * 2);
            yield return null;
        }
    }

    IEnumerator PlayLogo() {
        _logo = StateBase.currentState.transform.FindChild("Logo").GetComponent<UISprite>();
        _logo.alpha = 0;
        // Alpha rises by one per second, so the fade takes about a second. The assignment after
        // the loop clamps any overshoot to 1.
        while (_logo.alpha < 1f) {
            _logo.alpha += Time.deltaTime;
            yield return null;
        }
        _logo.alpha = 1f;
    }

    AIFighter CreatePlayerPlane(PlaneInfo planeInfo, Vector3 position) {
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefab/AI"), position, Quaternion.identity) as GameObject;
        AIFighter fighter = obj.GetComponent<AIFighter>();
        fighter.state = FighterState.Control;
        fighter.EnableLauncher(false);
        fighter.planeInfo = planeInfo;
        fighter._outLineRenderer.gameObject.SetActive(false);
        
        return fighter;
    }
}
