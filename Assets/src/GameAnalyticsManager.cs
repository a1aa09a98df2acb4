/*
 * Turns game signals into GameAnalytics events and keeps no state of its own. Awake subscribes
 * handlers to store, adventure, character and navigation signals. Store handlers send business and
 * resource events built from fixed currency and item-type codes. Adventure handlers send
 * progression events keyed by adventure id, scored with the adventure's VisitedRoomCount. Several
 * handlers also send colon-separated design events.
 */
using System;
using UnityEngine;
using GameAnalyticsSDK;
using NortaTec.Adventures.Data;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

public class GameAnalyticsManager : MonoBehaviour {

    /// <summary>
    /// These strings are the names recorded with each event. Changing one changes how new events
    /// are grouped.
    /// </summary>
    public const string UsdCode = "USD";
    public const string ShopCartTypeCode = "shop";

    /// <summary>
    /// Currency names used in resource events.
    /// </summary>
    public const string HeartsCode = "hearts";
    public const string GemsCode = "gems";
    public const string GoldCode = "gold";
    public const string LevelPointsCode = "levelPoints";

    /// <summary>
    /// Item-type names used in business and resource events.
    /// </summary>
    public const string HeartsItemType = "hearts";
    public const string GemsItemType = "gems";
    public const string VanityItemType = "vanity";
    public const string RewardedAdsItemType = "rewardedAds";
    public const string PurchaseItemType = "purchase";
    public const string FullAdventureItemType = "fullAdventure";
    public const string HeartPlayItemType = "heartPlayAdv";
    public const string MerchantItemType = "merchantItem";
    public const string AttributesItemType = "attributes";  //level up

    // Use this for initialization
    void Awake()
    {
        // Subscribing in Awake gets handlers in place before other objects' Start methods can
        // raise signals.
        RegisterForSignals();
    }

    private void RegisterForSignals()
    {
        StoreSignals.SpentRealMoneyForBundleItem.AddListener(SpentRealMoneyForBundleItemHandler);
        StoreSignals.SpentHeartsToPlayAdventure.AddListener(SpentHeartsToPlayAdventureHandler);
        StoreSignals.SpentGemsToPurchaseAdventure.AddListener(SpentGemsToPurchaseAdventureHandler);
        StoreSignals.GainedHeartsForRewardedAd.AddListener(GainedHeartsForRewardedAdHandler);
        StoreSignals.SpentLevelPointsOnAttribute.AddListener(SpentLevelPointsOnAttributeHandler);

        AdventureSignals.AdventureStarted.AddListener(AdventureStartedHandler);
        AdventureSignals.AdventureComplete.AddListener(AdventureCompleteHandler);
        AdventureSignals.AdventureAbandoned.AddListener(AdventureAbandonedHandler);
        AdventureSignals.AbandonPausedAdventure.AddListener(AbandonPausedAdventureHandler);
        AdventureSignals.AdventurePaused.AddListener(AdventurePausedHandler);
        AdventureSignals.AdventureResumed.AddListener(AdventureResumedHandler);

        CharacterSignals.CharacterCreated.AddListener(CharacterCreatedHandler);
        CharacterSignals.CharacterDeleted.AddListener(CharacterDeletedHandler);

        NavigationSignals.NavigatedToAdventureDetails.AddListener(NavigatedToAdventureDetailsHandler);
    }

    private void NavigatedToAdventureDetailsHandler(string adventureId)
    {
        // Design ids are colon-separated. For example, adventure "cave" gives "inAdvLobby:cave".
        string eventId = String.Format("{0}:{1}", "inAdvLobby", adventureId);
        GameAnalytics.NewDesignEvent(eventId);
    }

    private void CharacterCreatedHandler(Character character)
    {
        // Creations are grouped by race name, for example "charCreated:Elf".
        string eventId = String.Format("{0}:{1}", "charCreated", character.Race.Name);
        GameAnalytics.NewDesignEvent(eventId);
    }

    private void CharacterDeletedHandler(Character character)
    {
        string eventId = String.Format("{0}:{1}", "charDeleted", character.Race.Name);
        GameAnalytics.NewDesignEvent(eventId);
    }

    private void AdventureResumedHandler(IAdventureContext context)
    {
        // The room count is sent as the design event value, so "resume:<id>" carries how far the
        // player had got.
        int visitedRoomCount = (int)context.Adventure.Global.GetAttributeValueOrZero("VisitedRoomCount");
		string eventId = String.Format("{0}:{1}", "resume", context.Adventure.Id);
        GameAnalytics.NewDesignEvent(eventId, visitedRoomCount);
    }

    private void AdventurePausedHandler(IAdventureContext context)
    {
        int visitedRoomCount = (int)context.Adventure.Global.GetAttributeValueOrZero("VisitedRoomCount");
        string eventId = String.Format("{0}:{1}", "pause", context.Adventure.Id);
        GameAnalytics.NewDesignEvent(eventId, visitedRoomCount);
    }

    private void AbandonPausedAdventureHandler(string adventureId, string characterId)
    {
        // This signal brings no adventure context, so the failed progression gets score 0 instead
        // of a room count.
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, adventureId, 0);
        string eventId = String.Format("{0}:{1}", "abandon", adventureId);
        GameAnalytics.NewDesignEvent(eventId);
    }

    private void AdventureAbandonedHandler(IAdventureContext context)
    {
        int visitedRoomCount = (int)context.Adventure.Global.GetAttributeValueOrZero("VisitedRoomCount");
        // Abandoning a live adventure sends a failed progression scored by room count, plus the
        // same "abandon" design event as the paused case.
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, context.Adventure.Id, visitedRoomCount);
        string eventId = String.Format("{0}:{1}", "abandon", context.Adventure.Id);
        GameAnalytics.NewDesignEvent(eventId);
    }

    private void AdventureCompleteHandler(IAdventureContext context)
    {
        var visitedRoomCount = (int)context.Adventure.Global.GetAttributeValueOrZero("VisitedRoomCount");
        // Any status other than Success is reported as a failure, with the same room-count
        // score.
        if (context.Status == CompleteAdventureStatus.Success)
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, context.Adventure.Id, visitedRoomCount);
        }
        else 
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, context.Adventure.Id, visitedRoomCount);
        }
    }

    private void AdventureStartedHandler(IAdventureContext context)
    {
        // Start carries no score. The later Complete or Fail events use the same adventure id.
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, context.Adventure.Id);
    }

    private void SpentRealMoneyForBundleItemHandler(BundleItemModel item)
    {
        // The bundle type picks the item type; any type not listed falls back to "purchase".
        string eventName = GetItemTypeFromBundleType(item.BundleType);

        GameAnalytics.NewBusinessEvent(UsdCode, item.RealCost, eventName, item.StoreItemId, ShopCartTypeCode);

        // Bundle contents are reported as Source resources only when positive. For example, 100
        // gems and 0 hearts sends a single gem event.
        if (item.GemsIncluded > 0)
        {
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, GemsCode, item.GemsIncluded, PurchaseItemType, item.StoreItemId);
        }

        if (item.HeartsIncluded > 0)
        {
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, HeartsCode, item.HeartsIncluded, PurchaseItemType, item.StoreItemId);
        }
    }

    private string GetItemTypeFromBundleType(BundleType bundleType)
    {
        switch (bundleType)
        {
            case BundleType.Gems:
                return GemsItemType;
            case BundleType.Hearts:
                return HeartsItemType;
            case BundleType.Vanity:
                return VanityItemType;
            default:
                return PurchaseItemType;
        }
    }

    /// <summary>
    /// Level points leave the economy as a Sink, with both item type and item id set to
    /// "attributes".
    /// </summary>
    private void SpentLevelPointsOnAttributeHandler(int levelPointAmount)
    {
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, LevelPointsCode, levelPointAmount, AttributesItemType, AttributesItemType);
        Debug.Log("GameAnaltics: Sent SpentLevelPointsOnAttributeHandler");
    }

    private void GainedHeartsForRewardedAdHandler(int heartAmount)
    {
        // Ad rewards add hearts as a Source under the fixed item id "adHeartPack".
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, HeartsCode, heartAmount, RewardedAdsItemType, "adHeartPack");
        Debug.Log("GameAnaltics: Sent GainedHeartsForRewardedAdHandler");
    }

    private void SpentGemsToPurchaseAdventureHandler(string adventureId, int gemAmount)
    {
        // Unlocking an adventure with gems is a Sink whose item id is the adventure id.
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, GemsCode, gemAmount, FullAdventureItemType, adventureId);
        Debug.Log("GameAnaltics: Sent SpentGemsToPurchaseAdventureHandler");
    }

    private void SpentHeartsToPlayAdventureHandler(string adventureId, int heartAmount)
    {
        // Each heart-paid play is a Sink keyed by the adventure id, so spending can be compared
        // per adventure.
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, HeartsCode, heartAmount, HeartPlayItemType, adventureId);
        Debug.Log("GameAnaltics: Sent SpentHeartsToPlayAdventureHandler");
    }
}
