/*
 * Holds the current user profile and its lifecycle: login with untyped player data and an
 * auto-login flag, updates, reset, and a save that returns a bool.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Systems.User.Interfaces
{


    public interface IUserSystem
    {
        UserProfile CurrentUserProfile { get; }
        void Initialize();
        void ResetUserProfile();
        bool SaveUserProfile();
        void UserLoggedIn(object playerData, bool autoLogin);
        void UpdateLoggedInUserProfile(object playerData);

    }
}
