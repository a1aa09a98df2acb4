/*
 * Wraps the storage service's Table endpoint so callers can create tables, query rows, insert,
 * replace and delete them, each reporting through a callback. SetStorageService has to run first,
 * because every other method uses the service it stores and the base url it builds. Each operation
 * sends one request, closes the response and then passes its CallbackResponse on. DeletePartition
 * is the one operation made of several requests: it queries the partition's rows, then deletes
 * them one at a time. Rows are addressed by PartitionKey and RowKey in a key path that RowUrl
 * builds.
 */
using AzureStorageClient.Models;
using AzureStorageClient.Shared;
using System;
using System.Collections.Generic;

namespace AzureStorageClient.Storage
{
    public class TableStorageClient
    {
        private IStorageServiceClient m_storageService;
        private string m_url;

        /// <summary>
        /// Returns this so the call can be chained after construction.
        /// </summary>
        public TableStorageClient SetStorageService(IStorageServiceClient storageService)
        {
            m_storageService = storageService;
            m_url = Globals.GetServiceUrl("Table", m_storageService.AccountName);

            return this;
        }

        public void CreateTableIfNotExists(string table, Action<CallbackResponse> callback)
        {
            string json = m_storageService.JsonHandler.SerializeObject(new { TableName = table });
            // Posts a JSON body of the form {"TableName": table} to the account's Tables
            // collection.
            m_storageService.SendJsonStringWebRequest(json, m_url + "Tables", HttpMethod.Post, (response, callbackResponse) =>
            {
                //--an existing table is what was asked for
                if (callbackResponse.Status == CallBackResult.Conflict || callbackResponse.Status == CallBackResult.ResourceExists)
                    callbackResponse.Status = CallBackResult.Success;
                // The response is closed before the callback runs, so callers never see an open
                // response.
                response.TryClose();
                callback(callbackResponse);
            });
        }

        public void QueryTable<T>(TableQuery query, string table, Action<CallbackResponse<T[]>> callback) where T : TableEntity
        {
            // A query with filter "Level gt 2" on table "Scores" gives base + "Scores()?$filter="
            // plus the escaped filter. An empty filter gives base + "Scores()", which reads every
            // row. A null query also formats as an empty string.
            string url = string.Format("{0}{1}(){2}", m_url, table, query);
            var webRequest = m_storageService.BuildStorageWebRequest(url, HttpMethod.Get);
            // Asks for JSON without OData metadata, so the body deserializes into a plain object
            // whose value array holds the rows.
            webRequest.Accept = Globals.ApplicationJsonNoMetadata;
            webRequest.GetResponseAsync<CallbackResponse<T[]>>((response, callbackResponse) =>
            {
                try
                {
                    // Only a successful response is read; on any other status Result is not
                    // assigned here and the status passes through unchanged.
                    if (callbackResponse.Status == CallBackResult.Success)
                    {
                        var body = string.Empty;
                        using (var reader = new System.IO.StreamReader(response.GetResponseStream()))
                        {
                            body = reader.ReadToEnd();
                        }
                        callbackResponse.Result = m_storageService.JsonHandler.DeserializeObject<TableQueryResult<T>>(body).value;
                    }
                }
                catch (Exception ex)
                {
                    // A stream read or deserialization error is turned into a Failure that carries
                    // the exception, rather than escaping the callback.
                    callbackResponse.Exception = ex;
                    callbackResponse.Status = CallBackResult.Failure;
                }
                response.TryClose();
                callback(callbackResponse);
            });
        }

        public void Insert<T>(T entity, string table, Action<CallbackResponse> callback) where T : TableEntity
        {
            // Posts to the table's collection url, so the row's keys travel only in the entity's
            // own PartitionKey and RowKey fields.
            m_storageService.SendJsonWebRequest(entity, m_url + table, HttpMethod.Post, (response, callbackResponse) =>
            {
                response.TryClose();
                callback(callbackResponse);
            });
        }

        public void InsertOrReplace<T>(T entity, string table, Action<CallbackResponse> callback) where T : TableEntity
        {
            // A PUT to the row's own url with no If-Match header, which the Table service treats
            // as insert-or-replace.
            m_storageService.SendJsonWebRequest(entity, RowUrl(entity.PartitionKey, entity.RowKey, table), HttpMethod.Put, (response, callbackResponse) =>
            {
                response.TryClose();
                callback(callbackResponse);
            });
        }

        public void DeleteRow(string partitionKey, string rowKey, string table, Action<CallbackResponse> callback)
        {
            var webRequest = m_storageService.BuildStorageWebRequest(RowUrl(partitionKey, rowKey, table), HttpMethod.Delete);
            // If-Match "*" deletes the row whatever its current ETag is.
            webRequest.AddHeader("If-Match", "*");
            webRequest.GetResponseAsync<CallbackResponse>((response, callbackResponse) =>
            {
                response.TryClose();
                callback(callbackResponse);
            });
        }

        public void DeletePartition(string partitionKey, string table, Action<CallbackResponse> callback)
        {
            // Quotes are doubled to keep the key inside the OData string literal: O'Neil becomes
            // 'O''Neil'. TableQuery then escapes the whole filter.
            var query = new TableQuery { Filter = string.Format("PartitionKey eq '{0}'", partitionKey.Replace("'", "''")) };
            // Reads the rows as the base TableEntity, because only the two key fields are needed
            // for the deletes.
            QueryTable<TableEntity>(query, table, response =>
            {
                if (response.Status != CallBackResult.Success)
                {
                    callback(response);
                    return;
                }
                // The queue is handed down through every recursive DeleteRows call and shrinks by
                // one row per step.
                DeleteRows(new Queue<TableEntity>(response.Result), table, callback);
            });
        }

        //--one row after the other, stopping at the first failure
        private void DeleteRows(Queue<TableEntity> rows, string table, Action<CallbackResponse> callback)
        {
            // An empty queue ends with Success, so a partition with no rows counts as deleted.
            if (rows.Count == 0)
            {
                callback(new CallbackResponse { Status = CallBackResult.Success });
                return;
            }

            var row = rows.Dequeue();
            // The next delete starts only inside the previous delete's callback, so no two delete
            // requests are ever in flight at once.
            DeleteRow(row.PartitionKey, row.RowKey, table, response =>
            {
                if (response.Status != CallBackResult.Success)
                    callback(response);
                else
                    DeleteRows(rows, table, callback);
            });
        }

        private string RowUrl(string partitionKey, string rowKey, string table)
        {
            // Quotes are doubled first, then the key is percent-escaped: keys "a b" and "1" on
            // table T give base + "T(PartitionKey='a%20b',RowKey='1')".
            return string.Format("{0}{1}(PartitionKey='{2}',RowKey='{3}')", m_url, table,
                Uri.EscapeDataString(partitionKey.Replace("'", "''")), Uri.EscapeDataString(rowKey.Replace("'", "''")));
        }
    }
}
