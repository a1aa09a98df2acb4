/// <summary>
/// Ad service contract: advertising id, rewarded-video availability, show call.
/// </summary>
public interface IAdManager
{
    string AdvertisingId
    {
        get;
    }

    bool RewardedVideoAvailable
    {
        get;
    }

    void ShowRewardedVideo();
}
