/*
 * Holds the current user profile. Initialize loads the profile from data persistence, creates a
 * new one when none is returned, and registers it with Provider. A reset replaces, re-registers
 * and saves the profile, and dispatches ProfileReset only if the save succeeds. Login saves the
 * profile before dispatching UserLoggedIn.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core;
using NortaTec.Core.ErrorHandling;
using NortaTec.Core.Services;

namespace NortaTec.Adventures.Systems.User
{
	public class UserSystem : IUserSystem
    {
        private IDataPersistanceSystem m_dataPersistanceSystem;

        public UserProfile CurrentUserProfile { get; protected set; }


        public void Initialize()
        {
            m_dataPersistanceSystem = Provider.Get<IDataPersistanceSystem>();

            CurrentUserProfile = m_dataPersistanceSystem.LoadUserProfile() ?? new UserProfile();

            Provider.Register<UserProfile>(CurrentUserProfile);
        }

        public void ResetUserProfile()
        {
            CurrentUserProfile = new UserProfile();
            // The new instance is registered again so that Provider is given this profile in place
            // of the discarded one.
            Provider.Register<UserProfile>(CurrentUserProfile);

            if (SaveUserProfile())
            {
                UserSignals.ProfileReset.Dispatch();
            }
        }

        public bool SaveUserProfile()
        {
            // The persistence system is fetched from Provider on each call rather than taken from
            // the field set in Initialize.
            return Provider.Get<IDataPersistanceSystem>().Save(CurrentUserProfile);
        }

        public virtual void UserLoggedIn(object playerData, bool autoLogin)
        {
            UpdateLoggedInUserProfile(playerData);

            UserSignals.UserLoggedIn.Dispatch(autoLogin);
        }

        /// <summary>
        /// The base version ignores playerData and only saves the current profile.
        /// </summary>
        public virtual void UpdateLoggedInUserProfile(object playerData)
        {
            SaveUserProfile();
        }
    }
}
