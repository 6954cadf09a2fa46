/*
 * Passes a network message's type and body to Lua's PotocolManager.HandlePotocolFromServer.
 */
using UnityEngine;  
using LuaFramework;  
using LuaInterface;

public class NetCommand : ControllerCommand  
{
    public NetCommand()
    {

    }
    public override void Execute(IMessage message) 
    {
        Util.CallMethod("PotocolManager", "HandlePotocolFromServer", message.Type, message.Body);
    }
}
