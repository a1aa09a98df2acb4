/*
 * Stands in for AzureServicesForUnity.Shared.Globals: the HTTP header names and content type the
 * App Service helpers set.
 */
namespace AzureServicesForUnity.Shared
{
    public static class Globals
    {
        public const string Accept = "Accept";
        public const string Content_Type = "Content-Type";
        public const string ApplicationJson = "application/json";
    }
}
