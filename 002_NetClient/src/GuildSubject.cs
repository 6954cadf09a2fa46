/*
 * Handles a guild building tap by only showing the localized coming-soon tip.
 */
using UnityEngine;

public interface IUion
{
}
/// <summary>
/// 军团
/// </summary>
public class GuildSubject : IBuildingHandle, IUion
{

    public void Execute(BuildingBase _building)
    {
        GameMessage.TipsMessage(GameMessage.GetLang("CoomingSoon"), 200);
    }
}
