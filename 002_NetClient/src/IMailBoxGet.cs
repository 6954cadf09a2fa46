/// <summary>
/// Claims a mail's award or reads the mail, both by int mail id.
/// </summary>
public interface IMailBoxGet
{
    void GetRewAward(int _mailid);
    void ReadMail(int _mailid);
}
