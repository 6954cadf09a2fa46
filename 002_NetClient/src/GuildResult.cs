using System.Collections.Generic;

/// <summary>
/// One side of the current guild war: the guild and how many members joined each squad. count
/// stays null until a fight-info or result stage has been loaded.
/// </summary>
public struct GuildResult
{
    /// <summary>
    /// 军团id
    /// 0 when no opponent was assigned.
    /// </summary>
    public int id;

    public int level;

    public int icon;

    public string name;

    /// <summary> 各小队参战人数 </summary>
    public List<int> count;
}
