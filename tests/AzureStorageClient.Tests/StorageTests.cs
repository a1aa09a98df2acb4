/*
 * Runs the storage clients against the local Azurite emulator through the shared AzuriteFixture
 * client. It covers blob put, list, read and delete, a NotFound answer for a missing blob, a
 * filtered table query, and the version manager writing, reading and soft-deleting a version
 * index. Each client call goes through AzuriteFixture.Wait, which blocks the test until the
 * callback answers. Every test works in containers or tables named by NewName, so tests and reruns
 * do not share state on the emulator.
 */
using System;
using System.Linq;
using AzureStorageClient.Models;
using AzureStorageClient.Shared;
using AzureStorageClient.Storage;
using AzureStorageClient.VersionManagement;
using Xunit;

namespace AzureStorageClient.Tests
{
    public class StorageTests : IClassFixture<AzuriteFixture>
    {
        private readonly AzuriteFixture m_azurite;

        public StorageTests(AzuriteFixture azurite)
        {
            m_azurite = azurite;
        }

        /// <summary>
        /// Appends the first 12 hex digits of a new GUID, so "blobs" becomes a 17-character name
        /// that differs on every call.
        /// </summary>
        static string NewName(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        [Fact]
        public void BlobIsPutListedReadAndDeleted()
        {
            var blobs = new BlobStorageClient().SetStorageService(m_azurite.Client);
            string container = NewName("blobs");
            var bytes = new byte[] { 1, 2, 3, 4 };

            // Creating the same container twice must report Success both times, so the call also
            // succeeds when the container already exists.
            Assert.Equal(CallBackResult.Success, AzuriteFixture.Wait<CallbackResponse>(cb => blobs.CreateContainerIfNotExists(container, cb)).Status);
            Assert.Equal(CallBackResult.Success, AzuriteFixture.Wait<CallbackResponse>(cb => blobs.CreateContainerIfNotExists(container, cb)).Status);
            Assert.Equal(CallBackResult.Success, AzuriteFixture.Wait<CallbackResponse>(cb => blobs.PutBinaryBlob(bytes, container, "a.lua", cb)).Status);

            var list = AzuriteFixture.Wait<CallbackResponse<BlobResults>>(cb => blobs.ListBlobs(container, cb));
            // The new container holds exactly the one blob just put.
            Assert.Equal(new[] { "a.lua" }, list.Result.Blobs.Select(b => b.Name));

            Assert.Equal(bytes, AzuriteFixture.Wait<CallbackResponse<byte[]>>(cb => blobs.GetBinaryBlob(container, "a.lua", cb)).Result);
            Assert.Equal(CallBackResult.Success, AzuriteFixture.Wait<CallbackResponse>(cb => blobs.DeleteBlob(container, "a.lua", cb)).Status);
            // After the delete, the listing is empty rather than an error.
            Assert.Empty(AzuriteFixture.Wait<CallbackResponse<BlobResults>>(cb => blobs.ListBlobs(container, cb)).Result.Blobs);
        }

        [Fact]
        public void MissingBlobGivesNotFound()
        {
            var blobs = new BlobStorageClient().SetStorageService(m_azurite.Client);
            string container = NewName("missing");
            AzuriteFixture.Wait<CallbackResponse>(cb => blobs.CreateContainerIfNotExists(container, cb));

            // Reading a name that was never put answers with a NotFound status in the response
            // instead of leaving the callback unanswered.
            var response = AzuriteFixture.Wait<CallbackResponse<byte[]>>(cb => blobs.GetBinaryBlob(container, "none.lua", cb));

            Assert.Equal(CallBackResult.NotFound, response.Status);
        }

        [Fact]
        public void TableQueryGivesTheFilteredRows()
        {
            var tables = new TableStorageClient().SetStorageService(m_azurite.Client);
            string table = NewName("query");
            // Table creation is repeated for the same reason as the container: an existing table
            // must still give Success.
            Assert.Equal(CallBackResult.Success, AzuriteFixture.Wait<CallbackResponse>(cb => tables.CreateTableIfNotExists(table, cb)).Status);
            Assert.Equal(CallBackResult.Success, AzuriteFixture.Wait<CallbackResponse>(cb => tables.CreateTableIfNotExists(table, cb)).Status);
            AzuriteFixture.Wait<CallbackResponse>(cb => tables.Insert(new VersionIndex { Id = "o'brien", RowKey = "master", Name = "first" }, table, cb));
            AzuriteFixture.Wait<CallbackResponse>(cb => tables.Insert(new VersionIndex { Id = "other", RowKey = "master", Name = "second" }, table, cb));

            // The apostrophe in the Id is doubled inside the OData string literal. Only the row
            // inserted with that Id matches, so Id is the value filtered on as PartitionKey.
            var query = new TableQuery { Filter = "PartitionKey eq 'o''brien'" };
            var response = AzuriteFixture.Wait<CallbackResponse<VersionIndex[]>>(cb => tables.QueryTable<VersionIndex>(query, table, cb));

            Assert.Equal(CallBackResult.Success, response.Status);
            Assert.Equal(new[] { "first" }, response.Result.Select(r => r.Name));
        }

        [Fact]
        public void VersionIndexIsWrittenAndReadBack()
        {
            // Each timeout is 60 seconds, the same limit AzuriteFixture.Wait allows.
            var config = new StorageVersionManagerConfig
            {
                IndexTableName = NewName("VERSIONS"),
                StorageContainerName = NewName("files"),
                TableCreationTimeoutMs = 60000,
                QueryTimeoutMs = 60000,
                InsertUpdateTimeoutMs = 60000
            };
            //--the manager creates both in the background; made here first so the first calls do not race them
            AzuriteFixture.Wait<CallbackResponse>(cb => new TableStorageClient().SetStorageService(m_azurite.Client).CreateTableIfNotExists(config.IndexTableName, cb));
            AzuriteFixture.Wait<CallbackResponse>(cb => new BlobStorageClient().SetStorageService(m_azurite.Client).CreateContainerIfNotExists(config.StorageContainerName, cb));
            // The manager is built from the config and only then given the storage client; its
            // calls below return values directly instead of through callbacks.
            var manager = new StorageVersionManager<StorageVersionIndex>(config);
            manager.SetStorageService(m_azurite.Client);

            // Two writes under one Id make versions 1 and 2; the second write's returned index
            // carries the file name its bytes were stored under.
            manager.InsertOrUpdateIndex(new StorageVersionIndex { Id = "Adventure1", Name = "first", FileExtention = "lua" }, new byte[] { 1 });
            var second = manager.InsertOrUpdateIndex(new StorageVersionIndex { Id = "Adventure1", Name = "second", FileExtention = "lua" }, new byte[] { 2 });

            // The master index follows the latest write: version "2" with the second write's file,
            // whose bytes are { 2 }, while version "1" still answers with the first name.
            var master = manager.GetMasterIndex("Adventure1");
            Assert.Equal("2", master.Version);
            Assert.Equal(second.StorageFilename, master.StorageFilename);
            Assert.Equal("first", manager.GetVersion("Adventure1", "1").Name);
            Assert.Equal(new byte[] { 2 }, manager.GetStorageFile(master.StorageFilename));

            // After a soft delete the master lookup answers null.
            manager.SoftDeleteIndex("Adventure1");
            Assert.Null(manager.GetMasterIndex("Adventure1"));
        }
    }
}
