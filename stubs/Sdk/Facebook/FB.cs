/*
 * Stands in for the Facebook SDK (Facebook.Unity): the SDK is never initialized here, nobody is
 * logged in, and a login attempt reports an error.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public interface ILoginResult
    {
        string Error { get; }
    }

    public class AccessToken
    {
        /// <summary>
        /// Null: no one is logged in.
        /// </summary>
        public static AccessToken CurrentAccessToken
        {
            get { return null; }
        }

        public string TokenString { get; private set; }
    }

    public static class FB
    {
        public static bool IsInitialized
        {
            get { return false; }
        }

        public static bool IsLoggedIn
        {
            get { return false; }
        }

        /// <summary>
        /// Completes at once, leaving the SDK uninitialized.
        /// </summary>
        public static void Init(Action onInitComplete, Action<bool> onHideUnity = null)
        {
            Debug.Log("Facebook SDK not available");
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback)
        {
            if (callback != null)
            {
                callback(new LoginResult());
            }
        }

        public static void LogOut()
        {
        }

        private class LoginResult : ILoginResult
        {
            public string Error
            {
                get { return "Facebook SDK not available"; }
            }
        }
    }
}
