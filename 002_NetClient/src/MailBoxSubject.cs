/// <summary>
/// Handles a mail box tap by only asking the mail box editor to initialise its data.
/// </summary>
public interface IMailBox
{
}

public class MailBoxSubject : IBuildingHandle, IMailBox
{
    public void Execute(BuildingBase _building)
    {
        IMailBoxEditor _iMailBoxData = Singleton<PersistentMgr>.Instance.GetInterface<IMailBoxEditor>();
        _iMailBoxData.InitMailBoxData();
    }
}
