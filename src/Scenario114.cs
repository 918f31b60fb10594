/*
 * Ready-screen tutorial step that points at the workmanship item button and waits until that item
 * is among the selected items. ScenarioStart turns off the plane list's drag camera. NextPlayStep
 * highlights the button and makes sure at least one such item is owned, Update polls Step1, and
 * FinishArrange restores the camera, mission ID and arrow.
 */
using UnityEngine;
using DuelX;

public class Scenario114 : Scenario
{
    #region Scenario
    public override void ScenarioStart()
    {
        if (PlaneListScrollView._planeListScrollView != null)
        {
            PlaneListScrollView._planeListScrollView._dragCam.gameObject.SetActive(false);
        }
    }
    public override void NextPlayStep()
    {
        DialogueGUI.instance.HideDialogueBox();

        DialogueInfo dialogue = this._scenario[this._scenarioIndex];
        switch (dialogue._dialogue)
        {
            case "Step1":
                // The cast needs StateBase.currentState to be a PlayReady; any other state makes
                // it throw InvalidCastException.
                Transform wordmanshipBtnTransform = ((PlayReady)StateBase.currentState)._workmanshipItemBtn;
                TutorialGUI.instance.ShowBtnArrow(wordmanshipBtnTransform);
                foreach (var widget in wordmanshipBtnTransform.GetComponentsInChildren<UIWidget>())
                    widget.depth = widget.depth + 200;
                this._playStepFunction = this.Step1;
                // A player who has none of the item is given one so the selection can be made; an
                // existing count is left unchanged.
                if (ItemManager.instance.GetItemCount(Calculator.ToNewItemKind(ItemKind.WorkmanshipItem)) == 0)
                {
                    ItemManager.instance.AddItemCount(Calculator.ToNewItemKind(ItemKind.WorkmanshipItem), 1);
                }
                break;
        }
    }
    public override void FinishArrange()
    {
        if (PlaneListScrollView._planeListScrollView != null)
        {
            PlaneListScrollView._planeListScrollView._dragCam.gameObject.SetActive(true);
        }

        // reset missionID
        ScenarioManager.instance.currentMissionID = "1";
        TutorialGUI.instance._arrow.SetActive(false);
    }
    private void Update()
    {
        if (this._playStepFunction == null)
        {
            return;
        }
        this._playStepFunction();
    }
    /// <summary>
    /// Runs once the selection holds the item. Each child widget drops by 200, and any that would
    /// go below 0 gets the 200 back, so a widget at 50 that was never raised stays at 50.
    /// </summary>
    private void Step1()
    {
        if (ItemManager.instance.selectItems.Contains(Calculator.ToNewItemKind(ItemKind.WorkmanshipItem)))
        {
            TutorialGUI.instance._arrow.SetActive(false);
            Transform wordmanshipBtnTransform = ((PlayReady)StateBase.currentState)._workmanshipItemBtn;
            TutorialGUI.instance.ShowBtnArrow(wordmanshipBtnTransform);
            UIWidget[] wordmanshipBtnWidgets = wordmanshipBtnTransform.GetComponentsInChildren<UIWidget>();
            for (int cntWidget = 0; cntWidget < wordmanshipBtnWidgets.Length; cntWidget++)
            {
                wordmanshipBtnWidgets[cntWidget].depth = wordmanshipBtnWidgets[cntWidget].depth - 200;
                if (wordmanshipBtnWidgets[cntWidget].depth < 0)
                {
                    wordmanshipBtnWidgets[cntWidget].depth = wordmanshipBtnWidgets[cntWidget].depth + 200;
                }
            }
            this._successResult = true;
            this.StepFinish(0.0f);
        }
    }
    #endregion
}
