/*
 * Item data and purchase results. PurchaseItem sends subject, body and price to the purchase
 * check, while the purchase response reports the coin balance before and after.
 */
using System.Collections.Generic;

public class SyneRioItemInfo
{
    public string id        = "";
    public string subject   = "";
    public string body      = "";
    public double price     = 0;
}

public class SyneRioPurchaseItemResponse : SyneRioResponse
{
    public string   userName        = "";
    public string   vendorName      = "";
    public string   itemID          = "";
    public string   itemSubject     = "";
    public string   itemBody        = "";
    public double   price           = 0;
    public double   beforeCoins     = 0.0;
    public double   afterCoins      = 0.0;
}

public partial class SyneRioOrderItemResponse : SyneRioResponse
{
    /// <summary>
    /// Coin packages offered when the item check finds too few coins.
    /// </summary>
    public List<SyneRioCoinItemInfo> orderItems;
}
