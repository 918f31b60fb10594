using UnityEngine;
using System.Collections.Generic;
using Brasavel;

/// <summary>
/// PVP 정보를 담는 클래스.
/// </summary>
public class PVPlayer {
	private string _nickname;		// 닉네임
	private int _level;				// 레벨
	private PlaneInfo _planeInfo;	// 플레인 정보

	public PVPlayer(PlaneInfo planeInfo, string nickname, int level) {
		_planeInfo = planeInfo;
		_nickname = nickname;
		_level = level;
	}

	// PlaneInfo 접근.
	public PlaneInfo planeInfo {
		get {
			return _planeInfo;
		}
	}

	// 닉네임 접근.
	public string nickname {
		get { 
			return _nickname;
		}
	}
	
	// 레벨 접근.
	public int level {
		get { 
			return _level;
		}
	}
}


/// <summary>
/// PVP 랭킹과 매칭을 관리하는 클래스.
/// </summary>
public class PVPManager : MonoBehaviour {
	private static PVPManager _instance;
	public delegate void ResultMatchingPlayer(PVPlayer pvp);	// 매칭된 유저 정보 Delegate.
	public RankingList callbackList; // 유저 랭킹 결과.
	private List<Ranker> _rankers = new List<Ranker>(); // 랭킹 목록담을 리스트.
	private int _topRankCount; // 한번에 가져올 상위 랭커 숫자.
	private int _myRanking = -1; // 자신 랭킹.
	private int _myScore; // 자신 스코어.
	private int _currentPVPlayerSequance; // 현재 PVP될 가상의 유저 순서.
	// 현재 PVP 가능 조건.
	private bool _isPVPlayCondition; // 여부.
	// 매칭 결과 콜백.
	private ResultMatchingPlayer matchingPlayer;

	// 현재 PVP된 유저 순서.
	public int currentPVPlayerSequence {
		get { 
			return _currentPVPlayerSequance;
		}
	}

	// PVP 가능 여부.
	public bool isPVPlayCondition {
		get { 
			return _isPVPlayCondition;
		}
	}

	// PVPManager 인스턴스 호출.
	public static PVPManager instance {
		get {
			if(_instance == null) {
				_instance = new GameObject("PVPManager").AddComponent<PVPManager>();
			}
			return _instance;
		}
	}
	
	// PVPManager 초기화.
	public void Init (Dictionary<string, object> json) {
		object temp;
		if (json.TryGetValue("STRKCount", out temp)) {
			_topRankCount = int.Parse(temp.ToString ());
		} else {
			_topRankCount = 0;
		}
	}

	// 리스트 초기화.
	public void InitRanker() {
		_currentPVPlayerSequance = 0;
		_rankers.Clear ();
	}
	
	// Ranking 상위권 10명 얻어오기.
	public void GetPVPRanking(RankingList callback) {
		_rankers.Clear ();
		callbackList = callback;
		// Each request overwrites one shared callback slot, so only the latest ranking request
		// gets its result delivered.
		EventFunction.RankingGetSession = ResultRankingGetSection;
		JSONNetworkSystem.Instance.RankingGetSection(Profile.instance.localID, "PVPBoard", 1, 10, 0, null);
	}

	// Ranking 상위권 10명 얻어오기 콜백.
	private void ResultRankingGetSection(Dictionary<string, object> json) {
		if (json==null) {
			MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null, 0, 40);
			// 실패.
		} else if ((bool)json["RET"] == false) {
			MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null, 0, 40);
		} else {
			if (json.ContainsKey("RANKING")) { // 존재시 리스트에 하나씩 담기.
				Dictionary<string, object> ranking = json ["RANKING"] as Dictionary<string, object>;
				// The server keys entries by rank as strings "1".."N", so a missing number in that
				// run throws on lookup. Scores of 0 or less are left out of the list.
				for (int i = 1; i <= ranking.Count; i ++) {
					string key = i.ToString ();
					Dictionary<string, object> temp = ranking [key] as Dictionary<string, object>;
					Dictionary<string, object> info = MsJson.Deserialize (temp ["Info"].ToString ()) as Dictionary<string, object>;
					int score = (int)(long)temp["Score"];
					if ( score > 0) {
						_rankers.Add (new Ranker (i, info ["NickName"].ToString (), score, info ["FBUID"].ToString (), 0));
					}
				}
				// 자기 자신 랭킹 확인.
				EventFunction.RankingGetMy = ResultRankingGetMyToList;
				JSONNetworkSystem.Instance.RankingGetMy(Profile.instance.localID, "PVPBoard", 0, 1, 0, null);
			} else { // 없으면 상위 10명만 콜백 출력.
				callbackList(_rankers, _myRanking);
			}
		}
	}

	// 나의 랭킹 확인.
	private void ResultRankingGetMyToList(Dictionary<string, object> json) {
		if (json==null) {
			MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null, 0, 40);
			// 실패.
			return;
		} else if ((bool)json["RET"] == false) {
			// RCODE -120 means the player has no entry, so ranks 11 to 30 are still fetched to
			// fill the list.
			if(json ["RCODE"].ToString () == "-120") { // 데이터가 리스트에 없을 경우.
				EventFunction.RankingGetSession = ResultRankingGetSectionLastDataAdd;
				JSONNetworkSystem.Instance.RankingGetSection(Profile.instance.localID, "PVPBoard", 11, 20, 0, null);
			} else {
				MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null, 0, 40);
			}
			return;
		} else {
			if (json.ContainsKey("MRANK")) { // 리스트에 존재시 리스트에 추가.
				_myRanking = (int)(long)json ["MRANK"];
				// For ranks 1 to 26, the window ends on a multiple of 10 that covers at least
				// rank+15, and never below 30. Rank 12 gives 27, rounded to 30. Rank 20 gives 35,
				// rounded to 40, and then ranks 11 to 30 are requested.
				if(_myRanking < 27) { // 현재 랭킹이 26위 이하일 경우.
					int lastCountRank = _myRanking + 15; // 랭킹에 15를 더해서 넉넉하게 마지막 리스트 숫자 결정.
					int surplus = lastCountRank % 10; // 몇등이 더 필요한지 나머지 결정.
					if(surplus > 0) {
						lastCountRank = lastCountRank + (10 - surplus); // 끝수 만큼 제거.
					}
					if(lastCountRank < 30) { // 그래도 계산된 수가 30보다 작을때 30으로 결정.
						lastCountRank = 30;
					}
						
					EventFunction.RankingGetSession = ResultRankingGetSectionLastDataAdd;
					// The top 10 are already loaded, so this fetch starts at 11 with a count of
					// lastCountRank - 10.
					JSONNetworkSystem.Instance.RankingGetSection(Profile.instance.localID, "PVPBoard", 11, lastCountRank - 10, 0, null);
				} else {
					_isPVPlayCondition = true;
					// The null entry sits between the top 10 and the section around the player's
					// rank, so readers of _rankers must handle a null item.
					_rankers.Add(null);
					// 식별자 추가 후 리스트 가져오기. 요청은 등수 고려해서 마지막 30위로 결정.
					EventFunction.RankingGetSession = ResultRankingGetSectionLastDataAdd;
					// This requests 30 entries starting 15 ranks above the player. Because
					// _myRanking is at least 27 here, the start is at least 12 and does not
					// overlap the top 10.
					JSONNetworkSystem.Instance.RankingGetSection(Profile.instance.localID, "PVPBoard", _myRanking - 15, 30, 0, null);
				}
			} else { // 리스트에 존재하지 않을 경우 상위 10명만 콜백 출력.
				_isPVPlayCondition = false;
				_myRanking = -1; // 데이터가 없을 경우엔 -1로 초기화.
				if(_rankers.Count >= 10) {
					EventFunction.RankingGetSession = ResultRankingGetSectionLastDataAdd;
					JSONNetworkSystem.Instance.RankingGetSection(Profile.instance.localID, "PVPBoard", 11, 20, 0, null);
				} else {
					callbackList(_rankers, _myRanking);
				}
			}
		}

		// 스코어는 받기만 하고 여부는 리스트 출력 함수에서 출력.
		if (json.ContainsKey("RANKING")) {
			List<object> ranking = json ["RANKING"] as List<object>;
			// Only the first RANKING entry is read, since the request asks for a single record.
			_myScore = (int)(long)((Dictionary<string, object>)ranking[0]) ["Score"];
		} else {
			_myScore = 0;
		}
	}

	// 나의 랭킹 확인 후 아래 순위 데이터 불러오기.
	private void ResultRankingGetSectionLastDataAdd(Dictionary<string, object> json) {
		if (json==null) {
			MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null, 0, 40);
			// 실패.
		} else if ((bool)json["RET"] == false) {
			MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null, 0, 40);
			
		} else {
			if (json.ContainsKey("RANKING")) { // 리스트에 존재시 리스트에 추가.
				Dictionary<string, object> ranking = json ["RANKING"] as Dictionary<string, object>;
				foreach (string key in ranking.Keys) {
					Dictionary<string, object> temp = ranking [key] as Dictionary<string, object>;
					Dictionary<string, object> info = MsJson.Deserialize (temp ["Info"].ToString ()) as Dictionary<string, object>;
					int score = (int)(long)temp["Score"];
					if ( score > 0) {
						_rankers.Add (new Ranker (int.Parse (key), info ["NickName"].ToString (), score, info ["FBUID"].ToString (), 0));
					}
				}
				// PVP needs at least 10 entries in the extra section and a known positive rank.
				// Otherwise the flag keeps the value set before this call.
				if(ranking.Count >= 10) {
					if(_myRanking > 0) {
						_isPVPlayCondition = true;
					}
				}
			} else { // 리스트에 존재하지 않을 경우 상위 10명만 콜백 출력.
				_isPVPlayCondition = false;
			}
			callbackList(_rankers, _myRanking);
		}
	}

	// 스코어 변경.
	public void PVPRankingScoreUpdate(int addScore) {
		// The score is clamped at 0 so a loss never sends a negative score.
		_myScore += addScore;
		if (_myScore < 0) {
			_myScore = 0;
		}
		EventFunction.RankingUpdateScore = ResultPVPUpdateScore;
		JSONNetworkSystem.Instance.RankingUpdateScore(Profile.instance.localID, _myScore, "PVPBoard", new Dictionary<string, object>{{"NickName", Profile.instance.currentNickname}, {"FBUID", Profile.instance.facebookID}}, null);
	}

	// 스코어 추가 콜백.
	private void ResultPVPUpdateScore(Dictionary<string, object> json) {
		if (json==null) {
			MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null, 0, 40);
			// 실패.
		} else if ((bool)json["RET"] == false) {
			MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null, 0, 40);
			
		}
	}

	// 매칭 요청.
	public void GetMatchingPlayer(ResultMatchingPlayer callback) {
		if (_myRanking > 0 && _isPVPlayCondition) {
			_currentPVPlayerSequance++;
			matchingPlayer = callback;
			// 등수에 비례하여 검색 단계 차등.
			int rankRang = GetRankRangRandom ();
			// The lower bound is clamped to rank 1. Random.Range with int bounds excludes maxRank.
			// Rank 500 gives range 100, so a target is picked in 400..599.
			int minRank = _myRanking - rankRang < 1 ? 1 : _myRanking - rankRang;
			int maxRank = _myRanking + rankRang;
			EventFunction.MatchingSearchUser = ResultMatchingSerchUser;
			JSONNetworkSystem.Instance.MatchingSearchUser(Profile.instance.localID, "PVPBoard", MatchSearch.SEASON_RANK, UnityEngine.Random.Range(minRank, maxRank), 0, 0, null);
		} else {
			// 가짜 유저 호출.
			GetAIPlayer(callback);
		}
	}

	// 매칭 Search 완료.
	private void ResultMatchingSerchUser(Dictionary<string, object> json) {
		if (json==null) {
			MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null, 0, 40);
			// 실패.
		} else if ((bool)json ["RET"] == false) {
			if(json ["RCODE"].ToString () == "-128") { // 추출 데이터 없음.
				MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNotListError"), Color.white, null, 0, 40);
			} else {
				MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null, 0, 40);
			}
		} else { // 매칭 성공.
			if (json.ContainsKey("TPUADATA")) {
				Dictionary<string, object> temp = json ["TPUADATA"] as Dictionary<string, object>;
				// If TPUADATA is present but not a dictionary, the scripted opponent is used
				// instead.
				if(temp == null) {
					GetAIPlayer(matchingPlayer);
					return;
				}
				PlaneInfo planeInfo = PlaneInventory.instance.JsonToPlaneInfo (MsJson.Deserialize (temp ["CrtGearIF"].ToString ()) as Dictionary<string, object>);
				matchingPlayer(new PVPlayer(planeInfo, temp["NickName"].ToString (), int.Parse(temp["Level"].ToString())));
			} else {   // 가짜 유저 호출.
				GetAIPlayer(matchingPlayer);
			}
		}
	}

	// 10의 승수를 결정하는 함수.
	int GetRankRangRandom() {
		int stage = 10; // 10, 100, 1000, 10000
		// This returns the largest power of ten, at least 10, whose tenfold is not below the rank.
		// Rank 500 gives 100, rank 100 gives 10, rank 1001 gives 1000.
		while (stage * 10 < _myRanking) { // 현재 500이면 100 출력, 1001이면 1000출력.
			stage *= 10; //10의 승수 만들기.
		}
		return stage;
	}

	// 가짜 유저 호출하는 함수.
	private void GetAIPlayer(ResultMatchingPlayer callback) {
		_currentPVPlayerSequance++;
		PlaneManager planeManager = PlaneManager.instance;
		// The sequence is incremented first, so the first scripted opponent requested is 23. Real
		// matches also advance this counter.
		ActorPlayerInfo actorPlayer = ActorPlayerManager.instance.GetActorPlayerInfo(22 + _currentPVPlayerSequance);
		callback (new PVPlayer(actorPlayer.planeInfo, actorPlayer.name, actorPlayer.level));
	}
	
	// 선택된 유저의 데이터값 얻어오기.
	EventPlaneInfoResult callbackPlaneInfo;
	public void GetPlayerData (int ranking, EventPlaneInfoResult callback) {
		callbackPlaneInfo = callback;
		EventFunction.MatchingSearchUser = ResultMatchingUserData;
		JSONNetworkSystem.Instance.MatchingSearchUser(Profile.instance.localID, "PVPBoard", MatchSearch.SEASON_RANK, ranking, 0, 0, null);
	}

	// 선택된 유저의 데이터 얻기.
	private void ResultMatchingUserData (Dictionary<string, object> json) {
		if (json==null) {
			MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null, 0, 40);
			// 실패.
		} else if ((bool)json ["RET"] == false) {
			if(json ["RCODE"].ToString () == "-120") { // 추출 데이터 없음.
				// 사용자가 선택해서 나오기에 랭킹이 없는 유저는 선택될 이유가 없음.
			} else {
				MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgServerGetDataFail"), Color.white, null, 0, 40);
			}
		} else { // 매칭 성공.
			if (json.ContainsKey("TPUADATA")) {
				Dictionary<string, object> temp = json ["TPUADATA"] as Dictionary<string, object>;
				PlaneInfo planeInfo = PlaneInventory.instance.JsonToPlaneInfo (MsJson.Deserialize (temp ["CrtGearIF"].ToString ()) as Dictionary<string, object>);
				callbackPlaneInfo (planeInfo);
			}
		}
	}
}
