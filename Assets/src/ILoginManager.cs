using System;
using NortaTec.Core.Threading;

/// <summary>
/// Signs the player in (automatically at start, or with e-mail and password), registers and signs out.
/// </summary>
public interface ILoginManager
{
    bool IsRegisteredUser { get; }

    bool IsGooglePlayServicesAvailable { get; }

    void Initialize();

    void BeginAutoLoginProcess();

    void LoginWithEmail(Action<ActionAttemptResult> callback, string email, string password);

    void AddUsernameAndPassword(Action<ActionAttemptResult> callback, string username, string password, string email);

    void UpdateAccountInfo(Action<ActionAttemptResult> callback);

    void SendAccountRecoveryEmail(Action<ActionAttemptResult> callback);

    void Logout(Action<ActionAttemptResult> callback);
}
