/*
 * Holds the guild data being built in the creation window and checks a proposed name before any
 * server request. LocalCheck runs the client rules in a fixed order and stops at the first failure
 * with a tip. ServerCheck then forwards the name and icon to the IGuildCreat interface obtained
 * from PersistentMgr, whose callback reports the outcome. The icon id is written through
 * UpdateGuildIconId and read through GetCurGuildIconId, so the window and its icon buttons share
 * one value.
 */
using System;

/// <summary>
/// 公会创建窗体逻辑
/// </summary>
public class GuildCreateWinBiz : CatBizBase
{
    private GuildBaseData guildBaseData;
    private IGuildCreat guildCreate;
    public GuildCreateWinBiz()
    {
        guildBaseData = new GuildBaseData(string.Empty, 0, 1);
        // The create interface is looked up once per biz and reused by every ServerCheck call.
        guildCreate = Singleton<PersistentMgr>.Instance.GetInterface<IGuildCreat>();
    }


    /// <summary>
    /// 设置公告
    /// </summary>
    /// <param name="_note"></param>
    public void SetGuildNote(string _note)
    {
        guildBaseData.Notice = _note;
    }
    /// <summary>
    /// 获取相应公会Icon
    /// </summary>
    /// <returns></returns>
    public string GetCurGuildIcon()
    {
        return GuildBaseData.GetIconById(guildBaseData.Icon);
    }
    /// <summary>
    /// 获取相应公会Id
    /// </summary>
    /// <returns></returns>
    public int GetCurGuildIconId()
    {
        return guildBaseData.Icon;
    }
    /// <summary>
    /// 客户端检测
    /// </summary>
    /// <param name="_guildName"></param>
    /// <returns>The check.</returns>
    public bool LocalCheck(string _guildName)
    {
        // The checks go from the input itself to player state to word filters, and only the first
        // failing rule produces a message; for example, an empty name never reaches the diamond
        // check.
        if (string.IsNullOrEmpty(_guildName))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildCreateFailure08"));
            return false;
        }
        if (!CheckGuildNameLength(_guildName))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildCreateFailure06"));
            return false;
        }
        if (!IsDiamondEnough())
        {
            Singleton<ItemManager>.Instance.ProcessItemLack((int)ItemType.Diamond);
            return false;
        }
        if (!IsLevelEnough())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildCreateFailure04"));
            return false;
        }
        if (IsInBlockedWords(_guildName))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildCreateFailure07"));
            return false;
        }
        if (StringUtil.IsInvalidCharacter(_guildName))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("IncorrectCharacter"));
            return false;
        }
        return true;
    }

    /// <summary>
    /// 公会名字长度是否合理
    /// </summary>
    /// <param name="_guildName"></param>
    /// <returns></returns>
    private bool CheckGuildNameLength(string _guildName)
    {
        int maxlength = RefLanguageStringLength.GetStringLength("GuildNameMaxLength");
        int minlength = RefLanguageStringLength.GetStringLength("GuildNameMinLength");
        // Both bounds are inclusive: with a minimum of 2 and a maximum of 8, names of 2 to 8
        // characters pass, while 1 or 9 fail. Length counts UTF-16 code units.
        if (_guildName.Length > maxlength || _guildName.Length < minlength)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// 服务器检测
    /// </summary>
    /// <param name="_guildName"></param>
    public void ServerCheck(string _guildName, byte _icon, Action<int, bool> _callBack)
    {
        // The callback receives an error code and a success flag and runs whenever the create
        // interface invokes it.
        guildCreate.RequestGuildCreate(_guildName, _icon, _callBack);
    }

    /// <summary>
    /// 钻石是否足够
    /// </summary>
    /// <returns></returns>
    private bool IsDiamondEnough()
    {
        int guildCreateCost = RefGeneral.GetIntValue("GuildCreateCost");
        // Reads the balance at check time, not the value the window subscribes to; a balance equal
        // to the cost is enough.
        int diamond = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond);
        return diamond >= guildCreateCost ? true : false;
    }
    /// <summary>
    /// 文字过滤
    /// </summary>
    /// <param name="_guildName"></param>
    /// <returns></returns>
    private bool IsInBlockedWords(string _guildName)
    {
        return StringUtil.IsInBlockedWords(_guildName);
    }
    /// <summary>
    /// 等级是否足够
    /// </summary>
    /// <returns></returns>
    private bool IsLevelEnough()
    {
        int requireLevel = RefGeneral.GetIntValue("GuildCreateLevel");
        int teamLevel = Singleton<CharacterMgr>.Instance.TeamLevel.Value;
        // A team level equal to the required level passes.
        return  teamLevel >= requireLevel ? true : false;
    }
    /// <summary>
    /// 更改Icon
    /// </summary>
    /// <param name="_iconId"></param>
    public void UpdateGuildIconId(int _iconId)
    {
        // There is no range check here; callers pass ids starting at 1.
        guildBaseData.Icon = _iconId;
    }
}
