// Stand-in for the Flurry analytics plug-in (not Flurry): writes each event and session end to the
// host's log; nothing is sent anywhere.
using UnityEngine;

public static class FlurryAnalyticsCheck
{
    public static void StartFlurry(string eventName) => Engine.Log.Add("analytics " + eventName);

    public static void EndSessionFlurry() => Engine.Log.Add("analytics session end");
}
