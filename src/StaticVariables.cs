/*
 * Holds game-wide state as static fields that any script can read or change, plus fixed per-level
 * tables and per-category price lists. resetAllVariables returns the per-customer counters and
 * money to their starting values. Nothing here runs each frame.
 */
using UnityEngine;

public class StaticVariables : MonoBehaviour {

	public static int PaymentType;
	public static int CurrentLevel = 1;
	public static bool LevelSelectBtnPress;
	public static int CatergorySelect = 1;
	public static int RandomItem;
	public static int RandomCustomer;
	public static bool CustomerEntertained;
	public static int CustomerCoins;
	public static float ReturnAmout;
	public static float AmountCalculationForCustomer;
	public static int restrictNoOfOrdersForCustomer;
	public static bool StoreFromSavePopup;
	public static bool StoreFromUnlockItemPopup;
	public static int CustomerItemsPurchased;
	public static int CustomerDonePurchasing;
	public static int CustomerHaveRupees;
	public static float TotalPrice;
	/// <summary>
	/// These flags start true. The reset sets PauseGamePlay and StoreFromTarget back to true but
	/// leaves PauseBelt unchanged.
	/// </summary>
	public static bool PauseGamePlay = true;
	public static bool PauseBelt = true;
	public static bool StoreFromTarget = true;
	public static int CustomerAmountCount;


	/// <summary>
	/// Each category pairs a string list with a float list holding the same sixteen prices in the
	/// same order, so an edit to one must be matched in the other.
	/// </summary>
	public static string[] HallowenPriceList={ "6.5","6","3","5","5.5","1.5","4.5","2","2.5","6.5","2","5","6","1","4","5"};
	public static float[] HallowenItemsPrice = { 6.5f,6.0f,3.0f,5.0f,5.5f,1.5f,4.5f,2.0f,2.5f,6.5f,2.0f,5.0f,6.0f,1.0f,4.0f,5.0f};

	public static string[] CosmeticsPriceList ={ "6.5","6","3","5","5.5","1.5","4.5","2","2.5","6.5","2","5","6","1","4","5"};
	public static float[] CosmeticsItemsPrice ={ 6.5f,6.0f,3.0f,5.0f,5.5f,1.5f,4.5f,2.0f,2.5f,6.5f,2.0f,5.0f,6.0f,1.0f,4.0f,5.0f};

	public static string[] CandiesPriceList = { "4","1","6","5","2","6.5","2.5","2","4.5","1.5","5.5","5","3","6","6.5","5"};
	public static float[] CandiesItemsPrice={ 4.0f,1.0f,6.0f,5.0f,2.0f,6.5f,2.5f,2.0f,4.5f,1.5f,5.5f,5.0f,3.0f,6.0f,6.5f,5.0f};



    /// <summary>
    /// The three level tables each hold ten entries. For example, index 6 gives 6 orders, 8
    /// customers and a time value of 40.0.
    /// </summary>
    public static int[] TotalOrdersByCusomterInLevel = {2,3,4,4,5,5,6,5,7,8};

    public static int[] TotalCusomtersInLevel = {2,3,4,4,5,5,8,8,8,8};

    public static float[] timeArray = {60.0f,30.0f,30.0f,40.0f,30.0f,30.0f,40.0f,20.0f,45.0f,20.0f};

	public static int[] CategoryArray1 = new int[10];
	public static int[] CategoryArray2 = new int[10];
	public static int[] CategoryArray3 = new int[10];
	public static int[] CategoryArray4 = new int[10];
	public static int[] CategoryArray5 = new int[10];

	public static int[] CustomersCoinsInLevel = { 50, 80, 100, 120, 120, 150 , 120 , 120 , 120 , 140 };

	/// <summary>
	/// Each unlock table has only its first entry set to 1, and the other nine are 0.
	/// </summary>
	public static int[] Category1Unlock = { 1,0,0,0,0,0,0,0,0,0};

	public static int[] Category2Unlock = { 1,0,0,0,0,0,0,0,0,0};
	
	public static int[] Category3Unlock = { 1,0,0,0,0,0,0,0,0,0};

	public static int[] Category4Unlock = { 1,0,0,0,0,0,0,0,0,0};

	public static int[] Category5Unlock = { 1,0,0,0,0,0,0,0,0,0};

	void Start () {
	
	}
	
	void Update () {
	
	}

	/// <summary>
	/// CurrentLevel, CatergorySelect, PaymentType, PauseBelt, LevelSelectBtnPress,
	/// CustomerAmountCount, the store-popup flags and all arrays keep their values through this
	/// reset.
	/// </summary>
	public static void resetAllVariables()
	{
		ReturnAmout= 0.0f;
		AmountCalculationForCustomer = 0.0f;
		restrictNoOfOrdersForCustomer = 0;
		CustomerItemsPurchased = 0;
		CustomerDonePurchasing = 0;
		RandomItem = 0 ;
		RandomCustomer = 0;
		CustomerEntertained = false;
		TotalPrice = 0.0f;
		CustomerCoins = 0;
		CustomerHaveRupees = 0;
		PauseGamePlay = true;
		StoreFromTarget = true;

	}
}
