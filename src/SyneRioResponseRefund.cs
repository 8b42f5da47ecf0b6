/// <summary>
/// One purchase-history record with game and item fields side by side, plus status, type and a long
/// timestamp; SyneRioReportDealIssueResponse below adds no fields.
/// </summary>
public class SyneRioPurchaseHistoryInfo
{
    public string   id              = "";
    public string   userName        = "";
    public string   vendorName      = "";
    public string   purchaseStatus  = "";
    public string   purchaseType    = "";
    public string   gameID          = "";
    public string   gameName        = "";
    public string   gameType        = "";
    public string   itemID          = "";
    public string   itemSubject     = "";
    public string   itemBody        = "";
    public long     purchaseAt      = 0;
    public double   price           = 0.0f;
}

/*------------------Debug--------------------*/
#region Debug

public class SyneRioReportDealIssueResponse : SyneRioResponse
{
}
#endregion Debug
