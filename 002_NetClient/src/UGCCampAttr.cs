/// <summary>
/// 自建城堡的归属
/// Whose castle the editor and the battle show. me (我的家园) is the owner's own
/// castle under another name.
/// </summary>
public enum UGCCampAttr
{
    UGC_CAMP_ATTR_NONE = 0,
    owner = 1,          //自己
    me = owner,
    enemy = 2,          //敌方
}
