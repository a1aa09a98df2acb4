/*
 * Builds a UnityWebRequest for an App Service backend with JSON Accept and Content-Type headers
 * and the ZUMO API version header. When a token is given, it also adds the auth header. The caller
 * sends the request.
 */
using System.Text;
using AzureServicesForUnity.Shared;
using UnityEngine.Networking;

namespace AzureServicesForUnity.AppService
{
    public static class AppServiceUtilities
    {
        public static UnityWebRequest BuildAppServiceWebRequest(string url, string method, string json,
            string authenticationToken)
        {
            var request = new UnityWebRequest(url, method);
            request.SetRequestHeader(Globals.Accept, Globals.ApplicationJson);
            request.SetRequestHeader(Globals.Content_Type, Globals.ApplicationJson);
            request.SetRequestHeader(Constants.ZumoString, Constants.ZumoVersion);

            if (!string.IsNullOrEmpty(authenticationToken))
            {
                request.SetRequestHeader(Constants.ZumoAuth, authenticationToken.Trim());
            }

            // The buffer lets the caller read the response text after sending.
            request.downloadHandler = new DownloadHandlerBuffer();
            // Null or empty json adds no upload handler, so the request is sent with no body.
            if (!string.IsNullOrEmpty(json))
            {
                var raw = Encoding.UTF8.GetBytes(json);
                var uploader = new UploadHandlerRaw(raw);
                uploader.contentType = Globals.ApplicationJson;
                request.uploadHandler = uploader;
            }

            return request;
        }
    }
}
