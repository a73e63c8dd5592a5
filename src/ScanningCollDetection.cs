/*
 * Turns a barcode scanner's trigger into a checkout step for a purchase item. When a purchase item
 * clone enters the trigger of the object named "BarCodeMachine" and is not being tweened, the
 * machine shows BarCode2, slides the shopper bag and disables its own collider. It then runs two
 * coroutines in parallel: one flickers the barcode sprite, and one updates the price texts and the
 * running total kept in StaticVariables. Both coroutines draw on the machine's first child, which
 * must carry a UI Image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScanningCollDetection : MonoBehaviour
{
    /// <summary>
    /// Text that shows the price string of the scanned item.
    /// </summary>
    public GameObject ItemPriceText;
    /// <summary>
    /// Text that shows StaticVariables.TotalPrice after each scan.
    /// </summary>
    public GameObject TotalPriceText;
    /// <summary>
    /// Moved to local x -206 on each accepted scan.
    /// </summary>
    public GameObject ShopperBag;

    /// <summary>
    /// Resting barcode sprite; each coroutine ends by setting it.
    /// </summary>
    public Sprite BarCode1;
    /// <summary>
    /// Active barcode sprite, shown the moment a scan is accepted.
    /// </summary>
    public Sprite BarCode2;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnTriggerEnter2D(Collider2D collisionObject)
    {
        // A scan counts only if this object is named "BarCodeMachine", the item's name matches
        // exactly, and iTween.Count is zero, so an item still moving is ignored. The five branches
        // do the same work and differ only in the item name they accept.
        if (this.gameObject.name == "BarCodeMachine" && collisionObject.name == "PurchaseItem1(Clone)" && iTween.Count(collisionObject.gameObject) <= 0)
        {
            this.gameObject.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = this.BarCode2;

            // Only x is given, so the bag keeps its other local axes and reaches -206 after 0.5 s.
            iTween.MoveTo(ShopperBag, iTween.Hash("x", -206, "time", 0.5f, "easeType", iTween.EaseType.linear, "islocal", true));
           

            // Turning the trigger off stops repeat scans. This file never turns it back on.
            this.gameObject.GetComponent<BoxCollider2D>().enabled = false;
            StartCoroutine("BarCodeAnim", this.gameObject);
            StartCoroutine("SetItemPriceAndTotalPrice");
        }
        else if (this.gameObject.name == "BarCodeMachine" && collisionObject.name == "PurchaseItem2(Clone)" && iTween.Count(collisionObject.gameObject) <= 0)
        {
            this.gameObject.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = this.BarCode2;

            iTween.MoveTo(ShopperBag, iTween.Hash("x", -206, "time", 0.5f, "easeType", iTween.EaseType.linear, "islocal", true));
            StartCoroutine("BarCodeAnim", this.gameObject);
            this.gameObject.GetComponent<BoxCollider2D>().enabled = false;
            StartCoroutine("SetItemPriceAndTotalPrice");
        }
        else if (this.gameObject.name == "BarCodeMachine" && collisionObject.name == "PurchaseItem3(Clone)" && iTween.Count(collisionObject.gameObject) <= 0)
        {
            this.gameObject.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = this.BarCode2;

            iTween.MoveTo(ShopperBag, iTween.Hash("x", -206, "time", 0.5f, "easeType", iTween.EaseType.linear, "islocal", true));
            StartCoroutine("BarCodeAnim", this.gameObject);
            this.gameObject.GetComponent<BoxCollider2D>().enabled = false;
            StartCoroutine("SetItemPriceAndTotalPrice");
        }
        else if (this.gameObject.name == "BarCodeMachine" && collisionObject.name == "PurchaseItem4(Clone)" && iTween.Count(collisionObject.gameObject) <= 0)
        {
            this.gameObject.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = this.BarCode2;

            iTween.MoveTo(ShopperBag, iTween.Hash("x", -206, "time", 0.5f, "easeType", iTween.EaseType.linear, "islocal", true));
            StartCoroutine("BarCodeAnim", this.gameObject);
            this.gameObject.GetComponent<BoxCollider2D>().enabled = false;
            StartCoroutine("SetItemPriceAndTotalPrice");
        }
        else if (this.gameObject.name == "BarCodeMachine" && collisionObject.name == "PurchaseItem5(Clone)" && iTween.Count(collisionObject.gameObject) <= 0)
        {
            this.gameObject.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = this.BarCode2;

            iTween.MoveTo(ShopperBag, iTween.Hash("x", -206, "time", 0.5f, "easeType", iTween.EaseType.linear, "islocal", true));
            StartCoroutine("BarCodeAnim", this.gameObject);
            this.gameObject.GetComponent<BoxCollider2D>().enabled = false;
            StartCoroutine("SetItemPriceAndTotalPrice");
        }
    }

    /// <summary>
    /// Swaps the sprite at 0.1, 0.2 and 0.3 s after the scan: BarCode1, then BarCode2, then
    /// BarCode1.
    /// </summary>
    IEnumerator BarCodeAnim(GameObject obj)
    {
        yield return new WaitForSeconds(0.1f);
        obj.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = this.BarCode1;
        yield return new WaitForSeconds(0.1f);
        obj.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = this.BarCode2;
        yield return new WaitForSeconds(0.1f);
        obj.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = this.BarCode1;
    }

    /// <summary>
    /// Reads shared state that must already be set: CatergorySelect picks the price tables, and
    /// RandomItem is 1-based. For example, RandomItem 3 reads index 2.
    /// </summary>
    IEnumerator SetItemPriceAndTotalPrice()
    {
        yield return new WaitForSeconds(0.2f);
        // A category other than 1, 2 or 3 leaves both texts and the total unchanged. The sprite is
        // still reset at the end.
        if (StaticVariables.CatergorySelect == 1)
        {
            ItemPriceText.GetComponent<UnityEngine.UI.Text>().text = StaticVariables.HallowenPriceList[StaticVariables.RandomItem - 1];
            // The display uses the string list, while the total adds the matching numeric entry.
            // The two arrays must therefore stay in the same order.
            StaticVariables.TotalPrice += StaticVariables.HallowenItemsPrice[StaticVariables.RandomItem - 1];
            TotalPriceText.GetComponent<UnityEngine.UI.Text>().text = StaticVariables.TotalPrice.ToString();
        }
        else if (StaticVariables.CatergorySelect == 2)
        {
            ItemPriceText.GetComponent<UnityEngine.UI.Text>().text = StaticVariables.CosmeticsPriceList[StaticVariables.RandomItem - 1];
            StaticVariables.TotalPrice += StaticVariables.CosmeticsItemsPrice[StaticVariables.RandomItem - 1];
            TotalPriceText.GetComponent<UnityEngine.UI.Text>().text = StaticVariables.TotalPrice.ToString();
        }
        else if (StaticVariables.CatergorySelect == 3)
        {
            ItemPriceText.GetComponent<UnityEngine.UI.Text>().text = StaticVariables.CandiesPriceList[StaticVariables.RandomItem - 1];
            StaticVariables.TotalPrice += StaticVariables.CandiesItemsPrice[StaticVariables.RandomItem - 1];
            TotalPriceText.GetComponent<UnityEngine.UI.Text>().text = StaticVariables.TotalPrice.ToString();
        }
        yield return new WaitForSeconds(0.3f);
        // Runs 0.5 s after the scan, after the flicker has finished, so the resting BarCode1
        // sprite is what stays on screen.
        this.gameObject.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = this.BarCode1;
    }
}
