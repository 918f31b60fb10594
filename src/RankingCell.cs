/*
 * Fills one row of the ranking list from a Ranker, or fills a "..." placeholder when the Ranker is
 * null. The row's profile picture and fuel buttons depend on the SNS ID and on whether that ID is
 * in the Facebook friend list. Clicking the row forwards it to the current Rank or PVP state. The
 * fuel flow hides the state's model and opens a yes/no popup. YesButton sends fuel, and its
 * completion restores the model and switches to the wait button. NoButton only restores the model.
 */
using UnityEngine;
using Brasavel;
using DuelX;

public class RankingCell : MonoBehaviour {
	public GameObject _line;
	public UILabel _rank;
	public UILabel _nickname;
	public UILabel _score;
	public UITexture _uiTexture;
	private PlaneInfo _planeInfo;
	private int _boardRanking;
	public UILabel _scoreTail;
	public GameObject _choiceImage;

	public UISprite _rankTopIconImg;
	public GameObject _topRankCountGUI;
	public UILabel _topRankCount;

	public GameObject _fuelEnableButton;
	public GameObject _fuelWaitButton;

	/// <summary>
	/// Stays empty until SetRankingCell sees a non-empty SNS ID, and YesButton sends fuel to this
	/// value.
	/// </summary>
	private string _snsID = string.Empty;
	public string snsID {
		get { return _snsID; }
	}
	public int boardRanking { get { return _boardRanking; } }
	public PlaneInfo planeInfo {
		get { return _planeInfo; }
		set {
			_planeInfo = value;
		}
	}

	public void ClickTuchCell() {
		// Other game states ignore the click, and each cast assumes currentState matches
		// gameState.
		switch( StateBase.gameState ) {
		case GameState.Rank:
			( (Rank)StateBase.currentState ).SetSelectCellGearModel( this );
			break;
		case GameState.PVP:
			( (PVP)StateBase.currentState ).SetSelectCellGearModel( this );
			break;
		}
	}

	// isPlayer : 플레이어 자신의 셀일 경우
	public void SetRankingCell( Ranker data, bool isPlayer = false, bool isTopCount = false ) {
		_scoreTail.text = TextLanguage.GetText( "ScoreTh" );
		if( data != null ) {
			_boardRanking = data.boardRank;
			_score.text = data.score.ToString();
			_rank.text = data.rank.ToString();
			// Any rank of 3 or less takes this branch and gets the icon from Calculator.
			if( data.rank <= 3 ) {
				_rankTopIconImg.spriteName = Calculator.GetTopRankImgIcon( data.rank );
			}
			else {
				_rankTopIconImg.gameObject.SetActive( false );
			}
			// 최다 NEW1 횟수
			if( isTopCount ) {
				_topRankCount.text = data.topRankCount.ToString();
				// With isTopCount and a count of 0, the label is still set to "0", but its whole
				// group is hidden.
				if( data.topRankCount == 0 ) {
					_topRankCountGUI.SetActive( false );
				}
			}
			else {
				_topRankCountGUI.SetActive( false );
			}
			_nickname.text = data.nickname;
			_line.SetActive( isPlayer );
			if( isPlayer ) {
				// The player's own row uses the currently equipped plane, while other rows keep
				// whatever was assigned through the planeInfo setter.
				_planeInfo = PlaneInventory.instance.currentPlaneInfo;
			}
			Texture2D texture = null;
			if( data.snsID != string.Empty ) {
				_snsID = data.snsID;
				if( isPlayer ) {
					texture = FacebookSystem.facebook.profile.picture;				// 나의 이미지
					_fuelEnableButton.SetActive( false );
					_fuelWaitButton.SetActive( false );
				}
				else {
					FacebookProfile profile = FacebookSystem.facebook.CheckFriend( data.snsID );
					if( profile != null ) {														// 내 친구목록에 있다면
						texture = profile.picture;
						// The enable button shows when FuelSendManager reports no send yet to this
						// ID; otherwise the wait button shows.
						SetFuelButton( !FuelSendManager.instance.CheckIsSendID( data.snsID ));
					}
					else {																		// 내 친구목록에 없다면.
						_fuelEnableButton.SetActive( false );
						_fuelWaitButton.SetActive( false );
					}
				}
			}
			else {
				_fuelEnableButton.SetActive( false );
				_fuelWaitButton.SetActive( false );
			}
			if( texture != null ) {
				_uiTexture.mainTexture = texture;
			}
			else {
				// This fallback covers rows with no SNS ID, non-friends and a profile with no
				// picture.
				_uiTexture.mainTexture = Resources.Load<Texture2D>( "Texture/GUI/PlayerImg" );
			}
		}
		else {			// Null일 경우
			_rankTopIconImg.gameObject.SetActive( false );
			_uiTexture.gameObject.SetActive( false );
			_scoreTail.gameObject.SetActive( false );
			_score.text = string.Empty;
			_rank.text = string.Empty;
			_nickname.text = "...";
			_topRankCountGUI.SetActive( false );
			_line.SetActive( isPlayer );
			// 불꽃 버튼 안보이게
			_fuelEnableButton.SetActive( false );
			_fuelWaitButton.SetActive( false );
		}
	}

	/// <summary>
	/// The two buttons are always set to opposite states.
	/// </summary>
	private void SetFuelButton( bool isEnable) {
		_fuelEnableButton.SetActive( isEnable );
		_fuelWaitButton.SetActive( !isEnable );
	}

	public void FuelButton() {
		switch( StateBase.gameState ) {
		case GameState.Rank:
			((Rank)StateBase.currentState)._modelPos.gameObject.SetActive( false );
			break;
		case GameState.PVP:
			((PVP)StateBase.currentState)._modelPos.gameObject.SetActive( false );
			break;
		}
		// The message inserts the row's nickname. NoButton pairs with the Cancel text and
		// YesButton with the Identify text.
		MessageBox.instance.YesNoPopup( string.Format( TextLanguage.GetText("MsgSendFuelTarget"), _nickname.text), TextLanguage.GetText("Cancel"), TextLanguage.GetText("Identify"), NoButton, YesButton, NGUIText.Alignment.Left, 25, "icon_exclamation");
	}

	private void YesButton() {
		// SendFinish is passed as the completion, so the model is restored and the button switched
		// only when the send reports back.
		FuelSendManager.instance.SendFuel( Profile.instance.accountType, _snsID, SendFinish );
	}

	private void SendFinish() {
		switch( StateBase.gameState ) {
		case GameState.Rank:
			((Rank)StateBase.currentState)._modelPos.gameObject.SetActive( true );
			break;
		case GameState.PVP:
			((PVP)StateBase.currentState)._modelPos.gameObject.SetActive( true );
			break;
		}
		SetFuelButton( false );
	}

	private void NoButton() {
		switch( StateBase.gameState ) {
		case GameState.Rank:
			((Rank)StateBase.currentState)._modelPos.gameObject.SetActive( true );
			break;
		case GameState.PVP:
			((PVP)StateBase.currentState)._modelPos.gameObject.SetActive( true );
			break;
		}
	}
}
