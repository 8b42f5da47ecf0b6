using System.Collections.Generic;

/// <summary>
/// 虚拟币列表查询返回结果
/// </summary>
public class SyneRioCoinItemListResponse : SyneRioResponse
{
    /// <summary>
    /// 获取当前列表信息集合
    /// </summary>
    public List<SyneRioCoinItemInfo> items = new List<SyneRioCoinItemInfo>();
};
