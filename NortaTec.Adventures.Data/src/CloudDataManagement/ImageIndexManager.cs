/*
 * Manages versioned images in cloud storage through a StorageVersionManager of ImageVersionIndex
 * records. SetIpId must be called before any other method, since it creates the storage manager;
 * both setters return this, so setup can be chained. Images can then be listed, their versions
 * queried, uploaded from a file or byte array together with their index, and downloaded by the
 * index's storage filename.
 */
using System.IO;
using AzureStorageClient.Storage;
using AzureStorageClient.VersionManagement;
using NortaTec.Adventures.Data.CloudDataManagement.Utils;

namespace NortaTec.Adventures.Data.CloudDataManagement
{
	public class ImageIndexManager
	{
		StorageVersionManager<ImageVersionIndex> m_storageManager;
		string m_localImageCachePath;

		public ImageIndexManager SetIpId(string ipId, IStorageServiceClient storageService)
		{
			// Index table and storage container names are both derived from ipId, so each ipId has
			// its own table and container; queries time out after 60 seconds.
			var config = new StorageVersionManagerConfig
							 {
								 IndexTableName = CloudDataPathHelpers.ImageIndex(ipId),
								 StorageContainerName = CloudDataPathHelpers.ImageStorage(ipId),
								 QueryTimeoutMs = 60000,
							 };

			m_storageManager = new StorageVersionManager<ImageVersionIndex>(config);
			m_storageManager.SetStorageService(storageService);

			return this;
		}

		public ImageIndexManager SetLocalImageCachePath(string path)
		{
			m_localImageCachePath = path;

			// Creates the cache folder when it is missing.
			if (!Directory.Exists(m_localImageCachePath))
			{
				Directory.CreateDirectory(m_localImageCachePath);
			}

			return this;
		}

		public ImageVersionIndex[] ListImages()
		{
			return m_storageManager.GetMasterIndexList();
		}

		public ImageVersionIndex[] GetVersionsForId(string id)
		{
			return m_storageManager.GetVersions(id);
		}

		public ImageVersionIndex InsertOrUpdateIndex(ImageVersionIndex imageIndex)
		{
			 // Updates the index record alone, without sending image bytes.
			 return m_storageManager.InsertOrUpdateIndex(imageIndex);
		}

		public ImageVersionIndex InsertOrUpdateIndex(ImageVersionIndex imageIndex, string filePath)
		{
			
			// Throws FileNotFoundException before contacting storage when the file is missing.
			var imageBytes = LoadFile(filePath);
			return m_storageManager.InsertOrUpdateIndex(imageIndex, imageBytes);
		}
		public ImageVersionIndex InsertOrUpdateIndex(ImageVersionIndex imageIndex,byte[] bytes)
		{
			return m_storageManager.InsertOrUpdateIndex(imageIndex, bytes);
		}

		public byte[] GetImage(ImageVersionIndex index)
		{
			// Fetches the bytes named by StorageFilename on the given index.
			return m_storageManager.GetStorageFile(index.StorageFilename);
		}

		byte[] LoadFile(string filePath)
		{
			if (!File.Exists(filePath))
			{
				throw new FileNotFoundException("File does not exist:", filePath);
			}
			
			return File.ReadAllBytes(filePath);
		}
	}
}
