/*
 * Checks each player action through the example's Layout: a test starts a category and level with
 * a given save, taps handlers or scans items, then reads objects, text, sprites, positions,
 * PlayerPrefs, StaticVariables and the log. Each Start writes a new save file and builds a new
 * scene, so one test can start several levels in turn. Popups count as closed at (0, -800, 0) and
 * open at (0, 0, 0), which is where Layout places and expects them.
 */
using System.Collections.Generic;
using System.Linq;
using GSSAndroidInApp;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One short test for each thing the player does, started as the example starts it.</summary>
public class PlayerActionTests : GameTest
{
    [Fact]
    public void OpeningTheGoalsScreenShowsTheLevelGoalsCountersAndTheUnlockPopup()
    {
        // Prefs are stored per category, so this save gives category 2 600 coins, one bag, two
        // robots and three candies, and sets music off.
        var lines = Start(2, 3, "TotalCoins2=600", "Bags2=1", "Robot2=2", "Candy2=3", "Music=1", "Category2Random=3");

        Assert.True(Shown("BG2"));
        Assert.Equal("3", TextOf("LevelNo"));
        Assert.True(Shown("TargetText1"));
        // CoinsTargetInLevel is read at CurrentLevel - 1: level 3 gives index 2, which is 400.
        Assert.Equal("400", TextOf("CoinsTarget1"));
        Assert.Equal("4", TextOf("CustomerTarget1"));
        Assert.Equal(new[] { "1", "2", "3", "1", "2", "3" }, new[] { "BagsText", "RobotText", "CandiesText", "TopBagsText", "TopRobotsText", "TopCandiesText" }.Select(TextOf));
        // Compared through Color32's conversion: each channel is 100 / 255, about 0.392, against
        // the default white.
        Assert.Equal((Color)new Color32(100, 100, 100, 255), Obj("BagBtn").GetComponent<Image>().color);
        // Sprite names are the names of the scripts' Sprite fields, as Fill set them; Music=1 is
        // expected to pick MusicOff.
        Assert.Equal("MusicOff", Obj("MusicBtn").GetComponent<Image>().sprite.name);
        Assert.Equal("Sound_on", Obj("SoundBtn").GetComponent<Image>().sprite.name);
        Assert.True(Shown("specialBtn"));
        Assert.True(Shown("unlockPopup") && Shown("AtmMenu") && Shown("BuyNowBtn"));
        Assert.False(Shown("NotEnoughText"));
        // While the unlock popup is up, the goals popup is expected to stay below the screen after
        // the 3.5 s of frames.
        Assert.Equal(new Vector3(0, -800, 0), At("LevelTargetPopup"));
        Assert.Contains("log: play PopupSound", lines);
        Assert.Contains("log: analytics Category2Level3", lines);

        // No prefs means no coins, so the unlock popup is expected to show its not-enough text.
        Start(4, 3);
        Assert.True(Shown("unlockPopup") && Shown("AtmMenu") && Shown("NotEnoughText"));
        // With the NFC machine already owned, this start is expected to show no unlock popup, and
        // the goals popup slides in.
        Start(5, 8, "NFC5=1");
        Assert.Equal(new Vector3(0, 0, 0), At("LevelTargetPopup"));
    }

    [Fact]
    public void BuyNowUnlocksTheBarcodeMachineForItsPrice()
    {
        Start(1, 5, "TotalCoins1=800");
        Assert.True(Shown("BuyNowBtn") && Shown("BarCodeMenu/2"));
        Assert.False(Shown("NotEnoughText"));

        Tap("BuyNow");

        // 800 coins less the machine's price leaves 100, so the price this test expects is 700.
        Assert.Equal(100, Pref("TotalCoins1"));
        Assert.Equal(1, Pref("BarCode1"));
        Assert.Equal("100", TextOf("TotalCoinsText"));
        Assert.False(Shown("ScreenMonitor"));
        Assert.True(Shown("BarCodeMachineIcon"));
        Assert.False(Shown("unlockPopup"));
        Assert.Equal(new Vector3(0, 0, 0), At("LevelTargetPopup"));
    }

    [Fact]
    public void DismissingTheUnlockPopupBuysNothingAndShowsTheGoals()
    {
        // Both ways out of the unlock popup must leave coins and machines as they were.
        foreach (string handler in new[] { "BuyLater", "BuyCoinsUnlockItem" })
        {
            Start(1, 3, "TotalCoins1=600");
            Tap(handler);

            Assert.False(Shown("unlockPopup"));
            Assert.Equal(new Vector3(0, 0, 0), At("LevelTargetPopup"));
            Assert.Equal(600, Pref("TotalCoins1"));
            Assert.Equal(0, Pref("AtmCard1"));
        }
    }

    [Fact]
    public void GetCoinsOpensTheSpecialOfferFirstThenTheStore()
    {
        Start(1, 3, "TotalCoins1=100");

        // The first tap is expected to show the special offer, and a second tap the store, with
        // the store's analytics event.
        Tap("BuyCoins");
        Assert.Equal(new Vector3(0, 0, 0), At("SpecialPopup"));
        Assert.Equal(new Vector3(0, -800, 0), At("StorePopup"));
        Assert.True(Shown("specialBtn"));
        Assert.True(StaticVariables.StoreFromUnlockItemPopup);

        var lines = Tap("BuyCoins");
        Assert.Equal(new Vector3(0, 0, 0), At("StorePopup"));
        Assert.Contains("log: analytics Store", lines);
    }

    [Fact]
    public void PowerUpsOnTheGoalsScreenCostCoinsAndOpenTheStartButton()
    {
        // 610 coins and one bag to start; the start button is still off because bags are too few.
        Start(1, 1, "TotalCoins1=610", "Bags1=1");
        Assert.False(Obj("StartBtn").GetComponent<Button>().interactable);

        Tap("BagButtons");
        Tap("RobotButtons");
        Tap("CandiesButtons");

        // The three power-ups together are expected to cost exactly 610: the bags go from 1 to 2,
        // and the coins end at 0.
        Assert.Equal(new[] { 2, 1, 1, 0 }, new[] { "Bags1", "Robot1", "Candy1", "TotalCoins1" }.Select(Pref));
        Assert.Equal(new[] { "2", "2", "1", "1", "1", "1", "0" },
            new[] { "BagsText", "TopBagsText", "RobotText", "TopRobotsText", "CandiesText", "TopCandiesText", "TotalCoinsText" }.Select(TextOf));
        Assert.True(Obj("StartBtn").GetComponent<Button>().interactable);
        Assert.Equal(new Color(1, 1, 1, 1), Obj("BagBtn").GetComponent<Image>().color);

        // With no coins left, a fourth purchase is expected to raise NotEnoughObj instead.
        Tap("BagButtons");
        Assert.True(Shown("NotEnoughObj"));
        Tap("CloseButtonNotEnough");
        Assert.False(Shown("NotEnoughObj"));
    }

    [Fact]
    public void TheStoreButtonClosesThePopupsUnfreezesTimeAndSlidesTheStoreIn()
    {
        Start(1, 3, "TotalCoins1=100");
        // This leaves a popup and a frozen clock behind, for the store button to clear.
        Tap("CandiesButtons");
        Tap("PauseButton");
        Assert.Equal(0f, Time.timeScale);

        var lines = Tap("StoreButtonTarget StoreBtn");

        Assert.False(Shown("NotEnoughObj"));
        Assert.False(Shown("unlockPopup"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(new Vector3(0, 0, 0), At("StorePopup"));
        Assert.Contains("log: analytics Store", lines);
    }

    [Fact]
    public void PauseResumeAndCloseButtons()
    {
        Start(1, 1);
        // Cleared first, because the start may set these flags; otherwise the pause check below
        // would prove nothing.
        StaticVariables.PauseGamePlay = StaticVariables.PauseBelt = false;

        var lines = Tap("PauseButton");
        Assert.True(Shown("PausePopup") && Shown("TransBG"));
        Assert.Equal(new Vector3(0, 0, 0), At("PausePopup"));
        Assert.True(StaticVariables.PauseGamePlay && StaticVariables.PauseBelt);
        Assert.Contains("log: ad interstitial 1 asked for", lines);
        Assert.Equal(0f, Time.timeScale);

        Tap("ResumeButton");
        Assert.False(StaticVariables.PauseGamePlay || StaticVariables.PauseBelt);
        Assert.False(Shown("PausePopup") || Shown("TransBG"));
        Assert.Equal(1f, Time.timeScale);

        Tap("PauseButton");
        // The second word names the tapped object, so one CloseButton handler is checked for two
        // buttons.
        Tap("CloseButton CloseButtonPause");
        Assert.Equal(new Vector3(0, -800, 0), At("PausePopup"));
        Assert.False(Shown("TransBG"));
        Assert.Equal(1f, Time.timeScale);

        Tap("CloseButton CloseButtonSetting");
        Assert.Equal(new Vector3(0, -800, 0), At("settingPopup"));
    }

    [Fact]
    public void SettingsFanOutAndFoldBack()
    {
        Start(1, 1);

        Tap("SettingButton SettingBtn");
        Assert.Equal(new[] { new Vector3(80, 0, 0), new Vector3(-10, -65, 0), new Vector3(60, -65, 0) },
            new[] { "settingHomeBtn", "MusicBtn", "SoundBtn" }.Select(At));
        Assert.True(Shown("settingHomeBtn") && Shown("MusicBtn") && Shown("SoundBtn"));

        Tap("SettingButton SettingBtn");
        Assert.All(new[] { "settingHomeBtn", "MusicBtn", "SoundBtn" }, b => Assert.Equal(new Vector3(0, 0, 0), At(b)));
        Assert.False(Shown("settingHomeBtn") || Shown("MusicBtn") || Shown("SoundBtn"));
    }

    [Fact]
    public void SoundAndMusicSwitchesFlipTheirSettingAndSprite()
    {
        Start(1, 1);

        Tap("SoundButton SoundBtn");
        Assert.Equal(1, Pref("Sound"));
        Assert.Equal("Sound_off", Obj("SoundBtn").GetComponent<Image>().sprite.name);

        var lines = Tap("musicButton MusicBtn");
        Assert.Equal(1, Pref("Music"));
        Assert.Equal("MusicOff", Obj("MusicBtn").GetComponent<Image>().sprite.name);
        // Turning music off must log only the pause of BackgroundMusic and no other sound.
        Assert.Equal(new[] { "log: pause BackgroundMusic" }, lines.Where(l => l.StartsWith("log:")));

        lines = Tap("musicButton MusicBtn");
        Assert.Equal(0, Pref("Music"));
        Assert.Equal("MusicOn", Obj("MusicBtn").GetComponent<Image>().sprite.name);
        Assert.Contains("log: play BackgroundMusic", lines);
    }

    [Fact]
    public void RestartReloadsTheLevelAndHomeLoadsTheSelectionScene()
    {
        Start(1, 1);
        // A price and a frozen clock are set so that the restart can be seen to reset both.
        StaticVariables.TotalPrice = 12.5f;
        Time.timeScale = 0f;

        var lines = Tap("RestartButton");
        Assert.Equal(0f, StaticVariables.TotalPrice);
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("log: LoadLevel 0", lines);

        // Called directly, not through Tap, so that the frames can be stepped by hand.
        Game.Level.HomeButton();
        Assert.True(Shown("LoadingScreen"));
        // 1.4 s runs 90 frames, 1.406 s in all; the 0.2 s that follow add 13 frames, 1.609 s in
        // all. So the scene load must fall between those two times.
        Engine.Run(1.4f);
        Assert.DoesNotContain("LoadLevelAsync SelectionScene", Engine.Log);
        Engine.Run(0.2f);
        Assert.Equal(new[] { "LoadLevelAsync SelectionScene", "analytics session end" }, Engine.Log.Skip(Engine.Log.Count - 2));
    }

    [Fact]
    public void RateUsOpensTheStorePage()
    {
        Start(1, 1);

        var lines = Tap("RateUsClicked");

        Assert.Contains("log: OpenURL " + AdNetworkID_Android.RateApp_URL, lines);
        Assert.StartsWith("market://details?id=", AdNetworkID_Android.RateApp_URL);
    }

    [Fact]
    public void LeavingTheStoreResetsItsPagesAndBringsTheGoalsBack()
    {
        Start(1, 1);
        Tap("StoreButtonTarget StoreBtn");
        Tap("coinsClicked");

        Tap("BackButtonStore Back");
        Assert.False(Shown("InAppMain") || Shown("backButtonStore"));
        Assert.True(Shown("MainIcon"));

        Tap("powerUpsClicked");
        // Frozen by hand, to check that closing the store sets the time scale back to 1.
        Time.timeScale = 0f;
        var lines = Tap("CloseButtonStore Close");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(new Vector3(0, -800, 0), At("StorePopup"));
        Assert.False(Shown("PowerUpMain") || Shown("backButtonStore"));
        Assert.True(Shown("MainIcon"));
        Assert.True(Shown("LevelTargetPopup"));
        Assert.Equal(new Vector3(0, 0, 0), At("LevelTargetPopup"));
        Assert.Contains("log: analytics session end", lines);
    }

    [Fact]
    public void StorePagesSwitchAndTheStoreSlidesInAndFreezes()
    {
        Start(1, 3);
        Tap("CoinsButton");
        Assert.True(Shown("InAppMain") && Shown("specialCoinsBtn"));
        Assert.False(Shown("MainIcon") || Shown("PowerUpMain"));
        Assert.Equal(new Vector3(0, 0, 0), At("StorePopup"));
        Assert.Equal(0f, Time.timeScale);

        Tap("powerUpsClicked");
        Assert.True(Shown("PowerUpMain") && Shown("backButtonStore"));
        Assert.False(Shown("InAppMain") || Shown("specialCoinsBtn") || Shown("PaymentMain"));

        Tap("machinesClicked");
        Assert.True(Shown("PaymentMain"));
        Assert.False(Shown("PowerUpMain"));

        Tap("coinsClicked");
        Assert.True(Shown("InAppMain") && Shown("specialCoinsBtn"));
        Assert.False(Shown("PaymentMain"));

        // The store froze time; without restoring it, deltaTime would be 0 and the tween would
        // never move.
        Time.timeScale = 1f;
        Game.Store.PlayScalingPingPongStart();
        // 0.1 s is 7 frames. By then the scale must have grown, and 0.4 s later the TweenScale
        // must be gone.
        Engine.Run(0.1f);
        Assert.True(Obj("specialCoinsBtn").transform.localScale.x > 1f);
        Engine.Run(0.4f);
        Assert.Null(Obj("specialCoinsBtn").GetComponent<TweenScale>());
    }

    [Fact]
    public void CoinPurchasesAnswerUnpaidUnlessTheStorePays()
    {
        Start(1, 1, "Bags1=1");
        // The billing stub does not pay by default, so no coins may arrive.
        var lines = Tap("coin1Clicked");
        Assert.Contains("log: billing com.example.thanksgiving.supermarket.store.100coins not paid", lines);
        Assert.Equal(0, Pref("TotalCoins1"));

        // From here on PurchaseItem calls PurchaseSuccessful on the listener, as a paid purchase
        // would.
        AndroidInAppPurchases.TestPays = true;
        Tap("coin1Clicked");
        Tap("coin2Clicked");
        Tap("coin3Clicked");
        lines = Tap("specialOfferClicked");

        // The three coin packs and the special offer together are expected to give 2300 coins and
        // to add 5 bags and 3 robots and candies.
        Assert.Equal(new[] { 2300, 6, 3, 3 }, new[] { "TotalCoins1", "Bags1", "Robot1", "Candy1" }.Select(Pref));
        Assert.Equal(new[] { "2300", "6", "3", "3" }, new[] { "TotalCoinsText", "TopBagsText", "TopRobotsText", "TopCandiesText" }.Select(TextOf));
        Assert.Equal(new[] { "log: analytics SpecialOfferPurchased", "log: analytics session end" }, lines.Where(l => l.StartsWith("log: analytics")));
    }

    [Fact]
    public void PowerUpsInTheStoreCostCoins()
    {
        // The same 610 coins as on the goals screen are expected to buy one of each power-up in
        // the store.
        Start(1, 1, "TotalCoins1=610");

        Tap("bagClicked");
        Tap("robotClicked");
        Tap("candyClicked");

        Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { "Bags1", "Robot1", "Candy1", "TotalCoins1" }.Select(Pref));
        Assert.Equal(new[] { "1", "1", "1", "0" }, new[] { "TopBagsText", "TopRobotsText", "TopCandiesText", "TotalCoinsText" }.Select(TextOf));
    }

    [Fact]
    public void PaymentMachinesInTheStoreCostCoins()
    {
        // 2200 coins are expected to buy exactly all three payment machines in category 2.
        Start(2, 1, "TotalCoins2=2200");

        Tap("creditCardClicked");
        Tap("barCodeClicked");
        Tap("nfcClicked");

        Assert.Equal(new[] { 0, 1, 1, 1 }, new[] { "TotalCoins2", "AtmCard2", "BarCode2", "NFC2" }.Select(Pref));
        Assert.Equal("0", TextOf("TotalCoinsText"));
        Assert.True(Shown("ATMIcon") && Shown("BarCodeMachineIcon") && Shown("NFCIcon"));
        Assert.False(Shown("ScreenMonitor"));
    }

    [Fact]
    public void TheSpecialOfferPopupReplacesTheStoreAndGivesItBack()
    {
        Start(1, 1);
        Tap("StoreButtonTarget StoreBtn");

        Tap("specialButtonClicked");
        // The special offer is expected to hide both the store and the goals popup, and closing it
        // to bring them back.
        Assert.False(Shown("StorePopup") || Shown("LevelTargetPopup"));
        Assert.Equal(new Vector3(0, 0, 0), At("SpecialPopup"));

        Tap("CloseButtonSpecial Close");
        Assert.Equal(new Vector3(0, -800, 0), At("SpecialPopup"));
        Assert.True(Shown("StorePopup") && Shown("LevelTargetPopup"));
        Assert.Equal(new Vector3(0, 0, 0), At("StorePopup"));
    }

    [Fact]
    public void ScanningAnItemFlashesTheScannerAndAddsItsPrice()
    {
        Start(3, 1);
        StaticVariables.TotalPrice = 1.5f;
        StaticVariables.RandomItem = 3;
        // Sent here by hand, not by "scan", so the screen sprite can be sampled frame by frame.
        GameObject item = new GameObject("PurchaseItem2(Clone)");
        item.AddComponent<BoxCollider2D>();

        Obj("BarCodeMachine").SendMessage("OnTriggerEnter2D", item.GetComponent<Collider2D>());
        var flashes = new List<string>();
        // 64 frames of 1/64 s each make 1 s; each sprite change is recorded once.
        for (int frame = 0; frame < 64; frame++)
        {
            string sprite = Obj("BarCodeScreen").GetComponent<Image>().sprite.name;
            if (flashes.LastOrDefault() != sprite)
            {
                flashes.Add(sprite);
            }
            Engine.Run(Engine.FrameTime);
        }

        Assert.Equal(new[] { "BarCode2", "BarCode1", "BarCode2", "BarCode1" }, flashes);
        Assert.Equal("6", TextOf("ItemPriceText"));
        // The starting price of 1.5 plus this item's price of 6 makes 7.5.
        Assert.Equal("7.5", TextOf("TotalPriceText"));
        Assert.Equal(7.5f, StaticVariables.TotalPrice);
        Assert.Equal(new Vector3(-206, 0, 0), At("ShopperBag"));
        // The scan is expected to disable the collider, so the same item cannot count twice.
        Assert.False(Obj("BarCodeMachine").GetComponent<BoxCollider2D>().enabled);
    }
}
