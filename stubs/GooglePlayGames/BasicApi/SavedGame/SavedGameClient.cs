// Stand-in for the Play Games saved-game service: each named save is a file under Application.persistentDataPath,
// and every request calls back at once.
using System;
using System.IO;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
	internal class SavedGameClient : ISavedGameClient
	{
		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			// Source and resolutionStrategy are ignored and the open always succeeds, while Play
			// Games can fail it, as with a sign-in or timeout error.
			callback(SavedGameRequestStatus.Success, new Metadata(Path.Combine(Application.persistentDataPath, "SavedGames", filename)));
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			Metadata save = metadata as Metadata;
			if (save == null)
				completedCallback(SavedGameRequestStatus.BadInputError, null);
			else
				completedCallback(SavedGameRequestStatus.Success, File.Exists(save.path) ? File.ReadAllBytes(save.path) : new byte[0]);
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			Metadata save = metadata as Metadata;
			if (save == null)
			{
				callback(SavedGameRequestStatus.BadInputError, metadata);
				return;
			}
			Directory.CreateDirectory(Path.GetDirectoryName(save.path));
			File.WriteAllBytes(save.path, updatedBinaryData);
			callback(SavedGameRequestStatus.Success, save);
		}

		class Metadata : ISavedGameMetadata
		{
			public readonly string path;

			public Metadata(string path)
			{
				this.path = path;
			}
		}
	}
}
