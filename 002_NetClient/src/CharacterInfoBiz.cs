/*
 * Sends player-name requests to the server and handles the replies. A rename stores the requested
 * name so the success reply can pass it to ChangeTeamName. A random-name request stores a one-shot
 * callback, which the success reply calls with the name the server allocated.
 */
using NetClient;
using System;
using UnityEngine.UI;

public class CharacterInfoBiz : CatBizBase
{
    private string name;
    private Action<string> GetRandomRoleNameCallBack;

    public void SetPlayerRoleName(string _name)
    {
        // Stored before sending because the reply handler reads it. A second rename sent before
        // the first reply arrives overwrites it.
        name = _name;
        ProtoSender.Send_AlterName(_name, new Action<ProtoSend, ProtoRecv>(OnRecv_AlterName));
    }

    public void GetRandomRoleName(Action<string> _action)
    {
        GetRandomRoleNameCallBack = _action;
        // The request carries the character's sex as a byte.
        ProtoSender.Send_AllocplayerRoleName((byte)Singleton<CharacterMgr>.Instance.Sex.Value, new Action<ProtoSend, ProtoRecv>(OnRecv_AllocplayerRoleName));
    }

    private void OnRecv_AllocplayerRoleName(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.AllocPlayerRoleNameOk:
                AllocPlayerRoleNameOk _allocPlayerRoleNameOk = new AllocPlayerRoleNameOk();
                _protoRecv.UnPack(_allocPlayerRoleNameOk);
                // The callback fires once and is then cleared. On OpNg it stays stored until the
                // next request replaces it.
                if (GetRandomRoleNameCallBack != null)
                {
                    GetRandomRoleNameCallBack(_allocPlayerRoleNameOk._name);
                    GetRandomRoleNameCallBack = null;
                }
                break;
            case InCodes.OpNg:
                break;
        }
    }

    private void OnRecv_AlterName(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:// 名字是否已经被使用了
                GameMessage.TipsMessage(GameMessage.GetLang("PlayerNameExist"), 200f, 1);
                break;
            case InCodes.OpOk:
                // Success clears the first-rename flag before updating the team name.
                if (Singleton<CharacterMgr>.Instance.isFristChangePlayerName)
                {
                    Singleton<CharacterMgr>.Instance.isFristChangePlayerName = false;
                }
                Singleton<CharacterMgr>.Instance.ChangeTeamName(name);
                GameMessage.TipsMessage(GameMessage.GetLang("ChangeSucceedTips"), 200f, 1);
                break;
            // Reported with the same name-taken tip as OpNg.
            case InCodes.AleadyExist:
                GameMessage.TipsMessage(GameMessage.GetLang("PlayerNameExist"), 200f, 1);
                break;
        }
    }
}
