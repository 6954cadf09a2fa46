/*
 * Holds the four guild job titles for editing and checks them before sending a rename request. The
 * constructor reads the name length limits and copies each current title into both an Old and a
 * New property; callers change only the New ones. RequestRenameJob stops with a tip message when
 * nothing changed, or at the first title that is too short, too long or contains a blocked word.
 * Titles are checked in the order president, vice president, elite, normal. Only when all pass is
 * the caller's callback stored and the request sent, and RenameJobCallBack forwards the result to
 * it.
 */
using System;

public class GuildJobRenameBiz : CatBizBase
{
    private IGuildMember guildMember;
    private IGuildData guildData;
    private Action<bool> renameJobCallBack;

    public GuildJobRenameBiz()
        : base()
    {
        guildMember = Singleton<PersistentMgr>.Instance.GetInterface<IGuildMember>();
        guildData = Singleton<PersistentMgr>.Instance.GetInterface<IGuildData>();
        // Both limits are read once here and stay fixed for the life of this object.
        this.JobNameMaxLength = RefLanguageStringLength.GetStringLength("GuildJobNameMaxLength");
        this.JobNameMinLength = RefLanguageStringLength.GetStringLength("GuildJobNameMinLength");
        // Old and New start equal, so a title the user leaves alone counts as unchanged.
        GuildBaseData data = guildData.GetGuildBaseData();
        string value = data.GuildJobNames.PresidentName;
        this.PresidentJobNameOld = value;
        this.PresidentJobNameNew = value;
        data = guildData.GetGuildBaseData();
        value = data.GuildJobNames.VicePresidentName;
        this.VicePresidentJobNameOld = value;
        this.VicePresidentJobNameNew = value;
        data = guildData.GetGuildBaseData();
        value = data.GuildJobNames.EliteName;
        this.EliteJobNameOld = value;
        this.EliteJobNameNew = value;
        data = guildData.GetGuildBaseData();
        value = data.GuildJobNames.NormalName;
        this.NormalJobNameOld = value;
        this.NormalJobNameNew = value;
    }

    public int JobNameMaxLength { get; private set; }

    public int JobNameMinLength { get; private set; }

    /// <summary>
    /// The Old values are set only in the constructor, so every check compares against the titles
    /// read at construction.
    /// </summary>
    public string PresidentJobNameOld { get; private set; }

    public string PresidentJobNameNew { get; set; }

    public string VicePresidentJobNameOld { get; private set; }

    public string VicePresidentJobNameNew { get; set; }

    public string EliteJobNameOld { get; private set; }

    public string EliteJobNameNew { get; set; }

    public string NormalJobNameOld { get; private set; }

    public string NormalJobNameNew { get; set; }


    public void RequestRenameJob(Action<bool> _callBack)
    {
        // All four New values must be non-null, since Equals is called on them; when all four
        // match their Old values, a tip is shown and no request is sent.
        if (this.PresidentJobNameNew.Equals(this.PresidentJobNameOld) &&
            this.VicePresidentJobNameNew.Equals(this.VicePresidentJobNameOld) &&
            this.EliteJobNameNew.Equals(this.EliteJobNameOld) &&
            this.NormalJobNameNew.Equals(this.NormalJobNameOld))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJobRenameFailure03"), 200.0f, 1f);
            return;
        }

        // Length is string.Length and both limits are inclusive, so a name exactly at the minimum
        // or maximum passes.
        if (this.PresidentJobNameNew.Length < JobNameMinLength)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJobRenameFailure04", GameMessage.GetLang("GuildJobLeader")), 200.0f, 1f);
            return;
        }
        if (this.PresidentJobNameNew.Length > JobNameMaxLength)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJobRenameFailure01", GameMessage.GetLang("GuildJobLeader")), 200.0f, 1f);
            return;
        }
        // The blocked-word check runs only after the length checks for the same title have passed.
        if (StringUtil.IsInBlockedWords(this.PresidentJobNameNew))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJobRenameFailure02", GameMessage.GetLang("GuildJobLeader")), 200.0f, 1f);
            return;
        }

        if (this.VicePresidentJobNameNew.Length < JobNameMinLength)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJobRenameFailure04", GameMessage.GetLang("GuildJobViceLeader")), 200.0f, 1f);
            return;
        }
        if (this.VicePresidentJobNameNew.Length > JobNameMaxLength)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJobRenameFailure01", GameMessage.GetLang("GuildJobViceLeader")), 200.0f, 1f);
            return;
        }
        if (StringUtil.IsInBlockedWords(this.VicePresidentJobNameNew))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJobRenameFailure02", GameMessage.GetLang("GuildJobViceLeader")), 200.0f, 1f);
            return;
        }

        if (this.EliteJobNameNew.Length < JobNameMinLength)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJobRenameFailure04", GameMessage.GetLang("GuildJobElite")), 200.0f, 1f);
            return;
        }
        if (this.EliteJobNameNew.Length > JobNameMaxLength)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJobRenameFailure01", GameMessage.GetLang("GuildJobElite")), 200.0f, 1f);
            return;
        }
        if (StringUtil.IsInBlockedWords(this.EliteJobNameNew))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJobRenameFailure02", GameMessage.GetLang("GuildJobElite")), 200.0f, 1f);
            return;
        }

        if (this.NormalJobNameNew.Length < JobNameMinLength)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJobRenameFailure04", GameMessage.GetLang("GuildJobNormal")), 200.0f, 1f);
            return;
        }
        if (this.NormalJobNameNew.Length > JobNameMaxLength)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJobRenameFailure01", GameMessage.GetLang("GuildJobNormal")), 200.0f, 1f);
            return;
        }
        if (StringUtil.IsInBlockedWords(this.NormalJobNameNew))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJobRenameFailure02", GameMessage.GetLang("GuildJobNormal")), 200.0f, 1f);
            return;
        }

        // The callback is stored only here, so a request rejected by any check above never invokes
        // the caller's callback.
        renameJobCallBack = _callBack;
        this.guildMember.RequestRenameJob(
            this.PresidentJobNameNew, this.VicePresidentJobNameNew, 
            this.EliteJobNameNew, this.NormalJobNameNew,
            this.RenameJobCallBack);
    }

    private void RenameJobCallBack(bool _ok)
    {
        if (_ok)
        {
        }

        // The null check allows RequestRenameJob to be called with a null callback.
        if (this.renameJobCallBack != null)
        {
            this.renameJobCallBack(_ok);
        }
    }
}
