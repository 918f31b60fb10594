/*
 * Walks the player through running out of fuel and buying more. First a yes/no popup appears with
 * the yes button's collider off, so only the no button can be tapped. Then the fuel exchange opens
 * with one list entry raised and an arrow on its BuyButton. Each step method is called from Update
 * through _playStepFunction and advances when the popup's active state changes: Step2 credits 10
 * fuel when the purchase popup appears, and Step3 closes the shop and reports success once that
 * popup is dismissed. The plane list drag camera stays off until FinishArrange turns it back on.
 */
using System.Collections.Generic;
using UnityEngine;
using DuelX;

public class Scenario122 : Scenario
{
    public override void ScenarioStart()
    {
        if(PlaneListScrollView._planeListScrollView != null)
        {
            PlaneListScrollView._planeListScrollView._dragCam.gameObject.SetActive(false);
        }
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
        }
    }
    
    private void Step1_ArrowInit()
    {
        MessageBox.instance.YesNoPopup(TextLanguage.GetText("PlayCountErrorMessage"), TextLanguage.GetText("Identify"), TextLanguage.GetText("AddFuel"), null, null, NGUIText.Alignment.Left, 25, "icon_exclamation");
        // Disabling only the collider leaves the yes button visible but unclickable; Step1 and
        // Step3 turn it back on once the popup has closed.
        MessageBox.instance._yesNoPopup._yesBtn.GetComponent<BoxCollider>().enabled = false;
        
        TutorialGUI.instance.ShowBtnArrow(MessageBox.instance._yesNoPopup._noBtn.transform);
        _playStepFunction = Step1;
    }
    
    private void Step2_ArrowInit()
    {
        StateMainGUI.instance._shopExchange.ShowExchangeGUI(ExchangeUnitKind.Fuel, null);
        // Step2 looks up the same "Energy_list4" child, so the widgets raised here are the same
        // ones it lowers later.
        GameObject ex_Object = StateMainGUI.instance._shopExchange._exchangeGUI._fuelListObj.transform.FindChild("Energy_list4").gameObject;
        UIWidget[] ex_Widget = ex_Object.GetComponentsInChildren<UIWidget>();
        
        TutorialGUI.instance.ShowBtnArrow(MessageBox.instance._yesNoPopup._noBtn.transform);
        
        GameObject go = null;
        // The loop keeps going after a match, so every widget gets the extra 300 depth; if several
        // widgets are named BuyButton, the arrow goes to the last one.
        for(int i = 0; i < ex_Widget.Length; ++i)
        {
            if(ex_Widget[i].name == "BuyButton")
            {
                go = ex_Widget[i].gameObject;
            }
            ex_Widget[i].depth += 300;
        }
        
        TutorialGUI.instance.ShowBtnArrow(go.transform);
        _playStepFunction = Step2;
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
    
    private void Step1()
    {
        if(MessageBox.instance._yesNoPopup.gameObject.activeSelf == false)
        {
            MessageBox.instance._yesNoPopup._yesBtn.GetComponent<BoxCollider>().enabled = true;
            
            TutorialGUI.instance.HideAll();
            StepFinish(0f);
        }
    }
    
    private void Step2()
    {
        if(MessageBox.instance._yesNoPopup.gameObject.activeSelf == true)
        {
            Dictionary<MoneyKind, int> moneyList = MoneySystem.instance.Money;
            // The Fuel key must already exist in the Money dictionary, because the dictionary
            // indexer throws KeyNotFoundException for a missing key.
            moneyList[MoneyKind.Fuel] += 10;
            
            GameObject ex_Object = StateMainGUI.instance._shopExchange._exchangeGUI._fuelListObj.transform.FindChild("Energy_list4").gameObject;
            UIWidget[] ex_Widget = ex_Object.GetComponentsInChildren<UIWidget>();
            
            TutorialGUI.instance.ShowBtnArrow(MessageBox.instance._yesNoPopup._noBtn.transform);
            
            MessageBox.instance._yesNoPopup._yesBtn.GetComponent<BoxCollider>().enabled = false;
            
            for(int i = 0; i < ex_Widget.Length; ++i)
            {
                ex_Widget[i].depth -= 300;
            }
            
            // StepFinish(0f) is called before Step3 is stored, so from the next frame on, Update
            // calls Step3, which waits for the popup to close.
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
            StateMainGUI.instance._shopExchange.Close();
            
            _successResult = true;
            StepFinish();
        }
    }
}
