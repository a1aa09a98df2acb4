namespace AzureStorageClient.Models
{
    /// <summary>
    /// The json answer of a table query: the rows under "value".
    /// </summary>
    public class TableQueryResult<T>
    {
        public T[] value;
    }
}
