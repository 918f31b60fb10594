/*
 * Plays a cinematic with gameplay hidden. Step1 switches the camera to a space backdrop with the
 * Providence prefab and shows a popup. When the popup closes, Direction flies the camera to the
 * prefab's EndPoint, fires its ProvidenceIonCanon, resets the background and hands a plane model
 * to SetModel. Direction2 then fires the cannon at that model, clears the added culling layers,
 * reshows the state object and calls StepFinish. FinishArrange destroys both spawned objects and
 * re-enables the move particles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DuelX;
using P31RestKit;

public class EventScenario67 : Scenario
{
    /// <summary>
    /// _directionObj is the prefab created in Step1 and _attackTarget is the plane model from
    /// SetModel. Both are destroyed in FinishArrange.
    /// </summary>
    GameObject _directionObj;
    GameObject _attackTarget;

    public override void ScenarioStart()
    {
        PlayResultView.Instance._view.SetActive(false);
        SoundManager.instance.StopBackgroundMusic();
        StateBase.currentState.gameObject.SetActive(false);
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();

        DialogueInfo dialogueInfo = _scenario[_scenarioIndex];
        switch (dialogueInfo._dialogue)
        {
        case "Step1":
            BackgroundManager backgroundMgr = BackgroundManager.instance;
            backgroundMgr._moveParticleEffect.gameObject.SetActive(false);
            backgroundMgr.Reset(false, BackgroundKind.Map7, ObstacleKind.Null);

            CamControl camControl = CamControl.camControl;
            camControl.camMode = CamMode.StopCam;
            camControl.SetTarget(null);
            // Shift binds tighter than |, so both layer bits are ORed into the mask. Direction2
            // later flips the same bits with ^=.
            camControl.cam.cullingMask |= 1 << LayerMask.NameToLayer("SpaceBackground") | 1 << LayerMask.NameToLayer("DirectionObject");
            camControl.cam.clearFlags = CameraClearFlags.Skybox;

            backgroundMgr._mapObjBlock.GetComponentInChildren<Camera>().gameObject.SetActive(false);
            backgroundMgr._mapObjBlock.transform.FindChild("WarEffect").gameObject.SetActive(false);

            _directionObj = Instantiate(Resources.Load<GameObject>("Prefab/DirectionObject/Providence"));
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro67-e1"), Color.white);
            _playStepFunction = Step1;
            break;
        default:
            break;
        }
    }

    void Update()
    {
        if (_playStepFunction == null)
            return;

        _playStepFunction();
    }

    void Step1()
    {
        // Clearing _playStepFunction first stops Update from calling Step1 again and starting
        // Direction on every later frame.
        if (!MessageBox.instance._messageBox.activeSelf)
        {
            _playStepFunction = null;
            StartCoroutine(Direction());
        }
    }

    IEnumerator Direction()
    {
        StartCoroutine(SoundEffect1());
        CamControl mainCam = CamControl.camControl;
        Transform startTrans = _directionObj.transform.FindChild("StartPoint");
        mainCam._thisTrans.position = startTrans.position;
        mainCam._thisTrans.rotation = startTrans.rotation;
        // PlayMoveCam takes 4 s and Direction waits 5 s, so the fly-through ends about 1 s before
        // the cannon fires.
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(PlayMoveCam(mainCam._thisTrans, _directionObj.transform.FindChild("EndPoint"), 4));
        yield return new WaitForSeconds(5f);

        _directionObj.transform.GetComponentInChildren<ProvidenceIonCanon>().Fire(null);
        yield return new WaitForSeconds(6f);
        BackgroundManager backgroundMgr = BackgroundManager.instance;
        backgroundMgr.Reset(false, BackgroundKind.Map1, ObstacleKind.Null);
        backgroundMgr._mapObjBlock.Reset();

        SetModel(Instantiate(Resources.Load<GameObject>("Prefab/Plane/" + "BCUHorus2")));
    }

    IEnumerator SoundEffect1()
    {
        yield return new WaitForSeconds(3);
        SoundManager.instance.PlayOneShotBGM(SoundManager.instance._powerOnGather);
    }

    IEnumerator PlayMoveCam(Transform cam, Transform moveTarget, float leadTime)
    {
        Vector3 startPoint = cam.position;
        Quaternion startRot = cam.rotation;
        // time climbs from 0 at 1/leadTime per second. With leadTime 4 and a 60 fps frame of about
        // 0.0167 s, each frame adds about 0.0042. Lerp clamps t to 1, so the last frame lands on
        // the target pose.
        var moveSpeed = 1f / leadTime;
        var time = 0.0f;

        while (time <= 1.0)
        {
            time += Time.deltaTime * moveSpeed;

            cam.position = Vector3.Lerp(startPoint, moveTarget.position, time);
            cam.rotation = Quaternion.Lerp(startRot, moveTarget.rotation, time);

            yield return new WaitForEndOfFrame();
        }
    }

    public override void FinishArrange()
    {
        Destroy(_directionObj);
        Destroy(_attackTarget);
        BackgroundManager.instance._moveParticleEffect.gameObject.SetActive(true);

        StateBase.SwitchState(GameState.ScenarioMap);
    }

    void SetModel(GameObject obj)
    {
        _attackTarget = obj;
        obj.transform.position = Vector3.zero;

        StartCoroutine(Direction2());
    }

    IEnumerator Direction2()
    {
        StartCoroutine(SoundEffect2());
        ProvidenceIonCanon canon = _directionObj.transform.GetComponentInChildren<ProvidenceIonCanon>();
        canon._maxWidth = 30f;
        canon._canonSpeed = 100f;

        // With the target at the origin, the cannon sits 100 units out along (0.2, 1, -0.1)
        // normalized, mostly above it. The camera is placed 60 units below the cannon, shifted
        // slightly on x and z, looking at the target.
        Vector3 targetToCanonDir = new Vector3(0.2f, 1, -0.1f).normalized;
        canon.transform.position = targetToCanonDir * 100f;
        
        CamControl mainCam = CamControl.camControl;
        mainCam._thisTrans.position = canon.transform.position + new Vector3(6, -60, 4);
        mainCam._thisTrans.LookAt(_attackTarget.transform.position);
        StartCoroutine(mainCam.ShakeCam(5, 0.2f, 0.05f));
        canon.Fire(_attackTarget.transform);
        yield return new WaitForSeconds(6f);

        StartCoroutine(mainCam.ShakeCam(1, 1, 0.05f));
        yield return new WaitForSeconds(2f);
        
        // XOR flips the two bits that Step1 set with |=, so they are cleared again before the
        // state object is shown.
        mainCam.cam.cullingMask ^= 1 << LayerMask.NameToLayer("SpaceBackground") | 1 << LayerMask.NameToLayer("DirectionObject");
        StateBase.currentState.gameObject.SetActive(true);
        StepFinish(0);
    }

    IEnumerator SoundEffect2()
    {
        yield return new WaitForSeconds(0.5f);
        SoundManager.instance.PlayOneShotBGM(SoundManager.instance._epicDirection);
    }
}
