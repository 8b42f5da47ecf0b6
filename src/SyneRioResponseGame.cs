/*
 * Data for the game catalogue, game purchases and coin orders. SyneRioGameInfo is what
 * PurchaseGame stores and the purchase panels display. An order response lists coin packages, each
 * with its fee and coin amount.
 */
using System.Collections.Generic;

public class SyneRioGameInfo
{
    public string id            = "";
    public string name          = "";
    public string vendorID      = "";
    public string vendorName    = "";
    public string ids           = "";
    public double price         = 0.0;
    /// <summary>
    /// The timestamps are longs here, while SyneRioCoinItemInfo below keeps its timestamps as
    /// strings.
    /// </summary>
    public long createdAt       = 0;
    public long updatedAt       = 0;
    public string type          = "";
}

public class SyneRioCoinItemInfo
{
    public string id            = "";
    public string subject       = "";
    public string body          = "";
    public double totalFee      = 0.0;
    /// <summary>
    /// Coins are a double, like every other coin amount in these responses.
    /// </summary>
    public double coins         = 0;

    public string createdAt     = "";
    public string updatedAt     = "";
}

public partial class SyneRioGameListResponse : SyneRioResponse
{
    public List<SyneRioGameInfo> games;
}

public class SyneRioPurchaseGameResponse : SyneRioResponse
{
    public string   userName    = "";
    public string   gameID      = "";
    public string   gameName    = "";
    public string   gameType    = "";
    public double   gamePrice   = 0;
    public double   beforeCoins = 0;
    public double   afterCoins  = 0;
}

public partial class SyneRioOrderGameResponse : SyneRioResponse
{
    public List<SyneRioCoinItemInfo> orderItems;
}
