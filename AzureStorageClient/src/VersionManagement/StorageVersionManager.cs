/*
 * Extends the table-backed version manager so each version also owns a file kept as a blob in one
 * configured container. Saving first uploads the file under a fresh timestamped name, records that
 * name in the index, and then writes the index; if the index write throws, the blob it just
 * uploaded is deleted and the error is rethrown. Blocking methods start a callback-based blob call
 * and poll a captured local with Utils.RetryUntilSuccessOrTimeout until the callback fills it or
 * the configured limit passes. The Async variants run those blocking methods on the thread pool
 * and report through CallbackResponse.
 */
using AzureStorageClient.Shared;
using AzureStorageClient.Storage;
using System;
using System.Diagnostics;
using System.Threading;

namespace AzureStorageClient.VersionManagement
{
    public class StorageVersionManager<T> : VersionManager<T> where T : StorageVersionIndex
    {
        //--required settings
        private StorageVersionManagerConfig m_config;

        //--services
        protected BlobStorageClient BlobStorage {get; private set;}

        public StorageVersionManager(StorageVersionManagerConfig config) : base(config)
        {
            m_config = config;
        }

        /// <summary>
        /// Calls the base first so StorageService is set before the blob client is built from it.
        /// Container creation then starts in the background, and this method returns without
        /// waiting for it.
        /// </summary>
        public override void SetStorageService(IStorageServiceClient storageService)
        {
            base.SetStorageService(storageService);
            BlobStorage = new BlobStorageClient().SetStorageService(StorageService);
            VerifyStorageContainer();
        }

        //--storage blobs
        private void VerifyStorageContainer()
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                CallbackResponse response = null;
                BlobStorage.CreateContainerIfNotExists(m_config.StorageContainerName, r => { response = r; });

                // With the 60000 ms default this checks up to sixty times, one second apart. On
                // timeout a Failure response is built so the status check below still has a
                // response to read.
                if (!Utils.RetryUntilSuccessOrTimeout(() => { return response != null; }, m_config.ContainerCreationTimeoutMs))
                {
                    response = new CallbackResponse();
                    response.Exception = new TimeoutException("Timout verifying storage container");
                    response.Status = CallBackResult.Failure;
                    Trace.TraceError(response.Exception.Message);
                }

                // A failed verification is only traced; nothing is thrown, because this runs on a
                // pool thread with no caller to receive the error.
                if (response.Status != CallBackResult.Success)
                {
                    Trace.TraceError("Unable to Create Storage Container: " + m_config.StorageContainerName, response.Exception);
                }
                Trace.TraceInformation("Storage Container Verified: " + m_config.StorageContainerName);
            });
        }
        
        public T InsertOrUpdateIndex(T index, byte[] storageFile)
        {
            // An Id of "Report" with extension "pdf" gives "report_", then twelve digits of UTC
            // time (year to second, two digits each), then ".pdf".
            string storageFileName = string.Format("{0}_{1:yyMMddHHmmss}", index.Id.ToLower(), DateTime.UtcNow);
            if (!string.IsNullOrEmpty(index.FileExtention))
                storageFileName += "." + index.FileExtention;

            Trace.TraceInformation("Begin Upload Storage File: " + storageFileName);
            // The upload comes first and throws on timeout or failure, so no index row is written
            // for a file that was never stored.
            UploadStorageFile(storageFileName, storageFile);

            // Set before the index write so the stored row points at the uploaded blob.
            index.StorageFilename = storageFileName;
            try
            {
                Trace.TraceInformation("Begin Update Storage Index File: " + storageFileName);
                // Calls the one-argument base overload, which archives the current master row and
                // writes this index as the new master.
                return InsertOrUpdateIndex(index);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Unable to Update Index for Uploaded File: {0} {1}", storageFileName, ex);
                // Removes the uploaded blob so no file is left without an index entry, then
                // rethrows.
                DeleteStorageFile(storageFileName);
                throw ex;
            }
            finally
            {
                Trace.TraceInformation("Complete Update Storage File: " + storageFileName);
            }
        }

        public void InserOrUpdateIndexAsync(T index, byte[] storageFile, Action<CallbackResponse<T>> callback)
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    // Any exception from the upload, the index write or the cleanup reaches the
                    // callback as Failure instead of being thrown on the pool thread.
                    T result = InsertOrUpdateIndex(index, storageFile);
                    callback(new CallbackResponse<T> { Result = result, Status = CallBackResult.Success });
                }
                catch(Exception ex)
                {
                    Trace.TraceError("Unable to Update Storage Index: " + index.Id, ex);
                    callback(new CallbackResponse<T> { Exception = ex, Status = CallBackResult.Failure });
                }
            });
        }

        public byte[] GetStorageFile(string storageFileName)
        {
            CallbackResponse<byte[]> response = null;
            // The container name is passed as resourcePath, so the blob path is the container,
            // then "/", then the storage file name.
            BlobStorage.GetBinaryBlob(m_config.StorageContainerName, storageFileName, r => { response = r; });

            if(!Utils.RetryUntilSuccessOrTimeout(() => { return response != null; }, m_config.StorageFileReadTimeoutMs))
            {
                throw new TimeoutException("Timout reading storage file: " + storageFileName);
            }

            if (response.Status != CallBackResult.Success)
            {
                Trace.TraceError("Unable to read Storage File: " + storageFileName, response.Exception);
                throw response.Exception;
            }

            return response.Result;
        }

        public void GetStorageFileAsync(string storageFileName, Action<CallbackResponse<byte[]>> callback)
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    byte[] result = GetStorageFile(storageFileName);
                    callback(new CallbackResponse<byte[]> { Result = result, Status = CallBackResult.Success });
                }
                catch(Exception ex)
                {
                    callback(new CallbackResponse<byte[]> { Exception = ex, Status = CallBackResult.Failure });
                }
            });
        }

        /// <summary>
        /// Used only to undo an upload whose index write failed; like the other blocking blob
        /// calls, it throws on timeout or failure.
        /// </summary>
        private void DeleteStorageFile(string storageFileName)
        {
            CallbackResponse response = null;
            BlobStorage.DeleteBlob(m_config.StorageContainerName, storageFileName, r => { response = r; });

            if (!Utils.RetryUntilSuccessOrTimeout(() => { return response != null; }, m_config.StorageFileDeleteTimeoutMs))
            {
                throw new TimeoutException("Timout deleting storage file: " + storageFileName);
            }

            if (response.Status != CallBackResult.Success)
            {
                Trace.TraceError("Unable to delete Storage File: " + storageFileName, response.Exception);
                throw response.Exception;
            }
            Trace.TraceInformation("Storage File Deleted: " + storageFileName);
        }

        /// <summary>
        /// Blocks for up to StorageFileWriteTimeoutMs while the blob is put. A Failure reply is
        /// rethrown, so InsertOrUpdateIndex stops before it touches the index.
        /// </summary>
        private void UploadStorageFile(string storageFileName, byte[] storageFile)
        {
            CallbackResponse response = null;
            BlobStorage.PutBinaryBlob(storageFile, m_config.StorageContainerName, storageFileName, r => { response = r; });

            if (!Utils.RetryUntilSuccessOrTimeout(() => { return response != null; }, m_config.StorageFileWriteTimeoutMs))
            {
                throw new TimeoutException("Timout uploading storage file: " + storageFileName);
            }

            if (response.Status != CallBackResult.Success)
            {
                Trace.TraceError("Unable to upload Storage File: " + storageFileName, response.Exception);
                throw response.Exception;
            }
            Trace.TraceInformation("Storage File Uploaded: " + storageFileName);
        }
    }
}
