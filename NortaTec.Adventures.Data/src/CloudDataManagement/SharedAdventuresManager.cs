/*
 * Wraps two StorageVersionManager instances, one for player adventures and one for creator
 * adventures, each bound to an index table and a storage container named from the ip id through
 * CloudDataPathHelpers. The constructor sets up both, so every public method can be used right
 * after construction. Each public method forwards to the matching manager and passes the caller's
 * callback through unchanged. Deletes are soft deletes keyed by index Id, downloads are keyed by
 * StorageFilename, and version listing exists only for the creator side.
 */
using System;
using AzureStorageClient.Shared;
using AzureStorageClient.Storage;
using AzureStorageClient.VersionManagement;
using NortaTec.Adventures.Data.CloudDataManagement.Models;
using NortaTec.Adventures.Data.CloudDataManagement.Utils;

namespace NortaTec.Adventures.Data.CloudDataManagement
{
	public class SharedAdventuresManager
	{
		/// <summary>
		/// Assigned only by the constructor's init helpers.
		/// </summary>
		StorageVersionManager<PlayerAdventureIndex> m_playerStorageManager;
		StorageVersionManager<CreatorAdventureIndex> m_creatorStorageManager;

		public SharedAdventuresManager(string ipId, IStorageServiceClient storageService)
		{
			InitCreatorStorageManager(ipId, storageService);
			InitPlayerStorageManager(ipId, storageService);
		}

		void InitPlayerStorageManager(string ipId, IStorageServiceClient storageService)
		{
			// Table and container names come from the ip id. Every timeout is 60000 ms, which is
			// 60 seconds.
			var versionManagerConfig = new StorageVersionManagerConfig
			{
				IndexTableName = CloudDataPathHelpers.PlayerAdventureIndex(ipId),
				StorageContainerName = CloudDataPathHelpers.PlayerAdventureStorage(ipId),
				QueryTimeoutMs = 60000,
				ContainerCreationTimeoutMs = 60000,
				StorageFileDeleteTimeoutMs = 60000,
				TableCreationTimeoutMs = 60000,
				InsertUpdateTimeoutMs = 60000
			};

			m_playerStorageManager = new StorageVersionManager<PlayerAdventureIndex>(versionManagerConfig);
			// The client is attached after construction. Both managers receive the same client
			// instance.
			m_playerStorageManager.SetStorageService(storageService);
		}

		void InitCreatorStorageManager(string ipId, IStorageServiceClient storageService)
		{
			var versionManagerConfig = new StorageVersionManagerConfig
			{
				IndexTableName = CloudDataPathHelpers.CreatorAdventureIndex(ipId),
				StorageContainerName = CloudDataPathHelpers.CreatorAdventureStorage(ipId),
				QueryTimeoutMs = 60000,
				ContainerCreationTimeoutMs = 60000,
				StorageFileDeleteTimeoutMs = 60000,
				TableCreationTimeoutMs = 60000,
				InsertUpdateTimeoutMs = 60000
			};

			m_creatorStorageManager = new StorageVersionManager<CreatorAdventureIndex>(versionManagerConfig);
			m_creatorStorageManager.SetStorageService(storageService);
		}

		public void ListPlayerAdventures(Action<CallbackResponse<PlayerAdventureIndex[]>> callback)
		{
			// Returns index entries only; the adventure bytes are fetched separately with
			// GetPlayerAdventure.
			m_playerStorageManager.GetMasterIndexListAsync(callback);
		}

		public void InsertPlayerAdventure(PlayerAdventureIndex index, byte[] adventureBytes, Action<CallbackResponse<PlayerAdventureIndex>> callback)
		{
			// Sends the index and the adventure bytes in one call, which creates the entry or
			// updates it.
			m_playerStorageManager.InserOrUpdateIndexAsync(index, adventureBytes, callback);
		}

		public void DeletePlayerAdventure(PlayerAdventureIndex index, Action<CallbackResponse<PlayerAdventureIndex>> callback)
		{
			// Only the index's Id is used to pick the entry to soft delete.
			m_playerStorageManager.SoftDeleteIndexAsync(index.Id, callback);
		}

		public void GetPlayerAdventure(PlayerAdventureIndex index, Action<CallbackResponse<byte[]>> callback)
		{
			// Only StorageFilename is used to locate the stored bytes.
			m_playerStorageManager.GetStorageFileAsync(index.StorageFilename, callback);
		}

		public void ListCreatorAdventures(Action<CallbackResponse<CreatorAdventureIndex[]>> callback)
		{
			m_creatorStorageManager.GetMasterIndexListAsync(callback);
		}

		public void ListCreatorAdventureVersions(CreatorAdventureIndex index, Action<CallbackResponse<CreatorAdventureIndex[]>> callback)
		{
			// Lists the stored versions of one creator adventure by its Id.
			m_creatorStorageManager.GetVersionsAsync(index.Id, callback);
		}

		public void InsertCreatorAdventure(CreatorAdventureIndex index, byte[] adventureBytes, Action<CallbackResponse<CreatorAdventureIndex>> callback)
		{
			m_creatorStorageManager.InserOrUpdateIndexAsync(index, adventureBytes, callback);
		}

		public void DeleteCreatorAdventure(CreatorAdventureIndex index, Action<CallbackResponse<CreatorAdventureIndex>> callback)
		{
			m_creatorStorageManager.SoftDeleteIndexAsync(index.Id, callback);
		}

		public void GetCreatorAdventure(CreatorAdventureIndex index, Action<CallbackResponse<byte[]>> callback)
		{
			m_creatorStorageManager.GetStorageFileAsync(index.StorageFilename, callback);
		}
	}
}
