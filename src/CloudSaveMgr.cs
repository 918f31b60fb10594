/*
 * Wraps a GoogleCloudManager in a lazily created singleton that survives scene loads. Load and
 * Save go to the cloud manager. Its completion and failure callbacks are passed on to the public
 * loadingSuccessCallback and loadingFailedCallback when they are set. Failures are also sent to
 * Content.DebugString.
 */
using Brasavel;
using System.Text;
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

public class CloudSaveMgr : MonoBehaviour {

    private static CloudSaveMgr instance;
    public EventResultStringValue loadingFailedCallback = null;
    public EventResultStringValue loadingSuccessCallback = null;

    private GoogleCloudManager gcMgr;

    public static CloudSaveMgr Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject obj = new GameObject();
                obj.name = "CloudSaveMgr";

                // AddComponent runs Awake at once on the new active object, so gcMgr and its
                // callbacks exist before Instance returns.
                instance = obj.AddComponent<CloudSaveMgr>();
            }
            return instance;
        }
    }

    void Awake()
    {
        gcMgr = new GoogleCloudManager();
        gcMgr.loadDataCallback = OnLoadComplete;
        gcMgr.loadDataFailCallback = OnLoadFailed;
        DontDestroyOnLoad(gameObject);
    }

    public void Load()
    {
        gcMgr.LoadFromCloud();
    }

    public void OnLoadComplete(string loadString)
    {
        if (loadingSuccessCallback != null)
            loadingSuccessCallback(loadString);
    }

    public void OnLoadFailed(string reason)
    {
        // The reason is logged even when no failure callback is set.
        Content.DebugString(reason, false);
        if (loadingFailedCallback != null)
            loadingFailedCallback(reason);
    }

    public void Save()
    {
        StringBuilder builder = new StringBuilder();
        // The whole profile is sent as JSON text.
        builder.Append(Profile.instance.GetAllDataJson());
        gcMgr.SaveToCloud(builder.ToString());
    }
}
