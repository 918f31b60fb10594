/*
 * Runs a five-step scenario. It first plays an intro movie fitted to the screen's aspect ratio,
 * then shows four localized popups. Each popup step waits through Step1, which Update polls every
 * frame until the message box closes and then calls StepFinish. When the scenario ends,
 * FinishArrange returns to the scenario map.
 */
using UnityEngine;
using DuelX;

public class EventScenario107 : Scenario
{
    public override void ScenarioStart()
    {
        PlayResultView.Instance._view.SetActive(false);
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();

        DialogueInfo currentScenario = _scenario[_scenarioIndex];

        switch (currentScenario._dialogue)
        {
            case "Step1":
                GameObject intro = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/DirectionObject/IntroMovie"));
                Transform introTransform = intro.transform;
                // Parented to the current state's transform; scale, rotation and position below
                // are then set relative to it.
                introTransform.parent = StateBase.currentState.transform;
                // 실제 화면 크기에 대해서 적용되도록 수정.
                float AspectRatio = 1920.0f / 1080.0f;
                // On a 2340x1080 screen the ratio is about 2.167 against 1.778, so the intro is
                // scaled by about 1.22. On a 16:9 screen the scale is exactly 1.
                float currentScreenScale = (float)Screen.width / (float)Screen.height;
                introTransform.localScale = Vector3.one * (currentScreenScale / AspectRatio);
                introTransform.localRotation = Quaternion.identity;
                introTransform.localPosition = Vector3.zero;
                IntroMoviePanel introMoviePanel = introTransform.FindChild("Clipping").GetComponent<IntroMoviePanel>();
                // This step sets no _playStepFunction; the movie panel's close callback finishes
                // the step instead.
                introMoviePanel.closeCallback = () =>
                {
                    StepFinish();
                };
                break;
            case "Step2":
                MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro107-popup1"), Color.white, null, 0.0f, 30);
                _playStepFunction = Step1;
                break;
            case "Step3":
                MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro107-popup2"), Color.white, null, 0.0f, 30);
                _playStepFunction = Step1;
                break;
            case "Step4":
                MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro107-popup3"), Color.white, null, 0.0f, 30);
                _playStepFunction = Step1;
                break;
            case "Step5":
                MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro107-popup4"), Color.white, null, 0.0f, 30);
               _playStepFunction = Step1;
                break;
        }
    }


    private void Update()
    {
        if (_playStepFunction == null)
        {
            return;
        }

        _playStepFunction();
    }

    private void Step1()
    {
        // Finishes the step on the first frame the message box object is inactive.
        if (MessageBox.instance._messageBox.activeSelf == false)
        {
            StepFinish();
        }
    }
    public override void FinishArrange()
    {
        DuelX.StateBase.SwitchState(GameState.ScenarioMap);
    }
}
