/// <summary>
/// 邮箱类型
/// </summary>
public enum MailType
{
    /// <summary>
    /// The numbers stay fixed because they are stored data.
    /// </summary>
    PrivateMail = 0, //私人邮件
    
    SystemMail = 1, //系统邮件

    laborMail = 2, // 工会
}
