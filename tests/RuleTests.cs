/*
 * Checks the game's buying, sound, goal, pause, store-closing and scanner rules. Each test seeds a
 * fresh game with Start, drives handlers by name with Tap, and then inspects prefs, shown objects,
 * texts and positions. Tests within a method run in sequence and reuse one seeded game until the
 * next Start call replaces it. The static flags in StaticVariables and AndroidInAppPurchases are
 * set by the tests themselves before the taps that depend on them.
 */
using System.IO;
using System.Linq;
using GSSAndroidInApp;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths that the player's actions rest on.</summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// Pairs a level and a buy handler with a coin balance that the tests treat as too low for that
    /// purchase.
    /// </summary>
    [Theory]
    [InlineData(1, "BagButtons", 9)]
    [InlineData(1, "RobotButtons", 399)]
    [InlineData(1, "CandiesButtons", 199)]
    [InlineData(1, "bagClicked", 9)]
    [InlineData(1, "robotClicked", 399)]
    [InlineData(1, "candyClicked", 199)]
    [InlineData(1, "creditCardClicked", 499)]
    [InlineData(1, "barCodeClicked", 699)]
    [InlineData(1, "nfcClicked", 999)]
    [InlineData(5, "BuyNow", 699)]
    [InlineData(8, "BuyNow", 999)]
    public void TooFewCoinsOpenTheNotEnoughDialogAndWriteNothing(int level, string handler, int coins)
    {
        Start(1, level, "TotalCoins1=" + coins);

        Tap(handler);

        Assert.True(Shown("NotEnoughObj"));
        // The prefs file must still hold only the seeded line, so a failed purchase may not write
        // any key, not even an unchanged one.
        Assert.Equal(new[] { "TotalCoins1=" + coins }, File.ReadAllLines("PlayerPrefs.txt"));
    }

    [Theory]
    [InlineData(3, "BuyNow", "AtmCard1")]
    [InlineData(5, "BuyNow", "BarCode1")]
    [InlineData(8, "BuyNow", "NFC1")]
    [InlineData(1, "creditCardClicked", "AtmCard1")]
    [InlineData(1, "barCodeClicked", "BarCode1")]
    [InlineData(1, "nfcClicked", "NFC1")]
    public void AnOwnedDeviceIsNotBoughtAgain(int level, string handler, string flag)
    {
        // A device flag of 1 marks the item as owned, and 5000 coins is enough to pay, so the
        // unchanged total shows that no second charge is made.
        Start(1, level, "TotalCoins1=5000", flag + "=1");

        Tap(handler);

        Assert.Equal(5000, Pref("TotalCoins1"));
        Assert.False(Shown("NotEnoughObj"));
    }

    [Fact]
    public void WithSoundOffNoTapSoundPlaysAnywhere()
    {
        string[] handlers =
        {
            "BuyNow", "BuyCoins", "BuyLater", "BuyCoinsUnlockItem", "BagButtons", "RobotButtons", "CandiesButtons",
            "StoreButtonTarget Store", "PauseButton", "SettingButton Setting", "ResumeButton", "RestartButton", "HomeButton",
            "RateUsClicked", "musicButton MusicBtn", "CloseButton CloseButtonPause", "BackButtonStore Back",
            "CloseButtonStore Close", "coinsClicked", "powerUpsClicked", "machinesClicked", "coin1Clicked", "coin2Clicked",
            "coin3Clicked", "specialOfferClicked", "bagClicked", "robotClicked", "candyClicked", "creditCardClicked",
            "barCodeClicked", "nfcClicked", "BagsButtonTop", "CoinsButton", "StoreAnim", "CloseButtonSpecial Close",
            "SoundButton SoundBtn",
        };
        // Sound=1 is the seeded sound-off state; lines from Start and from every Tap are collected
        // so that every handler is checked for a play log.
        var lines = Start(1, 3, "Sound=1", "TotalCoins1=5000");
        foreach (string handler in handlers)
        {
            lines.AddRange(Tap(handler));
        }

        Assert.DoesNotContain(lines, l => l.StartsWith("log: play"));
        // SoundButton is the last tap, and it flips the seeded 1 to 0 and swaps the sprite to
        // Sound_on without playing a sound itself.
        Assert.Equal(0, Pref("Sound"));
        Assert.Equal("Sound_on", Obj("SoundBtn").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void LevelsFourSevenAndNineHaveACustomersAndMinutesGoal()
    {
        for (int level = 1; level <= 10; level++)
        {
            Start(1, level);
            Assert.Equal(level == 4 || level == 7 || level == 9, Shown("TargetText2"));
            // Exactly one of the two goal texts is shown on each level.
            Assert.NotEqual(Shown("TargetText1"), Shown("TargetText2"));
        }
        // These values come from level 10, the last level the loop started.
        Assert.Equal("8", TextOf("CustomerTarget1"));
        Assert.Equal("1120", TextOf("CoinsTarget1"));

        Start(1, 7);
        Assert.Equal("8", TextOf("CustomerTarget2"));
        // The product 8 * 40 is computed in integers as 320 before the float division, giving 320
        // / 60f, about 5.33, which the text must match as the float prints.
        Assert.Equal((8 * 40 / 60f).ToString(), TextOf("TimeAllowed"));
    }

    [Fact]
    public void TheSpecialButtonShowsOnTheCategorysChosenLevelUntilItIsDone()
    {
        Start(4, 2, "Category4Random=2");
        Assert.True(Shown("specialBtn"));
        Tap("coinsClicked");
        Assert.True(Shown("specialCoinsBtn"));
        // The button is hidden by hand so that the next assert shows that closing the store
        // decides its visibility again.
        Obj("specialBtn").SetActive(false);
        Tap("CloseButtonStore Close");
        Assert.True(Shown("specialBtn"));

        Start(4, 2, "Category4Random=2", "Category4Done=1");
        Assert.False(Shown("specialBtn"));
        Tap("coinsClicked");
        Assert.False(Shown("specialCoinsBtn"));
        Tap("CloseButtonStore Close");
        Assert.False(Shown("specialBtn"));

        // A chosen level of 3 does not match level 2, so the button stays hidden.
        Start(4, 2, "Category4Random=3");
        Assert.False(Shown("specialBtn"));
        Tap("CloseButtonStore Close");
        Assert.False(Shown("specialBtn"));

        Start(4, 3);
        Tap("coinsClicked");
        Assert.True(Shown("specialCoinsBtn"));
    }

    [Theory]
    [InlineData(3, 499, "AtmMenu", true)]
    [InlineData(5, 699, "BarCodeMenu", true)]
    [InlineData(8, 999, "NFCMEnu", true)]
    [InlineData(8, 1000, "NFCMEnu", false)]
    public void TheUnlockPopupOffersBuyNowOnlyForItsPrice(int level, int coins, string menu, bool notEnough)
    {
        Start(1, level, "TotalCoins1=" + coins);

        Assert.True(Shown("unlockPopup") && Shown(menu));
        Assert.Equal(notEnough, Shown("NotEnoughText"));
        Assert.Equal(notEnough, Shown("CoinsBuyBtn"));
        Assert.Equal(!notEnough, Shown("BuyNowBtn"));
        Assert.Equal(!notEnough, Shown(menu + "/2"));
        // While the unlock popup is up, the goals popup is held off screen at y -800.
        Assert.Equal(new Vector3(0, -800, 0), At("LevelTargetPopup"));
    }

    [Theory]
    [InlineData(3, "AtmCard1", "ATMIcon")]
    [InlineData(5, "BarCode1", null)]
    [InlineData(8, "NFC1", "NFCIcon")]
    public void AnOwnedDeviceSkipsTheUnlockPopup(int level, string flag, string icon)
    {
        Start(1, level, flag + "=1");

        Assert.False(Shown("unlockPopup"));
        Assert.Equal(new Vector3(0, 0, 0), At("LevelTargetPopup"));
        // Level 5 has no icon to check, so a null icon passes.
        Assert.True(icon == null || Shown(icon));
    }

    [Theory]
    [InlineData(5, 650, true)]
    [InlineData(8, 850, false)]
    public void BuyingCoinsFromTheUnlockPopupBringsBuyNowBackAtThePrice(int level, int coins, bool back)
    {
        // Coins from coin1Clicked raise the total by 100: 650 becomes 750, which is enough at
        // level 5, where 699 is too few, while 850 becomes 950, which is still short at level 8.
        Start(1, level, "TotalCoins1=" + coins);
        Tap("BuyCoins");
        Tap("BuyCoins");
        // This is set just before coin1Clicked so that the purchase completes, as the 100-coin
        // rise shows.
        AndroidInAppPurchases.TestPays = true;

        Tap("coin1Clicked");

        Assert.Equal(coins + 100, Pref("TotalCoins1"));
        Assert.Equal(back, Shown("BuyNowBtn"));
        Assert.Equal(!back, Shown("NotEnoughText") && Shown("CoinsBuyBtn"));
    }

    [Fact]
    public void PauseFreezesTimeOnlyOnceThePopupHasSettled()
    {
        Start(1, 1);

        Game.Level.PauseButton();
        // After 0.7 seconds time still runs; it stops only after 0.9 seconds in total, once the
        // popup reaches the origin.
        Engine.Run(0.7f);
        Assert.Equal(1f, Time.timeScale);
        Engine.Run(0.2f);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(new Vector3(0, 0, 0), At("PausePopup"));
    }

    [Fact]
    public void ClosingTheStoreOpenedFromTheSavePopupSpendsACandyOnTheFirstCustomer()
    {
        Start(1, 1, "Candy1=2");
        // The customer is built by hand under CustomersList with Face and Bar children, and the
        // bar starts at a quarter so that the refill to 1 can be seen.
        GameObject customer = new GameObject("Customer");
        customer.transform.parent = Obj("CustomersList").transform;
        new GameObject("Face").transform.parent = customer.transform;
        GameObject bar = new GameObject("Bar");
        bar.AddComponent<Image>().fillAmount = 0.25f;
        bar.transform.parent = customer.transform;
        StaticVariables.StoreFromSavePopup = true;

        Tap("CloseButtonStore Close");

        Assert.Equal(1f, bar.GetComponent<Image>().fillAmount);
        Assert.Equal(Color.green, bar.GetComponent<Image>().color);
        // The candy count drops from 2 to 1 in both the pref and the top text, and the flag is
        // cleared afterwards.
        Assert.Equal(1, Pref("Candy1"));
        Assert.Equal("1", TextOf("TopCandiesText"));
        Assert.False(StaticVariables.StoreFromSavePopup);
    }

    [Fact]
    public void ClosingTheStoreOpenedFromTheUnlockPopupCentresTheGoalsAndHidesThePopup()
    {
        // With 100 coins the unlock popup offers coins, and the two BuyCoins taps lead from there
        // into the store.
        Start(1, 3, "TotalCoins1=100");
        Tap("BuyCoins");
        Tap("BuyCoins");

        Tap("CloseButtonStore Close");

        Assert.False(Shown("unlockPopup") || Shown("specialBtn"));
        Assert.True(Shown("LevelTargetPopup"));
        Assert.Equal(new Vector3(0, 0, 0), At("LevelTargetPopup"));
        Assert.False(StaticVariables.StoreFromUnlockItemPopup);
    }

    [Fact]
    public void TheScannerTakesOnlyTheFiveItemsAndEachOnce()
    {
        Start(1, 1);

        Tap("scan 6 1");
        // Item 6 is outside the five accepted items, so no price appears.
        Assert.Equal("", TextOf("ItemPriceText"));

        GameObject sliding = new GameObject("PurchaseItem1(Clone)");
        sliding.AddComponent<BoxCollider2D>();
        iTween.MoveTo(sliding, iTween.Hash("x", 100, "time", 1f));
        // An item still being moved by iTween enters the trigger, and the collider stays enabled
        // afterwards.
        Obj("BarCodeMachine").SendMessage("OnTriggerEnter2D", sliding.GetComponent<Collider2D>());
        Assert.True(Obj("BarCodeMachine").GetComponent<BoxCollider2D>().enabled);

        Tap("scan 5 2");
        Assert.Equal("6", TextOf("ItemPriceText"));
        // A real scan shows the price and disables the collider, so the same item cannot be taken
        // again.
        Assert.False(Obj("BarCodeMachine").GetComponent<BoxCollider2D>().enabled);
    }
}
