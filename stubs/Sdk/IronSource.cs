// Stand-in for the IronSource ads SDK: its rewarded-video events, raised only by a caller (no ad is ever shown).
using System;

public static class IronSourceEvents
{
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

    // Stand-in API for tests: raise the events as the SDK would.
    public static void InvokeRewardedVideoAdRewarded(IronSourcePlacement placement) { onRewardedVideoAdRewardedEvent?.Invoke(placement); }
}

public class IronSourcePlacement
{
    readonly string m_RewardName;
    readonly int m_RewardAmount;

    public IronSourcePlacement(string rewardName, int rewardAmount) { m_RewardName = rewardName; m_RewardAmount = rewardAmount; }
    public int getRewardAmount() => m_RewardAmount;
    public string getRewardName() => m_RewardName;
}

public class IronSourceError
{
    readonly int m_Code;
    readonly string m_Description;

    public int getCode() => m_Code;
    public string getDescription() => m_Description;
}
