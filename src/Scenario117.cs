/*
 * Walks the player through the hangar's gear-mix screen from the main menu in five dialogue-driven
 * steps. ScenarioStart hides the main-menu buttons except the hangar one, and NextPlayStep
 * prepares each "StepN" entry and installs a polling handler. Update calls that handler every
 * frame. Each handler waits for a UI condition, such as the Info state being entered, the gear
 * list opening or closing, or the cost popup or result view appearing, before it advances or loops
 * back to re-show an arrow. Two temporary tutorial planes are put into PlaneInventory under keys
 * -1 and -2, and FinishArrange removes them.
 */
using DuelX;
using UnityEngine;
using System.Collections.Generic;

public class Scenario117 : Scenario
{
    public GameObject _infoButton;
    public GameObject _shopButton;
    public GameObject _gambleButton;
    public GameObject _collectionButton;
    public GameObject _pvpButton;
    public GameObject _rankingButton;

    private Info _info;
    /// <summary>
    /// Tutorial-only planes keyed -1 and -2, the same keys written into PlaneInventory.planes.
    /// </summary>
    private Dictionary<int, PlaneInfo> _tutoPlaneInfos;
    /// <summary>
    /// Buttons of the two sub-gear cells, toggled so that only the cell being taught is clickable.
    /// </summary>
    private UIButton[] _subGearCellButton;
    /// <summary>
    /// Close button of the mix view, disabled from Step3 until Step5.
    /// </summary>
    private UIButton _mixCloseButton;

    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Main);

        // Each cast assumes currentState is Main right after SwitchState(GameState.Main).
        _infoButton = (StateBase.currentState as Main)._hangar;
        _shopButton = (StateBase.currentState as Main)._shop;
        _gambleButton = (StateBase.currentState as Main)._gamble;
        // The collection button is tracked only if it was active, so later steps re-show it only
        // in that case.
        if((StateBase.currentState as Main)._collection.activeSelf)
        {
            _collectionButton = (StateBase.currentState as Main)._collection;
        }
        else
        {
            _collectionButton = null;
        }

        _infoButton.SetActive(false);
        _shopButton.SetActive(false);
        _gambleButton.SetActive(false);
        if (_collectionButton != null)
        {
            _collectionButton.SetActive(false);
        }

        // The gear list stays hidden so that Step3 can detect the moment it opens.
        GearListView.instance.gameObject.SetActive(false);
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.HideDialogueBox();

        var scenario = _scenario[_scenarioIndex];

        switch (scenario._dialogue)
        {
            case "Step1":
                // Depth 101 lifts the hangar button above the tutorial overlay; Step1 puts it back
                // to 4.
                _infoButton.GetComponent<UISprite>().depth = 101;
                _infoButton.SetActive(true);
                TutorialGUI.instance.ShowBtnArrow(_infoButton.transform);
                _playStepFunction = Step1;
                break;
            case "Step2":
                // From here the scenario assumes the current state is Info, which Step1 waited
                // for.
                _info = StateBase.currentState as Info;
                TutorialGUI.instance.ShowBtnArrow(_info._gearInfoGUI._mixText.transform.parent);
                UIWidget[] widgets = _info._gearInfoGUI._mixText.transform.parent.GetComponentsInChildren<UIWidget>();
                for(int i = 0; i < widgets.Length; i++)
                {
                    // Raises the mix entry's widgets by 203; Step2 takes the same 203 off.
                    widgets[i].depth = widgets[i].depth + 203;
                }
                _playStepFunction = Step2;
                break;
            case "Step3":
                _info._mixGUI.gameObject.SetActive(true);
                _subGearCellButton = new UIButton[2];
                // Only cell 0 is clickable at first; cell 1 is enabled in Step3_Next1.
                _subGearCellButton[0] = _info._mixGUI._mainGearView._subGearCell[0].GetComponent<UIButton>();
                _subGearCellButton[1] = _info._mixGUI._mainGearView._subGearCell[1].GetComponent<UIButton>();
                _subGearCellButton[1].enabled = false;
                // The mix view's close button is found by the child name "CloseButton" and
                // disabled until Step5.
                _mixCloseButton = _info._mixGUI._mainGearView.transform.FindChild("CloseButton").GetComponent<UIButton>();
                _mixCloseButton.enabled = false;

                TutorialGUI.instance.ShowBtnArrow(_info._mixGUI._mainGearView._subGearCell[0].transform);
                _playStepFunction = Step3;
                break;
            case "Step4":
                _info._mixGUI.gameObject.SetActive(true);
                // Gold and jewel are set to 0 on the main gear view before the assemble button is
                // shown.
                _info._mixGUI._mainGearView.gold = 0;
                _info._mixGUI._mainGearView.jewel = 0;

                TutorialGUI.instance.ShowBtnArrow(_info._mixGUI._mainGearView._assamble.transform);
                _playStepFunction = Step4;
                break;
            case "Step5":
                _info._mixGUI.gameObject.SetActive(true);
                _playStepFunction = Step5;
                break;
        }
    }

    private void Update()
    {
        if(_playStepFunction == null)
        {
            return;
        }
        _playStepFunction();
    }

    private void Step1()
    {
        // Acts once the current state's name is "Info", meaning the hangar was opened.
        if (StateBase.currentState.name == "Info")
        {
            _shopButton.SetActive(true);
            _gambleButton.SetActive(true);
            if(_collectionButton != null)
            {
                _collectionButton.SetActive(true);
            }

            _infoButton.GetComponent<UISprite>().depth = 4;
            // StepFinish is called with a 2.0 argument before the overlay is cleared.
            StepFinish(2.0f);
            TutorialGUI.instance.HideAll();
            if(PlaneListScrollView._planeListScrollView != null)
            {
                PlaneListScrollView._planeListScrollView.gameObject.SetActive(false);
            }
        }
    }

    private void Step2()
    {
        // The mix GUI being active means the mix entry was tapped. It is hidden again until Step3,
        // and the 203-depth lift is undone.
        if (_info._mixGUI.gameObject.activeSelf == true)
        {
            _info._mixGUI.gameObject.SetActive(false);
            UIWidget[] widgets = _info._gearInfoGUI._mixText.transform.parent.GetComponentsInChildren<UIWidget>();
            for (int i = 0; i < widgets.Length; i++)
            {
                widgets[i].depth = widgets[i].depth - 203;
            }
            TutorialGUI.instance.HideAll();
            StepFinish(1.0f);
        }
    }

    private void Step3()
    {
        // The gear list opening shows that sub-gear cell 0 was tapped.
        if(GearListView.instance.gameObject.activeSelf == true)
        {
            TutorialGUI.instance.HideAll();

            _tutoPlaneInfos = new Dictionary<int, PlaneInfo>();
            var planeManager = PlaneManager.instance;
            // One copy of plane info 2 gets 1000 workmanship, and two further copies go under keys
            // -1 and -2. The dictionary is rebuilt each time Step3 runs again.
            var firstTickPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(2));
            firstTickPlaneInfo.AddWorkmanship(1000);

            _tutoPlaneInfos[-1] = new PlaneInfo(firstTickPlaneInfo);
            _tutoPlaneInfos[-2] = new PlaneInfo(firstTickPlaneInfo);
            var planeInventory = PlaneInventory.instance;
            planeInventory.planes[-1] = _tutoPlaneInfos[-1];
            planeInventory.planes[-2] = _tutoPlaneInfos[-2];

            // The list holds the main gear plus every sub-gear cell plane already set.
            var list = new List<PlaneInfo>();
            list.Add(AssembleManager.instance.mainGear);
            for(int i = 0; i < _info._mixGUI._mainGearView._subGearCell.Length; i++)
            {
                if(_info._mixGUI._mainGearView._subGearCell[i].planeInfo != null)
                {
                    list.Add(_info._mixGUI._mainGearView._subGearCell[i].planeInfo);
                }
            }
            GearListView.instance.ShowGearListGUI(
                _tutoPlaneInfos,
            list,
            null,
            delegate ()
            {
                // Callback passed to the gear list that re-activates the main gear view.
                _info._mixGUI._mainGearView.gameObject.SetActive(true);
            });
            _playStepFunction = Step3_Next1;
        }
    }

    private void Step3_Next1()
    { 
        // After the list closes, a filled cell 0 moves the lesson to cell 1. An empty cell 0
        // re-shows the arrow and returns to Step3 to wait for the list again.
        if (GearListView.instance.gameObject.activeSelf == false && _info._mixGUI._mainGearView._subGearCell[0].planeInfo != null)
        {
            _subGearCellButton[0].enabled = false;
            _subGearCellButton[1].enabled = true;
            TutorialGUI.instance.ShowBtnArrow(_info._mixGUI._mainGearView._subGearCell[1].transform);
            _playStepFunction = Step3_Next2;
        }
        else if(GearListView.instance.gameObject.activeSelf == false && _info._mixGUI._mainGearView._subGearCell[0].planeInfo == null)
        {
            TutorialGUI.instance.ShowBtnArrow(_info._mixGUI._mainGearView._subGearCell[0].transform);
            _playStepFunction = Step3;
        }
    }

    private void Step3_Next2()
    {
        // Same flow as Step3 for cell 1, reusing the tutorial planes built there.
        if(GearListView.instance.gameObject.activeSelf == true)
        {
            TutorialGUI.instance.HideAll();
            var list = new List<PlaneInfo>();
            list.Add(AssembleManager.instance.mainGear);
            for (int i = 0; i < _info._mixGUI._mainGearView._subGearCell.Length; i++)
            {
                if (_info._mixGUI._mainGearView._subGearCell[i].planeInfo != null)
                {
                    list.Add(_info._mixGUI._mainGearView._subGearCell[i].planeInfo);
                }
            }
            GearListView.instance.ShowGearListGUI(
                _tutoPlaneInfos,
                list,
                null,
                delegate ()
                {
                    _info._mixGUI._mainGearView.gameObject.SetActive(true);
                });
            _playStepFunction = Step3_Next3;
        }
    }

    private void Step3_Next3()
    {
        // With cell 1 filled, the mix GUI is hidden and both cell buttons are locked before the
        // step ends; if cell 1 is empty, the flow goes back to Step3_Next2.
        if(GearListView.instance.gameObject.activeSelf == false && _info._mixGUI._mainGearView._subGearCell[1].planeInfo != null)
        {
            _info._mixGUI.gameObject.SetActive(false);

            _subGearCellButton[0].enabled = false;
            _subGearCellButton[1].enabled = false;

            StepFinish(0);
        }
        else if(GearListView.instance.gameObject.activeSelf == false && _info._mixGUI._mainGearView._subGearCell[1].planeInfo == null)
        {
           TutorialGUI.instance.ShowBtnArrow(_info._mixGUI._mainGearView._subGearCell[1].transform);
           _playStepFunction = Step3_Next2;
        }
    }

    private void Step4()
    {
        // Waits for the assemble cost popup to open.
        if(_info._mixGUI._mainGearView._assembleCostPopup.gameObject.activeSelf == true)
        {
            TutorialGUI.instance.HideAll();
            _playStepFunction = Step4_Next1;
        }
    }

    private void Step4_Next1()
    {
        // Once the popup closes, an active assemble effect moves on to the result. Otherwise the
        // arrow returns to the assemble button and Step4 waits for the popup again.
        if(_info._mixGUI._mainGearView._assembleCostPopup.gameObject.activeSelf == false)
        {
            if(_info._mixGUI._mainGearView._assembleEffect.activeSelf == true)
            {
                TutorialGUI.instance.HideAll();
                _playStepFunction = Step4_Next2;
            }
            else
            {
                TutorialGUI.instance.ShowBtnArrow(_info._mixGUI._mainGearView._assamble.transform);
                _playStepFunction = Step4;
            }
        }
    }

    private void Step4_Next2()
    {
        // Ends the step when the mix result view appears.
        if(_info._mixGUI._mixResultView.gameObject.activeSelf == true)
        {
            _info._mixGUI.gameObject.SetActive(false);
            StepFinish(0);
        }
    }

    private void Step5()
    {
        // Waits until the result view is dismissed, then re-enables every button locked in Step3
        // and pauses the current state.
        if(_info._mixGUI._mixResultView.gameObject.activeSelf == false)
        {
            _info._mixGUI.CloseMixGUI();
            _successResult = true;

            _subGearCellButton[0].enabled = true;
            _subGearCellButton[1].enabled = true;
            _mixCloseButton.enabled = true;

            StateBase.currentState.Pause();

            StepFinish(1.0f);
        }
    }

    public override void FinishArrange()
    {
        var planeInventory = PlaneInventory.instance;
        // Removes both tutorial planes from the inventory if they are present, whichever step was
        // reached.
        if(planeInventory.planes.ContainsKey(-1))
        {
            planeInventory.planes.Remove(-1);
        }
        if(planeInventory.planes.ContainsKey(-2))
        {
            planeInventory.planes.Remove(-2);
        }
    }
}
