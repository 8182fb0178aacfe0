/*
 * Wraps Unity Analytics custom events in static calls, keeping the game's event names as
 * slash-separated constants grouped by category.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;


public class MyAnalytics
{
    public const string AdvertisementRewardedCompleted = "Advertisement/RewardedCompleted";
    public const string PurchasesSkinCompleted = "Purchases/SkinCompleted";
    public const string ProgressLevelCompleted = "Progress/LevelCompleted";
    public const string ProgressTutorialStepCompleted = "Progress/TutorialStepCompleted";
    public const string ProgressEggFound = "Progress/EggFound";

    public static void CustomEvent(string eventName)
    {
        Analytics.CustomEvent(eventName);
    }

    /// <summary>
    /// This overload attaches a dictionary of extra parameters to the event.
    /// </summary>
    public static void CustomEvent(string eventName, IDictionary<string, object> p)
    {
        Analytics.CustomEvent(eventName, p);
    }
}
