/*
 * Keeps every version of an indexed item in one table. The partition key is the item Id, the row
 * keyed "master" holds the current version, earlier versions sit in rows keyed by their version
 * number, and a soft delete moves the current row to the key "deleted". SetStorageService must be
 * called before any other operation, because it creates the table client and starts verifying the
 * table in the background. Blocking methods start a callback-based table call and poll for its
 * reply with Utils.RetryUntilSuccessOrTimeout, throwing on timeout or failure. The Async methods
 * do the same work on the thread pool and hand back the result or the exception in a
 * CallbackResponse.
 */
using AzureStorageClient.Shared;
using AzureStorageClient.Storage;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace AzureStorageClient.VersionManagement
{
    public class VersionManager<T> where T : VersionIndex
    {
        //--required settings
        private VersionManagerConfig m_config;

        //--services
        protected IStorageServiceClient StorageService { get; private set; }
        /// <summary>
        /// Created in SetStorageService and null until then.
        /// </summary>
        protected TableStorageClient TableStorage { get; private set; }
        
        //--keys
        public const string MasterRowKey = "master";
        /// <summary>
        /// The row key that holds the last soft-deleted copy for an Id; each soft delete of that Id
        /// overwrites it.
        /// </summary>
        public const string DeletedRowKey = "deleted";


        public VersionManager(VersionManagerConfig config)
        {
            m_config = config;
        }

        /// <summary>
        /// Overrides such as StorageVersionManager call this first and then build their own clients
        /// from StorageService. Table verification runs in the background, so this returns before
        /// the table is known to exist.
        /// </summary>
        public virtual void SetStorageService(IStorageServiceClient storageService)
        {
            StorageService = storageService;
            TableStorage = new TableStorageClient().SetStorageService(StorageService);
            VerifyIndexTable();
        }

        private void VerifyIndexTable()
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                CallbackResponse response = null;
                TableStorage.CreateTableIfNotExists(m_config.IndexTableName, r=> { response = r; });

                // TableCreationTimeoutMs defaults to 1000, which allows a single check after one
                // second. On timeout a Failure response is built so the status check below still
                // runs.
                if (!Utils.RetryUntilSuccessOrTimeout(() => { return response != null; }, m_config.TableCreationTimeoutMs))
                {
                    response = new CallbackResponse();
                    response.Exception = new TimeoutException("Timout verifying index table table");
                    response.Status = CallBackResult.Failure;
                    Trace.TraceError(response.Exception.Message);
                }

                // Failures are only traced, because the pool thread has no caller to throw to.
                if (response.Status != CallBackResult.Success)
                {
                    Trace.TraceError("Unable to Create Index Table: {0} {1}", m_config.IndexTableName, response.Exception);
                }
                else
                {
                    Trace.TraceInformation("Index Table Verified: " + m_config.IndexTableName);
                }
            });
        }

        //--find top version
        private static readonly TableQuery MasterIndexQuery = new TableQuery {Filter = string.Format("RowKey eq '{0}'", MasterRowKey)};
        /// <summary>
        /// Matches RowKey 'master' across all partitions, which gives the current version of every
        /// Id and leaves out archived and soft-deleted rows.
        /// </summary>
        public T[] GetMasterIndexList()
        {
            return PerformQuery(MasterIndexQuery);
        }

        public void GetMasterIndexListAsync(Action<CallbackResponse<T[]>> callback)
        {
            PerformQueryAsync(MasterIndexQuery, callback);
        }

        public T GetMasterIndex(string id)
        {
            Trace.TraceInformation("Begin Get Master Index: {0}", id);

            var result = PerformQuery(GetMasterIndexTableQuery(id));
            // Null when the query yields a null array or no rows, that is, when the Id has no
            // current version.
            return result == null ? null : result.FirstOrDefault();
        }

        public void GetMasterIndexAsyn(string id, Action<CallbackResponse<T>> callback)
        {
            PerformSingleQueryAsync(GetMasterIndexTableQuery(id), callback);
        }

        private TableQuery GetMasterIndexTableQuery(string id)
        {
            // An Id of "O'Neil" becomes 'O''Neil' in the filter, so a quote inside an id cannot
            // end the string literal early.
            return new TableQuery { Filter = string.Format("PartitionKey eq '{0}' and RowKey eq '{1}'", EscapeFilterValue(id), MasterRowKey) };
        }

        //--find
        public T GetVersion(string id, string version)
        {
            return PerformSingleQuery(GetVersionTableQuery(id, version));
        }

        public void GetVersionAsync(string id, string version, Action<CallbackResponse<T>> callback)
        {
            PerformSingleQueryAsync(GetVersionTableQuery(id, version), callback);
        }

        private TableQuery GetVersionTableQuery(string id, string version)
        {
            // Filters on the Version column rather than RowKey, so the master row and the deleted
            // row also match when they carry that version; PerformSingleQuery keeps whichever
            // matching row comes back first.
            return new TableQuery { Filter = string.Format("PartitionKey eq '{0}' and Version eq '{1}'", EscapeFilterValue(id), EscapeFilterValue(version)) };
        }

        //--find all
        public T[] GetVersions(string id)
        {
            return PerformQuery(GetVersionsTableQuery(id));
        }

        public void GetVersionsAsync(string id, Action<CallbackResponse<T[]>> callback)
        {
            PerformQueryAsync(GetVersionsTableQuery(id), callback);
        }

        private TableQuery GetVersionsTableQuery(string id)
        {
            // Covers the whole partition: the master row, every archived version and any deleted
            // row.
            return new TableQuery { Filter = string.Format("PartitionKey eq '{0}'", EscapeFilterValue(id)) };
        }

        //--upsert
        public T InsertOrUpdateIndex(T index)
        {
            // Every save stamps the time and forces the master row key, whatever RowKey the caller
            // set.
            index.IndexDate = DateTime.UtcNow;
            index.RowKey = MasterRowKey;
            Trace.TraceInformation("Begin Insert/Update Index: {0} - {1}", index.PartitionKey, index.RowKey);
            var masterIndex = GetMasterIndex(index.Id);

            if (masterIndex != null)
            {
                Trace.TraceInformation("Master Index Found: {0} - {1}", masterIndex.PartitionKey, masterIndex.RowKey);
                // Archive step: with a master Version of "3", the old row is written again under
                // RowKey "3", and InsertOrReplace makes this a new row beside master.
                masterIndex.RowKey = masterIndex.Version;
                UpdateIndex(masterIndex);

                // The new version is one past the stored master's version, not the caller's: "3"
                // gives "4", and UpdateIndex then replaces the master row. If this second write
                // fails, row "3" exists and master still holds version 3.
                index.Version = masterIndex.NextVersion();
                UpdateIndex(index);
            }
            else
            {
                Trace.TraceInformation("Master Index Not Found: {0} - {1}", index.PartitionKey, index.RowKey);
                // With no current master, the version comes from the caller's own Version, so an
                // empty one gives "1" and "7" gives "8". This also applies after a soft delete,
                // which removes the master row.
                index.Version = index.NextVersion();
                InsertIndex(index);
            }
            return index;
        }

        public void InsertOrUpdateIndexAsync(T index, Action<CallbackResponse<T>> callback)
        {
            ThreadPool.QueueUserWorkItem(_=>
            {
                try
                {
                    T result = InsertOrUpdateIndex(index);
                    callback(new CallbackResponse<T> { Result = result, Status = CallBackResult.Success });
                }
                catch(Exception ex)
                {
                    callback(new CallbackResponse<T> { Exception = ex, Status = CallBackResult.Failure });
                }
            });
        }

        //--delete
        public T SoftDeleteIndex(string id)
        {
            var masterIndex = GetMasterIndex(id);
            if (masterIndex == null)
                throw new ArgumentException("Index does not exist: " + id);

            // The current row is copied to RowKey "deleted" before the master row is removed. If
            // the removal fails, the item is left still current rather than lost.
            masterIndex.RowKey = DeletedRowKey;
            UpdateIndex(masterIndex);
            DeleteIndexVersion(masterIndex.PartitionKey, MasterRowKey);

            return masterIndex;
        }

        public void SoftDeleteIndexAsync(string id, Action<CallbackResponse<T>> callback)
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    T result = SoftDeleteIndex(id);
                    callback(new CallbackResponse<T> { Result = result, Status = CallBackResult.Success });
                }
                catch (Exception ex)
                {
                    callback(new CallbackResponse<T> { Exception = ex, Status = CallBackResult.Failure });
                }
            });
        }

        public void DeleteIndexAsync(string id, Action<CallbackResponse> callback)
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    // Removes the whole partition, including archived and deleted rows; unlike
                    // SoftDeleteIndex, it keeps nothing.
                    DeleteIndexAndVersions(id);
                    callback(new CallbackResponse<T> { Status = CallBackResult.Success });
                }
                catch (Exception ex)
                {
                    callback(new CallbackResponse<T> { Exception = ex, Status = CallBackResult.Failure });
                }
            });
        }

        //--privates
        private static string EscapeFilterValue(string value)
        {
            // Doubles single quotes, as OData string literals require. Null stays null and is
            // formatted as an empty value.
            return value == null ? null : value.Replace("'", "''");
        }

        private void InsertIndex(T index)
        {
            CallbackResponse response = null;
            TableStorage.Insert(index, m_config.IndexTableName, r => { response = r; });

            // InsertUpdateTimeoutMs bounds inserts, updates and deletes alike.
            if (!Utils.RetryUntilSuccessOrTimeout(() => { return response != null; }, m_config.InsertUpdateTimeoutMs))
            {
                throw new TimeoutException("Timeout occured while instering index");
            }

            if (response.Status != CallBackResult.Success)
                throw response.Exception;
        }

        private void InsertIndexAsync(T index, Action<CallbackResponse> callback)
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    InsertIndex(index);
                    callback(new CallbackResponse { Status = CallBackResult.Success });
                }
                catch (Exception ex)
                {
                    callback(new CallbackResponse { Exception = ex, Status = CallBackResult.Failure });
                }
            });
        }

        private void DeleteIndexVersion(string id, string version)
        {
            CallbackResponse response = null;
            TableStorage.DeleteRow(id, version, m_config.IndexTableName, r => { response = r; });

            if (!Utils.RetryUntilSuccessOrTimeout(() => { return response != null; }, m_config.InsertUpdateTimeoutMs))
            {
                throw new TimeoutException("Timeout occured while deleting index");
            }

            if (response.Status != CallBackResult.Success)
                throw response.Exception;
        }

        private void DeleteIndexAndVersions(string id)
        {
            CallbackResponse response = null;
            // Hands the Id to TableStorage.DeletePartition, which targets every row sharing that
            // partition key.
            TableStorage.DeletePartition(id, m_config.IndexTableName, r => { response = r; });

            if (!Utils.RetryUntilSuccessOrTimeout(() => { return response != null; }, m_config.InsertUpdateTimeoutMs))
            {
                throw new TimeoutException("Timeout occured while deleting index");
            }

            if (response.Status != CallBackResult.Success)
                throw response.Exception;
        }

        private void UpdateIndex(T index)
        {
            CallbackResponse response = null;
            Trace.TraceInformation("Begin Update Index: {0} - {1}", index.PartitionKey, index.RowKey);
            // InsertOrReplace lets one method both archive an old version under a new row key and
            // overwrite the master row.
            TableStorage.InsertOrReplace(index, m_config.IndexTableName, r => { response = r; });

            if (!Utils.RetryUntilSuccessOrTimeout(() => { return response != null; }, m_config.InsertUpdateTimeoutMs))
            {
                throw new TimeoutException("Timeout occured while updating index");
            }

            Trace.TraceInformation("Complete Update Index: [{2}] {0} - {1}", index.PartitionKey, index.RowKey, response.Status);
            if (response.Status != CallBackResult.Success)
                throw response.Exception;
        }

        private void UpdateIndexAsync(T index, Action<CallbackResponse> callback)
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    UpdateIndex(index);
                    callback(new CallbackResponse { Status = CallBackResult.Success });
                }
                catch (Exception ex)
                {
                    callback(new CallbackResponse { Exception = ex, Status = CallBackResult.Failure });
                }
            });
        }

        /// <summary>
        /// Used by the list methods. Unlike PerformSingleQuery, it traces the query and its outcome
        /// and returns the full array as received, which may be null.
        /// </summary>
        private T[] PerformQuery(TableQuery query)
        {
            CallbackResponse<T[]> response = null;
            Trace.TraceInformation("Begin Query: " + query);
            TableStorage.QueryTable<T>(query, m_config.IndexTableName, r => { response = r; });

            if (!Utils.RetryUntilSuccessOrTimeout(() => { return response != null; }, m_config.QueryTimeoutMs))
            {
                Trace.TraceError("Timeout occurred while performing query");
                throw new TimeoutException("Timeout occurred while performing query");
            }

            if (response.Status != CallBackResult.Success)
            {
                Trace.TraceError("Complete Query [{0}]: {1}", response.Status, response.Exception);
                throw response.Exception;
            }

            Trace.TraceInformation("Complete Query: " + response.Status);
            return response.Result;
        }

        private void PerformQueryAsync(TableQuery query, Action<CallbackResponse<T[]>> callback)
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    T[] result = PerformQuery(query);
                    callback(new CallbackResponse<T[]> { Result = result, Status = CallBackResult.Success });
                }
                catch (Exception ex)
                {
                    callback(new CallbackResponse<T[]> { Exception = ex, Status = CallBackResult.Failure });
                }
            });
        }

        private T PerformSingleQuery(TableQuery query)
        {
            CallbackResponse<T[]> response = null;
            TableStorage.QueryTable<T>(query, m_config.IndexTableName, r => { response = r; });

            if (!Utils.RetryUntilSuccessOrTimeout(() => { return response != null; }, m_config.QueryTimeoutMs))
            {
                throw new TimeoutException("Timeout occurred");
            }

            if (response.Status != CallBackResult.Success)
            {
                throw response.Exception;
            }

            // Null when nothing matches; any further matches are ignored.
            return response.Result == null ? null : response.Result.FirstOrDefault();
        }

        private void PerformSingleQueryAsync(TableQuery query, Action<CallbackResponse<T>> callback)
        {
            ThreadPool.QueueUserWorkItem(_=>
            {
                try
                {
                    T result = PerformSingleQuery(query);
                    callback(new CallbackResponse<T> { Result = result, Status = CallBackResult.Success });
                }
                catch (Exception ex)
                {
                    callback(new CallbackResponse<T> { Exception = ex, Status = CallBackResult.Failure });
                }
            });
        }
    }
}
