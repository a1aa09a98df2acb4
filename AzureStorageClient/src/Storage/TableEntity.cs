using System;

namespace AzureStorageClient.Storage
{
    /// <summary>
    /// A table row: its partition and row key; subclasses add the columns as public fields.
    /// </summary>
    [Serializable]
    public class TableEntity
    {
        public string PartitionKey;
        public string RowKey;
    }
}
