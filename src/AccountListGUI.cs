/*
 * Shows a popup list of stored profiles, lets the player pick or delete one, and starts login for
 * the chosen profile. ListPopup builds one cell per profile the first time it opens and afterwards
 * only moves the check mark. _currentProfileName holds the selection that ChoiceAccount,
 * DeleteAccount and Login share, and an empty string means nothing is selected. Cells are named
 * "Profile" plus their index, so deleting one renames every cell after it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Brasavel;

public class AccountListGUI : MonoBehaviour
{
    public UISprite _currentAccountKindImg;
    public UILabel _currentAccountNickname;

    private string _currentProfileName;
    public GameObject _popupObj;
    public UIGrid _grid;
    public GameObject _accountCellPrefab;

    private List<AccountListCell> _accountCells = new List<AccountListCell>();

    /// <summary>
    /// Picks the icon for the account kind. Null clears the sprite name, and any other value leaves
    /// the current sprite as it is.
    /// </summary>
    void SetCurrentAccountTypeImage(AccountType type) {
        switch (type) {
            case AccountType.FACEBOOK:
                _currentAccountKindImg.spriteName = "icon_facebook2";
                break;
            case AccountType.GUEST:
                _currentAccountKindImg.spriteName = "icon_people";
                break;
            case AccountType.TORRILIA:
                _currentAccountKindImg.spriteName = "icon_torrilia";
                break;
            case AccountType.Null:
                _currentAccountKindImg.spriteName = "";
                break;
        }
    }

	public void ListPopup()
	{
	    if (_popupObj.activeSelf)
	    {
	        _popupObj.SetActive(false);
	        return;
	    }
        _popupObj.SetActive(true);

        int profilesCount = Profile.GetProfileCount();
	    // Cells are built only while the list is empty, which is on the first open or after
	    // OnDisable cleared them. Later opens reuse them.
	    if (_accountCells.Count == 0 && profilesCount > 0)
	    {
            for (int i = 0; i < profilesCount; i++)
            {
                GameObject obj = Instantiate(_accountCellPrefab);
                AccountListCell cell = obj.GetComponent<AccountListCell>();
                _accountCells.Add(cell);
                cell.SetAccountCell("Profile" + i, this);
                cell.transform.parent = _grid.transform;
                cell.transform.localScale = Vector3.one;
                // This position is provisional; the grid lays the cells out one frame later in
                // Repostion.
                cell.transform.localPosition = Vector3.down * i;

                if (_accountCells[i].profileName != _currentProfileName)
                    _accountCells[i]._currentCheckImg.SetActive(false);
                else
                    _accountCells[i]._currentCheckImg.SetActive(true);
            }
	    }
	    else
	    {
            // Reused cells only get their check mark updated. The loop indexes _accountCells by
            // the profile count, so both counts are expected to match.
            for (int i = 0; i < profilesCount; i++)
            {
                if (_accountCells[i].profileName != _currentProfileName)
                    _accountCells[i]._currentCheckImg.SetActive(false);
                else
                    _accountCells[i]._currentCheckImg.SetActive(true);
            }
	    }
        
	    StartCoroutine(Repostion());
	}
    IEnumerator Repostion()
    {
        // Waits one frame so the cells parented this frame are in place before the grid lays out
        // its children.
        yield return null;
        _grid.Reposition();
    }
    public void ChoiceAccount(string profileName)
    {
        _currentAccountNickname.text = Profile.instance.GetProfileNameToNickname(profileName);
        _currentProfileName = profileName;
        _popupObj.SetActive(false);
        SetCurrentAccountTypeImage(Profile.instance.GetProfileNameToAccountType(profileName));
    }
    public void DeleteAccount(string profileName)
    {
        // Deleting the selected profile leaves no selection, so Login does nothing until another
        // profile is chosen.
        if (_currentProfileName == profileName)
        {
            _currentProfileName = "";
            _currentAccountNickname.text = "";
        }
        // k keeps the index of the deleted slot for the renaming below. If no cell matches, k
        // stays 0 and every cell is renamed.
        int k = 0;
        for (int i = 0; i < _accountCells.Count; i++)
        {
            if (_accountCells[i].profileName == profileName)
            {
                k = i;
                Destroy(_accountCells[i].gameObject);
                _accountCells.RemoveAt(i);
                // The stored profile is deleted by the index its cell had in the list.
                Profile.instance.DeleteProfile(k);
            }
        }
        _grid.repositionNow = true;
        if (Profile.GetProfileCount() > 0)
        {
            // The cells from the deleted slot onward are renamed to match their new indices. For
            // example, after deleting Profile1 of three, the old Profile2 becomes Profile1. The
            // selection moves with its cell.
            for (int i = k; i < _accountCells.Count; i++)
            {
                if (_accountCells[i].profileName == _currentProfileName)
                    _currentProfileName = "Profile" + i;
                _accountCells[i].SetAccountCell("Profile" + i, this);
            }
        }
        else
        {
            // With no profiles left, the current state's Enter runs again.
            DuelX.StateBase.currentState.Enter();
        }
    }
    public void Login()
    {
        if (_currentProfileName == "") return;

        Profile prof = Profile.instance;
        prof.currentProfileName = _currentProfileName;
        AccountType type = Profile.instance.GetProfileNameToAccountType(_currentProfileName);

        switch (type)
        {
            case AccountType.FACEBOOK:
                // A Facebook profile logs in directly only when its Facebook ID equals the last
                // Facebook login. Otherwise Facebook is initialized and FacebookInitFinish
                // continues.
                if (prof.lastFacebookLoginID == prof.GetProfileNameToFacebookID(_currentProfileName))
                {
                    AppStartAccountSystem.instance.ProfileSelectLogin(prof.GetProfileNameToLocalUID(_currentProfileName), type);
                }
                else
                {
                    // The callback is set before Init so it is in place when initialization
                    // reports back.
                    EventFunction.FacebookInitFinish = FacebookInitFinish;
                    FacebookSystem.facebook.Init();
                }
                break;
            default:
                AppStartAccountSystem.instance.ProfileSelectLogin(prof.GetProfileNameToLocalUID(_currentProfileName), type);
                break;
        }
    }
    /// <summary>
    /// Logs out any existing Facebook session, then hands over to the start system's Facebook
    /// login.
    /// </summary>
    void FacebookInitFinish(bool isLoggdedin)
    {
        if (isLoggdedin)
            FacebookSystem.facebook.Logout();
        AppStartAccountSystem.instance.FacebookButton();
    }

    public void OnDisable()
    {
        // Destroying the cells here makes the next ListPopup rebuild them from the current profile
        // count.
        if (_accountCells.Count == 0) return;

        for (int i = 0; i < _accountCells.Count; i++)
        {
            Destroy(_accountCells[i].gameObject);
        }
        _accountCells.Clear();
    }
}
