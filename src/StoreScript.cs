/*
 * Runs the in-game store: it switches between the coin-pack, power-up and machine panels, spends
 * coins on consumables and one-time machine unlocks, and credits coin packs bought through the
 * Android in-app purchase plugin. Balances and ownership flags live in PlayerPrefs, mostly under
 * keys ending in StaticVariables.CatergorySelect, so each category keeps its own coins, bags,
 * robots and candies. Every handler reads the stored value, writes the new one and then re-reads
 * it to refresh the on-screen Text. Purchase requests pass this component as the listener, and the
 * plugin reports success back through PurchaseSuccessful, which adds the goods and, when the store
 * came from an unlock popup, re-checks whether the level's machine is now affordable. Popups are
 * moved by coroutines that add a tween, wait for it to finish and destroy it, so each run starts
 * from a fresh tween.
 */
using UnityEngine;
using System.Collections;
using GSSAndroidInApp;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Implements IinAppPurchaseEvents so each PurchaseItem call can pass this instance and receive
/// results through PurchaseSuccessful. Apart from scene references it keeps no fields; balances and
/// unlock flags are read from PlayerPrefs on every use, so they stay in step with any other code
/// writing the same keys.
/// </summary>
public class StoreScript : MonoBehaviour, IinAppPurchaseEvents
{
    /// <summary>
    /// Counters for the current category's bags, robots and candies; each object needs a Text
    /// component, which is rewritten from PlayerPrefs after that count changes.
    /// </summary>
    public GameObject TopBagsText, TopRobotsText, TopCandiesText;
    /// <summary>
    /// TapSound and BuyItemSound must carry an AudioSource. SpecialPopup is moved in and out by the
    /// special-offer coroutines, and specialCoinsBtn is set active only by the rules in
    /// coinsClicked and CoinsButton.
    /// </summary>
    public GameObject TapSound, SpecialPopup, specialCoinsBtn, BuyItemSound;
    /// <summary>
    /// Store panels switched by the click handlers. TotalCoins needs a Text showing the current
    /// category's balance, and NotEnoughObj is activated whenever a purchase cannot be paid for.
    /// </summary>
    public GameObject MainIcon, InAppMain, PowerUpMain, PaymentMain, backButtonStore, TotalCoins, NotEnoughObj;
    /// <summary>
    /// Machine icons revealed after an unlock, the three menus whose child index 2
    /// checkCoinsForUnlockItem activates, the buy buttons it swaps, and the popup, TransBG and
    /// LevelTarget objects driven by the popup coroutines.
    /// </summary>
    public GameObject ATMIcon, NFCIcon, BarCodeMachineIcon, ScreenMonitor,AtmMenu,BarCodeMenu, NFCMEnu,BuyNowBtn,CoinsBuyBtn,NotEnoughText,StorePopup,TransBG,LevelTarget;

    /// <summary>
    /// Fills the three top counters for the current category, e.g. category 2 reads Bags2, Robot2
    /// and Candy2. PlayerPrefs.GetInt returns 0 for a key never written, so a new category shows 0
    /// for each.
    /// </summary>
    void Start()
    {
        TopBagsText.GetComponent<Text>().text = PlayerPrefs.GetInt("Bags" + StaticVariables.CatergorySelect).ToString();
        TopRobotsText.GetComponent<Text>().text = PlayerPrefs.GetInt("Robot" + StaticVariables.CatergorySelect).ToString();
        TopCandiesText.GetComponent<Text>().text = PlayerPrefs.GetInt("Candy" + StaticVariables.CatergorySelect).ToString();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void coinsClicked()
    {
        // Sound plays only while the Sound preference is 0, which is also the value when the key
        // has never been set; any nonzero value mutes taps.
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            TapSound.GetComponent<AudioSource>().Play();
        }
        // Opens the coin-pack panel and hides the other three panels. Nothing in this method hides
        // the special-offer button, so if neither rule below matches it keeps its previous state.
        InAppMain.SetActive(true);
        backButtonStore.SetActive(true);

        // Level rule: from level 3 on, the special offer is offered regardless of the category
        // checks below.
        if (StaticVariables.CurrentLevel >= 3)
            specialCoinsBtn.SetActive(true);

        MainIcon.SetActive(false);
        PowerUpMain.SetActive(false);
        PaymentMain.SetActive(false);
        // Per-category rule for categories 1 to 5. The unbraced outer if owns the inner one, so
        // both must hold. Example: category 2 with Category2Done at 0 and Category2Random at 4
        // shows the button on level 4. Other category values match no branch and only the level
        // rule applies.
        if (StaticVariables.CatergorySelect == 1)
        {
            if (PlayerPrefs.GetInt("Category1Done") == 0)
            if (StaticVariables.CurrentLevel == PlayerPrefs.GetInt("Category1Random"))
            {
                specialCoinsBtn.SetActive(true);
            }
        }
        else if (StaticVariables.CatergorySelect == 2)
        {
            if (PlayerPrefs.GetInt("Category2Done") == 0)
                if (StaticVariables.CurrentLevel == PlayerPrefs.GetInt("Category2Random"))
                {
                    specialCoinsBtn.SetActive(true);
                }

        }
        else if (StaticVariables.CatergorySelect == 3)
        {
            if (PlayerPrefs.GetInt("Category3Done") == 0)
                if (StaticVariables.CurrentLevel == PlayerPrefs.GetInt("Category3Random"))
                {
                    specialCoinsBtn.SetActive(true);
                }
        }
        else if (StaticVariables.CatergorySelect == 4)
        {
            if (PlayerPrefs.GetInt("Category4Done") == 0)
                if (StaticVariables.CurrentLevel == PlayerPrefs.GetInt("Category4Random"))
                {
                    specialCoinsBtn.SetActive(true);
                }
        }
        else if (StaticVariables.CatergorySelect == 5)
        {
            if (PlayerPrefs.GetInt("Category5Done") == 0)
                if (StaticVariables.CurrentLevel == PlayerPrefs.GetInt("Category5Random"))
                {
                    specialCoinsBtn.SetActive(true);
                }
        }
    }

    /// <summary>
    /// Switches to the power-up panel; the special-offer button belongs to the coin panel, so it is
    /// hidden here.
    /// </summary>
    public void powerUpsClicked()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            TapSound.GetComponent<AudioSource>().Play();
        }
        PowerUpMain.SetActive(true);
        backButtonStore.SetActive(true);
        MainIcon.SetActive(false);
        InAppMain.SetActive(false);
        PaymentMain.SetActive(false);
        specialCoinsBtn.SetActive(false);
    }

    /// <summary>
    /// Switches to the machine panel, from which the credit card, bar code and NFC unlocks below
    /// are bought.
    /// </summary>
    public void machinesClicked()
    {

        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            TapSound.GetComponent<AudioSource>().Play();
        }
        PaymentMain.SetActive(true);
        backButtonStore.SetActive(true);
        InAppMain.SetActive(false);
        specialCoinsBtn.SetActive(false);
        PowerUpMain.SetActive(false);
        MainIcon.SetActive(false);

    }

    public void PlayScalingPingPongStart()
    {
        // The coroutine is started by its name as a string, so renaming PlayScalingPingPong breaks
        // this call without a compile error; the string form also allows just one argument.
        StartCoroutine("PlayScalingPingPong", specialCoinsBtn);    
    }

    /// <summary>
    /// Pulses the given object between scale 1 and 1.1 for 0.4 seconds, four times the 0.1 second
    /// tween duration, then disables and removes the tween so the next pulse adds a fresh one.
    /// </summary>
    IEnumerator PlayScalingPingPong(GameObject image)
    {
        yield return new WaitForSeconds(0.01f);
        image.AddComponent<TweenScale>();
        image.GetComponent<TweenScale>().from = new Vector2(1f,1f);
        image.GetComponent<TweenScale>().to = new Vector2(1.1f,1.1f);
        image.GetComponent<TweenScale>().duration = 0.1f;
 
        // PingPong keeps the tween running forward and back instead of stopping at 1.1, so it has
        // to be stopped explicitly after the wait.
        image.GetComponent<TweenScale>().style = UITweener.Style.PingPong;
        image.GetComponent<TweenScale>().enabled = true;
            yield return new WaitForSeconds(0.4f);


     // Disabling stops the scaling at once; Destroy only takes effect at the end of the frame, and
     // removing the component lets the next call add a new one.
     image.GetComponent<TweenScale>().enabled = false;
            Destroy(image.GetComponent<TweenScale>());
    }


    public void coin1Clicked()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            BuyItemSound.GetComponent<AudioSource>().Play();
        }
        // The request goes to the plugin only while isPurchased100Coins is 0; otherwise the tap
        // just plays the sound. Coins are credited later, in PurchaseSuccessful.
        if (PlayerPrefs.GetInt("isPurchased100Coins") == 0)
        {
            GSSAndroidInApp.AndroidInAppPurchases.PurchaseItem("com.example.thanksgiving.supermarket.store.100coins", this);
        }
    }

    /// <summary>
    /// Same flow as coin1Clicked for the 500-coin pack, gated by isPurchased500Coins.
    /// </summary>
    public void coin2Clicked()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            BuyItemSound.GetComponent<AudioSource>().Play();
        }
        if (PlayerPrefs.GetInt("isPurchased500Coins") == 0)
        {
            GSSAndroidInApp.AndroidInAppPurchases.PurchaseItem("com.example.thanksgiving.supermarket.store.500coins", this);
        }
    }

    /// <summary>
    /// Same flow as coin1Clicked for the 1000-coin pack, gated by isPurchased1000Coins.
    /// </summary>
    public void coin3Clicked()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            BuyItemSound.GetComponent<AudioSource>().Play();
        }
        if (PlayerPrefs.GetInt("isPurchased1000Coins") == 0)
        {
            GSSAndroidInApp.AndroidInAppPurchases.PurchaseItem("com.example.thanksgiving.supermarket.store.1000coins", this);
        }
    }

    /// <summary>
    /// Requests the special-offer pack; unlike the coin packs it plays TapSound. Its rewards are
    /// applied in PurchaseSuccessful.
    /// </summary>
    public void specialOfferClicked()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            TapSound.GetComponent<AudioSource>().Play();
        }
        if (PlayerPrefs.GetInt("isPurchasedSpecialOffer") == 0)
        {
            GSSAndroidInApp.AndroidInAppPurchases.PurchaseItem("com.example.thanksgiving.supermarket.store.special", this);
        }
    }

    /// <summary>
    /// Buys one bag for 10 coins from the current category's balance. The test totalCoins &gt; 9
    /// means at least 10, so the balance never goes negative: 25 coins becomes 15 with one more
    /// bag, while 9 coins leaves everything unchanged and shows NotEnoughObj.
    /// </summary>
    public void bagClicked()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            BuyItemSound.GetComponent<AudioSource>().Play();
        }
        int totalCoins = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect);
        if (totalCoins >9)
        {
            print("Coins B" + totalCoins);
            int bags = PlayerPrefs.GetInt("Bags" + StaticVariables.CatergorySelect);
            // Both writes happen before the Text refresh, which re-reads the stored values rather
            // than using the local variables.
            PlayerPrefs.SetInt("Bags" + StaticVariables.CatergorySelect, bags + 1);
            PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, (totalCoins - 10));
            TotalCoins.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();
            TopBagsText.GetComponent<Text>().text = PlayerPrefs.GetInt("Bags" + StaticVariables.CatergorySelect).ToString();
        }
        else
            NotEnoughObj.SetActive(true);
    }

    /// <summary>
    /// Same flow as bagClicked at 400 coins per robot; &gt; 399 means at least 400, so 450 coins
    /// leaves 50.
    /// </summary>
    public void robotClicked()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            BuyItemSound.GetComponent<AudioSource>().Play();
        }
        int totalCoins = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect);
        if (totalCoins >399)
        {
            int robot = PlayerPrefs.GetInt("Robot" + StaticVariables.CatergorySelect);
            PlayerPrefs.SetInt("Robot" + StaticVariables.CatergorySelect, robot + 1);
            PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, (totalCoins - 400));
            TotalCoins.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();
            TopRobotsText.GetComponent<Text>().text = PlayerPrefs.GetInt("Robot" + StaticVariables.CatergorySelect).ToString();
        }
        else
            NotEnoughObj.SetActive(true);
    }

    /// <summary>
    /// Same flow at 200 coins per candy; exactly 200 coins is enough and leaves 0.
    /// </summary>
    public void candyClicked()
    {

        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            BuyItemSound.GetComponent<AudioSource>().Play();
        }
        int totalCoins = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect);
        if (totalCoins > 199)
        {
            int candy = PlayerPrefs.GetInt("Candy" + StaticVariables.CatergorySelect);
            PlayerPrefs.SetInt("Candy" + StaticVariables.CatergorySelect, candy + 1);
            PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, (totalCoins - 200));
            TotalCoins.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();
            TopCandiesText.GetComponent<Text>().text = PlayerPrefs.GetInt("Candy" + StaticVariables.CatergorySelect).ToString();
        }
        else
            NotEnoughObj.SetActive(true);
    }

    /// <summary>
    /// One-time unlock of the card machine for 500 coins, tracked by AtmCard1 to AtmCard5 according
    /// to the category. With the flag already 1 nothing happens and no message shows. For a
    /// category outside 1 to 5 no branch runs, so nothing is spent. Example: category 3 with 620
    /// coins sets AtmCard3 to 1, leaves 120 coins and shows ATMIcon.
    /// </summary>
    public void creditCardClicked()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            BuyItemSound.GetComponent<AudioSource>().Play();
        }
        // Read once before branching; every branch spends from this same category balance.
        int totalCoins = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect);
        if (StaticVariables.CatergorySelect == 1)
        {
            if (PlayerPrefs.GetInt("AtmCard1") == 0)
            {
                // > 499 means at least 500, matching the 500 subtracted, so the balance cannot
                // drop below 0.
                if (totalCoins > 499)
                {
                    PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, (totalCoins - 500));
                    TotalCoins.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();
                    // Setting the flag makes later taps skip this block, so the machine is charged
                    // once per category.
                    PlayerPrefs.SetInt("AtmCard1", 1);
                    ATMIcon.SetActive(true);
                }
                else
                    NotEnoughObj.SetActive(true);
            }
        }
        else if (StaticVariables.CatergorySelect == 2)
        {
            if (PlayerPrefs.GetInt("AtmCard2") == 0)
            {
                if (totalCoins > 499)
                {
                    PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, (totalCoins - 500));
                    TotalCoins.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();
                    PlayerPrefs.SetInt("AtmCard2", 1);
                    ATMIcon.SetActive(true);
                }
                else
                    NotEnoughObj.SetActive(true);
            }
        }
        else if (StaticVariables.CatergorySelect == 3)
        {
            if (PlayerPrefs.GetInt("AtmCard3") == 0)
            {
                if (totalCoins > 499)
                {
                    PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, (totalCoins - 500));
                    TotalCoins.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();
                    PlayerPrefs.SetInt("AtmCard3", 1);
                    ATMIcon.SetActive(true);
                }
                else
                    NotEnoughObj.SetActive(true);
            }
        }
        else if (StaticVariables.CatergorySelect == 4)
        {
            if (PlayerPrefs.GetInt("AtmCard4") == 0)
            {
                if (totalCoins > 499)
                {
                    PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, (totalCoins - 500));
                    TotalCoins.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();
                    PlayerPrefs.SetInt("AtmCard4", 1);
                    ATMIcon.SetActive(true);
                }
                else
                    NotEnoughObj.SetActive(true);
            }
        }
        else if (StaticVariables.CatergorySelect == 5)
        {
            if (PlayerPrefs.GetInt("AtmCard5") == 0)
            {
                if (totalCoins > 499)
                {
                    PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, (totalCoins - 500));
                    TotalCoins.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();
                    PlayerPrefs.SetInt("AtmCard5", 1);
                    ATMIcon.SetActive(true);
                }
                else
                    NotEnoughObj.SetActive(true);
            }
        }

    }

    /// <summary>
    /// One-time unlock of the bar code machine for 700 coins. Unlike the card and NFC handlers it
    /// builds its flag key from the category number, so any category value works, e.g. category 4
    /// uses BarCode4.
    /// </summary>
    public void barCodeClicked()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            BuyItemSound.GetComponent<AudioSource>().Play();
        }
        int totalCoins = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect);
        if (PlayerPrefs.GetInt("BarCode" + StaticVariables.CatergorySelect) == 0)
        {
            // > 699 means at least 700; 700 coins leaves exactly 0.
            if (totalCoins > 699)
            {
                PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, (totalCoins - 700));
                TotalCoins.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();
                PlayerPrefs.SetInt("BarCode" + StaticVariables.CatergorySelect, 1);
                // Buying the machine swaps ScreenMonitor out for BarCodeMachineIcon.
                ScreenMonitor.SetActive(false);
                BarCodeMachineIcon.SetActive(true);
            }
            else
                NotEnoughObj.SetActive(true);
        }
    }

    /// <summary>
    /// One-time NFC unlock for 1000 coins with flags NFC1 to NFC5, branching per category like
    /// creditCardClicked, so categories outside 1 to 5 do nothing. &gt; 999 means at least 1000:
    /// 1000 coins leaves 0, while 999 shows NotEnoughObj.
    /// </summary>
    public void nfcClicked()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            BuyItemSound.GetComponent<AudioSource>().Play();
        }
        int totalCoins = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect);
        if (StaticVariables.CatergorySelect == 1)
        {
            if (PlayerPrefs.GetInt("NFC1") == 0)
            {
                if (totalCoins > 999)
                {
                    PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, (totalCoins - 1000));
                    TotalCoins.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();
                    PlayerPrefs.SetInt("NFC1", 1);
                    NFCIcon.SetActive(true);
                }
                else
                    NotEnoughObj.SetActive(true);
            }
        }
        else if (StaticVariables.CatergorySelect == 2)
        {
            if (PlayerPrefs.GetInt("NFC2") == 0)
            {
                if (totalCoins > 999)
                {
                    PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, (totalCoins - 1000));
                    TotalCoins.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();
                    PlayerPrefs.SetInt("NFC2", 1);
                    NFCIcon.SetActive(true);
                }
                else
                    NotEnoughObj.SetActive(true);
            }
        }
        else if (StaticVariables.CatergorySelect == 3)
        {
            if (PlayerPrefs.GetInt("NFC3") == 0)
            {
                if (totalCoins > 999)
                {
                    PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, (totalCoins - 1000));
                    TotalCoins.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();
                    PlayerPrefs.SetInt("NFC3", 1);
                    NFCIcon.SetActive(true);
                }
                else
                    NotEnoughObj.SetActive(true);
            }
        }
        else if (StaticVariables.CatergorySelect == 4)
        {
            if (PlayerPrefs.GetInt("NFC4") == 0)
            {
                if (totalCoins > 999)
                {
                    PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, (totalCoins - 1000));
                    TotalCoins.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();
                    PlayerPrefs.SetInt("NFC4", 1);
                    NFCIcon.SetActive(true);
                }
                else
                    NotEnoughObj.SetActive(true);
            }
        }
        else if (StaticVariables.CatergorySelect == 5)
        {
            if (PlayerPrefs.GetInt("NFC5") == 0)
            {
                if (totalCoins > 999)
                {
                    PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, (totalCoins - 1000));
                    TotalCoins.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();
                    PlayerPrefs.SetInt("NFC5", 1);
                    NFCIcon.SetActive(true);
                }
                else
                    NotEnoughObj.SetActive(true);
            }
        }
    }

    void clickEventFunction()
    {
    }

    /// <summary>
    /// Reveals the buy-now path for the machine tied to the current level once the balance covers
    /// its price: level 3 needs 500 for the card machine, level 5 needs 700 for bar code, level 8
    /// needs 1000 for NFC, the same prices the unlock handlers charge. Each menu needs at least
    /// three children since child index 2 is activated. On other levels, or with too few coins,
    /// nothing changes.
    /// </summary>
    void checkCoinsForUnlockItem()
    {
        if (StaticVariables.CurrentLevel == 3 && PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) >= 500)
        {
            AtmMenu.transform.GetChild(2).gameObject.SetActive(true);
            // Replaces the coin-purchase button and not-enough text with the buy-now button, since
            // the price is now covered.
            BuyNowBtn.SetActive(true);
            CoinsBuyBtn.SetActive(false);
            NotEnoughText.SetActive(false);
        }
        else if(StaticVariables.CurrentLevel == 5 && PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) >= 700)
        {
            BarCodeMenu.transform.GetChild(2).gameObject.SetActive(true);
            BuyNowBtn.SetActive(true);
            CoinsBuyBtn.SetActive(false);
            NotEnoughText.SetActive(false);
        }
        else if (StaticVariables.CurrentLevel == 8 && PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) >= 1000)
        {
            NFCMEnu.transform.GetChild(2).gameObject.SetActive(true);
            BuyNowBtn.SetActive(true);
            CoinsBuyBtn.SetActive(false);
            NotEnoughText.SetActive(false);
        }
    }


    /// <summary>
    /// The SKU is compared with the exact strings used in the purchase requests; any other SKU is
    /// ignored. Coin packs add 100, 500 or 1000 to the balance of whichever category is selected
    /// when the callback arrives, e.g. 340 coins plus the 100 pack gives 440. Each branch sets
    /// InAppDoneOnce, may re-check the unlock menus and logs an analytics event whose session is
    /// closed two seconds later.
    /// </summary>
    public void PurchaseSuccessful(string SKU)
    {
        print("Successfull Inapp Purchase" + SKU);

        if (SKU == "com.example.thanksgiving.supermarket.store.100coins")
        {
            int totalCoins = PlayerPrefs.GetInt("TotalCoins"+StaticVariables.CatergorySelect);
            PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, totalCoins + 100);
            TotalCoins.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();
            // Set on every successful purchase, whichever pack it was.
            PlayerPrefs.SetInt("InAppDoneOnce", 1);
            // Only when the store was opened from an unlock popup; a purchase made from the normal
            // store leaves the machine menus alone.
            if (StaticVariables.StoreFromUnlockItemPopup)
            {
                checkCoinsForUnlockItem();
            }
            FlurryAnalyticsCheck.StartFlurry("100CoinsPurchased");
            // Started by name, so the coroutine must keep the name FlurrySessionEnds.
            StartCoroutine("FlurrySessionEnds");
        }
        else if (SKU == "com.example.thanksgiving.supermarket.store.500coins")
        {
            int totalCoins = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect);
            PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, totalCoins + 500);
            TotalCoins.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();
            PlayerPrefs.SetInt("InAppDoneOnce", 1);
            if (StaticVariables.StoreFromUnlockItemPopup)
            {
                checkCoinsForUnlockItem();
            }
            FlurryAnalyticsCheck.StartFlurry("500CoinsPurchased");
            StartCoroutine("FlurrySessionEnds");
        }
        else if (SKU == "com.example.thanksgiving.supermarket.store.1000coins")
        {
            int totalCoins = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect);
            PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, totalCoins + 1000);
            TotalCoins.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();
            PlayerPrefs.SetInt("InAppDoneOnce", 1);
            if (StaticVariables.StoreFromUnlockItemPopup)
            {
                checkCoinsForUnlockItem();
            }
            FlurryAnalyticsCheck.StartFlurry("1000CoinsPurchased");
            StartCoroutine("FlurrySessionEnds");
        }
        else if (SKU == "com.example.thanksgiving.supermarket.store.special")
        {
            int totalCoins = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect);
            PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, totalCoins + 700);
            int bags = PlayerPrefs.GetInt("Bags" + StaticVariables.CatergorySelect);
            PlayerPrefs.SetInt("Bags" + StaticVariables.CatergorySelect, bags + 5);
            int robots = PlayerPrefs.GetInt("Robot" + StaticVariables.CatergorySelect);
            PlayerPrefs.SetInt("Robot" + StaticVariables.CatergorySelect, robots + 3);
            int candy = PlayerPrefs.GetInt("Candy" + StaticVariables.CatergorySelect);
            PlayerPrefs.SetInt("Candy" + StaticVariables.CatergorySelect, candy + 3);
            PlayerPrefs.SetInt("InAppDoneOnce", 1);
            TopBagsText.GetComponent<Text>().text = PlayerPrefs.GetInt("Bags" + StaticVariables.CatergorySelect).ToString();
            TopRobotsText.GetComponent<Text>().text = PlayerPrefs.GetInt("Robot" + StaticVariables.CatergorySelect).ToString();
            TopCandiesText.GetComponent<Text>().text = PlayerPrefs.GetInt("Candy" + StaticVariables.CatergorySelect).ToString();
            TotalCoins.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();
            if (StaticVariables.StoreFromUnlockItemPopup)
            {
                checkCoinsForUnlockItem();
            }
            FlurryAnalyticsCheck.StartFlurry("SpecialOfferPurchased");
            StartCoroutine("FlurrySessionEnds");
        }
    }

    /// <summary>
    /// Closes the analytics session after 2 seconds of scaled time; while Time.timeScale is 0 the
    /// wait does not elapse.
    /// </summary>
    IEnumerator FlurrySessionEnds()
    {
        yield return new WaitForSeconds(2f);
        FlurryAnalyticsCheck.EndSessionFlurry();
    }

    /// <summary>
    /// Opens the store popup on the power-up panel, slides the popup in and schedules the Store
    /// analytics event.
    /// </summary>
    public void BagsButtonTop()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            TapSound.GetComponent<AudioSource>().Play();
        }
        PowerUpMain.SetActive(true);
        backButtonStore.SetActive(true);
        InAppMain.SetActive(false);
        MainIcon.SetActive(false);
        specialCoinsBtn.SetActive(false);
        StartCoroutine("StorePopupAnimation", StorePopup);
        StartCoroutine(storeFlurry());
    }
    /// <summary>
    /// Logs the Store event once 3 seconds of scaled time have passed after the popup is opened.
    /// </summary>
    IEnumerator storeFlurry()
    {
        yield return new WaitForSeconds(3f);
        FlurryAnalyticsCheck.StartFlurry("Store");
    }
    /// <summary>
    /// Opens the store popup on the coin-pack panel, using the same special-offer rules as
    /// coinsClicked, then animates the popup in and schedules the Store event. Changing the
    /// special-offer rule means editing both methods.
    /// </summary>
    public void CoinsButton()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            TapSound.GetComponent<AudioSource>().Play();
        }
        PowerUpMain.SetActive(false);
        if (StaticVariables.CurrentLevel >= 3)
            specialCoinsBtn.SetActive(true);
        // Same per-category check as coinsClicked: the Done flag must be 0 and the level must
        // equal the stored Random level.
        if (StaticVariables.CatergorySelect == 1)
        {
            if (PlayerPrefs.GetInt("Category1Done") == 0)
            if (StaticVariables.CurrentLevel == PlayerPrefs.GetInt("Category1Random"))
            {
                specialCoinsBtn.SetActive(true);
            }
        }
        else if (StaticVariables.CatergorySelect == 2)
        {
            if (PlayerPrefs.GetInt("Category2Done") == 0)
                if (StaticVariables.CurrentLevel == PlayerPrefs.GetInt("Category2Random"))
                {
                    specialCoinsBtn.SetActive(true);
                }

        }
        else if (StaticVariables.CatergorySelect == 3)
        {
            if (PlayerPrefs.GetInt("Category3Done") == 0)
                if (StaticVariables.CurrentLevel == PlayerPrefs.GetInt("Category3Random"))
                {
                    specialCoinsBtn.SetActive(true);
                }
        }
        else if (StaticVariables.CatergorySelect == 4)
        {
            if (PlayerPrefs.GetInt("Category4Done") == 0)
                if (StaticVariables.CurrentLevel == PlayerPrefs.GetInt("Category4Random"))
                {
                    specialCoinsBtn.SetActive(true);
                }
        }
        else if (StaticVariables.CatergorySelect == 5)
        {
            if (PlayerPrefs.GetInt("Category5Done") == 0)
                if (StaticVariables.CurrentLevel == PlayerPrefs.GetInt("Category5Random"))
                {
                    specialCoinsBtn.SetActive(true);
                }
        }
        MainIcon.SetActive(false);

        InAppMain.SetActive(true);
        StartCoroutine("StorePopupAnimation", StorePopup);
        StartCoroutine(storeFlurry());
    }
    /// <summary>
    /// Shows the power-up panel, hides the special-offer button, animates the popup and schedules
    /// the Store event, leaving the back button and coin panel as they are.
    /// </summary>
    public void StoreAnim()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            TapSound.GetComponent<AudioSource>().Play();
        }
        PowerUpMain.SetActive(true);
       
        MainIcon.SetActive(false);

        specialCoinsBtn.SetActive(false);
        StartCoroutine("StorePopupAnimation", StorePopup);
        StartCoroutine(storeFlurry());    
    }

    /// <summary>
    /// After 0.4 seconds shows TransBG, slides the popup from its current position to y 20 in 0.3
    /// seconds, then settles it at the centre in 0.1 seconds, about 0.82 seconds in all. Each leg
    /// adds a TweenPosition, waits its duration and destroys it.
    /// </summary>
    IEnumerator StorePopupAnimation(GameObject image)
    {
        
        yield return new WaitForSeconds(0.4f);
        TransBG.SetActive(true);
        image.AddComponent<TweenPosition>();
        image.GetComponent<TweenPosition>().from = image.transform.localPosition;
        image.GetComponent<TweenPosition>().to = new Vector3(0,20,0);
        image.GetComponent<TweenPosition>().duration = 0.3f;
        image.GetComponent<TweenPosition>().enabled = true;
        yield return new WaitForSeconds(0.3f);
        Destroy(image.GetComponent<TweenPosition>());    
        // The short wait lets the destroyed tween actually be removed before the next one is
        // added, so GetComponent returns the new tween.
        yield return new WaitForSeconds(0.02f);
        image.AddComponent<TweenPosition>();
        image.GetComponent<TweenPosition>().from = image.transform.localPosition;
        image.GetComponent<TweenPosition>().to = new Vector3(0, 0, 0);
        image.GetComponent<TweenPosition>().duration = 0.1f;
        image.GetComponent<TweenPosition>().enabled = true;
        yield return new WaitForSeconds(0.1f);
        Destroy(image.GetComponent<TweenPosition>());
        // Pauses scaled time once the popup is in place; from here every WaitForSeconds in this
        // class, and anything else driven by scaled time, waits until other code raises
        // Time.timeScale again.
        Time.timeScale = 0;
    }


    /// <summary>
    /// Both paths hide the store popup and LevelTarget. When the store was not opened from the
    /// level target the special popup is snapped to the centre at once; otherwise it gets the
    /// delayed slide-and-settle animation.
    /// </summary>
    public void specialButtonClicked()
    {
        if (!StaticVariables.StoreFromTarget)
        {
            SpecialPopup.transform.localPosition = new Vector3(0, 0, 0);
            StorePopup.SetActive(false);
            LevelTarget.SetActive(false);
        }
        else
        {
            StorePopup.SetActive(false);
            LevelTarget.SetActive(false);

            StartCoroutine("SpecialOfferPopupAnimation", SpecialPopup);
        }
    }

    /// <summary>
    /// Same two-leg motion as StorePopupAnimation, to y 20 in 0.3 seconds then to the centre in
    /// 0.1, but it leaves Time.timeScale alone. Its waits use scaled time, so it only progresses
    /// while time is running.
    /// </summary>
    IEnumerator SpecialOfferPopupAnimation(GameObject image)
    {
        yield return new WaitForSeconds(0.4f);
        TransBG.SetActive(true);
        image.AddComponent<TweenPosition>();
        image.GetComponent<TweenPosition>().from = image.transform.localPosition;
        image.GetComponent<TweenPosition>().to = new Vector3(0, 20, 0);
        image.GetComponent<TweenPosition>().duration = 0.3f;
        image.GetComponent<TweenPosition>().enabled = true;
        yield return new WaitForSeconds(0.3f);
        Destroy(image.GetComponent<TweenPosition>());
        yield return new WaitForSeconds(0.02f);
        image.AddComponent<TweenPosition>();
        image.GetComponent<TweenPosition>().from = image.transform.localPosition;
        image.GetComponent<TweenPosition>().to = new Vector3(0, 0, 0);
        image.GetComponent<TweenPosition>().duration = 0.1f;
        image.GetComponent<TweenPosition>().enabled = true;
        yield return new WaitForSeconds(0.1f);
        Destroy(image.GetComponent<TweenPosition>());
    }

    /// <summary>
    /// Clears StaticVariables.PauseGamePlay first. Without the level-target flag the special popup
    /// is parked at y -800 at once and the store shown again; with it the popup slides away by
    /// coroutine while the store popup is recentred now but only re-shown when the slide ends.
    /// </summary>
    public void CloseButtonSpecial(RectTransform image)
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            TapSound.GetComponent<AudioSource>().Play();
        }
        StaticVariables.PauseGamePlay = false;
        if (!StaticVariables.StoreFromTarget)
        {
            SpecialPopup.transform.localPosition = new Vector3(0, -800, 0);
            StorePopup.SetActive(true);
        }
        else
        {

            StartCoroutine("PopupReverseSpecialOffer", SpecialPopup);
            StorePopup.transform.localPosition = new Vector3(0, 0, 0);
        }
    }


    /// <summary>
    /// Reverse of the opening motion: a small rise to y 20 in 0.1 seconds, then a 0.4 second slide
    /// down to y -800, after which the store popup returns, about 0.52 seconds in all.
    /// </summary>
    IEnumerator PopupReverseSpecialOffer(GameObject image)
    {
        image.AddComponent<TweenPosition>();
        image.GetComponent<TweenPosition>().from = image.transform.localPosition;
        image.GetComponent<TweenPosition>().to = new Vector3(0, 20, 0);
        image.GetComponent<TweenPosition>().duration = 0.1f;
        image.GetComponent<TweenPosition>().enabled = true;
        yield return new WaitForSeconds(0.1f);
        Destroy(image.GetComponent<TweenPosition>());
        yield return new WaitForSeconds(0.02f);
        image.AddComponent<TweenPosition>();
        image.GetComponent<TweenPosition>().from = image.transform.localPosition;
        image.GetComponent<TweenPosition>().to = new Vector3(0, -800, 0);
        image.GetComponent<TweenPosition>().duration = 0.4f;
        image.GetComponent<TweenPosition>().enabled = true;
        yield return new WaitForSeconds(0.4f);
        Destroy(image.GetComponent<TweenPosition>());
        StorePopup.SetActive(true);
        // StoreFromTarget is read again here, at the end of the slide, so LevelTarget reappears
        // only if the flag is still set at that moment.
        if (StaticVariables.StoreFromTarget)
            LevelTarget.SetActive(true);
    }

}
