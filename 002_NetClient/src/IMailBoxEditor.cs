/// <summary>
/// 邮箱编辑器 修改邮箱数据
/// </summary>
public interface IMailBoxEditor
{
    /// <summary>
    /// 初始化邮箱数据
    /// </summary>
    void InitMailBoxData();

    /// <summary>
    /// 添加邮件数据
    /// </summary>
    /// <param name="_data"></param>
    void AddMailBoxData(MailData _data);

    /// <summary>
    /// 获取新邮件通知
    /// </summary>
    void GetNewMail();
}
