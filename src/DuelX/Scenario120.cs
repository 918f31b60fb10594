/*
 * Runs a one-step play-mode tutorial for the TurnAround skill against one passive AI plane that
 * the player targets. ScenarioStart makes sure the player has a TurnAround slot and opens it on
 * the joystick. NextPlayStep, for the "Step1" entry, raises the skill button, gives control,
 * spawns the enemy and sets it as the player's target. Update then runs Step1, which restores the
 * button when the skill's _isSkill flag is false, and Step1_Next1, which reports success after a
 * countdown.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DuelX
{
    public class Scenario120 : Scenario
    {
        private PlayFighterManager _playFighterManager;
        private Fighter _player;
        /// <summary>
        /// Slot index used for both the player's skills and the joystick's _skills buttons.
        /// </summary>
        private int _turnAroundSkillIndex;
        private const float PlayTime = 6.0f;
        /// <summary>
        /// Countdown for Step1_Next1; not reset, so it covers one run per instance.
        /// </summary>
        private float _playTime = PlayTime;

        public override void ScenarioStart()
        {
            StateBase.SwitchState(GameState.Play);
            CamControl.camControl.camMode = CamMode.Acceleration;
            _playFighterManager = PlayFighterManager.instance;
            bool hasTurnAround = false;

            _player = PlayFighterManager.instance.player;
            List<SkillKind> skillKinds = _player.planeInfo.skillKinds;
            // Takes the first TurnAround slot in the current plane's skill list.
            for (int i = 0; i < skillKinds.Count; i++)
            {
                if (skillKinds[i] == SkillKind.TurnAround)
                {
                    hasTurnAround = true;
                    _turnAroundSkillIndex = i;
                    break;
                }
            }

            // Fallback sets plane info 4 and assumes slot 0 without looking at that plane's skill
            // list.
            if (!hasTurnAround)
            {
                _player.planeInfo = PlaneManager.instance.GetPlaneInfo(4);
                _turnAroundSkillIndex = 0;
            }

            Joystick.joystick.Init();
            Joystick.joystick.SetSkillSlotIsOpen(SkillKind.TurnAround, true);
        }

        public override void NextPlayStep()
        {
            CamControl.camControl.camMode = CamMode.Normal;

            DialogueGUI.instance.HideDialogueBox();

            var scenario = _scenario[_scenarioIndex];

            switch (scenario._dialogue)
            {
                case "Step1":
                    {
                        Joystick joystick = Joystick.joystick;
                        TutorialGUI tutorialGUI = TutorialGUI.instance;

                        // A +200 depth puts the skill button above the overlay; Step1 subtracts it
                        // again.
                        UISprite[] uiSprites = joystick._skills[_turnAroundSkillIndex].GetComponentsInChildren<UISprite>();
                        for (int i = 0; i < uiSprites.Length; i++)
                        {
                            uiSprites[i].depth += 200;
                        }
                        tutorialGUI._skillBtnAround.transform.position = joystick._skills[_turnAroundSkillIndex].transform.position;
                        tutorialGUI._skillBtnAround.SetActive(true);
                        tutorialGUI.ShowBtnArrow(Joystick.joystick._skills[_turnAroundSkillIndex].transform);

                        _player.state = FighterState.Control;

                        _player.EnableLauncher(true);
                        var planeManager = PlaneManager.instance;
                        var planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(1));
                        // Each axis of the spawn point independently picks plus or minus
                        // CenterSquare, since Random.Range(0, 2) yields 0 or 1. Unlike the Rocket
                        // tutorial, the z gap comes from GetPlaneGapDistance(-1).
                        var other = planeManager.CreateAIPlane(
                            planeInfo,
                            new Vector3(
                                Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                                Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)),
                            true);
                        // The enemy is NonControl and registered through AddEnemy with an empty
                        // name and 0.
                        other.state = FighterState.NonControl;
                        other.Init(false);
                        _playFighterManager.AddEnemy(other, new FighterPlayInfo(other, string.Empty, 0));

                        // Targeting is set after the enemy is registered with the fighter manager.
                        _player.SetTarget(other);

                        _playStepFunction = Step1;
                        break;
                    }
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
            // Polled each frame until the TurnAround skill's _isSkill flag is false.
            if (!_player.skills[_turnAroundSkillIndex]._isSkill)
            {
                DialogueGUI.instance.CloseDialogue();
                TutorialGUI.instance.HideAll();
                var skillSprites = Joystick.joystick._skills[_turnAroundSkillIndex].GetComponentsInChildren<UISprite>();
                for (int i = 0; i < skillSprites.Length; i++)
                {
                    // Lowers only sprites still at depth 200 or more.
                    if (skillSprites[i].depth >= 200)
                    {
                        skillSprites[i].depth -= 200;
                    }
                }
                _playStepFunction = Step1_Next1;
            }
        }

        private void Step1_Next1()
        {
            // Step1_Next1 reports success on the first frame after 6.0 seconds of accumulated
            // deltaTime.
            _playTime -= Time.deltaTime;
            if (_playTime < 0.0f)
            {
                _successResult = true;
                StepFinish(0);
            }
        }

        public override void FinishArrange()
        {
            // Resets the joystick when the scenario finishes.
            Joystick.joystick.Init();
        }

    }
}
