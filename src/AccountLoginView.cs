/*
 * Drives the login screen. On enable it hides the sub-views, and ShowOtherAccountLogin localizes
 * the button texts and picks a path by the number of stored profiles. The Facebook and guest
 * buttons hand off to the app's start account system.
 */
using UnityEngine;
using Brasavel;

public class AccountLoginView : MonoBehaviour
{
    public GameObject _otherAccountLoginGUI;
    public AccountListGUI _accountListGUI;

    public GameObject _backProfileListBtn;
    GameObject _otherAccountLoginBtn;

    public UILabel _login;
    public UILabel _otherAccountLogin;
    public UILabel _facebookLogin;
    public UILabel _guestLogin;
    public UILabel _backGo;

	public void OnEnable() {
        // The other-account button is found through the parent of its label.
        _otherAccountLoginBtn = _otherAccountLogin.parent.gameObject;
	    _otherAccountLoginGUI.SetActive(false);
	    _accountListGUI.gameObject.SetActive(false);
        _backGo.transform.parent.gameObject.SetActive(false);
        _facebookLogin.transform.parent.gameObject.SetActive(false);
	}

    public void ShowOtherAccountLogin() {

        
        _login.text = TextLanguage.GetText("Login");
        _otherAccountLogin.text = TextLanguage.GetText("OtherAccountLogin");
        _facebookLogin.text = TextLanguage.GetText("FacebookLogin");
        _guestLogin.text = TextLanguage.GetText("Start");
        _backGo.text = TextLanguage.GetText("BackGo");


	    int profileCount = Profile.GetProfileCount();

        // With no profiles, the other-account login panel is shown. With one, it logs in with that
        // profile at once as a guest account. With more, the profile list is shown with the
        // current profile preselected.
        if (profileCount == 0)
        {
            _otherAccountLoginGUI.SetActive(true);
            _accountListGUI.gameObject.SetActive(false);
        }
        else if (profileCount == 1)
        {
            TitleIntro.instance._showAccountView = true;
            AppStartAccountSystem.instance.ProfileSelectLogin(Profile.instance.GetProfileNameToLocalUID(Profile.instance.currentProfileName), AccountType.GUEST);
        }
        else if (profileCount > 1)
        {
	        ShowAccountList();
            _otherAccountLoginBtn.SetActive(false);
            _accountListGUI.gameObject.SetActive(true);
        }
    }
    public void ShowAccountList()
    {
        _otherAccountLoginGUI.SetActive(false);
        _accountListGUI.gameObject.SetActive(true);
        // Preselects the stored current profile, which also closes the list popup.
        _accountListGUI.ChoiceAccount(Profile.instance.currentProfileName);
    }
    public void FacebookButton()
    {
        // Follows the same Facebook flow as the one in AccountListGUI's Login, but without a
        // profile check.
        EventFunction.FacebookInitFinish = FacebookInitFinish;
        FacebookSystem.facebook.Init();
    }
    void FacebookInitFinish(bool isLoggdedin)
    {
        if (isLoggdedin)
            FacebookSystem.facebook.Logout();
        AppStartAccountSystem.instance.FacebookButton();
    }

    public void GuestButton()
    {
        AppStartAccountSystem.instance.GuestButton();
    }

    public void TorriliaAccountButton()
    {
    }
}
