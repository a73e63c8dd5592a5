using UnityEngine;

public class calculationScript : MonoBehaviour
{
    /// <summary>
    /// The coins goal of each level, indexed by CurrentLevel - 1: the level's customers times its
    /// coins per customer (StaticVariables.TotalCusomtersInLevel and CustomersCoinsInLevel).
    /// </summary>
    public int[] CoinsTargetInLevel = { 100, 240, 400, 480, 600, 750, 960, 960, 960, 1120 };
}
