/*
 * Stand-in for the ad service (it lives here because IAdManager is declared in this assembly): no
 * rewarded video is ever available, and the advertising id is the all-zero id a device reports
 * when ad tracking is limited. The store's rewarded-video button (ViewSignals.ShowRewardedVideo) comes here.
 */
using Assets.Signals;
using UnityEngine;

public class StandInAdManager : IAdManager
{
    public StandInAdManager()
    {
        ViewSignals.ShowRewardedVideo.AddListener(ShowRewardedVideo);
    }

    public string AdvertisingId
    {
        get { return "00000000-0000-0000-0000-000000000000"; }
    }

    public bool RewardedVideoAvailable
    {
        get { return false; }
    }

    public void ShowRewardedVideo()
    {
        Debug.Log("Ad service stand-in: no rewarded video available");
    }
}
