using System.Collections;
using UnityEngine;

/// <summary>
/// The gear and map prefabs that came as downloadable bundles are built into the game under
/// Resources/LoadBundle, so there is nothing to download: the checks look at what is built in and
/// call back at once.
/// </summary>
public class LoadBundle : MonoBehaviour
{
	static LoadBundle _instance;

	public static LoadBundle Instance {
		get {
			if (_instance == null) _instance = new GameObject("LoadBundle").AddComponent<LoadBundle>();
			return _instance;
		}
	}

	const string MapBundlePath = "LoadBundle/Prefab/Map/";

	/// <summary>
	/// The gear prefabs are all built in, so they are up to date.
	/// </summary>
	public IEnumerator GearVersionCheckInitUpdate(EventCall onDone)
	{
		if (onDone != null) onDone();
		yield break;
	}

	/// <summary>
	/// True when every given map can be loaded. Only Map3 to Map12 come from the bundle folder (as
	/// BackgroundManager loads them); the others are always built in.
	/// </summary>
	public IEnumerator LoadAssetBundleMapInitCheck(EventBoolResult onResult, params BackgroundKind[] maps)
	{
		bool result = true;
		foreach (BackgroundKind map in maps)
		{
			if (map > BackgroundKind.Map2 && map < BackgroundKind.Map13 && Resources.Load<GameObject>(MapBundlePath + map) == null)
			{
				result = false;
			}
		}

		if (onResult != null) onResult(result);
		yield break;
	}
}
