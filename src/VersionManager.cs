using System.Collections;
using UnityEngine;

/// <summary>
/// Asks the server for the design data version (Content.DataVersionInfoURL) and then lets the game
/// start. The game's design data is built in, so the answer is only recorded as appVersion; with no
/// answer (no network) the built-in version stays and the game starts all the same.
/// </summary>
public class VersionManager : MonoBehaviour
{
	static VersionManager _instance;

	public static VersionManager instance {
		get {
			if (_instance == null) _instance = new GameObject("VersionManager").AddComponent<VersionManager>();
			return _instance;
		}
	}

	/// <summary>
	/// The version of the data built into the game.
	/// </summary>
	const string BuiltInVersion = "0";

	/// <summary>
	/// The design data version shown beside the app version in the version label.
	/// </summary>
	public string appVersion {
		get { return _appVersion; }
	}

	string _appVersion = BuiltInVersion;

	public void CheckVersion(EventCall onOk)
	{
		StartCoroutine(CheckVersionRoutine(onOk));
	}

	IEnumerator CheckVersionRoutine(EventCall onOk)
	{
		WWW www = new WWW(Content.DataVersionInfoURL, null);
		while (!www.isDone)
		{
			yield return null;
		}

		if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text.Trim()))
		{
			_appVersion = www.text.Trim();
		}

		if (onOk != null) onOk();
	}
}
