/// <summary>
/// Profile and wallet results; both hold coins as a double, while height, weight and birthday
/// arrive as strings.
/// </summary>
public class SyneRioUserProfileResponse : SyneRioResponse
{
    public double   coins       = 0;
    public string   nickName    = "";
    public string   avatar      = "";
    public string   language    = "";
    public string   phone       = "";
    public string   address     = "";
    public string   sex         = "";
    public string   height      = "";
    public string   weight      = "";
    public string   figure      = "";
    public string   birthday    = "";
    public string   location    = "";
}

public class SyneRioUserWalletResponse : SyneRioResponse
{
    public double coins = 0;
}
