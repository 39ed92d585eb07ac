// Stand-in for the ad SDK, which can't be had here: each call prints what was asked, and a rewarded
// ad answers at once with RewardOutcome (the ad played to its end unless a test sets another outcome).
using System;
using System.Collections.Generic;

namespace TJ.DevKit
{
    public enum EventType { 发放奖励, 没有广告, 不发奖励 }
}

public static class TJAds
{
    public class Param
    {
        public Dictionary<TJ.DevKit.EventType, Action> cbi = new Dictionary<TJ.DevKit.EventType, Action>();
        public bool extraAd = true;
    }

    public static TJ.DevKit.EventType RewardOutcome = TJ.DevKit.EventType.发放奖励;

    public static void ShowBanner() => Console.WriteLine("[ads] banner shown");

    public static void RemoveBanner() => Console.WriteLine("[ads] banner removed");

    public static void ShowNormal() => Console.WriteLine("[ads] interstitial shown");

    public static void ShowReward(Param param)
    {
        Console.WriteLine("[ads] rewarded ad: " + RewardOutcome);
        if (param.cbi.TryGetValue(RewardOutcome, out var callback)) callback();
    }
}
