/// <summary>
/// 订购虚拟币服务返回结果
/// </summary>
public partial class SyneRioOrderItemResponse : SyneRioResponse
{
    /// <summary>
    /// 返回虚拟币单价，单位：元
    /// </summary>
    public double price;

    /// <summary>
    /// 执行支付前的账户米币，单位：米币
    /// </summary>
    public double beforeCoins;

    /// <summary>
    /// 支付执行后账户米币，单位：米币
    /// </summary>
    public double afterCoins;

    /// <summary>
    /// 需要的米币，单位：米币
    /// </summary>
    public double requireCoins;

    /// <summary>
    /// 支付总金额，单位：分
    /// </summary>
    public double totalFee;

    /// <summary>
    /// 游戏用户账户名
    /// </summary>
    public string userName = "";

    /// <summary>
    /// 虚拟币 供应商名字
    /// </summary>
    public string vendorName = "";

    /// <summary>
    /// 虚拟币ID
    /// </summary>
    public string itemID = "";

    /// <summary>
    /// 主题
    /// </summary>
    public string itemSubject = "";

    /// <summary>
    /// 内容
    /// </summary>
    public string itemBody = "";
};
