// Stand-ins for the Google Play Games saved-game API types that GoogleCloudManager uses.
using System;

namespace GooglePlayGames.BasicApi.SavedGame
{
	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);

		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
	}

	public interface ISavedGameMetadata
	{
	}

	public struct SavedGameMetadataUpdate
	{
		public struct Builder
		{
			/// <summary>
			/// Builds an empty update, while the Play Games builder also carries description,
			/// played time and cover image changes.
			/// </summary>
			public SavedGameMetadataUpdate Build()
			{
				return new SavedGameMetadataUpdate();
			}
		}
	}

	public enum SavedGameRequestStatus
	{
		Success,
		BadInputError
	}

	public enum ConflictResolutionStrategy
	{
		UseLongestPlaytime
	}
}
