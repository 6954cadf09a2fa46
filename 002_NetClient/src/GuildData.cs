/*
 * Client-side guild data held as plain structs. GuildBaseData carries a guild's own settings, sets
 * defaults on construction and clears them again in Reset, which also blanks the character's guild
 * id and name. GuildJobName holds job titles and falls back to localized defaults. GuildMember is
 * built from a GuildMemberInfo and answers permission questions from its job. GuildSpecificInfo is
 * a guild list entry that can be built from three different sources.
 */
using System.Collections.Generic;
using UnityEngine;
using NetClient;
using LitJson;

public struct GuildBaseData
{
    public string Name;
    public int Id;
    public int Icon;
    public int Level;
    public int Exp;
    public GuildJobName GuildJobNames;
    public string Declaration;
    public JoinRequirement Requirement;
    public string Notice;
    public int SkillMedal;
    public int GuildFund;
    /// <summary>
    /// The constructor seeds keys 1 to 10 with 0. Reset empties the dictionary instead of
    /// re-seeding it, so after a Reset those keys are absent until something adds them again.
    /// </summary>
    public Dictionary<int, int> skillInfo;

    public GuildBaseData(string _name, int _id, int _icon)
    {
        Name = _name;
        Id = _id;
        Icon = _icon;
        Level = 1;
        Exp = 0;
        // Passing four empty strings makes GuildJobName replace every title with its localized
        // default.
        GuildJobNames = new GuildJobName(string.Empty, string.Empty, string.Empty, string.Empty);
        Declaration = string.Empty;
        Requirement = new JoinRequirement();
        Notice = string.Empty;
        SkillMedal = 0;
        GuildFund = 0;
        skillInfo = new Dictionary<int, int>();
        for (int i = 1; i < 11; ++i)
        {
            if (!skillInfo.ContainsKey(i))
            {
                skillInfo.Add(i, 0);
            }
        }
    }

    /// <summary>
    /// GuildBaseData is a struct, so Reset only changes the copy it is called on. skillInfo is a
    /// reference, however, so clearing it also empties the same dictionary in every copy that
    /// shares it.
    /// </summary>
    public void Reset()
    {
        Name = string.Empty;
        Id = 0;
        Icon = 0;
        Level = 1;
        Exp = 0;
        GuildJobNames = new GuildJobName(string.Empty, string.Empty, string.Empty, string.Empty);
        Declaration = string.Empty;
        Requirement = new JoinRequirement();
        Notice = string.Empty;
        SkillMedal = 0;
        GuildFund = 0;
        // skillInfo is null on a default-constructed GuildBaseData, because that path skips the
        // constructor.
        if (null != skillInfo)
        {
            skillInfo.Clear();
        }

        // The guild identity on CharacterMgr is cleared here as well, so Reset affects global
        // character state and not just this struct.
        CharacterMgr.Instance.GuildId.Value = 0;
        CharacterMgr.Instance.GuildName.Value = string.Empty;
    }

    /// <summary>
    /// An id of 3, for example, gives "GuildIcon_3".
    /// </summary>
    public static string GetIconById(int _id)
    {
        return "GuildIcon_" + _id.ToString();
    }
}

public struct GuildJobName
{
    public string PresidentName;
    public string VicePresidentName;
    public string EliteName;
    public string NormalName;

    public GuildJobName(string _name01, string _name02, string _name03, string _name04)
    {
        // The fallback applies only to an exact empty string. A null argument is not equal to
        // string.Empty, so it is stored as null.
        PresidentName = (_name01 != string.Empty) ? _name01 : GameMessage.GetLang("GuildJobLeader");
        VicePresidentName = (_name02 != string.Empty) ? _name02 : GameMessage.GetLang("GuildJobViceLeader");
        EliteName = (_name03 != string.Empty) ? _name03 : GameMessage.GetLang("GuildJobElite");
        NormalName = (_name04 != string.Empty) ? _name04 : GameMessage.GetLang("GuildJobNormal");
    }
}

public struct GuildMember
{
    public int PlayerId;
    public string PlayerName;
    public int Icon;
    public int Level;
    public int Power;
    public int ContributionDay;
    public int ContributionWeek;
    public GuildJob Job;
    public int LastOnLineTime;
    public int HeroId;

    public GuildMember(GuildMemberInfo _memberInfo)
    {
        PlayerId = (int)_memberInfo._player_id;
        PlayerName = _memberInfo._name;
        Icon = _memberInfo._icon;
        Level = _memberInfo._level;
        Power = (int)_memberInfo._power;
        ContributionDay = (int)_memberInfo._daily_contrib;
        ContributionWeek = (int)_memberInfo._weekly_contrib;
        // The raw _job value is cast directly. A number that matches no GuildJob member gives an
        // unnamed enum value, and every permission check below then returns false.
        Job = (GuildJob)_memberInfo._job;
        LastOnLineTime = (int)_memberInfo._logout_ts;
        HeroId = _memberInfo._leader_hero_id;
    }

    /// <summary>
    /// Every permission check below except CanAccept is granted to the President only. CanAccept
    /// also admits the VicePresident.
    /// </summary>
    public bool CanChangeBaseInfo()
    {
        return Job == GuildJob.President;
    }

    public bool CanRenameGuildJob()
    {
        return Job == GuildJob.President;
    }

    public bool CanEditGuildNotice()
    {
        return Job == GuildJob.President;
    }

    public bool CanEditGuildDeclaration()
    {
        return Job == GuildJob.President;
    }

    public bool CanAccept()
    {
        return Job == GuildJob.President || Job == GuildJob.VicePresident;
    }

    public bool CanEditRequirement()
    {
        return Job == GuildJob.President;
    }
}

public struct GuildSpecificInfo
{
    public int rank;
    public int id;
    public int level;
    public string name;
    public int icon;
    public string declaration;
    public int levelLimit;
    public int powerLimit;
    public int memberNum;
    public int maxmemberNum;
    public bool isCompleteApply;

    /// <summary>
    /// Copies every field from _info and replaces only isCompleteApply, which gives a way to change
    /// the apply state of an existing entry.
    /// </summary>
    public GuildSpecificInfo(bool _isCompleteApply, GuildSpecificInfo _info)
    {
        rank = _info.rank;
        id = _info.id;
        level = _info.level;
        name = _info.name;
        icon = _info.icon;
        declaration = _info.declaration;
        levelLimit = _info.levelLimit;
        powerLimit = _info.powerLimit;
        memberNum = _info.memberNum;
        maxmemberNum = _info.maxmemberNum;
        isCompleteApply = _isCompleteApply;
    }

    public GuildSpecificInfo(bool _isCompleteApply, GuildInfo _info)
    {
        rank = (int)_info._rank;
        isCompleteApply = _isCompleteApply;
        id = (int)_info._id;
        level = _info._level;
        name = _info._name;
        icon = _info._icon;
        declaration = _info._declaration;
        levelLimit = _info._level_require;
        powerLimit = (int)_info._power_require;
        memberNum = _info._num_members;
        maxmemberNum = _info._max_members;
    }

    /// <summary>
    /// GuildJoinRequest supplies no rank field here, so the caller passes the rank in; the
    /// GuildInfo overload reads _rank instead.
    /// </summary>
    public GuildSpecificInfo(int _rank, bool _isCompleteApply, GuildJoinRequest _info)
    {
        rank = _rank;
        isCompleteApply = _isCompleteApply;
        id = (int)_info._guild_id;
        level = _info._level;
        name = _info._name;
        icon = _info._icon;
        declaration = _info._declaration;
        levelLimit = _info._level_require;
        powerLimit = (int)_info._power_require;
        memberNum = _info._num_members;
        maxmemberNum = _info._max_members;
    }
}
