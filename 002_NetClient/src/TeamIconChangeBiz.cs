/*
 * Applies a chosen team head icon. In a guild dungeon it switches the local main player directly;
 * otherwise it asks the server and, on success, updates the character manager and closes the icon
 * window.
 */
using UnityEngine;
using NetClient;

public class TeamIconChangeBiz : CatBizBase
{
    /// <summary>
    /// Remembered so that the server reply handler applies the same icon that was requested.
    /// </summary>
    int headIconId = 0; 
    public TeamIconChangeBiz()
    {

    }

    public void SetPlayerRoleHeadIcon(int _icon)
    {
        headIconId = _icon;
        //公会副本场景处理单机的头像
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Guild)
        {
            GuildStage guildStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage()
                as GuildStage;
            if(guildStage != null)
            {
                guildStage.SwitchMainPlayer(headIconId);
            }         
        }
        else
        {
            // The id is cast to byte, so only values from 0 to 255 reach the server unchanged; in
            // an unchecked context, for example, 300 becomes 44.
            ProtoSender.Send_AlterIcon((byte)_icon, OnRecv_AlterIcon);
        }
    }

    void OnRecv_AlterIcon(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                {
                    CatDebugger.Log("AlterIcon OpNg");

                    GameMessage.TipsMessage("服务端返回替换头像失败");

                    Singleton<UIWindowController>.Instance.CloseWindow("TeamIconChangeWin");

                }
                break;

            case InCodes.OpOk:
                {
                    Singleton<CharacterMgr>.Instance.ChangeTeamHeadIcon(headIconId);

                    Singleton<UIWindowController>.Instance.CloseWindow("TeamIconChangeWin");

                }
                break;
        }
    }
}
