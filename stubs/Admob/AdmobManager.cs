// Stand-in for the game's rewarded-video ad manager over an ad SDK: no video can be shown, so a video counts as
// not watched unless a test has called SetNextVideoWatched. The outcome comes on a later frame, as an ad's does:
// the callers set videoRewardCallback after ShowVideo.
using UnityEngine;

public class AdmobManager : MonoBehaviour
{
	static AdmobManager _instance;
	static bool _nextVideoWatched;

	public EventCall videoRewardCallback;
	public EventCall videoRewardContinuePlayCancel;

	bool _showing;
	bool _watched;
	EventCall _onFail;

	public static AdmobManager Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = new GameObject("AdmobManager").AddComponent<AdmobManager>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	/// <summary>Test hook: the next video is watched to the end, so it earns videoRewardCallback.</summary>
	public static void SetNextVideoWatched()
	{
		_nextVideoWatched = true;
	}

	/// <summary>A video that is not watched counts as failed to show: only onFail is called.</summary>
	public void ShowVideo(EventCall onFail)
	{
		_showing = true;
		_watched = _nextVideoWatched;
		_nextVideoWatched = false;
		_onFail = onFail;
	}

	void Update()
	{
		if (!_showing)
			return;
		_showing = false;
		EventCall outcome = _watched ? videoRewardCallback : _onFail;
		_onFail = null;
		if (outcome != null)
			outcome();
	}
}
