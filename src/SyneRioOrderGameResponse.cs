/// <summary>
/// 订购游戏服务返回结果
/// </summary>
public partial class SyneRioOrderGameResponse : SyneRioResponse
{
    /// <summary>
    /// 获取游戏单价，单位：米币
    /// </summary>
    public double gamePrice;

    /// <summary>
    /// 获取执行支付前的账户米币，单位：米币
    /// </summary>
    public double beforeCoins;

    /// <summary>
    /// 获取支付执行后账户米币，单位：米币
    /// </summary>
    public double afterCoins;

    /// <summary>
    /// 获取需要的米币，单位：米币
    /// </summary>
    public double requireCoins;

    /// <summary>
    /// 获取支付总金额，单位：分
    /// </summary>
    public double totalFee;

    /// <summary>
    /// 获取游戏用户账户名
    /// </summary>
    public string userName = "";

    /// <summary>
    /// 获取游戏ID
    /// </summary>
    public string gameID = "";

    /// <summary>
    /// 获取游戏名字
    /// </summary>
    public string gameName = "";

    /// <summary>
    /// 获取游戏类型
    /// </summary>
    public string gameType = "";
};
