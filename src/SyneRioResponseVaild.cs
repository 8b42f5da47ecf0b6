/// <summary>
/// Results for SMS codes, password resets, purchase checks and account checks. The two
/// purchase-check responses drive SyneRio's panels: isEnough picks the purchase or order panel, and
/// userCoins, requireCoins and totalFee fill the order panel.
/// </summary>
public class SyneRioRequestSMSCodeResponse : SyneRioResponse
{
}

public class SyneRioResetPasswordResponse : SyneRioResponse
{
}

public class SyneRioCheckPurchaseGameResponse : SyneRioResponse
{
    public bool isEnough        = false;
    public string gameID        = "";
    public string gameName      = "";
    public string gameType      = "";
    public double gamePrice     = 0.0;
    public double userCoins     = 0.0;
    public double totalFee      = 0.0;
    public double requireCoins  = 0.0;
}

public class SyneRioCheckPurchaseItemResponse : SyneRioResponse
{
    public bool isEnough        = false;
    public string itemSubject   = "";
    public string itemBody      = "";
    public double price         = 0.0;
    public double userCoins     = 0.0;
    public double totalFee      = 0.0;
    public double requireCoins  = 0.0;
}

public class SyneRioCheckAccountResponse : SyneRioResponse
{
    public string nickname      = "";
    public string avatar        = "";
    public string language      = "";
}
