/*
 * Drives the screen shown before and during a level. Start reads the selected category and level
 * from StaticVariables and the per-category PlayerPrefs keys to fill target texts, stock counts
 * and unlock icons. On levels 3, 5 and 8 it then offers a machine unlock; on other levels it
 * slides in the level target popup. Button handlers spend the per-category coin balance on stock
 * and unlocks, and also open the store, pause, settings and navigation. Popups move through
 * coroutines that add a TweenPosition, wait its duration and destroy it, so each phase finishes
 * before the next begins. Shared StaticVariables flags tell CloseButtonStore where to return once
 * the store closes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Expects StaticVariables.CatergorySelect to be 1 to 5 and CurrentLevel to be at least 1, since
/// both are used minus one as array indexes. Every PlayerPrefs key for stock, coins and unlocks
/// ends in the category number, so category 2 uses Bags2, TotalCoins2, AtmCard2 and so on. Keys
/// that were never written read as 0.
/// </summary>
public class LevelTargetScript : MonoBehaviour
{
    /// <summary>
    /// BagBtn is tinted grey while the stored bag count is below the level's customer count.
    /// StartBtn is made interactable once that count is reached, and this class only ever sets it
    /// to true.
    /// </summary>
    public GameObject BagBtn;
    public GameObject StartBtn;

    /// <summary>
    /// Stock counts on the target popup. TopBagsText, TopRobotsText and TopCandiesText show the
    /// same stored values and are updated alongside them.
    /// </summary>
    public GameObject BagsText;
    public GameObject RobotText;
    public GameObject CandiesText;

    /// <summary>
    /// Backdrop turned on by PauseButton. It is turned off by ResumeButton, by the end of
    /// PopupReverseAnimation, or by PopupReverseAnimStore when StoreFromTarget is not set.
    /// </summary>
    public GameObject TransBG;
    public GameObject StorePopup;
    public GameObject LevelTargetPopup;
    public GameObject PausePopup;
    public GameObject settingPopup;
    public GameObject SoundBtn;
    public GameObject MusicBtn;
    public GameObject settingHomeBtn;
    public GameObject storeBtn;

    public GameObject TopBagsText;
    public GameObject TopRobotsText;
    public GameObject TopCandiesText;
    public GameObject TotalCoinsText;

    /// <summary>
    /// NotEnoughObj is the shortage notice shown by the purchase handlers. AtmMenu, BarCodeMenu and
    /// NFCMEnu are the unlock offers for levels 3, 5 and 8, and Start hides the child at index 2 of
    /// each when coins are short.
    /// </summary>
    public GameObject NotEnoughObj;
    public GameObject AtmMenu;
    public GameObject BarCodeMenu;
    public GameObject NFCMEnu;

    public GameObject unlockPopup;
    /// <summary>
    /// One background per category, indexed by CatergorySelect minus one; Start activates only the
    /// matching one.
    /// </summary>
    public GameObject[] BG;
    /// <summary>
    /// Found in the scene during Start and read for CoinsTargetInLevel.
    /// </summary>
    calculationScript _CalculationManage;
    public GameObject PopupSound;
    /// <summary>
    /// When the balance is below the unlock price, BuyNowBtn is hidden and CoinsBuyBtn is shown in
    /// its place, together with NotEnoughText.
    /// </summary>
    public GameObject BuyNowBtn;
    public GameObject CoinsBuyBtn;
    public GameObject NotEnoughText;
    public GameObject SpecialPopup;

    /// <summary>
    /// TargetText1 groups the coin and customer targets used on most levels. TargetText2 groups the
    /// customer and time targets used on levels 4, 7 and 9.
    /// </summary>
    public GameObject CoinsTarget1;
    public GameObject CoinsTarget3;
    public GameObject TargetText1;
    public GameObject TargetText2;
    public GameObject TargetText3;
    public GameObject LevelNo;

    public GameObject CustomerTarget1;
    public GameObject CustomerTarget2;
    public GameObject CustomerTarget3;
    public GameObject TimeAllowed;

    /// <summary>
    /// Icons revealed once the matching machine is unlocked for the category. ScreenMonitor is
    /// hidden when the barcode machine is bought.
    /// </summary>
    public GameObject ATMIcon;
    public GameObject NFCIcon;
    public GameObject BarCodeMachineIcon;
    public GameObject ScreenMonitor;
    /// <summary>
    /// False until the first BuyCoins call in this scene instance. The first call shows
    /// SpecialPopup and later calls show the store.
    /// </summary>
    bool buycoinsClickFirst;
    public GameObject TapSound;
    public GameObject PauseSound;
    public GameObject TargetBtns;
    /// <summary>
    /// True while the settings buttons are fanned out; SettingButton flips it on each call.
    /// </summary>
    bool  SettingBool;
    public GameObject FAdeObj;
    /// <summary>
    /// Parent of the customer objects; HomeButton stops the animation of its first child before
    /// leaving.
    /// </summary>
    public  GameObject CustomerList;
    public GameObject LoadingScreen;

    /// <summary>
    /// Sprites for the sound and music toggles. For both keys a stored 0 means on and 1 means off.
    /// </summary>
    public Sprite Sound_on, Sound_off,MusicOn,MusicOff;

    /// <summary>
    /// Store sub-panels. BackButtonStore and SelectStoreBtnActive reset the store to MainIcon with
    /// the other panels hidden.
    /// </summary>
    public GameObject backButtonStore,MainIcon,InAppMain,PowerUpMain,PaymentMain;

    public GameObject BagsBtn, RobotBtn, CandyBtn, ATmBtn, BarCodeBtn, NFCBtn, Coin1,Coin2,Coin3,specialBtn;

    void Start()
    {        
        // Category 1 selects BG[0]. A category of 0, or one beyond the array length, throws here
        // before anything else runs.
        BG[StaticVariables.CatergorySelect - 1].SetActive(true);
        // Must run before the target texts below, which read CoinsTargetInLevel from this
        // component.
        _CalculationManage = FindObjectOfType(typeof(calculationScript)) as calculationScript;

        LevelNo.GetComponent<Text>().text = StaticVariables.CurrentLevel.ToString();

        // Levels 4, 7 and 9 show a customer count and a time limit instead of a coin target.
        if (StaticVariables.CurrentLevel == 4 || StaticVariables.CurrentLevel == 7 || StaticVariables.CurrentLevel == 9)
        {
            CustomerTarget2.GetComponent<Text>().text = StaticVariables.TotalCusomtersInLevel[StaticVariables.CurrentLevel - 1].ToString();
            // Time allowed is customers multiplied by the level's seconds per customer. For
            // example, 10 customers with 30 in timeArray gives 300 seconds, shown as 5. A
            // non-whole result such as 140 seconds shows its decimals, 2.333333.
            float seconds = StaticVariables.TotalCusomtersInLevel[StaticVariables.CurrentLevel - 1] * StaticVariables.timeArray[StaticVariables.CurrentLevel - 1];
            float minutes = seconds / 60.0f;
            TimeAllowed.GetComponent<Text>().text = minutes.ToString();
            TargetText2.SetActive(true);
        }
        else
        {
            // Both arrays are indexed by level minus one, so level 1 reads element 0.
            CoinsTarget1.GetComponent<Text>().text = _CalculationManage.CoinsTargetInLevel[StaticVariables.CurrentLevel - 1].ToString();
            CustomerTarget1.GetComponent<Text>().text = StaticVariables.TotalCusomtersInLevel[StaticVariables.CurrentLevel - 1].ToString();
            TargetText1.SetActive(true);
        }
        

        // With fewer stored bags than customers in the level, the bag button is tinted grey and
        // Start is left unchanged. With enough bags, Start becomes clickable straight away. For
        // example, 6 bags against 8 customers greys the button, and two BagButtons purchases lift
        // the gate.
        if (PlayerPrefs.GetInt("Bags" + StaticVariables.CatergorySelect) < StaticVariables.TotalCusomtersInLevel[StaticVariables.CurrentLevel - 1])
        {
            BagBtn.GetComponent<Image>().color = new Color32(100, 100, 100, 255);
            
        }
        else
        {
            StartBtn.GetComponent<Button>().interactable = true;
        }

        // Fills the popup labels and the top labels from the selected category's stock keys. A
        // category outside 1 to 5 leaves these labels untouched.
        if (StaticVariables.CatergorySelect == 1)
        {
            BagsText.GetComponent<Text>().text = PlayerPrefs.GetInt("Bags1").ToString();
            TopBagsText.GetComponent<Text>().text = PlayerPrefs.GetInt("Bags1").ToString();

            RobotText.GetComponent<Text>().text = PlayerPrefs.GetInt("Robot1").ToString();
            TopRobotsText.GetComponent<Text>().text = PlayerPrefs.GetInt("Robot1").ToString();

            CandiesText.GetComponent<Text>().text = PlayerPrefs.GetInt("Candy1").ToString();
            TopCandiesText.GetComponent<Text>().text = PlayerPrefs.GetInt("Candy1").ToString();



        }
        else if (StaticVariables.CatergorySelect == 2)
        {
            BagsText.GetComponent<Text>().text = PlayerPrefs.GetInt("Bags2").ToString();
            TopBagsText.GetComponent<Text>().text = PlayerPrefs.GetInt("Bags2").ToString();

            RobotText.GetComponent<Text>().text = PlayerPrefs.GetInt("Robot2").ToString();
            TopRobotsText.GetComponent<Text>().text = PlayerPrefs.GetInt("Robot2").ToString();

            CandiesText.GetComponent<Text>().text = PlayerPrefs.GetInt("Candy2").ToString();
            TopCandiesText.GetComponent<Text>().text = PlayerPrefs.GetInt("Candy2").ToString();
        }
        else if (StaticVariables.CatergorySelect == 3)
        {
            BagsText.GetComponent<Text>().text = PlayerPrefs.GetInt("Bags3").ToString();
            TopBagsText.GetComponent<Text>().text = PlayerPrefs.GetInt("Bags3").ToString();

            RobotText.GetComponent<Text>().text = PlayerPrefs.GetInt("Robot3").ToString();
            TopRobotsText.GetComponent<Text>().text = PlayerPrefs.GetInt("Robot3").ToString();

            CandiesText.GetComponent<Text>().text = PlayerPrefs.GetInt("Candy3").ToString();
            TopCandiesText.GetComponent<Text>().text = PlayerPrefs.GetInt("Candy3").ToString();
        }
        else if (StaticVariables.CatergorySelect == 4)
        {
            BagsText.GetComponent<Text>().text = PlayerPrefs.GetInt("Bags4").ToString();
            TopBagsText.GetComponent<Text>().text = PlayerPrefs.GetInt("Bags4").ToString();

            RobotText.GetComponent<Text>().text = PlayerPrefs.GetInt("Robot4").ToString();
            TopRobotsText.GetComponent<Text>().text = PlayerPrefs.GetInt("Robot4").ToString();

            CandiesText.GetComponent<Text>().text = PlayerPrefs.GetInt("Candy4").ToString();
            TopCandiesText.GetComponent<Text>().text = PlayerPrefs.GetInt("Candy4").ToString();
        }
        else if (StaticVariables.CatergorySelect == 5)
        {
            BagsText.GetComponent<Text>().text = PlayerPrefs.GetInt("Bags5").ToString();
            TopBagsText.GetComponent<Text>().text = PlayerPrefs.GetInt("Bags5").ToString();

            RobotText.GetComponent<Text>().text = PlayerPrefs.GetInt("Robot5").ToString();
            TopRobotsText.GetComponent<Text>().text = PlayerPrefs.GetInt("Robot5").ToString();

            CandiesText.GetComponent<Text>().text = PlayerPrefs.GetInt("Candy5").ToString();
            TopCandiesText.GetComponent<Text>().text = PlayerPrefs.GetInt("Candy5").ToString();
        }

        // A stored value other than 0 or 1 leaves the button sprite as it is; the sound toggle
        // below follows the same rule.
        if (PlayerPrefs.GetInt("Music") == 0)
        {
            MusicBtn.GetComponent<Image>().sprite = MusicOn;
        }
        else if (PlayerPrefs.GetInt("Music") == 1)
        {
            MusicBtn.GetComponent<Image>().sprite = MusicOff;
        }

        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            SoundBtn.GetComponent<Image>().sprite = Sound_on;
        }
        else if (PlayerPrefs.GetInt("Sound") == 1)
        {
            SoundBtn.GetComponent<Image>().sprite = Sound_off;
        }

        // Plays only while sound is stored as 0. An unset key reads as 0, so sound starts on.
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            PopupSound.GetComponent<AudioSource>().Play();
        }


        // The special button appears only on the level stored as that category's random level, and
        // only while that category's done flag is still 0.
        if (StaticVariables.CatergorySelect == 1)
        {
            if (PlayerPrefs.GetInt("Category1Done") == 0 &&
                StaticVariables.CurrentLevel == PlayerPrefs.GetInt("Category1Random"))
            {
                specialBtn.SetActive(true);
            }
        }
        else if (StaticVariables.CatergorySelect == 2)
        {
            if (PlayerPrefs.GetInt("Category2Done") == 0 &&
                StaticVariables.CurrentLevel == PlayerPrefs.GetInt("Category2Random"))
            {
                specialBtn.SetActive(true);
            }
        }
        else if (StaticVariables.CatergorySelect == 3)
        {
            if (PlayerPrefs.GetInt("Category3Done") == 0 &&
                StaticVariables.CurrentLevel == PlayerPrefs.GetInt("Category3Random"))
            {
                specialBtn.SetActive(true);
            }
        }
        else if (StaticVariables.CatergorySelect == 4)
        {
            if (PlayerPrefs.GetInt("Category4Done") == 0 &&
                StaticVariables.CurrentLevel == PlayerPrefs.GetInt("Category4Random"))
            {
                specialBtn.SetActive(true);
            }
        }
        else if (StaticVariables.CatergorySelect == 5)
        {
            if (PlayerPrefs.GetInt("Category5Done") == 0 &&
                StaticVariables.CurrentLevel == PlayerPrefs.GetInt("Category5Random"))
            {
                specialBtn.SetActive(true);
            }    
        }
        // Levels 3, 5 and 8 each offer a machine unlock, priced at 500, 700 and 1000 coins. When
        // the category's flag is 0, the offer menu and unlockPopup are shown, and the target popup
        // waits for BuyNow, BuyLater or BuyCoinsUnlockItem. When the flag is 1, the target popup
        // slides in directly. A stored value other than 0 or 1 shows neither.
        if(StaticVariables.CurrentLevel == 3)
        {
            if(StaticVariables.CatergorySelect == 1)
            {
                if(PlayerPrefs.GetInt("AtmCard1") == 0)
                {
                    AtmMenu.SetActive(true);
                    // When short of the price, for example 450 of 500 coins, the buy path is
                    // swapped for the coin purchase path and the shortage text.
                    if (PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) < 500)
                    {
                        // Index 2 is fixed, so reordering the menu's children changes which
                        // element disappears.
                        AtmMenu.transform.GetChild(2).gameObject.SetActive(false);
                        BuyNowBtn.SetActive(false);
                        CoinsBuyBtn.SetActive(true);
                        NotEnoughText.SetActive(true);
                    }
                    unlockPopup.SetActive(true);
                }
                else if (PlayerPrefs.GetInt("AtmCard1") == 1)
                {
                    // The string form of StartCoroutine takes a single argument, passed here as
                    // the popup to animate.
                    StartCoroutine("PopupAnimation2", LevelTargetPopup);
                }
            }
            else if (StaticVariables.CatergorySelect == 2)
            {
                if (PlayerPrefs.GetInt("AtmCard2") == 0)
                {
                    AtmMenu.SetActive(true);
                    if (PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) < 500)
                    {
                        AtmMenu.transform.GetChild(2).gameObject.SetActive(false);
                        BuyNowBtn.SetActive(false);
                        CoinsBuyBtn.SetActive(true);
                        NotEnoughText.SetActive(true);
                    }
                    unlockPopup.SetActive(true);
                }
                else if (PlayerPrefs.GetInt("AtmCard2") == 1)
                {
                    StartCoroutine("PopupAnimation2", LevelTargetPopup);
                }
            }
            else if (StaticVariables.CatergorySelect == 3)
            {
                if (PlayerPrefs.GetInt("AtmCard3") == 0)
                {
                    AtmMenu.SetActive(true);
                    if (PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) < 500)
                    {
                        AtmMenu.transform.GetChild(2).gameObject.SetActive(false);
                        BuyNowBtn.SetActive(false);
                        CoinsBuyBtn.SetActive(true);
                        NotEnoughText.SetActive(true);
                    }
                    unlockPopup.SetActive(true);
                }
                else if (PlayerPrefs.GetInt("AtmCard3") == 1)
                {
                    StartCoroutine("PopupAnimation2", LevelTargetPopup);
                }
            }
            else if (StaticVariables.CatergorySelect == 4 || StaticVariables.CatergorySelect == 5)
            {
                // Categories 4 and 5 share one branch by building the key from the category
                // number, so category 5 reads AtmCard5.
                if (PlayerPrefs.GetInt("AtmCard" + StaticVariables.CatergorySelect) == 0)
                {
                    AtmMenu.SetActive(true);
                    if (PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) < 500)
                    {
                        AtmMenu.transform.GetChild(2).gameObject.SetActive(false);
                        BuyNowBtn.SetActive(false);
                        CoinsBuyBtn.SetActive(true);
                        NotEnoughText.SetActive(true);
                    }
                    unlockPopup.SetActive(true);
                }
                else if (PlayerPrefs.GetInt("AtmCard" + StaticVariables.CatergorySelect) == 1)
                {
                    StartCoroutine("PopupAnimation2", LevelTargetPopup);
                }
            }
        }
        else if (StaticVariables.CurrentLevel == 5)
        {
            // Barcode uses a key built from the category number, so it covers every category.
            if (PlayerPrefs.GetInt("BarCode" + StaticVariables.CatergorySelect) == 0)
            {
                BarCodeMenu.SetActive(true);
                // The barcode machine costs 700 coins; below that, the same swap as the ATM offer
                // is applied.
                if (PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) < 700)
                {
                    BarCodeMenu.transform.GetChild(2).gameObject.SetActive(false);
                    BuyNowBtn.SetActive(false);
                    CoinsBuyBtn.SetActive(true);
                    NotEnoughText.SetActive(true);
                }
                unlockPopup.SetActive(true);
            }
            else if (PlayerPrefs.GetInt("BarCode" + StaticVariables.CatergorySelect) == 1)
            {
                StartCoroutine("PopupAnimation2", LevelTargetPopup);
            }
        }
        else if (StaticVariables.CurrentLevel == 8)
        {
            if (StaticVariables.CatergorySelect == 1)
            {
                if (PlayerPrefs.GetInt("NFC1") == 0)
                {
                    NFCMEnu.SetActive(true);
                    // The NFC machine costs 1000 coins.
                    if (PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) < 1000)
                    {
                        NFCMEnu.transform.GetChild(2).gameObject.SetActive(false);
                        BuyNowBtn.SetActive(false);
                        CoinsBuyBtn.SetActive(true);
                        NotEnoughText.SetActive(true);
                    }
                    unlockPopup.SetActive(true);
                }
                else if (PlayerPrefs.GetInt("NFC1") == 1)
                {
                    StartCoroutine("PopupAnimation2", LevelTargetPopup);
                }
            }
            else if (StaticVariables.CatergorySelect == 2)
            {
                if (PlayerPrefs.GetInt("NFC2") == 0)
                {
                    NFCMEnu.SetActive(true);
                    if (PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) < 1000)
                    {
                        NFCMEnu.transform.GetChild(2).gameObject.SetActive(false);
                        BuyNowBtn.SetActive(false);
                        CoinsBuyBtn.SetActive(true);
                        NotEnoughText.SetActive(true);
                    }
                    unlockPopup.SetActive(true);
                }
                else if (PlayerPrefs.GetInt("NFC2") == 1)
                {
                    StartCoroutine("PopupAnimation2", LevelTargetPopup);
                }
            }
            else if (StaticVariables.CatergorySelect == 3)
            {
                if (PlayerPrefs.GetInt("NFC3") == 0)
                {
                    NFCMEnu.SetActive(true);
                    if (PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) < 1000)
                    {
                        NFCMEnu.transform.GetChild(2).gameObject.SetActive(false);
                        BuyNowBtn.SetActive(false);
                        CoinsBuyBtn.SetActive(true);
                        NotEnoughText.SetActive(true);
                    }
                    unlockPopup.SetActive(true);
                }
                else if (PlayerPrefs.GetInt("NFC3") == 1)
                {
                    StartCoroutine("PopupAnimation2", LevelTargetPopup);
                }
            }
            else if (StaticVariables.CatergorySelect == 4 || StaticVariables.CatergorySelect == 5)
            {
                if (PlayerPrefs.GetInt("NFC" + StaticVariables.CatergorySelect) == 0)
                {
                    NFCMEnu.SetActive(true);
                    if (PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) < 1000)
                    {
                        NFCMEnu.transform.GetChild(2).gameObject.SetActive(false);
                        BuyNowBtn.SetActive(false);
                        CoinsBuyBtn.SetActive(true);
                        NotEnoughText.SetActive(true);
                    }
                    unlockPopup.SetActive(true);
                }
                else if (PlayerPrefs.GetInt("NFC" + StaticVariables.CatergorySelect) == 1)
                {
                    StartCoroutine("PopupAnimation2", LevelTargetPopup);
                }
            }
        }
        else
        {
            // Every other level goes straight to the target popup.
            StartCoroutine("PopupAnimation2", LevelTargetPopup);
        }

        // The ATM and NFC icons reflect the stored unlocks at load, whatever the current level is.
        // The barcode icon is turned on only by BuyNow.
        if(StaticVariables.CatergorySelect == 1 && PlayerPrefs.GetInt("AtmCard1") == 1 )
        {
            ATMIcon.SetActive(true);
        }
        else if(StaticVariables.CatergorySelect == 2 && PlayerPrefs.GetInt("AtmCard2") == 1)
        {
            ATMIcon.SetActive(true);
        }
        else if(StaticVariables.CatergorySelect == 3 && PlayerPrefs.GetInt("AtmCard3") == 1)
        {
            ATMIcon.SetActive(true);
        }
        else if (StaticVariables.CatergorySelect == 4 && PlayerPrefs.GetInt("AtmCard4") == 1)
        {
            ATMIcon.SetActive(true);
        }
        else if (StaticVariables.CatergorySelect == 5 && PlayerPrefs.GetInt("AtmCard5") == 1)
        {
            ATMIcon.SetActive(true);
        }

        if (StaticVariables.CatergorySelect == 1 && PlayerPrefs.GetInt("NFC1") == 1)
        {
            NFCIcon.SetActive(true);
        }
        else if (StaticVariables.CatergorySelect == 2 && PlayerPrefs.GetInt("NFC2") == 1)
        {
            NFCIcon.SetActive(true);
        }
        else if (StaticVariables.CatergorySelect == 3 && PlayerPrefs.GetInt("NFC3") == 1)
        {
            NFCIcon.SetActive(true);
        }
        else if (StaticVariables.CatergorySelect == 4 && PlayerPrefs.GetInt("NFC4") == 1)
        {
            NFCIcon.SetActive(true);
        }
        else if (StaticVariables.CatergorySelect == 5 && PlayerPrefs.GetInt("NFC5") == 1)
        {
            NFCIcon.SetActive(true);
        }

        // Logs an event name built from category and level; for example, category 2 level 5 gives
        // Category2Level5.
        FlurryAnalyticsCheck.StartFlurry("Category" + StaticVariables.CatergorySelect + "Level" + StaticVariables.CurrentLevel);

    }

    /// <summary>
    /// Spends coins to unlock the machine offered on the current level. The branch is chosen by
    /// level (3, 5 or 8) and category, and runs only while the unlock flag is still 0, so a
    /// repeated tap after success spends nothing. On success it deducts the price, refreshes the
    /// coin label, stores the flag as 1, shows the icon, closes unlockPopup and slides in the
    /// target popup. For example, 1200 coins on level 8 leaves 200 and sets the NFC flag.
    /// </summary>
    public void BuyNow()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            TapSound.GetComponent<AudioSource>().Play();
        }

        if (StaticVariables.CurrentLevel == 3)
        {
            if (StaticVariables.CatergorySelect == 1)
            {
                if (PlayerPrefs.GetInt("AtmCard1") == 0)
                {
                    // With fewer than 500 coins this ATM branch does nothing visible.
                    if (PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) >= 500)
                    {
                        ATMIcon.SetActive(true);
                        // Reads and writes the same category key, so the balance drops by exactly
                        // the price; for example, 650 becomes 150.
                        PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) - 500);
                        TotalCoinsText.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();
                        PlayerPrefs.SetInt("AtmCard1", 1);
                        unlockPopup.SetActive(false);
                        StartCoroutine("PopupAnimation2", LevelTargetPopup);
                    }
                }
            }
            else if (StaticVariables.CatergorySelect == 2)
            {
                if (PlayerPrefs.GetInt("AtmCard2") == 0)
                {
                    if (PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) >= 500)
                    {
                        ATMIcon.SetActive(true);
                        PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) - 500);
                        TotalCoinsText.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();
                        PlayerPrefs.SetInt("AtmCard2", 1);
                        unlockPopup.SetActive(false);
                        StartCoroutine("PopupAnimation2", LevelTargetPopup);
                    }
                }
            }
            else if (StaticVariables.CatergorySelect == 3)
            {
                if (PlayerPrefs.GetInt("AtmCard3") == 0)
                {
                    if (PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) >= 500)
                    {
                        ATMIcon.SetActive(true);
                        PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) - 500);
                        TotalCoinsText.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();
                        PlayerPrefs.SetInt("AtmCard3", 1);
                        unlockPopup.SetActive(false);
                        StartCoroutine("PopupAnimation2", LevelTargetPopup);
                    }
                }
            }
            else if (StaticVariables.CatergorySelect == 4)
            {
                if (PlayerPrefs.GetInt("AtmCard4") == 0)
                {
                    if (PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) >= 500)
                    {
                        ATMIcon.SetActive(true);
                        PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) - 500);
                        TotalCoinsText.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();
                        PlayerPrefs.SetInt("AtmCard4", 1);
                        unlockPopup.SetActive(false);
                        StartCoroutine("PopupAnimation2", LevelTargetPopup);
                    }
                }
            }
            else if (StaticVariables.CatergorySelect == 5)
            {
                if (PlayerPrefs.GetInt("AtmCard5") == 0)
                {
                    if (PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) >= 500)
                    {
                        ATMIcon.SetActive(true);
                        PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) - 500);
                        TotalCoinsText.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();
                        PlayerPrefs.SetInt("AtmCard5", 1);
                        unlockPopup.SetActive(false);
                        StartCoroutine("PopupAnimation2", LevelTargetPopup);
                    }
                }
            }
        }
        else if (StaticVariables.CurrentLevel == 5)
        {
            // For the barcode and NFC unlocks, a short balance shows NotEnoughObj.
            if (PlayerPrefs.GetInt("BarCode" + StaticVariables.CatergorySelect) == 0)
            {
                if (PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) >= 700)
                {
                    // Buying the barcode machine replaces ScreenMonitor with BarCodeMachineIcon.
                    ScreenMonitor.SetActive(false);
                    BarCodeMachineIcon.SetActive(true);
                    PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) - 700);
                    TotalCoinsText.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();
                    PlayerPrefs.SetInt("BarCode" + StaticVariables.CatergorySelect, 1);
                    unlockPopup.SetActive(false);
                    StartCoroutine("PopupAnimation2", LevelTargetPopup);
                }
                else
                {
                    NotEnoughObj.SetActive(true);
                }

            }
        }
        else if (StaticVariables.CurrentLevel == 8)
        {
            if (StaticVariables.CatergorySelect == 1)
            {
                if (PlayerPrefs.GetInt("NFC1") == 0)
                {
                    if (PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) >= 1000)
                    {
                        NFCIcon.SetActive(true);
                        PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) - 1000);
                        TotalCoinsText.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();
                        PlayerPrefs.SetInt("NFC1", 1);
                        unlockPopup.SetActive(false);
                        StartCoroutine("PopupAnimation2", LevelTargetPopup);
                        NFCIcon.SetActive(true);
                    }
                    else
                    {
                        NotEnoughObj.SetActive(true);
                    }
                }
            }
            else if (StaticVariables.CatergorySelect == 2)
            {
                if (PlayerPrefs.GetInt("NFC2") == 0)
                {
                    if (PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) >= 1000)
                    {
                        NFCIcon.SetActive(true);
                        PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) - 1000);
                        TotalCoinsText.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();
                        PlayerPrefs.SetInt("NFC2", 1);
                        unlockPopup.SetActive(false);
                        StartCoroutine("PopupAnimation2", LevelTargetPopup);
                    }
                    else
                    {
                        NotEnoughObj.SetActive(true);
                    }
                }
            }
            else if (StaticVariables.CatergorySelect == 3)
            {
                if (PlayerPrefs.GetInt("NFC3") == 0)
                {
                    if (PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) >= 1000)
                    {
                        NFCIcon.SetActive(true);
                        PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) - 1000);
                        TotalCoinsText.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();
                        PlayerPrefs.SetInt("NFC3", 1);
                        unlockPopup.SetActive(false);
                        StartCoroutine("PopupAnimation2", LevelTargetPopup);
                    }
                    else
                    {
                        NotEnoughObj.SetActive(true);
                    }
                }
            }
            else if (StaticVariables.CatergorySelect == 4)
            {
                if (PlayerPrefs.GetInt("NFC4") == 0)
                {
                    if (PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) >= 1000)
                    {
                        NFCIcon.SetActive(true);
                        PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) - 1000);
                        TotalCoinsText.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();
                        PlayerPrefs.SetInt("NFC4", 1);
                        unlockPopup.SetActive(false);
                        StartCoroutine("PopupAnimation2", LevelTargetPopup);
                    }
                    else
                    {
                        NotEnoughObj.SetActive(true);
                    }
                }
            }
            else if (StaticVariables.CatergorySelect == 5)
            {
                if (PlayerPrefs.GetInt("NFC5") == 0)
                {
                    if (PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) >= 1000)
                    {
                        NFCIcon.SetActive(true);
                        PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) - 1000);
                        TotalCoinsText.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();
                        PlayerPrefs.SetInt("NFC5", 1);
                        unlockPopup.SetActive(false);
                        StartCoroutine("PopupAnimation2", LevelTargetPopup);
                    }
                    else
                    {
                        NotEnoughObj.SetActive(true);
                    }
                }
            }
        }
        

    }

    /// <summary>
    /// Route to more coins from the unlock offer. The first call shows SpecialPopup, and each later
    /// call slides in the store and schedules the store analytics event. It also reveals specialBtn
    /// and sets StoreFromUnlockItemPopup, which CloseButtonStore reads to restore the target popup
    /// and hide specialBtn again.
    /// </summary>
    public void BuyCoins()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            TapSound.GetComponent<AudioSource>().Play();
        }

        if (!buycoinsClickFirst)
        {
            StartCoroutine("PopupAnimation2", SpecialPopup);
            buycoinsClickFirst = true;
        }
        else
        {
            StartCoroutine("PopupAnimation2", StorePopup);
            StartCoroutine(storeFlurry());
        }

        specialBtn.SetActive(true);

        StaticVariables.StoreFromUnlockItemPopup = true;
    }

    /// <summary>
    /// Waits three seconds of scaled game time, so while timeScale is 0 the event is not logged
    /// until time resumes.
    /// </summary>
    IEnumerator storeFlurry()
    {

        yield return new WaitForSeconds(3f);

        FlurryAnalyticsCheck.StartFlurry("Store");
    }

    /// <summary>
    /// Declines the unlock: closes the offer and shows the target popup without touching coins or
    /// flags.
    /// </summary>
    public void BuyLater()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            TapSound.GetComponent<AudioSource>().Play();
        }
        unlockPopup.SetActive(false);
        StartCoroutine("PopupAnimation2", LevelTargetPopup);
    }

    /// <summary>
    /// Takes the same steps as BuyLater: closes the offer and brings in the target popup.
    /// </summary>
    public void BuyCoinsUnlockItem()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            TapSound.GetComponent<AudioSource>().Play();
        }

        unlockPopup.SetActive(false);
        StartCoroutine("PopupAnimation2", LevelTargetPopup);

    }

    /// <summary>
    /// Two-phase slide. After 0.4 s it tweens from the current position to y 20 over 0.3 s, pauses
    /// 0.02 s, then settles at the origin over 0.1 s, about 0.82 s in all. Each phase adds a fresh
    /// TweenPosition and destroys it after its duration, so the next phase starts from where the
    /// last one ended. Ends by setting timeScale to 0.
    /// </summary>
    IEnumerator PopupAnimation(GameObject image)
    {
        yield return new WaitForSeconds(0.4f);
        image.AddComponent<TweenPosition>();
        image.GetComponent<TweenPosition>().from = image.transform.localPosition;
        image.GetComponent<TweenPosition>().to = new Vector3(0f, 20f, 0f);
        image.GetComponent<TweenPosition>().duration = 0.300f;
        image.GetComponent<TweenPosition>().enabled = true;
        // WaitForSeconds counts scaled time, so this coroutine must start while timeScale is above
        // 0 or it never advances.
        yield return new WaitForSeconds(0.300f);
        Destroy(image.GetComponent<TweenPosition>());

        yield return new WaitForSeconds(0.02f);
        image.AddComponent<TweenPosition>();
        image.GetComponent<TweenPosition>().from = image.transform.localPosition;
        image.GetComponent<TweenPosition>().to = new Vector3(0f, 0f, 0f);
        image.GetComponent<TweenPosition>().duration = 0.100f;
        image.GetComponent<TweenPosition>().enabled = true;
        yield return new WaitForSeconds(0.100f);
        Destroy(image.GetComponent<TweenPosition>());


        // Freezes gameplay and every scaled wait until ResumeButton, CloseButton or another caller
        // sets timeScale back to 1.
        Time.timeScale = 0f;
    }

    /// <summary>
    /// Same slide as PopupAnimation but leaves timeScale alone, so gameplay keeps running. Used for
    /// the target, store and special popups.
    /// </summary>
    IEnumerator PopupAnimation2(GameObject image)
    {

        yield return new WaitForSeconds(0.4f);
        image.AddComponent<TweenPosition>();
        image.GetComponent<TweenPosition>().from = image.transform.localPosition;
        image.GetComponent<TweenPosition>().to = new Vector3(0f, 20f, 0f);
        image.GetComponent<TweenPosition>().duration = 0.300f;
        image.GetComponent<TweenPosition>().enabled = true;
        yield return new WaitForSeconds(0.300f);
        Destroy(image.GetComponent<TweenPosition>());

        yield return new WaitForSeconds(0.02f);
        image.AddComponent<TweenPosition>();
        image.GetComponent<TweenPosition>().from = image.transform.localPosition;
        image.GetComponent<TweenPosition>().to = new Vector3(0f, 0f, 0f);
        image.GetComponent<TweenPosition>().duration = 0.100f;
        image.GetComponent<TweenPosition>().enabled = true;
        yield return new WaitForSeconds(0.100f);
        Destroy(image.GetComponent<TweenPosition>());


    }

    /// <summary>
    /// Closing slide: a 0.1 s nudge up to y 20, a 0.02 s pause, then 0.4 s down to y -800, after
    /// which TransBG is hidden. Callers set timeScale to 1 first, because the waits would otherwise
    /// never finish.
    /// </summary>
    IEnumerator PopupReverseAnimation(GameObject image)
    {
        image.AddComponent<TweenPosition>();
        image.GetComponent<TweenPosition>().from = image.transform.localPosition;
        image.GetComponent<TweenPosition>().to = new Vector3(0f, 20f, 0f);
        image.GetComponent<TweenPosition>().duration = 0.100f;
        image.GetComponent<TweenPosition>().enabled = true;
        yield return new WaitForSeconds(0.100f);
        Destroy(image.GetComponent<TweenPosition>());

        yield return new WaitForSeconds(0.02f);
        image.AddComponent<TweenPosition>();
        image.GetComponent<TweenPosition>().from = image.transform.localPosition;
        image.GetComponent<TweenPosition>().to = new Vector3(0f, -800f, 0f);
        image.GetComponent<TweenPosition>().duration = 0.400f;
        image.GetComponent<TweenPosition>().enabled = true;
        yield return new WaitForSeconds(0.400f);
        Destroy(image.GetComponent<TweenPosition>());
        TransBG.SetActive(false);
    }

    void Update()
    {
    }

    #region **** For Target Tool Functionallity ****

    /// <summary>
    /// Buys one bag for 10 coins from the category balance and refreshes both bag labels and the
    /// coin label. With under 10 coins, or a negative stored bag count, it shows NotEnoughObj
    /// instead. For example, 7 bags, 8 customers and 25 coins become 8 bags and 15 coins, which
    /// opens the start gate.
    /// </summary>
    public void BagButtons()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            TargetBtns.GetComponent<AudioSource>().Play();
        }

        if (PlayerPrefs.GetInt("Bags" + StaticVariables.CatergorySelect) >= 0 &&
            PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) >= 10)
        {
            PlayerPrefs.SetInt("Bags" + StaticVariables.CatergorySelect, PlayerPrefs.GetInt("Bags" + StaticVariables.CatergorySelect) + 1);
            BagsText.GetComponent<Text>().text = PlayerPrefs.GetInt("Bags" + StaticVariables.CatergorySelect).ToString();
            TopBagsText.GetComponent<Text>().text = PlayerPrefs.GetInt("Bags" + StaticVariables.CatergorySelect).ToString();
            PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) - 10);
            TotalCoinsText.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();

            // The comparison runs after the increment, so the gate opens on the purchase that
            // reaches the customer count.
            if (PlayerPrefs.GetInt("Bags" + StaticVariables.CatergorySelect) >= StaticVariables.TotalCusomtersInLevel[StaticVariables.CurrentLevel - 1])
            {
                BagBtn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                StartBtn.GetComponent<Button>().interactable = true;
            }
        }
        else
        {
            print("Not Enough Coins");
            NotEnoughObj.SetActive(true);
        }
    }


    /// <summary>
    /// Buys one robot for 400 coins. Unlike bags, robots do not affect the start gate.
    /// </summary>
    public void RobotButtons()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            TargetBtns.GetComponent<AudioSource>().Play();
        }

        if (PlayerPrefs.GetInt("Robot" + StaticVariables.CatergorySelect) >= 0 &&
            PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) >= 400)
        {
            PlayerPrefs.SetInt("Robot" + StaticVariables.CatergorySelect, PlayerPrefs.GetInt("Robot" + StaticVariables.CatergorySelect) + 1);
            RobotText.GetComponent<Text>().text = PlayerPrefs.GetInt("Robot" + StaticVariables.CatergorySelect).ToString();
            PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) - 400);
            TotalCoinsText.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();
            TopRobotsText.GetComponent<Text>().text = PlayerPrefs.GetInt("Robot" + StaticVariables.CatergorySelect).ToString();
        }
        else
        {
            print("Not Enough Coins");
            NotEnoughObj.SetActive(true);
        }
    }


    /// <summary>
    /// Buys one candy for 200 coins. CloseButtonStore spends candies on the save-popup path.
    /// </summary>
    public void CandiesButtons()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            TargetBtns.GetComponent<AudioSource>().Play();
        }

        if (PlayerPrefs.GetInt("Candy" + StaticVariables.CatergorySelect) >= 0 &&
            PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) >= 200)
        {
            PlayerPrefs.SetInt("Candy" + StaticVariables.CatergorySelect, PlayerPrefs.GetInt("Candy" + StaticVariables.CatergorySelect) + 1);
            CandiesText.GetComponent<Text>().text = PlayerPrefs.GetInt("Candy" + StaticVariables.CatergorySelect).ToString();
            PlayerPrefs.SetInt("TotalCoins" + StaticVariables.CatergorySelect, PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect) - 200);
            TotalCoinsText.GetComponent<Text>().text = PlayerPrefs.GetInt("TotalCoins" + StaticVariables.CatergorySelect).ToString();
            TopCandiesText.GetComponent<Text>().text = PlayerPrefs.GetInt("Candy" + StaticVariables.CatergorySelect).ToString();
            
        }
        else
        {
            print("Not Enough Coins");
            NotEnoughObj.SetActive(true);
        }
    }

    public void CloseButtonNotEnough()
    {
        NotEnoughObj.SetActive(false);
    }

    /// <summary>
    /// Opens the store from the target or shortage screens. It hides the shortage notice and unlock
    /// offer and removes any TweenPosition still on the target popup. timeScale is set to 1 before
    /// the slide because PopupAnimation may have frozen time, and the slide's waits use scaled
    /// time.
    /// </summary>
    public void StoreButtonTarget(RectTransform Btn)
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            PopupSound.GetComponent<AudioSource>().Play();
        }
        NotEnoughObj.SetActive(false);
        unlockPopup.SetActive(false);
        Destroy(LevelTargetPopup.GetComponent<TweenPosition>());
        Time.timeScale = 1f;
        StartCoroutine("PopupAnimation2", StorePopup);
        StartCoroutine(storeFlurry());
    }

    /// <summary>
    /// Activates the store after 0.6 s, schedules the analytics event and slides the store in.
    /// </summary>
    IEnumerator StorePopupAnim()
    {
        yield return new WaitForSeconds(0.6f);
        StorePopup.SetActive(true);
        StartCoroutine(storeFlurry());
        StartCoroutine("PopupAnimation2", StorePopup);
    }


    #endregion

    #region Button Functions

    /// <summary>
    /// Opens pause: shows the backdrop and popup, starts the freezing slide and raises both pause
    /// flags in StaticVariables. It then requests an interstitial through the ConsoliAds singleton.
    /// Time stops about 0.82 s later, when PopupAnimation ends.
    /// </summary>
    public void PauseButton()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            PauseSound.GetComponent<AudioSource>().Play();
        }
        TransBG.SetActive(true);
        PausePopup.SetActive(true);
        StartCoroutine("PopupAnimation", PausePopup);
        StaticVariables.PauseGamePlay = true;
        StaticVariables.PauseBelt = true;
        ConsoliAds.Instance.ShowInterstitial(1);
    }

    /// <summary>
    /// Toggles the settings fan. The three buttons are activated on every call so they can be
    /// moved. Opening tweens them over 0.2 s to fixed local offsets: home at x 80, music at (-10,
    /// -65) and sound at (60, -65). Closing tweens them back to the origin, and AnimFinish then
    /// hides them.
    /// </summary>
    public void SettingButton(GameObject obj)
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            TapSound.GetComponent<AudioSource>().Play();
        }

        settingHomeBtn.SetActive(true);
        MusicBtn.SetActive(true);
        SoundBtn.SetActive(true);

        if (SettingBool == false)
        {
            iTween.MoveTo(settingHomeBtn, iTween.Hash("position", new Vector3(80f, 0, 0), "time", 0.2f, "easeType", iTween.EaseType.linear, "islocal", true));
            iTween.MoveTo(MusicBtn, iTween.Hash("position", new Vector3(-10f, -65f, 0), "time", 0.2f, "easeType", iTween.EaseType.linear, "islocal", true));
            iTween.MoveTo(SoundBtn, iTween.Hash("position", new Vector3(60f, -65f, 0), "time", 0.2f, "easeType", iTween.EaseType.linear, "islocal", true));
            SettingBool = true;
        }
        else
        {
            iTween.MoveTo(settingHomeBtn, iTween.Hash("position", new Vector3(0, 0, 0), "time", 0.2f, "easeType", iTween.EaseType.linear, "islocal", true));
            iTween.MoveTo(MusicBtn, iTween.Hash("position", new Vector3(0, 0, 0), "time", 0.2f, "easeType", iTween.EaseType.linear, "islocal", true));
            iTween.MoveTo(SoundBtn, iTween.Hash("position", new Vector3(0, 0, 0), "time", 0.2f, "easeType", iTween.EaseType.linear, "islocal", true));
            SettingBool = false;
            StartCoroutine("AnimFinish");
        }
    }

    /// <summary>
    /// Matches the 0.2 s close tween, so the buttons disappear only after reaching the origin.
    /// </summary>
    IEnumerator AnimFinish()
    {
        yield return new WaitForSeconds(0.2f);
        settingHomeBtn.SetActive(false);
        MusicBtn.SetActive(false);
        SoundBtn.SetActive(false);
    }

    /// <summary>
    /// Undoes PauseButton: clears both pause flags, hides the backdrop and popup at once and
    /// restores normal time.
    /// </summary>
    public void ResumeButton()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            TapSound.GetComponent<AudioSource>().Play();
        }
        StaticVariables.PauseGamePlay = false;
        StaticVariables.PauseBelt = false;
        TransBG.SetActive(false);
        Time.timeScale = 1f;
        PausePopup.SetActive(false);
    }

    /// <summary>
    /// Clears the shared StaticVariables and restores time before reloading the current scene by
    /// index, so the reloaded scene does not start frozen or with leftover flags.
    /// </summary>
    public void RestartButton()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            TapSound.GetComponent<AudioSource>().Play();
        }
        StaticVariables.resetAllVariables();
        Time.timeScale = 1f;
        Application.LoadLevel(Application.loadedLevel);
    }

    /// <summary>
    /// Leaves for SelectionScene. The child count check keeps GetChild from being called on an
    /// empty customer list. Time and shared variables are reset before the loading screen shows.
    /// </summary>
    public void HomeButton()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            TapSound.GetComponent<AudioSource>().Play();
        }
        if(CustomerList.transform.childCount > 0)
        {
            CustomerList.transform.GetChild(0).SendMessage("StopAnim");
        }
        Time.timeScale = 1f;
        StaticVariables.resetAllVariables();
        LoadingScreen.SetActive(true);
        StartCoroutine("LoadNewScene");
    }

    /// <summary>
    /// The 1.5 s wait needs timeScale above 0, which HomeButton has already set. It then loads
    /// asynchronously, yielding each frame until the load is done, and ends the analytics session.
    /// </summary>
    IEnumerator LoadNewScene()
    {
        yield return new WaitForSeconds(1.5f);

        AsyncOperation async = Application.LoadLevelAsync("SelectionScene");
        while (!async.isDone)
        {
            yield return null;
        }

        FlurryAnalyticsCheck.EndSessionFlurry();
    }

    /// <summary>
    /// Opens the rating URL from AdNetworkID_Android after a 0.3 s scaled delay, so a frozen
    /// timeScale holds the URL back.
    /// </summary>
    public void RateUsClicked()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            TapSound.GetComponent<AudioSource>().Play();
        }

        StartCoroutine("RateClickedDelay");
    }

    IEnumerator RateClickedDelay()
    {
        yield return new WaitForSeconds(0.3f);

        Application.OpenURL(AdNetworkID_Android.RateApp_URL);
    }



    /// <summary>
    /// Toggles the stored sound flag and swaps the passed button's sprite. The tap sound is checked
    /// before the flip, so turning sound off still plays the tap, while turning it on plays
    /// nothing.
    /// </summary>
    public void SoundButton(RectTransform image)
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            TapSound.GetComponent<AudioSource>().Play();
        }

        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            image.gameObject.GetComponent<Image>().sprite = Sound_off;
            PlayerPrefs.SetInt("Sound", 1);
        }
        else
        {
            image.gameObject.GetComponent<Image>().sprite = Sound_on;
            PlayerPrefs.SetInt("Sound", 0);
        }
    }

    /// <summary>
    /// Toggles music by pausing or resuming the AudioSource on the object named BackgroundMusic,
    /// which must exist in the scene. Stores 1 for off and 0 for on. The tap sound follows the
    /// separate sound flag.
    /// </summary>
    public void musicButton(RectTransform image)
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            TapSound.GetComponent<AudioSource>().Play();
        }

        if (PlayerPrefs.GetInt("Music") == 0)
        {
            GameObject.Find("BackgroundMusic").GetComponent<AudioSource>().Pause();
            image.gameObject.GetComponent<Image>().sprite = MusicOff;
            PlayerPrefs.SetInt("Music", 1);
        }
        else
        {
            GameObject.Find("BackgroundMusic").GetComponent<AudioSource>().Play();
            image.gameObject.GetComponent<Image>().sprite = MusicOn;
            PlayerPrefs.SetInt("Music", 0);
        }
    }

    /// <summary>
    /// Closes the pause or settings popup, chosen by the passed button's object name. Any other
    /// name only clears the pause flags and restores time. Time is restored before the reverse
    /// slide because its waits count scaled time.
    /// </summary>
    public void CloseButton(RectTransform image)
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            TapSound.GetComponent<AudioSource>().Play();
        }
        StaticVariables.PauseGamePlay = false;
        StaticVariables.PauseBelt = false;
        Time.timeScale = 1f;
        if (image.name == "CloseButtonPause")
        {
            StartCoroutine("PopupReverseAnimation", PausePopup);
            
        }
        else if (image.name == "CloseButtonSetting")
        {
            StartCoroutine("PopupReverseAnimation", settingPopup);
        }
    }


    /// <summary>
    /// Returns the store to its main view by hiding every sub-panel and the back button.
    /// </summary>
    public void BackButtonStore(RectTransform image)
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            TapSound.GetComponent<AudioSource>().Play();
        }

        PowerUpMain.SetActive(false);
        PaymentMain.SetActive(false);
        InAppMain.SetActive(false);
        backButtonStore.SetActive(false);
        MainIcon.SetActive(true);
    }

    /// <summary>
    /// Closes the store and uses StaticVariables flags to decide what comes next. The store slides
    /// out, and after 1 s its panels reset to the main view. It repeats the special button check
    /// from Start. The save-popup path then spends a candy or fails the level, and the target and
    /// unlock flags bring the target popup back. Ends the analytics session.
    /// </summary>
    public void CloseButtonStore(RectTransform image)
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            TapSound.GetComponent<AudioSource>().Play();
        }
        StaticVariables.PauseGamePlay = false;
        Time.timeScale = 1f;

        if (!StaticVariables.StoreFromUnlockItemPopup)
        {
            // The snap is skipped on the unlock-offer path, which places the popup later in this
            // method.
            LevelTargetPopup.transform.localPosition = new Vector3(0f, 0f, 0f);
        }
        StartCoroutine("PopupReverseAnimStore", StorePopup);
        // The 1 s delay outlasts the store's 0.52 s slide-out, so the panel reset happens off
        // screen.
        StartCoroutine("SelectStoreBtnActive");

        if (StaticVariables.CatergorySelect == 1)
        {
            if (PlayerPrefs.GetInt("Category1Done") == 0 &&
                StaticVariables.CurrentLevel == PlayerPrefs.GetInt("Category1Random"))
            {
                specialBtn.SetActive(true);
            }
        }
        else if (StaticVariables.CatergorySelect == 2)
        {
            if (PlayerPrefs.GetInt("Category2Done") == 0 &&
                StaticVariables.CurrentLevel == PlayerPrefs.GetInt("Category2Random"))
            {
                specialBtn.SetActive(true);
            }
        }
        else if (StaticVariables.CatergorySelect == 3)
        {
            if (PlayerPrefs.GetInt("Category3Done") == 0 &&
                StaticVariables.CurrentLevel == PlayerPrefs.GetInt("Category3Random"))
            {
                specialBtn.SetActive(true);
            }
        }
        else if (StaticVariables.CatergorySelect == 4)
        {
            if (PlayerPrefs.GetInt("Category4Done") == 0 &&
                StaticVariables.CurrentLevel == PlayerPrefs.GetInt("Category4Random"))
            {
                specialBtn.SetActive(true);
            }
        }
        else if (StaticVariables.CatergorySelect == 5)
        {
            if (PlayerPrefs.GetInt("Category5Done") == 0 &&
                StaticVariables.CurrentLevel == PlayerPrefs.GetInt("Category5Random"))
            {
                specialBtn.SetActive(true);
            }
        }
        // One-shot flag, cleared before use. With at least one candy, the first customer's second
        // child image is filled, tinted green and one candy is spent; for example, 3 becomes 2.
        // With none, the object named belt1 is sent FailPopupAnimation with the LevelFailed
        // object. Both lookups need those named objects active.
        if (StaticVariables.StoreFromSavePopup)
        {
            StaticVariables.StoreFromSavePopup = false;
            if (PlayerPrefs.GetInt("Candy" + StaticVariables.CatergorySelect) > 0)
            {
                GameObject.Find("CustomersList").transform.GetChild(0).GetChild(1).GetComponent<Image>().fillAmount = 1;
                GameObject.Find("CustomersList").transform.GetChild(0).GetChild(1).GetComponent<Image>().color = Color.green;
                PlayerPrefs.SetInt("Candy" + StaticVariables.CatergorySelect, PlayerPrefs.GetInt("Candy" + StaticVariables.CatergorySelect) - 1);

                TopCandiesText.GetComponent<Text>().text = PlayerPrefs.GetInt("Candy" + StaticVariables.CatergorySelect).ToString();
            }
            else
            {
                GameObject.Find("belt1").SendMessage("FailPopupAnimation", GameObject.Find("LevelFailed"));
            }
        }


        if (StaticVariables.StoreFromTarget)
        {
            LevelTargetPopup.SetActive(true);
        }

        // Runs after the special button check, so this path always ends with the button hidden.
        // Clearing the flag keeps the next store close from taking this path again.
        if (StaticVariables.StoreFromUnlockItemPopup)
        {
            specialBtn.SetActive(false);
            StaticVariables.StoreFromUnlockItemPopup = false;
            LevelTargetPopup.SetActive(true);
            LevelTargetPopup.transform.localPosition = new Vector3(0f, 0f, 0f);
            unlockPopup.SetActive(false);
        }
               
        FlurryAnalyticsCheck.EndSessionFlurry();

    }

    /// <summary>
    /// Runs 1 s after the store closes, so the next opening starts at the main icon view.
    /// </summary>
    IEnumerator SelectStoreBtnActive()
    {
        
        yield return new WaitForSeconds(1f);
        PowerUpMain.SetActive(false);
        PaymentMain.SetActive(false);
        InAppMain.SetActive(false);
        MainIcon.SetActive(true);
        backButtonStore.SetActive(false);
    }

    /// <summary>
    /// Waits 0.5 s, then plays the freezing slide on the target popup, so time stops once the popup
    /// settles.
    /// </summary>
    IEnumerator LevelTargetActive()
    {
        yield return new WaitForSeconds(0.5f);
        StartCoroutine("PopupAnimation", LevelTargetPopup);
    }

    /// <summary>
    /// Same slide-out as PopupReverseAnimation, 0.52 s in total. When StoreFromTarget is set, the
    /// target popup is re-activated and the backdrop stays; otherwise the backdrop is hidden.
    /// </summary>
    IEnumerator PopupReverseAnimStore(GameObject image)
    {
        image.AddComponent<TweenPosition>();
        image.GetComponent<TweenPosition>().from = image.transform.localPosition;
        image.GetComponent<TweenPosition>().to = new Vector3(0f, 20f, 0f);
        image.GetComponent<TweenPosition>().duration = 0.100f;
        image.GetComponent<TweenPosition>().enabled = true;
        yield return new WaitForSeconds(0.100f);
        Destroy(image.GetComponent<TweenPosition>());

        yield return new WaitForSeconds(0.02f);
        image.AddComponent<TweenPosition>();
        image.GetComponent<TweenPosition>().from = image.transform.localPosition;
        image.GetComponent<TweenPosition>().to = new Vector3(0f, -800f, 0f);
        image.GetComponent<TweenPosition>().duration = 0.400f;
        image.GetComponent<TweenPosition>().enabled = true;
        yield return new WaitForSeconds(0.400f);
        Destroy(image.GetComponent<TweenPosition>());
        print("StoreFromTarget" + StaticVariables.StoreFromTarget);
        if (!StaticVariables.StoreFromTarget)
        {
            TransBG.SetActive(false);
        }
        else
        {
            LevelTargetPopup.SetActive(true);
        }
    }

    #endregion
}
