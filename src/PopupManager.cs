using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plain singleton, not a MonoBehaviour, tracking open popups last-in first-out.
/// </summary>
public class PopupManager
{
    private static PopupManager instance = null;
    private Stack<IPopup> popupStack = new Stack<IPopup>();

    public PopupManager()
    {
        popupStack.Clear();
    }

    public static PopupManager getInstance
    {
        get
        {
            if (instance == null)
            {
                instance = new PopupManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// 팝업 Stack에 Push
    /// </summary>
    /// <param name="_popup"></param>
    public void Push(IPopup _popup)
    {
        //미션중에는 종료 버튼을 누를 수 없다..
        if (ScenarioManager.instance.isPlay && ScenarioManager.instance.currentMission != null && ScenarioManager.instance.currentMission.scenarioKind == ScenarioKind.Battle)
        {
            return;
        }
        popupStack.Push(_popup);
    }

    /// <summary>
    /// 팝업 Stack에서  Pop
    /// </summary>
    /// <returns></returns>
    public IPopup Pop()
    {
        if (GetStackCount() == 0)
        {
            return null;
        }

        IPopup popup = popupStack.Pop();
        return popup;
    }

    /// <summary>
    /// 현재 팝업스택에 있는 갯수를 리턴.
    /// </summary>
    /// <returns></returns>
    public int GetStackCount()
    {
        return popupStack.Count;
    }

    /// <summary>
    /// 팝업 Stack내 Top Object 리턴
    /// </summary>
    /// <returns></returns>
    public IPopup GetTop()
    {
        if (GetStackCount() == 0)
        {
            return null;
        }

        return popupStack.Peek();
    }

    /// <summary>
    /// 팝업 Stack내 모든 Object를 제거
    /// </summary>
    public void CloseAll()
    {
        popupStack.Clear();
    }
}
