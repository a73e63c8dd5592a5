// Stand-in for the ConsoliAds ad network (not ConsoliAds): shows no ad, only writes to the host's log
// that an interstitial was asked for.
using UnityEngine;

public class ConsoliAds
{
    public static ConsoliAds Instance { get; } = new ConsoliAds();

    public void ShowInterstitial(int sceneIndex) => Engine.Log.Add("ad interstitial " + sceneIndex + " asked for");
}
