/*
 * Header names and the API version value that AppServiceUtilities sets on every request.
 */
using UnityEngine.Networking;

namespace AzureServicesForUnity.AppService
{
    public static class Constants
    {
        public static readonly string ZumoString = "ZUMO-API-VERSION";
        public static readonly string ZumoVersion = "2.0.0";
        public static readonly string ZumoAuth = "X-ZUMO-AUTH";
    }
}
