/*
 * Guides the player from the main screen into the gamble screen and through one purchase.
 * ScenarioStart hides the hangar, shop, gamble and collection buttons. Step1 shows only the gamble
 * button and restores the others once the current state's name is "Gamble". Step2_ArrowInit caches
 * the Gamble state in _gamble and raises the first gear container's widgets; Step2 credits 20 fuel
 * when the purchase popup opens; Step3 waits for it to close. The "Step4" dialogue then points at
 * the identify button until the result GUI is hidden, and each step is called from Update through
 * _playStepFunction.
 */
using System.Collections.Generic;
using UnityEngine;
using DuelX;

public class Scenario123 : Scenario
{
    public GameObject _infoButton;
    public GameObject _shopButton;
    public GameObject _gambleButton;
    public GameObject _collectionButton;
    
    /// <summary>
    /// Set only in Step2_ArrowInit and read by Step2 and Step4, so the "Step2" dialogue has to come
    /// before "Step4".
    /// </summary>
    private Gamble _gamble;
    
    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Main);
        
        // These reads depend on SwitchState having made a Main instance the current state.
        _infoButton = (StateBase.currentState as Main)._hangar;
        _shopButton = (StateBase.currentState as Main)._shop;
        _gambleButton = (StateBase.currentState as Main)._gamble;
        _collectionButton = (StateBase.currentState as Main)._collection;
        
        _infoButton.SetActive(false);
        _shopButton.SetActive(false);
        _gambleButton.SetActive(false);
        _collectionButton.SetActive(false);
    }
    
    public override void NextPlayStep()
    {
        DialogueGUI.instance.HideDialogueBox();
        
        DialogueInfo di = _scenario[_scenarioIndex];
        
        switch (di._dialogue)
        {
        case "Step1":
            Step1_ArrowInit();
            break;
        case "Step2":
            Step2_ArrowInit();
            break;
        case "Step4":
            TutorialGUI.instance.ShowBtnArrow(_gamble._gambleResultGUI._identifyButton.transform);
            _playStepFunction = Step4;
            break;
        }
    }
    
    public override void FinishArrange()
    {
        if(PlaneListScrollView._planeListScrollView != null)
        {
            PlaneListScrollView._planeListScrollView._dragCam.gameObject.SetActive(true);
        }
        
        TutorialGUI.instance._arrow.SetActive(false);
    }
    
    void Update()
    {
        if (_playStepFunction == null) return;
        _playStepFunction.Invoke();
    }
    
    private void Step1_ArrowInit()
    {
        // Depth 101 lifts the gamble button's sprite while it is the only button shown; Step1 sets
        // it back to 4.
        _gambleButton.GetComponent<UISprite>().depth = 101;
        _gambleButton.SetActive(true);
        TutorialGUI.instance.ShowBtnArrow(_gambleButton.transform);
        _playStepFunction = Step1;
    }

    private void Step1()
    {
        if(StateBase.currentState.name == "Gamble")
        {
            _shopButton.SetActive(true);
            _infoButton.SetActive(true);
            _collectionButton.SetActive(true);
            _gambleButton.GetComponent<UISprite>().depth = 4;
            
            StepFinish(2);
            
            TutorialGUI.instance.HideAll();
            
            if(PlaneListScrollView._planeListScrollView != null)
            {
                PlaneListScrollView._planeListScrollView.gameObject.SetActive(false);
            }
        }
    }
    
    private void Step2_ArrowInit()
    {
        _gamble = StateBase.currentState as Gamble;
        
        // The depth change applies to every widget under the parent of the first gear container,
        // and Step2 subtracts the same 203 from the same set.
        UIWidget[] ex_Widget = _gamble._gambleGearContain[0].transform.parent.GetComponentsInChildren<UIWidget>();
        
        for(int i = 0; i < ex_Widget.Length; ++i)
        {
            ex_Widget[i].depth += 203;
        }
        
        TutorialGUI.instance.ShowBtnArrow(_gamble._buy[0].transform.parent.gameObject.transform);
        _playStepFunction = Step2;
    }

    private void Step2()
    {
        if(MessageBox.instance._yesNoPopup.gameObject.activeSelf == true)
        {
            UIWidget[] ex_Widget = _gamble._gambleGearContain[0].transform.parent.GetComponentsInChildren<UIWidget>();
            
            for(int i = 0; i < ex_Widget.Length; ++i)
            {
                ex_Widget[i].depth -= 203;
            }
            
            Dictionary<MoneyKind, int> moneyList = MoneySystem.instance.Money;
            // Step2 runs this block on the first frame the popup is active and then switches to
            // Step3, so the 20 fuel is credited once.
            moneyList[MoneyKind.Fuel] += 20;
            
            TutorialGUI.instance.ShowBtnArrow(MessageBox.instance._yesNoPopup._noBtn.transform);
            
            MessageBox.instance._yesNoPopup._yesBtn.GetComponent<BoxCollider>().enabled = false;
            
            StepFinish(0f);
            _playStepFunction = Step3;
        }
    }
    
    private void Step3()
    {
        if(MessageBox.instance._yesNoPopup.gameObject.activeSelf == false)
        {
            MessageBox.instance._yesNoPopup._yesBtn.GetComponent<BoxCollider>().enabled = true;
            
            TutorialGUI.instance.HideAll();
            // This step passes 3.5f to StepFinish, where Step1 passes 2 and the other steps pass
            // 0.
            StepFinish(3.5f);
        }
    }
    
    private void Step4()
    {
        if(!_gamble._gambleResultGUI.gameObject.activeSelf)
        {
            TutorialGUI.instance.HideAll();
            
            _successResult = true;
            StepFinish(0);
        }
    }
}
