/*
 * Drives the settings, account, store and trophy screens through the shared Game fixture. Commands
 * go in as path strings through Run, view-model state is read inside Do, and Until waits for a
 * condition. Each test starts on the library and steps back to it, so the next test finds the same
 * top-level screen. The account test registers a fresh user name on each run and logs out before
 * and after, which leaves a guest session. The store test sets the gem balance through SetGems
 * before each purchase attempt.
 */
using System;
using System.Linq;
using Assets.Scripts;
using Assets.ViewModels;
using Assets.ViewModels.AdventureRunner;
using Assets.ViewModels.Settings;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.Services;
using PlayFab.Internal;
using UnityEngine;
using Xunit;

namespace Assets.Tests
{
    /// <summary>
    /// Settings, account, store and trophy room, as a player reaches them from the library.
    /// </summary>
    [Collection("Game")]
    public class AccountTests
    {
        readonly Game m_game;

        public AccountTests(Game game)
        {
            m_game = game;
        }

        [Fact]
        public void ASettingsChangeIsSavedAndReloaded()
        {
            // Two settings are changed, and Back leaves the screen; reopening it then shows what
            // was kept.
            m_game.Run("ShowSetting");
            m_game.Run("Settings.BackgroundMusic.Volume = 30");
            m_game.Run("Settings.DownloadWifiOnly.IsOn = True");
            m_game.Run("Header.BackCommand");

            m_game.Run("ShowSetting");
            // The settings object is taken from the reopened view, so the asserts read what the
            // screen shows after the round trip.
            var settings = m_game.Do(() => ((SettingsViewModel)m_game.App.TopLevelView).Settings);
            Assert.Equal(30f, settings.BackgroundMusic.Volume);
            Assert.True(settings.DownloadWifiOnly.IsOn);
            // The volume is also checked on the sound engine, and the Wi-Fi flag in PlayerPrefs,
            // where it is stored as the bool's string form.
            Assert.Equal(30f, SoundEngine.Instance.Volume);
            Assert.Equal(bool.TrueString, PlayerPrefs.GetString("DownloadWifiOnly"));

            // The Wi-Fi-only flag is switched back off for later tests; the volume stays at 30.
            m_game.Run("Settings.DownloadWifiOnly.IsOn = False");
            m_game.Run("Header.BackCommand");
        }

        [Fact]
        public void RegisterThenLogInWithEmailAfterAWrongPassword()
        {
            // An eight-hex-digit slice of a GUID makes the user name unique per run, e.g.
            // delver3f9a0c1b.
            var name = "delver" + Guid.NewGuid().ToString("N").Substring(0, 8);
            m_game.Run("ShowSetting");
            var settings = (SettingsViewModel)m_game.App.TopLevelView;
            // Starts as a guest, whatever account an earlier test left signed in.
            LogOutIfRegistered(settings);

            m_game.Run("Register");
            m_game.Run("Username = " + name);
            m_game.Run("Password = secret123");
            m_game.Run("Email = " + name + "@example.test");
            m_game.Run("dialog.Register");
            // Registration finishes asynchronously: it is done once the dialog has closed and the
            // settings show the new name.
            m_game.Until(() => m_game.View("dialog") == null && settings.Username == name);
            // Logs out so the next step signs in to the account just registered, this time by
            // email.
            LogOutIfRegistered(settings);

            m_game.Run("Login");
            var login = (UserLoginOnlyViewModel)m_game.View("dialog");
            m_game.Run("Email = " + name + "@example.test");
            m_game.Run("Password = wrong-one");
            // Counts UserLoggedIn dispatches during the wrong-password attempt. The listener is
            // removed before the right password, so the count covers only the failure.
            var logins = 0;
            Action<bool> onLogin = auto => logins++;
            NortaTec.Adventures.Data.AdventureSignals.UserSignals.UserLoggedIn.AddListener(onLogin);
            m_game.Run("dialog.Login");
            // Waits for the exact error text the dialog shows when the password is rejected.
            m_game.Until(() => login.Error == "Login Failed: Invalid Username or Password");
            NortaTec.Adventures.Data.AdventureSignals.UserSignals.UserLoggedIn.RemoveListener(onLogin);
            Assert.Equal(0, logins);
            m_game.Run("Password = secret123");
            m_game.Run("dialog.Login");
            m_game.Until(() => m_game.View("dialog") == null && settings.IsRegisteredUser && settings.Username == name);
            // A successful email login stores its method under PlayfabLoginManager.LoginMethodKey;
            // 0 is the fallback when nothing was stored.
            Assert.Equal((int)LoginMethod.NortaTec, PlayerPrefs.GetInt(PlayfabLoginManager.LoginMethodKey, 0));

            // Reset password answers with an OK dialog whose text confirms the recovery mail;
            // OkCommand closes it.
            m_game.Run("ResetPassword");
            Assert.Equal("Account Recovery Email has been sent", m_game.Do(() => ((Assets.ViewModels.Dialogs.OkDialogViewModel)m_game.View("dialog")).Text));
            m_game.Run("OkCommand");
            // Others find a guest, as this test did.
            LogOutIfRegistered(settings);
            m_game.Run("Header.BackCommand");
        }

        /// <summary>
        /// Logs out through the settings screen only when a registered user is signed in; for a
        /// guest nothing runs. Yes answers the logout confirmation, and the wait holds until the
        /// flag drops.
        /// </summary>
        void LogOutIfRegistered(SettingsViewModel settings)
        {
            if (!m_game.Do(() => settings.IsRegisteredUser))
                return;
            m_game.Run("Logout");
            m_game.Run("YesCommand");
            m_game.Until(() => !settings.IsRegisteredUser);
        }

        [Fact]
        public void AGemPurchaseIsRefusedWithoutGemsAndOwnedWithThem()
        {
            // The profile is captured once, and the later Until polls its AdventuresOwned and
            // CurrentGems.
            var user = m_game.Do(() => Provider.Get<IUserSystem>().CurrentUserProfile);
            // With zero gems, Buy on the first heart bundle must fail with the store's error text,
            // whatever the bundle costs.
            SetGems(0);
            m_game.Run("ShowStore");
            var store = (StoreViewModel)m_game.App.TopLevelView;
            m_game.Run("AvailableHeartBundles[0].Buy");
            m_game.Until(() => store.Error == "You do not have enough Gems!");
            // Back leaves the store for the library, and the next lines cast the top view to the
            // library.
            m_game.Run("Back");

            // 150 gems are set, and CurrentGems must be 0 after the purchase, so this adventure
            // must cost exactly 150.
            SetGems(150);
            var library = (ChooseAdventureViewModel)m_game.App.TopLevelView;
            // The catalog row is found by store item id, because paths address rows by index.
            var row = m_game.Do(() => library.AdventureCatalogs.ToList().FindIndex(a => a.Data.StoreItemId == "TrollTunnels"));
            m_game.Run("AdventureCatalogs[" + row + "].Select");
            // Purchase asks for confirmation, and Yes accepts it.
            m_game.Run("PurchaseCommand");
            m_game.Run("YesCommand");
            m_game.Until(() => user.AdventuresOwned.Contains("TrollTunnels"));
            Assert.Equal(0, user.CurrentGems);
            Assert.True(m_game.Do(() => library.AdventureCatalogs[row].Data.PlayerOwned));

            // A bought adventure starts at once; it is abandoned to get back to the library.
            m_game.Until(() => m_game.App.TopLevelView is AdventureViewModel && m_game.View("dialog") == null);
            m_game.Run("Options.AbandonAdventure");
            m_game.Run("YesCommand");
            m_game.Until(() => m_game.App.TopLevelView is ChooseAdventureViewModel && m_game.View("dialog") == null);
        }

        /// <summary>
        /// Sets the signed-in player's gems (test code only) and lets the game read its account again.
        /// </summary>
        void SetGems(int gems)
        {
            var user = m_game.Do(() => Provider.Get<IUserSystem>().CurrentUserProfile);
            // The balance is set through TitleService. UpdateAccountInfo then has the login
            // manager read the account again, and the wait holds until the profile shows the new
            // count.
            TitleService.SetBalance("GE", gems);
            m_game.Do(() => Provider.Get<ILoginManager>().UpdateAccountInfo(null));
            m_game.Until(() => user.CurrentGems == gems);
        }

        [Fact]
        public void TheTrophyRoomListsAnUnlockedAchievement()
        {
            var library = (ChooseAdventureViewModel)m_game.App.TopLevelView;
            // Unlocks the achievement directly through the signal, for the library's selected
            // character, without playing for it.
            m_game.Do(() => AchievementSignals.RequestAchievmentUnlock.Dispatch("FIRST_LIGHT", library.SelectedCharacter));

            m_game.Run("ShowTrophyRoom");
            var trophies = (TrophyRoomViewModel)m_game.View("view");
            // The trophy room must list it under the Global group.
            Assert.Contains(m_game.Do(() => trophies.Achievements), a => a.Key == "FIRST_LIGHT" && a.GroupId == "Global");
            m_game.Run("Header.BackCommand");
        }
    }
}
