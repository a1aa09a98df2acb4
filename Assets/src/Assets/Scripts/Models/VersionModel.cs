/*
 * Holds the game's version number and the backend and analytics settings of the environment a
 * build targets. VersionModel is a ScriptableObject, so the numbers and the chosen
 * VersionEnvironment are stored as an editable asset, and its two formatting methods turn them
 * into display text. VersionEnvironments is a fixed catalog of four ready-made environments. Each
 * one gives a PlayFab title id plus per-platform analytics studio, game names and keys, and All
 * lists them in order for code that lets one be picked.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Models
{
    public class VersionModel : ScriptableObject
    {
        public int Major;
        public int Minor;
        public int Revision;
        /// <summary>
        /// Bundle is kept with the version but appears in neither formatted string.
        /// </summary>
        public int Bundle;
        /// <summary>
        /// VersionEnvironment is marked Serializable, so it is stored by value inside the asset.
        /// The null check below covers the case where this field holds no environment.
        /// </summary>
        public VersionEnvironment Environment;

        /// <summary>
        /// Only the first three numbers are used: Major 1, Minor 4 and Revision 2 give "1.4.2".
        /// </summary>
        public string toVersionString()
        {
            return string.Format("{0}.{1}.{2}",Major,Minor,Revision);
        }

        public string toVersionStringWithEnvironment()
        {
            // An environment name is appended only when one is set and non-empty. Staging gives
            // "1.4.2 Staging", while Production, whose DisplayName is empty, gives just "1.4.2".
            if (Environment != null && !string.IsNullOrEmpty(Environment.DisplayName))
                return string.Format("{0} {1}", toVersionString(), Environment.DisplayName);

            return toVersionString();
        }
    }

    public static class VersionEnvironments
    {
        /// <summary>
        /// Sandbox and Development share the same analytics studio, game names and keys, and differ
        /// only in Id, DisplayName and PlayFab title id.
        /// </summary>
        public static readonly VersionEnvironment Sandbox = new VersionEnvironment
        {
            Id = "sandbox",
            DisplayName = "Sandbox",
            PlayFabTitleId = "YOUR_SANDBOX_TITLE_ID",
            GameAnalyticsStudio = "NortaTec - Development",
            GameAnalyticsIOSGame = "Tunnels & Trolls - iOS - Development",
            GameAnalyticsIOSGameKey = "YOUR_DEV_IOS_GAME_KEY",
            GameAnalyticsIOSSecretKey = "YOUR_DEV_IOS_SECRET_KEY",
            GameAnalyticsAndroidGame = "Tunnels & Trolls - Google - Development",
            GameAnalyticsAndroidGameKey = "YOUR_DEV_ANDROID_GAME_KEY",
            GameAnalyticsAndroidSecretKey = "YOUR_DEV_ANDROID_SECRET_KEY"
        };

        public static readonly VersionEnvironment Development = new VersionEnvironment
        {
            Id = "dev",
            DisplayName = "Development",
            PlayFabTitleId = "YOUR_DEV_TITLE_ID",
            GameAnalyticsStudio = "NortaTec - Development",
            GameAnalyticsIOSGame = "Tunnels & Trolls - iOS - Development",
            GameAnalyticsIOSGameKey = "YOUR_DEV_IOS_GAME_KEY",
            GameAnalyticsIOSSecretKey = "YOUR_DEV_IOS_SECRET_KEY",
            GameAnalyticsAndroidGame = "Tunnels & Trolls - Google - Development",
            GameAnalyticsAndroidGameKey = "YOUR_DEV_ANDROID_GAME_KEY",
            GameAnalyticsAndroidSecretKey = "YOUR_DEV_ANDROID_SECRET_KEY"
        };

        public static readonly VersionEnvironment Staging = new VersionEnvironment
        {
            Id = "stage",
            DisplayName = "Staging",
            PlayFabTitleId = "YOUR_STAGING_TITLE_ID",
            GameAnalyticsStudio = "NortaTec - Staging",
            GameAnalyticsIOSGame = "Tunnels & Trolls - iOS - Staging",
            GameAnalyticsIOSGameKey = "YOUR_STAGING_IOS_GAME_KEY",
            GameAnalyticsIOSSecretKey = "YOUR_STAGING_IOS_SECRET_KEY",
            GameAnalyticsAndroidGame = "Tunnels & Trolls - Google - Staging",
            GameAnalyticsAndroidGameKey = "YOUR_STAGING_ANDROID_GAME_KEY",
            GameAnalyticsAndroidSecretKey = "YOUR_STAGING_ANDROID_SECRET_KEY"
        };

        /// <summary>
        /// The empty DisplayName keeps production version strings free of an environment suffix.
        /// </summary>
        public static readonly VersionEnvironment Production = new VersionEnvironment
        {
            Id = "prod",
            DisplayName = string.Empty,
            PlayFabTitleId = "YOUR_PRODUCTION_TITLE_ID",
            GameAnalyticsStudio = "NortaTec - Production",
            GameAnalyticsIOSGame = "Tunnels & Trolls - iOS - Production",
            GameAnalyticsIOSGameKey = "YOUR_PRODUCTION_IOS_GAME_KEY",
            GameAnalyticsIOSSecretKey = "YOUR_PRODUCTION_IOS_SECRET_KEY",
            GameAnalyticsAndroidGame = "Tunnels & Trolls - Google - Production",
            GameAnalyticsAndroidGameKey = "YOUR_PRODUCTION_ANDROID_GAME_KEY",
            GameAnalyticsAndroidSecretKey = "YOUR_PRODUCTION_ANDROID_SECRET_KEY"
        };

        /// <summary>
        /// The order is fixed: Sandbox, Development, Staging, Production. The entries are the same
        /// instances as the fields above, so a change made to a field's object also shows through
        /// the list.
        /// </summary>
        public static readonly List<VersionEnvironment> All = new List<VersionEnvironment>
        {
            Sandbox, Development, Staging, Production
        };
    }

    [System.Serializable]
    public class VersionEnvironment
    {
        public string Id;
        public string DisplayName;
        public string PlayFabTitleId;
        /// <summary>
        /// None of the catalog entries sets the Last...Index fields, so they stay at zero there.
        /// </summary>
        public int GameAnalyticsLastStudioIndex;
        public string GameAnalyticsStudio;
        public int GameAnalyticsLastIOSGameIndex;
        public string GameAnalyticsIOSGame;
        public string GameAnalyticsIOSGameKey;
        public string GameAnalyticsIOSSecretKey;
        public int GameAnalyticsLastAndroidGameIndex;
        public string GameAnalyticsAndroidGame;
        public string GameAnalyticsAndroidGameKey;
        public string GameAnalyticsAndroidSecretKey;
    }
}
