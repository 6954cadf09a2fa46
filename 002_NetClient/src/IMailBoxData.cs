using System;
using System.Collections.Generic;
using NetClient;

/// <summary>
/// 邮箱数据接口
/// </summary>
public interface IMailBoxData
{
    /// <summary>
    /// 获取邮箱所有数据
    /// </summary>
    /// <returns></returns>
    List<MailData> GetAllMailBoxData();

    /// <summary>
    /// 获取ID指定的邮件数据
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    MailData GetMailBoxData(int _id);
    /// <summary>
    /// 获取最后一个聊天邮件
    /// </summary>
    /// <returns></returns>
    MailData GetLastMailData();
    /// <summary>
    /// Claims attachments from every mail at once, and the callback reports success.
    /// </summary>
    void GetAllAward(Action<bool> _callBack);
    /// <summary>
    /// Returns the items gained by the last claim.
    /// </summary>
    GainItemBatch GetGainItemBatch();
}
