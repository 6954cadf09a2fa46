using System;


/// <summary>
/// 排行详情业务接口
/// </summary>
public interface IRankDetailBiz
{
    /// <summary>
    /// 请求排行详情
    /// </summary>
    /// <param name="_cb"></param>
    void ReqRankDetail(Action _cb);
}
