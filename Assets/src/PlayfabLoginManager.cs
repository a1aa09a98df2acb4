using System;
using System.Collections;
using NortaTec.Adventures.Data;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.ErrorHandling;
using NortaTec.Core.Extentions;
using NortaTec.Core.Services;
using NortaTec.Core.Threading;
using UnityEngine;

public class PlayfabLoginManager : ILoginManager
{

    public const string DeviceIdKey = "deviceId";

    public const string DeviceIdTypeKey = "deviceItType";

    public const string LoginMethodKey = "loginMethod";    

    private string m_deviceId;

    private DeviceIdType m_deviceIdType;

    private PlayFabDataHeartBeat m_heartbeat = new PlayFabDataHeartBeat();

    private LoginMethod m_preferedLoginMethod;

    private LoginMethod m_currentLoginMethod;

    private LoginType m_loginType;

    public bool IsRegisteredUser { get; private set; }

    public bool IsGooglePlayServicesAvailable { get; private set; }

    public bool IsFacebookAvailable { get; private set; }

    private PlayFab.ClientModels.GetPlayerCombinedInfoRequestParams m_infoRequestParams = new PlayFab.ClientModels.GetPlayerCombinedInfoRequestParams
    {
        GetUserAccountInfo = true,
        GetUserInventory = true,  
        GetUserVirtualCurrency = true,
        GetTitleData = true,
        GetUserReadOnlyData = true
    };

    public void Initialize()
    {
        Provider.Register<IHeartBeatData>(m_heartbeat);

        LoadOrGenerateDeviceId();

        m_preferedLoginMethod = (LoginMethod)PlayerPrefs.GetInt(LoginMethodKey, (int)LoginMethod.None);
        Debug.Log("Prefered Login Method: " + m_preferedLoginMethod);

        IsGooglePlayServicesAvailable = false;
        InitializeAndroid();

        IsFacebookAvailable = false;

    }

    private void InitializeAndroid()
    {
    }

    private void ActivateGooglePlayGamesPlatform()
    {
        var config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
            .RequestEmail()
            .RequestServerAuthCode(false)
            .RequestIdToken()
            .AddOauthScope("profile")
            .Build();

        GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        GooglePlayGames.PlayGamesPlatform.Activate();
    }

    private bool IsPlayServicesAvailable()
    {
        try
        {
            AndroidJavaClass apiClass = new AndroidJavaClass("com.google.android.gms.common.GoogleApiAvailability");
            AndroidJavaObject apiClassInstance = apiClass.CallStatic<AndroidJavaObject>("getInstance");
            AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
            int connectionResult = apiClassInstance.Call<int>("isGooglePlayServicesAvailable", new object[]
             {
                activity
             });

            return (connectionResult == 0);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            return false;
        }        
    }

    private void InitializeFacebook()
    {
        if (!Facebook.Unity.FB.IsInitialized)
        {
            Facebook.Unity.FB.Init(
                () => 
                {
                    if (Facebook.Unity.FB.IsInitialized)
                    {
                        IsFacebookAvailable = true;
                        Facebook.Unity.FB.ActivateApp();
                    }
                    else
                    {
                        IsFacebookAvailable = false;
                        Debug.Log("Failed to Initialize the Facebook SDK");
                    }
                },
                null
            );
        }
        else
        {
            IsFacebookAvailable = true;
            Facebook.Unity.FB.ActivateApp();
        }
    }

    public void BeginAutoLoginProcess()
    {
        if (PlayFab.PlayFabClientAPI.IsClientLoggedIn())
        {
            Debug.Log("Client Already Logged In");
            return;
        }

        m_loginType = LoginType.Auto;

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log(" -- Internet is not reachable -- OfflineLogin --");
            OfflineLogin();
            return;
        }


        Debug.LogFormat("Begin AutoLogin for method: {0}", m_preferedLoginMethod);

        switch (m_preferedLoginMethod)
        {
            case LoginMethod.None:
                BeginPlatformAutoLoginProcess();
                break;
            case LoginMethod.Guest:
                GuestLogin(r =>
                {
                    if (!r.Success)
                    {
                        Debug.Log("Failed to auto login as Guest most likely offline, need to test network connection");
                    }
                }, createAccount: true);
                break;
            case LoginMethod.Google:
                BeginPlatformAutoLoginProcess();
                break;
            case LoginMethod.Facebook:
                BeginFacebookLoginProcess();
                break;
            case LoginMethod.GameCenter:
                BeginPlatformAutoLoginProcess();
                break;
            case LoginMethod.NortaTec:                
                m_currentLoginMethod = m_preferedLoginMethod;
                LoginWithDeviceIdByType(r =>
                {
                    if (!r.Success)
                    {
                        BeginPlatformAutoLoginProcess();
                    }
                },
                createAccount: false);

                break;
            default:
                Debug.LogErrorFormat("Invalid Login Method: {0}", m_preferedLoginMethod);
                BeginPlatformAutoLoginProcess();
                break;
        }
    }

    private void BeginPlatformAutoLoginProcess()
    {
#if UNITY_ANDROID
        Debug.LogFormat("Begin Platform Auto Login for Android");

        if (IsGooglePlayServicesAvailable)
        {
            GooglePlayGames.PlayGamesPlatform.Instance.Authenticate(
                success =>
                {
                    if (success)
                    {
                        PlayFab.Internal.SingletonMonoBehaviour<PlayFab.Internal.PlayFabHttp>.instance.StartCoroutine(
                            WaitForGoogleAuthToken(
                                    authToken =>
                                    {
                                        Debug.Log("Google Platform Authenticated");

                                        PlayFab.PlayFabClientAPI.LoginWithGoogleAccount(
                                            new PlayFab.ClientModels.LoginWithGoogleAccountRequest
                                            {
                                                TitleId = PlayFab.PlayFabSettings.TitleId,
                                                ServerAuthCode = authToken,
                                                InfoRequestParameters = m_infoRequestParams,
                                                CreateAccount = true
                                            },
                                            loginResult =>
                                            {
                                                Debug.Log("Login with Google Success!");
                                                if (loginResult.NewlyCreated)
                                                {
                                                    Debug.Log("Acount Newly Created");
                                                }

                                                LinkDeviceId();

                                                HandleLoginSuccess(loginResult.PlayFabId, loginResult.SessionTicket, loginResult.InfoResultPayload, null);
                                            },
                                            e =>
                                            {
                                                PlayFabErrorHandler.HandlePlayFabError(e);
                                                BeginDeviceAutoLoginProcess();
                                            }
                                        );
                                    }
                                )
                        );
                    }
                    else
                    {
                        Debug.Log("Unable to Authenticate with Google Play Services");
                        BeginDeviceAutoLoginProcess();
                    }
                }
            );
        }
        else
        {
            Debug.Log("Google Play Service Not Available - using device login");
            BeginDeviceAutoLoginProcess();
        }
#endif
    }


    public IEnumerator WaitForGoogleAuthToken(Action<string> onAuthTokenAction)
    {
#if UNITY_ANDROID

        string authToken = GooglePlayGames.PlayGamesPlatform.Instance.GetServerAuthCode();

        int waitTimes = 1;

        while (string.IsNullOrEmpty(authToken) && waitTimes < 20)
        {
            yield return new WaitForSeconds(.1f);
            Debug.Log("Waiting for Auth Token: " + waitTimes++);
            authToken = GooglePlayGames.PlayGamesPlatform.Instance.GetServerAuthCode();
        }       

        onAuthTokenAction.TryExecute(authToken);
#else
        yield return this;
#endif
    }

    private void BeginFacebookLoginProcess()
    {
        LoginWithFacebook(
            r =>
        {
            if (!r.Success)
            {
                Debug.Log("Failed to auto login with DeviceId most likely offline, need to test network connection");
            }
        });
    }

    private void BeginDeviceAutoLoginProcess()
    {
        LoginWithDeviceIdByType(
            r=>
            {
                if (!r.Success)
                {
                    Debug.Log("Failed to auto login with DeviceId most likely offline, need to test network connection");
                }
            },
            true
        );
    }

    /// <summary>
    /// Loads a device Id from prefs by retrieving the saved deviceId and deviceIdType.     
    /// If one if not found generates a new one based on the deviceIdType availability.
    /// </summary>
    private void LoadOrGenerateDeviceId()
    {
        m_deviceId = PlayerPrefs.GetString(DeviceIdKey, string.Empty);
        m_deviceIdType = (DeviceIdType)PlayerPrefs.GetInt(DeviceIdTypeKey, (int)DeviceIdType.None);

        if (string.IsNullOrEmpty(m_deviceId))
        {
            m_deviceId = PlayFab.PlayFabSettings.DeviceUniqueIdentifier;
            m_deviceIdType = DeviceIdType.Android;

            PlayerPrefs.SetString(DeviceIdKey, m_deviceId);
            PlayerPrefs.SetInt(DeviceIdTypeKey, (int)m_deviceIdType);
            PlayerPrefs.Save();
        }

        Debug.LogFormat("Device Id Type = {0} / Device Id = {1}", m_deviceIdType, m_deviceId);
    }

    public void GuestLogin(Action<ActionAttemptResult> callback, bool createAccount)
    {
        if (AllowedToLogin())
        {
            Debug.LogFormat("Attempting GuestLogin: {0} / {1} / {2}", m_deviceId, m_deviceIdType, createAccount);

            m_currentLoginMethod = LoginMethod.Guest;
            LoginWithDeviceIdByType(callback, createAccount);
        }
        else
        {
            string message = "Cannot perform GuestLogin: user already logged in";
            Debug.LogError(message);
            callback.TryExecute(new ActionAttemptResult
            {
                ErrorMessage = message
            });
        }
    }

    public void LoginWithEmail(Action<ActionAttemptResult> callback, string email, string password)
    {
#if UNITY_ANDROID
        Debug.LogFormat("Attempting Email Login: {0}", email);

        m_loginType = LoginType.Manual;
        m_currentLoginMethod = LoginMethod.NortaTec;
        PlayFab.ClientModels.LoginWithEmailAddressRequest request = new PlayFab.ClientModels.LoginWithEmailAddressRequest
        {
            TitleId = PlayFab.PlayFabSettings.TitleId,
            Email = email,
            Password = password,
            InfoRequestParameters = m_infoRequestParams
        };

        PlayFab.PlayFabClientAPI.LoginWithEmailAddress(request,
            r =>
            {
                Debug.LogFormat("Login Email Success: {0}", email);
                LinkDeviceId();
                HandleLoginSuccess(r.PlayFabId, r.SessionTicket, r.InfoResultPayload, callback);
            },
            e =>
            {
                HandleLoginError(e, callback);
            }
        );
#endif
    }

    public void LoginWithFacebook(Action<ActionAttemptResult> callback)
    {
#if UNITY_ANDROID
        Debug.Log("Attempting Facebook Login");
        m_loginType = LoginType.Auto;
        m_currentLoginMethod = LoginMethod.Facebook;
        var perms = new System.Collections.Generic.List<string>() { "public_profile" };
        Facebook.Unity.FB.LogInWithReadPermissions(perms, fbres =>
        {
            if (Facebook.Unity.FB.IsLoggedIn)
            {
                var request = new PlayFab.ClientModels.LoginWithFacebookRequest
                {
                    AccessToken = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString,
                    CreateAccount = true,
                    TitleId = PlayFab.PlayFabSettings.TitleId,
                    InfoRequestParameters = m_infoRequestParams
                };

                PlayFab.PlayFabClientAPI.LoginWithFacebook(request,
                    r =>
                    {
                        Debug.Log("Login Facebook Success");
                        LinkDeviceId();
                        HandleLoginSuccess(r.PlayFabId, r.SessionTicket, r.InfoResultPayload, callback);
                    },
                    e =>
                    {
                        HandleLoginError(e, callback);
                    }
                );
            }
            else
            {
                var error = new PlayFab.PlayFabError
                {
                    Error = PlayFab.PlayFabErrorCode.UnknownError,
                    ErrorMessage = "Unable to login to Facebook"
                };

                HandleLoginError(error, callback);
            }
        });
#endif
    }

    public void Register(Action<ActionAttemptResult> callback, string username, string password, string email)
    {
        m_currentLoginMethod = LoginMethod.NortaTec;

#if UNITY_ANDROID
        PlayFab.ClientModels.RegisterPlayFabUserRequest request = new PlayFab.ClientModels.RegisterPlayFabUserRequest
        {
            TitleId = PlayFab.PlayFabSettings.TitleId,
            Username = username,
            Password = password,
            Email = email,
            RequireBothUsernameAndEmail = true
        };

        PlayFab.PlayFabClientAPI.RegisterPlayFabUser(request,
            r =>
            {
                HandleRegistrationSuccess(r, callback);
            },
            e =>
            {
                HandleRegistrationError(e, callback);
            }
        );
#endif
    }

    public void AddUsernameAndPassword(Action<ActionAttemptResult> callback, string username, string password, string email)
    {
#if UNITY_ANDROID
        PlayFab.ClientModels.AddUsernamePasswordRequest request = new PlayFab.ClientModels.AddUsernamePasswordRequest
        {
            Username = username,
            Password = password,
            Email = email
        };

        PlayFab.PlayFabClientAPI.AddUsernamePassword(request,
            r =>
            {
                if (m_preferedLoginMethod == LoginMethod.Guest || m_preferedLoginMethod == LoginMethod.None)
                {
                    m_currentLoginMethod = LoginMethod.NortaTec;
                    UpdatePreferedLoginMethod(m_currentLoginMethod);
                }                
                UpdateAccountInfo(callback);
            },
            e =>
            {
                HandleRegistrationError(e, callback);
            }
        );
#endif
    }

    #region External Account

    public void ConnectGoogleAccount(Action<ActionAttemptResult> callback)
    {
#if UNITY_ANDROID
        if (IsGooglePlayServicesAvailable)
        {
            if (!GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
            {
                Social.localUser.Authenticate(
                    (bool success, string msg) =>
                    {
                        if (success)
                        {
                            LinkGoogleAccount(callback);
                        }
                        else
                        {
                            Debug.Log("Failed: Social.localUser.Authenticate: " + msg);
                            callback.TryExecute(ActionAttemptResult.Error(string.Format("Failed: Social.localUser.Authenticate: " + msg)));
                        }
                    }
                );
            }
            else
            {
                LinkGoogleAccount(callback);
            }
        }
        else
        {
            Debug.Log("Cannot Connect Google Account: Play Services not available");
            callback.TryExecute(ActionAttemptResult.Error("Google Play Services Not Available"));
        }
#endif
    }
    
    public void UpdateAccountInfo(Action<ActionAttemptResult> callback)
    {

        GetPlayerCombinedInfo((ActionAttemptResult r, PlayFab.ClientModels.GetPlayerCombinedInfoResultPayload playerInfo) =>
        {
            if (r.Success)
            {
                PlayFabSessionData.UserAccountInfo = playerInfo.AccountInfo;

                DetermineIsUserRegistered();
                Provider.Get<IUserSystem>().UpdateLoggedInUserProfile(playerInfo);              
            }

            callback.TryExecute(r);
        });
    }

    private void LinkGoogleAccount(Action<ActionAttemptResult> callback)
    {

        if (IsGooglePlayServicesAvailable)
        {
            PlayFab.Internal.SingletonMonoBehaviour<PlayFab.Internal.PlayFabHttp>.instance.StartCoroutine(
                WaitForGoogleAuthToken(
                        authToken =>
                        {
                            Debug.Log("Attempting to link Google Account with PlayFab");

                            PlayFab.PlayFabClientAPI.LinkGoogleAccount(
                                new PlayFab.ClientModels.LinkGoogleAccountRequest
                                {
                                    ServerAuthCode = authToken,
                                    ForceLink = true
                                },
                                loginResult =>
                                {
                                    Debug.Log("Link with Google Success!");

                                    UpdatePreferedLoginMethod(LoginMethod.Google);
                                    UpdateAccountInfo(callback);
                                },
                                e =>
                                {
                                    Debug.Log("Link with Google Failed!");
                                    PlayFabErrorHandler.HandlePlayFabError(e);
                                    callback.TryExecute(ActionAttemptResult.Error(string.Format($"Failed to Link with Google: {e.Error}")));
                                }
                            );
                        }
                    )
            );
        }
        else
        {
            Debug.Log("Cannot Link with Google - Google Play Service Not Available");
            callback.TryExecute(ActionAttemptResult.Error("Google Play Services Not Available"));
        }

    }

    public void DisconnectGoogleAccount(Action<ActionAttemptResult> callback)
    {
        if (IsGooglePlayServicesAvailable)
        {
            PlayFab.Internal.SingletonMonoBehaviour<PlayFab.Internal.PlayFabHttp>.instance.StartCoroutine(
                WaitForGoogleAuthToken(
                        authToken =>
                        {
                            Debug.Log("Attempting to un-link Google Account with PlayFab");

                            PlayFab.PlayFabClientAPI.UnlinkGoogleAccount(
                                new PlayFab.ClientModels.UnlinkGoogleAccountRequest
                                {
                                },
                                r =>
                                {
                                    Debug.Log("Un-Link Google Success!");
                                    GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
                                    UpdateAccountInfo(callback);

                                    if (m_preferedLoginMethod == LoginMethod.Google)
                                    {
                                        UpdatePreferedLoginMethod(LoginMethod.Guest);
                                    }
                                },
                                e =>
                                {
                                    Debug.Log("Un-Link Google Failed!");
                                    PlayFabErrorHandler.HandlePlayFabError(e);
                                    callback.TryExecute(ActionAttemptResult.Error(string.Format($"Failed to Un-Link Google: {e.Error}")));
                                }
                            );
                        }
                    )
            );
        }
        else
        {
            Debug.Log("Cannot Un-Link Google - Google Play Service Not Available");
            callback.TryExecute(ActionAttemptResult.Error("Google Play Services Not Available"));
        }
    }   

    public void ConnectFacebookAccount(Action<ActionAttemptResult> callback)
    {
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            LinkFacebookAccount(callback);
        }
        else
        {
            var perms = new System.Collections.Generic.List<string>() { "public_profile" };
            Facebook.Unity.FB.LogInWithReadPermissions(perms, fbres =>
            {
                if (Facebook.Unity.FB.IsLoggedIn)
                {
                    LinkFacebookAccount(callback);
                }
                else
                {
                    Debug.Log("Link with Facebook Failed!");
                    callback.TryExecute(ActionAttemptResult.Error(string.Format($"Failed to Link with Facebook: {fbres.Error}")));
                }
            });
        }
    }

    private void LinkFacebookAccount(Action<ActionAttemptResult> callback)
    {
        PlayFab.PlayFabClientAPI.LinkFacebookAccount(
            new PlayFab.ClientModels.LinkFacebookAccountRequest
            {
                AccessToken = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString,
                ForceLink = true
            },
            r =>
            {
                Debug.Log("Link with Facebook Success!");

                UpdatePreferedLoginMethod(LoginMethod.Facebook);
                UpdateAccountInfo(callback);
            },
            e =>
            {
                Debug.Log("Link with Facebook Failed!");
                PlayFabErrorHandler.HandlePlayFabError(e);
                callback.TryExecute(ActionAttemptResult.Error(string.Format($"Failed to Link with Facebook: {e.Error}")));
            }
        );
    }

    public void DisconnectFacebookAccount(Action<ActionAttemptResult> callback)
    {
        PlayFab.PlayFabClientAPI.UnlinkFacebookAccount(
            new PlayFab.ClientModels.UnlinkFacebookAccountRequest
            {
            },
            r =>
            {
                Debug.Log("Un-Link Facebook Success!");

                if (Facebook.Unity.FB.IsLoggedIn)
                {
                    Facebook.Unity.FB.LogOut();
                }

                UpdateAccountInfo(callback);

                if (m_preferedLoginMethod == LoginMethod.Facebook)
                {
                    UpdatePreferedLoginMethod(LoginMethod.Guest);
                }
            },
            e =>
            {
                Debug.Log("Un-Link Facebook Failed!");
                PlayFabErrorHandler.HandlePlayFabError(e);
                callback.TryExecute(ActionAttemptResult.Error(string.Format($"Failed to Un-Link Facebook: {e.Error}")));
            }
        );
    }

    #endregion

    public void SendAccountRecoveryEmail(Action<ActionAttemptResult> callback)
    {

        PlayFab.ClientModels.SendAccountRecoveryEmailRequest request = new PlayFab.ClientModels.SendAccountRecoveryEmailRequest
        {
            Email = PlayFabSessionData.UserAccountInfo.PrivateInfo.Email,
            TitleId = PlayFab.PlayFabSettings.TitleId
        };

        PlayFab.PlayFabClientAPI.SendAccountRecoveryEmail(request,
            result =>
            {
                callback.TryExecute(ActionAttemptResult.SuccessResult());
            },
            error =>
            {
                PlayFabErrorHandler.HandlePlayFabError(error);
                callback.TryExecute(ActionAttemptResult.Error("Unable to send account recovery email"));
            }
        );
    }

    public void Logout(Action<ActionAttemptResult> callback)
    {

        if (!IsRegisteredUser)
        {
            callback.TryExecute(ActionAttemptResult.Error("User is not registered"));
            return;
        }

        if (IsGooglePlayServicesAvailable && GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
        {
            GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
        }

        UnLinkDeviceId(
            r =>
            {
                if (r.Success)
                {
                    PlayFab.Internal.PlayFabHttp.SetAuthKey(null);
                    PlayFabSessionData.Clear();
                    m_currentLoginMethod = LoginMethod.None;
                    UpdatePreferedLoginMethod(m_currentLoginMethod);
                    IsRegisteredUser = false;
                    NortaTec.Adventures.Data.AdventureSignals.UserSignals.UserLoggedOut.Dispatch();

                    m_loginType = LoginType.Manual;
                    LoginWithDeviceIdByType(callback, true);
                }
                else
                {
                    callback.TryExecute(r);
                }
            }
        );
    }

    private void LoginWithDeviceIdByType(Action<ActionAttemptResult> callback, bool createAccount)
    {
        switch (m_deviceIdType)
        {
            case DeviceIdType.Custom:
                LoginWithCustomId(callback, createAccount);
                break;
            case DeviceIdType.Android:
                LoginWithAndroidId(callback, createAccount);
                break;
            case DeviceIdType.iOS:
                LoginWithIOSDeviceID(callback, createAccount);
                break;
            case DeviceIdType.None:
                Debug.LogError("DeviceTypeId set to None");
                LoginWithCustomId(callback, createAccount);
                break;
            default:
                Debug.LogErrorFormat("Invalid DeviceTypeId: {0}", m_deviceIdType);
                LoginWithCustomId(callback, createAccount);
                break;
        }
    }

    private void LoginWithCustomId(Action<ActionAttemptResult> callback, bool createAccount)
    {
        ProfileTimer.Mark("LoginManagerHook.LoginWithCustomId - Start");

        Debug.LogFormat("Attempting Login by CustomId");

        PlayFab.ClientModels.LoginWithCustomIDRequest request = new PlayFab.ClientModels.LoginWithCustomIDRequest
        {
            TitleId = PlayFab.PlayFabSettings.TitleId,
            CustomId = m_deviceId,
            CreateAccount = createAccount,
            InfoRequestParameters = m_infoRequestParams
        };

        PlayFab.PlayFabClientAPI.LoginWithCustomID(request,
            r =>
            {
                Debug.Log("Login with CustomId Success");
                HandleLoginSuccess(r.PlayFabId, r.SessionTicket, r.InfoResultPayload, callback);
            },
            e =>
            {
                HandleLoginError(e, callback);
            }
        );
    }

    private void LoginWithAndroidId(Action<ActionAttemptResult> callback, bool createAccount)
    {
        ProfileTimer.Mark("LoginManagerHook.LoginWithAndroidId - Start");

        Debug.LogFormat("Attempting Login by AndroidId");

        PlayFab.ClientModels.LoginWithAndroidDeviceIDRequest request = new PlayFab.ClientModels.LoginWithAndroidDeviceIDRequest
        {
            TitleId = PlayFab.PlayFabSettings.TitleId,
            AndroidDeviceId = m_deviceId,
            CreateAccount = createAccount,
            InfoRequestParameters = m_infoRequestParams
        };

        PlayFab.PlayFabClientAPI.LoginWithAndroidDeviceID(request,
            r =>
            {
                Debug.Log("Login with AndroidId Success");
                HandleLoginSuccess(r.PlayFabId, r.SessionTicket, r.InfoResultPayload, callback);
            },
            e =>
            {
                HandleLoginError(e, callback);
            }
        );
    }

    private void LoginWithIOSDeviceID(Action<ActionAttemptResult> callback, bool createAccount)
    {
        ProfileTimer.Mark("LoginManagerHook.LoginWithIOSDeviceID - Start");

        Debug.LogFormat("Attempting Login by iOSId");

        PlayFab.ClientModels.LoginWithIOSDeviceIDRequest request = new PlayFab.ClientModels.LoginWithIOSDeviceIDRequest
        {
            TitleId = PlayFab.PlayFabSettings.TitleId,
            DeviceId = m_deviceId,
            CreateAccount = createAccount,
            InfoRequestParameters = m_infoRequestParams
        };

        PlayFab.PlayFabClientAPI.LoginWithIOSDeviceID(request,
            r =>
            {
                Debug.Log("Login with IOSId Success");
                HandleLoginSuccess(r.PlayFabId, r.SessionTicket, r.InfoResultPayload, callback);
            },
            e =>
            {
                HandleLoginError(e, callback);
            });
    }

    private void LinkDeviceId()
    {
        switch (m_deviceIdType)
        {
            case DeviceIdType.Custom:
                LinkCustomDeviceId();
                break;
            case DeviceIdType.Android:
                LinkAndroidDeviceId();
                break;
            case DeviceIdType.iOS:
                LinkIOSDeviceId();
                break;
            case DeviceIdType.None:
                Debug.LogError("Cannot Link Device: DeviceTypeId set to None");
                break;
            default:
                Debug.LogErrorFormat("Cannot Link Device: Invalid DeviceTypeId: {0}", m_deviceIdType);
                break;
        }
    }

    private void LinkCustomDeviceId()
    {
        PlayFab.ClientModels.LinkCustomIDRequest request = new PlayFab.ClientModels.LinkCustomIDRequest
        {
            CustomId = m_deviceId,
            ForceLink = true
        };

        PlayFab.PlayFabClientAPI.LinkCustomID(request,
            r =>
            {
                Debug.Log("CustomDeviceId linked");
            },
            PlayFabErrorHandler.HandlePlayFabError);
    }

    private void LinkAndroidDeviceId()
    {
        PlayFab.ClientModels.LinkAndroidDeviceIDRequest request = new PlayFab.ClientModels.LinkAndroidDeviceIDRequest
        {
            AndroidDeviceId = m_deviceId,
            ForceLink = true
        };

        PlayFab.PlayFabClientAPI.LinkAndroidDeviceID(request,
            r =>
            {
                Debug.Log("AndroidDeviceId linked");
            },
            PlayFabErrorHandler.HandlePlayFabError);
    }

    private void LinkIOSDeviceId()
    {
        PlayFab.ClientModels.LinkIOSDeviceIDRequest request = new PlayFab.ClientModels.LinkIOSDeviceIDRequest
        {
            DeviceId = m_deviceId,
            ForceLink = true
        };

        PlayFab.PlayFabClientAPI.LinkIOSDeviceID(request,
            r =>
            {
                Debug.Log("IOSevivedId linked");
            },
            PlayFabErrorHandler.HandlePlayFabError);
    }

    /// <summary>
    /// Used to free up accounts that were already using a deviceId.
    /// On Logout we need to get the user off playfab that has all their Metarcade data attached
    /// then we can login with deviceId to get a fresh start
    /// </summary>
    private void UnLinkDeviceId(Action<ActionAttemptResult> callback)
    {
        switch (m_deviceIdType)
        {
            case DeviceIdType.Custom:
                UnLinkCustomDeviceId(callback);
                break;
            case DeviceIdType.Android:
                UnLinkAndroidDeviceId(callback);
                break;
            case DeviceIdType.iOS:
                UnLinkIOSDeviceId(callback);
                break;
            case DeviceIdType.None:
                Debug.LogError("Cannot UnLink Device: DeviceTypeId set to None");
                callback.TryExecute(ActionAttemptResult.Error("Cannot UnLink Device: DeviceType.None"));
                break;
            default:
                Debug.LogErrorFormat("Cannot UnLink Device: Invalid DeviceTypeId: {0}", m_deviceIdType);
                callback.TryExecute(ActionAttemptResult.Error("Cannot UnLink Device: Invalid DeviceTypeId"));
                break;
        }
    }

    private void UnLinkCustomDeviceId(Action<ActionAttemptResult> callback)
    {
        PlayFab.ClientModels.UnlinkCustomIDRequest request = new PlayFab.ClientModels.UnlinkCustomIDRequest
        {
            CustomId = m_deviceId
        };


        PlayFab.PlayFabClientAPI.UnlinkCustomID(request,
            r =>
            {
                Debug.Log("CustomDeviceId un-linked");
                callback.TryExecute(ActionAttemptResult.SuccessResult());
            },
            e =>
            {
                PlayFabErrorHandler.HandlePlayFabError(e);
                callback.TryExecute(ActionAttemptResult.FailResult());
            }
        );
    }

    private void UnLinkAndroidDeviceId(Action<ActionAttemptResult> callback)
    {
        PlayFab.ClientModels.UnlinkAndroidDeviceIDRequest request = new PlayFab.ClientModels.UnlinkAndroidDeviceIDRequest
        {
            AndroidDeviceId = m_deviceId
        };

        PlayFab.PlayFabClientAPI.UnlinkAndroidDeviceID(request,
            r =>
            {
                Debug.Log("AndroidDeviceId un-linked");
                callback.TryExecute(ActionAttemptResult.SuccessResult());
            },
            e =>
            {
                PlayFabErrorHandler.HandlePlayFabError(e);
                callback.TryExecute(ActionAttemptResult.FailResult());
            }
        );
    }

    private void UnLinkIOSDeviceId(Action<ActionAttemptResult> callback)
    {
        PlayFab.ClientModels.UnlinkIOSDeviceIDRequest request = new PlayFab.ClientModels.UnlinkIOSDeviceIDRequest
        {
            DeviceId = m_deviceId
        };

        PlayFab.PlayFabClientAPI.UnlinkIOSDeviceID(request,
            r =>
            {
                Debug.Log("IOSDeviceId un-linked");
                callback.TryExecute(ActionAttemptResult.SuccessResult());
            },
            e =>
            {
                PlayFabErrorHandler.HandlePlayFabError(e);
                callback.TryExecute(ActionAttemptResult.FailResult());
            }
        );
    }

    private bool AllowedToLogin()
    {
        if (PlayFab.PlayFabClientAPI.IsClientLoggedIn())
        {
            return false;
        }

        return true;
    }

    private void HandleRegistrationSuccess(PlayFab.ClientModels.RegisterPlayFabUserResult result, Action<ActionAttemptResult> callback)
    {
        LinkDeviceId();

        GetPlayerCombinedInfo((r, info) =>
        {
            if (r.Success)
            {
                HandleLoginSuccess(result.PlayFabId, result.SessionTicket, info, callback);
            }
            else
            {
                callback.TryExecute(r);
            }
        });
    }

    private void HandleRegistrationError(PlayFab.PlayFabError e, Action<ActionAttemptResult> callback)
    {
        PlayFabErrorHandler.HandlePlayFabError(e);
        string errorMessage = string.Empty;
        switch (e.Error)
        {
            case PlayFab.PlayFabErrorCode.InvalidParams:
                errorMessage = "Registration Failed: " + e.ErrorMessage;
                break;
            case PlayFab.PlayFabErrorCode.InvalidTitleId:
                errorMessage = "Registration Failed: Invalid Title Id";
                break;
            case PlayFab.PlayFabErrorCode.EmailAddressNotAvailable:
                errorMessage = "Registration Failed: Email Address Not Available";
                break;
            case PlayFab.PlayFabErrorCode.InvalidEmailAddress:
                errorMessage = "Registration Failed: Invalid Email Address";
                break;
            case PlayFab.PlayFabErrorCode.UsernameNotAvailable:
                errorMessage = "Registration Failed: Username not Available";
                break;
            case PlayFab.PlayFabErrorCode.InvalidUsername:
                errorMessage = "Registration Failed: " + e.ErrorMessage;
                break;
            case PlayFab.PlayFabErrorCode.InvalidPassword: // meaningless error              
                errorMessage = "Registration Failed: " + e.ErrorMessage;
                break;
            case (PlayFab.PlayFabErrorCode)1234:
                errorMessage = "Registration Failed: " + e.ErrorMessage;
                break;
            case (PlayFab.PlayFabErrorCode)1193:
                errorMessage = "Registration Failed: " + e.ErrorMessage;
                break;
            default:
                errorMessage = "Registration Failed: Error Code - " + e.Error;
                break;
        }

        callback.TryExecute(new ActionAttemptResult
        {
            ErrorMessage = errorMessage
        });
    }

    private void HandleLoginSuccess(string playFabId, string sessionTicket, PlayFab.ClientModels.GetPlayerCombinedInfoResultPayload playerInfo, Action<ActionAttemptResult> callback)
    {
        ProfileTimer.Mark("HandleLoginSuccess");

        UpdatePreferedLoginMethod(m_currentLoginMethod);

        PlayFabSessionData.PlayFabId = playFabId;
        PlayFabSessionData.SessionTicket = sessionTicket;
        PlayFabSessionData.UserAccountInfo = playerInfo.AccountInfo;

        m_heartbeat.Start(playerInfo.TitleData);

        DetermineIsUserRegistered();        

        Provider.Get<IUserSystem>().UserLoggedIn(playerInfo, m_loginType == LoginType.Auto);
        callback.TryExecute(new ActionAttemptResult { Success = true });
    }

    private void HandleLoginError(PlayFab.PlayFabError e, Action<ActionAttemptResult> callback)
    {
        PlayFabErrorHandler.HandlePlayFabError(e);
        string errorMessage = string.Empty;
        switch (e.Error)
        {
            case PlayFab.PlayFabErrorCode.InvalidParams:
                errorMessage = "Login Failed: " + e.ErrorMessage;
                break;
            case PlayFab.PlayFabErrorCode.InvalidTitleId:
                errorMessage = "Login Failed: Invalid Title Id";
                break;
            case PlayFab.PlayFabErrorCode.AccountNotFound:
                errorMessage = "Login Failed: Account Not Found";
                break;
            case PlayFab.PlayFabErrorCode.AccountBanned:
                errorMessage = "Login Failed: Account Banned";
                break;
            case PlayFab.PlayFabErrorCode.InvalidUsernameOrPassword:
                errorMessage = "Login Failed: Invalid Username or Password";
                break;
            case PlayFab.PlayFabErrorCode.UnknownError:
                errorMessage = string.Format("Login Failed: Error Code - {0}. Message - {1}", e.Error, e.ErrorMessage);
                break;
            default:
                errorMessage = "Login Failed: Error Code - " + e.Error;
                break;
        }

        // Only a failed start login goes on offline; a failed login the user asked for leaves the session as it was.
        if (m_loginType == LoginType.Auto)
        {
            OfflineLogin();
        }

        callback.TryExecute(new ActionAttemptResult
        {
            ErrorMessage = errorMessage
        });
    }

    private void OfflineLogin()
    {
        m_heartbeat.Start(null);

        DetermineIsUserRegistered();        

        NortaTec.Adventures.Data.AdventureSignals.UserSignals.UserInventoryUpdated.Dispatch();

        Provider.Get<IUserSystem>().UserLoggedIn(null, m_loginType == LoginType.Auto);
    }

    private void UpdatePreferedLoginMethod(LoginMethod loginMethod)
    {
        m_preferedLoginMethod = loginMethod;

        PlayerPrefs.SetInt(LoginMethodKey, (int)m_preferedLoginMethod);
        PlayerPrefs.Save();
    }


    private void GetPlayerCombinedInfo(Action<ActionAttemptResult, PlayFab.ClientModels.GetPlayerCombinedInfoResultPayload> callback)
    {
        if (PlayFab.PlayFabClientAPI.IsClientLoggedIn())
        {
            PlayFab.ClientModels.GetPlayerCombinedInfoRequest request = new PlayFab.ClientModels.GetPlayerCombinedInfoRequest
            {
                PlayFabId = PlayFabSessionData.PlayFabId,
                InfoRequestParameters = m_infoRequestParams
            };

            PlayFab.PlayFabClientAPI.GetPlayerCombinedInfo(request,
                r =>
                {
                    callback.Invoke(ActionAttemptResult.SuccessResult(), r.InfoResultPayload);
                },
                e =>
                {
                    PlayFabErrorHandler.HandlePlayFabError(e);

                    callback.Invoke(ActionAttemptResult.Error("Unable to get UserAccountInfo"), null);
                }
            );
        }
    }

    private void DetermineIsUserRegistered()
    {
        IsRegisteredUser = (PlayFabSessionData.UserAccountInfo != null && !string.IsNullOrEmpty(PlayFabSessionData.UserAccountInfo.Username));
    }
}
