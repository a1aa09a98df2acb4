/*
 * Base for records mapped to App Service table rows; every row needs its id column filled.
 */
using System;
using UnityEngine;

namespace AzureServicesForUnity.AppService
{
    // Base class for our AppService Table objects, mapped to App Service table objects
    [Serializable]
    public abstract class AppServiceObjectBase
    {
        public string /*required*/ id; // Id column of the AppService Table
    }
}
