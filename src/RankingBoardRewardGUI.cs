/*
 * Shows the ranking-board reward popup. SetGUI picks one of three layouts from the ranking value
 * and stores the close callback. Identify is the other entry point. It uses whether the reward
 * label is active to decide whether to grant gold, parsing the amount back from that label's text.
 * It then runs the stored callback and hides the popup. SetGUI must run before Identify.
 */
using UnityEngine;

public class RankingBoardRewardGUI : MonoBehaviour {
	public UILabel _title;
	public UILabel _btnLabel;
	[Header("Player Data")]
	public UILabel _playerRanking;
	public UILabel _playerScore;
	public UILabel _reward;
	public UILabel _rewardExplanation;
	private EventCall closeCallback;

	/// <summary>
	/// SetGUI activates the object, so the title is looked up again each time the popup is shown.
	/// </summary>
	public void OnEnable() {
		_title.text = TextLanguage.GetText( "RankReward" );
	}

	public void SetGUI( int ranking, int score, int reward, EventCall callback) {
		SoundManager.instance.PlayOneShotGUI( SoundManager.instance._popupView );
		gameObject.SetActive( true );
		closeCallback = callback;

		// Only -1 and 0 are sentinels. Any other value, including other negatives, falls to the
		// last branch and shows the rank, score and reward.
		if( ranking == -1 ) {
			_playerRanking.gameObject.SetActive( false );
			_playerScore.gameObject.SetActive( false );
			_reward.gameObject.SetActive( false );
			_rewardExplanation.gameObject.SetActive( true );
			_rewardExplanation.text = TextLanguage.GetText( "NoRwd" );
		}
		else if( ranking == 0 ) {
			_playerRanking.gameObject.SetActive( false );
			_playerScore.gameObject.SetActive( false );
			_reward.gameObject.SetActive( false );
			_rewardExplanation.gameObject.SetActive( true );
			_rewardExplanation.text = TextLanguage.GetText( "GottenRwd" );
		}
		else {
			_playerRanking.gameObject.SetActive( true );
			_playerScore.gameObject.SetActive( true );
			_reward.gameObject.SetActive( true );
			_rewardExplanation.gameObject.SetActive( false );
			_playerRanking.text = string.Format( "{0} {1}", ranking, TextLanguage.GetText( "Th" ) );
			_playerScore.text = string.Format( "{0}: {1}", TextLanguage.GetText( "Score" ), score );
			_reward.text = reward.ToString();
			SoundManager.instance.PlayOneShotGUI( SoundManager.instance._rankingReward );
		}
		// 남은 보상이 있는 상태라면
		if( reward > 0 && ranking > 0 ) {
			_btnLabel.text = TextLanguage.GetText( "GetReward" );
		}
		else {
			_btnLabel.text = TextLanguage.GetText( "Identify" );
		}
	}

	public void Identify() {
		// 보상 받을 수 있는 상태라면
		if( _reward.gameObject.activeSelf ) {
			MoneySystem.instance.AddMoney( MoneyKind.Gold, int.Parse(_reward.text) );
			// 보상 요청 처리을 해준다음 점수 전송.
			RankingSystem.instance.GetRewardToSetScore();
		}
		// This delegate comes from SetGUI, and invoking a null delegate throws.
		closeCallback();
		gameObject.SetActive( false );
	}
}
