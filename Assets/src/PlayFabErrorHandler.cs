/*
 * Common handling of PlayFab call failures: the error code and message are logged. Callers pass
 * their own result on to their callbacks.
 */
using PlayFab;
using UnityEngine;

public static class PlayFabErrorHandler
{
    public static void HandlePlayFabError(PlayFabError error)
    {
        Debug.LogErrorFormat("PlayFab Error: {0} - {1}", error.Error, error.ErrorMessage);
    }

    public static void HandlePurchaseError(PlayFabError error)
    {
        Debug.LogErrorFormat("PlayFab Purchase Error: {0} - {1}", error.Error, error.ErrorMessage);
    }
}
