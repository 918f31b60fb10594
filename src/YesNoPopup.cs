/*
 * A confirmation popup with either yes and no buttons or a single button. SetMessage pushes it
 * onto PopupManager's stack and picks the layout from which button texts are non-empty. It also
 * stores the matching callbacks and sets the message, alignment, font size and icon. Each button
 * handler pops the stack, hides the popup and then runs its callback. Close runs the single
 * button's handler when that button is showing, and the yes handler otherwise.
 */
using UnityEngine;
using DuelX;

public class YesNoPopup : MonoBehaviour, IPopup
{
    [Header("Icon Image")]
    public UISprite _icon;
    [Header("Label")]
    public UILabel _message;
    public UILabel _yesButton;
    public UILabel _noButto;
    public UILabel _identifyBtn;

    [Header("GameObject/UI Button")]
    public UIButton _yesBtn;
    public UIButton _noBtn;
    public GameObject _identityButton;

    /// <summary>
    /// Set by SetMessage. In the single-button layout only identifyButtonCallback is assigned, and
    /// the other two keep their earlier values.
    /// </summary>
    private EventCall yesButtonCallback;
    private EventCall noButtonCallback;
    private EventCall identifyButtonCallback;

    public IPopup getInstance()
    {
        return this;
    }

    public void Close()
    {
        if (_identityButton.activeSelf)
        {
            IdentifyButton();
        }
        else
        {
            YesButton();
        }
    }

    public void SetMessage(string message, string yesText, string noText, EventCall yesCallBack, EventCall noCallback, NGUIText.Alignment alignment = NGUIText.Alignment.Left, int fontSize = 25, string iconName = "icon_exclamation")
    {
        // Pushed once per SetMessage call; each button handler pops once.
        PopupManager.getInstance.Push(this);

        // Both texts must differ from string.Empty for two buttons; a null text counts as
        // non-empty here.
        if (yesText != string.Empty && noText != string.Empty)
        {
            _yesBtn.normalSprite = "btn_simple_DG";
            _yesBtn.hoverSprite = "btn_simple_DG_over";
            _yesBtn.pressedSprite = "btn_simple_DG_over";

            _noBtn.normalSprite = "btn_simple_O";
            _noBtn.hoverSprite = "btn_simple_O_over";
            _noBtn.pressedSprite = "btn_simple_O_over";

            _yesBtn.gameObject.SetActive(true);
            _yesButton.text = yesText;
            yesButtonCallback = yesCallBack;

            _noBtn.gameObject.SetActive(true);
            _noButto.text = noText;
            noButtonCallback = noCallback;

            if (_identityButton != null)
            {
                _identityButton.gameObject.SetActive(false);
            }
        }
        else
        {
            _noBtn.normalSprite = "btn_simple_O";
            _noBtn.hoverSprite = "btn_simple_O_over";
            _noBtn.pressedSprite = "btn_simple_O_over";

            _yesBtn.gameObject.SetActive(false);
            _noBtn.gameObject.SetActive(false);
            _identityButton.SetActive(true);

            // The single button takes yesText and the yes callback when yesText is set, otherwise
            // the no pair. For example, ("", "OK") shows OK and runs noCallback.
            if (yesText != string.Empty)
            {
                _identifyBtn.text = yesText;
                identifyButtonCallback = yesCallBack;
            }
            else
            {
                _identifyBtn.text = noText;
                identifyButtonCallback = noCallback;
            }
        }

        _message.text = message;
        _message.alignment = alignment;
        _message.fontSize = fontSize;

        if (_icon != null)
        {
            _icon.spriteName = iconName;
        }
    }

    public void YesButton()
    {
        // Pops and hides before the callback runs, so a callback that opens another popup pushes
        // it after this one is removed.
        PopupManager.getInstance.Pop();
        gameObject.SetActive(false);

        if (yesButtonCallback != null)
        {
            yesButtonCallback();
        }
    }

    public void NoButton()
    {
        PopupManager.getInstance.Pop();
        gameObject.SetActive(false);
        if (noButtonCallback != null)
        {
            noButtonCallback();
        }
    }

    public void IdentifyButton()
    {
        PopupManager.getInstance.Pop();
        gameObject.SetActive(false);
        if (identifyButtonCallback != null)
        {
            identifyButtonCallback();
        }
    }
}
