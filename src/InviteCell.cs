/*
 * One row of the invite list showing a friend's picture and first name; the invite button asks for
 * confirmation, and only on yes sends the invite for the stored profile.
 */
using UnityEngine;

public class InviteCell : MonoBehaviour {
	public UITexture _texture;
	public UILabel _label;
	
	FacebookProfile _profile;
	public UILabel _invite;
	
	public void SetInviteCell(FacebookProfile profile)
	{
		this._profile = profile;
		_texture.mainTexture = profile.picture;
		_label.text = profile.firstName;
		_invite.text = TextLanguage.GetText("Invite");
	}
	
	public void InviteButton()
	{
		MessageBox.instance.YesNoPopup(string.Format(TextLanguage.GetText("RequestInvite"),_profile.firstName), 
									   TextLanguage.GetText("Cancel"), TextLanguage.GetText("Identify"),null, Yes);
	}
	
	void Yes()
	{
		FacebookSystem.facebook.InviteFriends(_profile);
	}
}
