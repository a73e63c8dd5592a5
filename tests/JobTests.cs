using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One short test a job of JOBS.md, started as the example starts it.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void OpeningTheGoalsScreenShowsTheLevelGoalsCountersAndTheUnlockPopup()
    {
        var lines = Start(2, 3, "TotalCoins2=600", "Bags2=1", "Robot2=2", "Candy2=3", "Music=1", "Category2Random=3");

        Assert.True(Shown("BG2"));
        Assert.Equal("3", TextOf("LevelNo"));
        Assert.True(Shown("TargetText1"));
        Assert.Equal("400", TextOf("CoinsTarget1"));
        Assert.Equal("4", TextOf("CustomerTarget1"));
        Assert.Equal(new[] { "1", "2", "3", "1", "2", "3" }, new[] { "BagsText", "RobotText", "CandiesText", "TopBagsText", "TopRobotsText", "TopCandiesText" }.Select(TextOf));
        Assert.Equal((Color)new Color32(100, 100, 100, 255), Obj("BagBtn").GetComponent<Image>().color);
        Assert.Equal("MusicOff", Obj("MusicBtn").GetComponent<Image>().sprite.name);
        Assert.Equal("Sound_on", Obj("SoundBtn").GetComponent<Image>().sprite.name);
        Assert.True(Shown("specialBtn"));
        Assert.True(Shown("unlockPopup") && Shown("AtmMenu") && Shown("BuyNowBtn"));
        Assert.False(Shown("NotEnoughText"));
        Assert.Equal(new Vector3(0, -800, 0), At("LevelTargetPopup"));
        Assert.Contains("log: play PopupSound", lines);
        Assert.Contains("log: analytics Category2Level3", lines);
    }

    [Fact]
    public void BuyNowUnlocksTheBarcodeMachineForItsPrice()
    {
        Start(1, 5, "TotalCoins1=800");
        Assert.True(Shown("BuyNowBtn") && Shown("BarCodeMenu/2"));
        Assert.False(Shown("NotEnoughText"));

        Tap("BuyNow");

        Assert.Equal(100, Pref("TotalCoins1"));
        Assert.Equal(1, Pref("BarCode1"));
        Assert.Equal("100", TextOf("TotalCoinsText"));
        Assert.False(Shown("ScreenMonitor"));
        Assert.True(Shown("BarCodeMachineIcon"));
        Assert.False(Shown("unlockPopup"));
        Assert.Equal(new Vector3(0, 0, 0), At("LevelTargetPopup"));
    }
}
