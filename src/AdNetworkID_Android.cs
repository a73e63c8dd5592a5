public class AdNetworkID_Android
{
    /// <summary>
    /// The game's page in the Android store, opened by the rate button.
    /// </summary>
    public static string RateApp_URL = "market://details?id=com.example.thanksgiving.supermarket.store";
}
