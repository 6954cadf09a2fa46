/// <summary>
/// Holds one invitee's display and progress data, copied from a server invitation record. The
/// server group id and diamond count are cast to int, and the id is supplied separately by the
/// caller.
/// </summary>
public struct FriendInviteeInfo
{
    public int rechargeNum;
    public int oldLevel;
    public int newLevel;
    public int oldHeroNum;
    public int newHeroNum;

    public int icon;
    public int serverId;
    public string name;
    public int id;

    public FriendInviteeInfo(NetClient.InvitationInfo _info,int id)
    {
        serverId = (int)_info._sg_id;
        rechargeNum = (int)_info._diamond;
        oldLevel = _info._old_level;
        newLevel = _info._new_level;
        oldHeroNum = _info._old_hero_num;
        newHeroNum = _info._new_hero_num;
        icon = _info._icon;
        name = _info._name;
        this.id = id;
    }
}
