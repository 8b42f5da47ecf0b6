using System.Collections.Generic;
using LitJson;

/// <summary>
/// 游戏列表查询返回结果
/// </summary>
public partial class SyneRioGameListResponse : SyneRioResponse
{
    /// <summary>
    /// 游戏列表
    /// </summary>
    public List<SyneRioGameInfo> items = new List<SyneRioGameInfo>();
};
