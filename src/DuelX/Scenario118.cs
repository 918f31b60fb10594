/*
 * Runs a one-step play-mode tutorial for the Rolling skill. ScenarioStart makes sure the player's
 * plane carries a Rolling skill, records its slot and opens that joystick slot. When the "Step1"
 * dialogue entry is reached, NextPlayStep lifts the skill button and the move stick above the
 * tutorial overlay and installs Step1 as the per-frame handler. Update calls whichever handler
 * _playStepFunction holds. Step1 restores the widgets and hands over to Step1_Next1, which waits
 * out a fixed time before reporting success, and FinishArrange resets the joystick.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DuelX
{
    public class Scenario118 : Scenario
    {
        private Fighter _player;
        /// <summary>
        /// Slot of the Rolling skill, used both in the player's skills list and in the joystick's
        /// _skills buttons; set in ScenarioStart and read by NextPlayStep and Step1.
        /// </summary>
        private int _rollingSkillIndex;
        private const float PlayTime = 6.0f;
        /// <summary>
        /// Seconds left for Step1_Next1; it is counted down and never reset, so each instance times
        /// only one run.
        /// </summary>
        private float _playTime = PlayTime;

        public override void ScenarioStart()
        {
            StateBase.SwitchState(GameState.Play);
            CamControl.camControl.camMode = CamMode.Acceleration;
            bool hasRolling = false;

            _player = PlayFighterManager.instance.player;
            List<SkillKind> skillKinds = _player.planeInfo.skillKinds;
            // The break keeps the first Rolling slot found in the current plane's skills.
            for (int i = 0; i < skillKinds.Count; i++)
            {
                if(skillKinds[i] == SkillKind.Rolling)
                {
                    hasRolling = true;
                    _rollingSkillIndex = i;
                    break;
                }
            }

            // Fallback: scan plane ids 1 to 110 and give the player the first plane with Rolling
            // in one of its first two skill slots. The inner loop does not break, so if both slots
            // are Rolling the index ends at 1.
            if(!hasRolling)
            {
                PlaneInfo planeInfo;
                for (int i = 1; i <= 110; i++)
                {
                    planeInfo = PlaneManager.instance.GetPlaneInfo(i);
                    List<SkillKind> skillKinds1 = planeInfo.skillKinds;
                    for (int j = 0; j < 2; j++)
                    {
                        if (skillKinds1[j] == SkillKind.Rolling)
                        {
                            hasRolling = true;
                            _player.planeInfo = planeInfo;
                            _rollingSkillIndex = j;
                        }
                    }

                    if (hasRolling == true)
                    {
                        break;
                    }
                }
            }


            // Init runs after any plane swap above, and then the Rolling slot is opened.
            Joystick.joystick.Init();
            Joystick.joystick.SetSkillSlotIsOpen(SkillKind.Rolling, true);
        }

        public override void NextPlayStep()//시나리오의 다음 단계로 넘어감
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

                        // Adding 200 to the depth draws these sprites above lower-depth tutorial
                        // widgets; Step1 takes the same 200 off again.
                        UISprite[] uiSprites = joystick._skills[_rollingSkillIndex].GetComponentsInChildren<UISprite>();
                        for (int i = 0; i < uiSprites.Length; i++)
                        {
                            uiSprites[i].depth += 200;
                        }
                        tutorialGUI._skillBtnAround.transform.position = joystick._skills[_rollingSkillIndex].transform.position;
                        tutorialGUI._skillBtnAround.SetActive(true);
                        tutorialGUI.ShowBtnArrow(Joystick.joystick._skills[_rollingSkillIndex].transform);

                        tutorialGUI._moveBtnAround.transform.position = joystick._moveCenterTrans.position;
                        Joystick.joystick._moveCenterTrans.GetComponent<UISprite>().depth += 200;
                        Joystick.joystick._moveDragTrans.GetComponent<UISprite>().depth += 200;
                        tutorialGUI._moveBtnAround.SetActive(true);

                        // The player gets control only after the highlights are placed.
                        _player.state = FighterState.Control;

                        _playStepFunction = Step1;
                        break;
                    }
            }
        }

        private void Update()
        {
            // Stays null until NextPlayStep reaches Step1, so nothing runs per frame before then.
            if(_playStepFunction == null)
            {
                return;
            }

            _playStepFunction();
        }

        private void Step1()
        {
            // Polled every frame; acts once the Rolling skill's _isSkill flag is false.
            if(!_player.skills[_rollingSkillIndex]._isSkill)
            {
                DialogueGUI.instance.CloseDialogue();
                TutorialGUI.instance.HideAll();
                var skillSprites = Joystick.joystick._skills[_rollingSkillIndex].GetComponentsInChildren<UISprite>();
                for(int i = 0; i < skillSprites.Length; i++)
                {
                    // Only skill sprites at depth 200 or more are lowered, while the two
                    // move-stick sprites below are lowered without a check.
                    if(skillSprites[i].depth >= 200)
                    {
                        skillSprites[i].depth -= 200;
                    }
                }
                Joystick.joystick._moveCenterTrans.GetComponent<UISprite>().depth -= 200;
                Joystick.joystick._moveDragTrans.GetComponent<UISprite>().depth -= 200;
                _playStepFunction = Step1_Next1;
            }
        }

        private void Step1_Next1()
        {
            // Example: at 60 frames per second deltaTime is about 0.0167, so 6.0 seconds run out
            // after roughly 360 frames; the strict < 0 test fires on the first frame below zero.
            _playTime -= Time.deltaTime;
            if (_playTime < 0.0f)
            {
                _successResult = true;
                StepFinish(0);
            }
        }

        public override void FinishArrange()
        {
            // Resets the joystick when the scenario is arranged to finish.
            Joystick.joystick.Init();
        }
    }
}
