/*
 * Fills one account-list row with a profile's nickname and an icon for its account type, then
 * passes the row's choose and delete actions to the owning AccountListGUI, keyed by the profile
 * name stored here.
 */
using UnityEngine;

public class AccountListCell : MonoBehaviour
{
	public UILabel _idNickname;
	public GameObject _facekbookImg;
	public GameObject _guestImg;

	public GameObject _currentCheckImg;
	
	private AccountListGUI	_accountListGUI;
	private string 			_profileName;
	
	public void SetAccountCell(string profileName, AccountListGUI listGUI)
	{
		_profileName = profileName;
		_accountListGUI = listGUI;

		_idNickname.text = Brasavel.Profile.instance.GetProfileNameToNickname(profileName);
		// FACEBOOK shows only the Facebook icon, GUEST shows only the guest icon and TORRILIA
		// shows neither; any other value leaves both icons as they were.
		switch(Brasavel.Profile.instance.GetProfileNameToAccountType(profileName))
		{
			case AccountType.FACEBOOK:
				_facekbookImg.SetActive(true);
				_guestImg.SetActive(false);
				break;
			case AccountType.GUEST:
				_facekbookImg.SetActive(false);
				_guestImg.SetActive(true);
				break;
			case AccountType.TORRILIA:
				_facekbookImg.SetActive(false);
				_guestImg.SetActive(false);
				break;
		}
	}

	public void ChoiceAccount()
	{
		_accountListGUI.ChoiceAccount(_profileName);
	}
	
	public void DeleteAccount()
	{
		_accountListGUI.DeleteAccount(_profileName);
	}
	
	public string profileName
	{
		get{ return _profileName; }
	}
}
