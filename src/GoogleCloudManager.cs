/*
 * Saves and loads one named Google Play Games saved game as UTF-8 text. Both requests open the
 * file with ReadCacheOrNetwork and longest-playtime conflict resolution. SavedGameOpend then
 * either commits saveString or reads the bytes. A read goes through SavedGameLoaded and
 * ProccessCloudData, which decodes the bytes, stores the text in loadString and hands it to
 * loadDataCallback. Failures of a load reach loadDataFailCallback with a short reason string.
 */
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Text;
using GooglePlayGames;
using System;

/// <summary>
/// Loads and saves share one open callback, and isSave decides what happens after opening. Each
/// request sets isSave when its own open completes.
/// </summary>
public class GoogleCloudManager
{
    const string saveFileName = "GameSaveFile"; // 선언 할 경우 저장이나 로드시 같은 이름의 파일을 로드한다 함.

    public delegate void OnLoadDataCallback(string data);
    public OnLoadDataCallback loadDataCallback = null;
    public OnLoadDataCallback loadDataFailCallback = null;

    /// <summary>
    /// Read by SavedGameOpend to choose between writing saveString and reading the file.
    /// </summary>
    private bool isSave = false;
    private string saveString = string.Empty;
    private string loadString = string.Empty;

    private bool Authenticated
    {
        get
        {
            return Social.Active.localUser.authenticated;
        }
    }

    private void ProccessCloudData(byte[] cloudData)
    {
        // A null payload from a successful read is reported as a load failure, not as an empty
        // save.
        if (cloudData == null)
        {
            if (loadDataFailCallback != null)
                loadDataFailCallback("EmptySaveDataError");
            return;
        }

        MergeWith(FromBytes(cloudData));

        // loadString keeps its previous value when the decoded text is empty, and that value is
        // what gets reported.
        if (loadDataCallback != null) loadDataCallback(loadString);
    }

    public void LoadFromCloud()
    {
        // Without sign-in nothing is requested and no callback fires.
        if (Authenticated)
        {
            isSave = false;
            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(saveFileName,
                         GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork,
                         ConflictResolutionStrategy.UseLongestPlaytime, (status, meta) => { isSave = false; SavedGameOpend(status, meta); });
        }
    }

    public void SaveToCloud(string _saveData)
    {
        // Stored before the sign-in check, so an unauthenticated call still replaces the pending
        // save text.
        saveString = _saveData;

        if (Authenticated)
        {
            isSave = true;
            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(saveFileName,
                                     GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork,
                                     ConflictResolutionStrategy.UseLongestPlaytime, (status, meta) => { isSave = true; SavedGameOpend(status, meta); });
        }
    }
    
    /// <summary>
    /// A failed open is ignored for a save; a load whose open fails calls the fail callback.
    /// </summary>
    void SavedGameOpend(SavedGameRequestStatus status, ISavedGameMetadata meta)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            if (isSave)
            {
                byte[] data = ToBytes();
                // An empty metadata update commits the bytes only.
                SavedGameMetadataUpdate update = new SavedGameMetadataUpdate.Builder().Build();

                ((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate(meta, update, data, SavedGameWritten);
            }
            else
            {
                ((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(meta, SavedGameLoaded);
            }
        }
        else if (!isSave)
        {
            if (loadDataFailCallback != null)
                loadDataFailCallback("NetworkError");
        }
    }

    void SavedGameLoaded(SavedGameRequestStatus status, byte[] data)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            ProccessCloudData(data);
        }
        else
        {
            if (loadDataFailCallback != null)
                loadDataFailCallback("NetworkError");
        }
    }

    void SavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata meta)
    {
    }

    private void MergeWith(string other)
    {
        if (!other.Equals(string.Empty))
        {
            loadString = other;
        }
    }

    private byte[] ToBytes()
    {
        // UTF-8 on both sides, so FromBytes returns the text that ToBytes encoded.
        return Encoding.UTF8.GetBytes(saveString);
    }

    private string FromBytes(byte[] bytes)
    {
        return Encoding.UTF8.GetString(bytes);
    }
}
