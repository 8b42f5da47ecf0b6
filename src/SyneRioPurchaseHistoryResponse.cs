using System.Collections.Generic;
using LitJson;

/// <summary>
/// 查询历史购买信息返回结果；包含当前帐户历史购买信息
/// </summary>
public class SyneRioPurchaseHistoryResponse : SyneRioResponse
{
    /// <summary>
    /// 之前获取的历史购买信息集合
    /// </summary>
    public List<SyneRioPurchaseHistoryInfo> items = new List<SyneRioPurchaseHistoryInfo>();
};
