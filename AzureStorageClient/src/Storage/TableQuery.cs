using System;

namespace AzureStorageClient.Storage
{
    /// <summary>
    /// A table query by its $filter expression; ToString gives the url query.
    /// </summary>
    public class TableQuery
    {
        public string Filter { get; set; }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Filter) ? string.Empty : "?$filter=" + Uri.EscapeDataString(Filter);
        }
    }
}
