/*
 * Opens a panel through Lua's Game.OpenPanel. The panel name is the message type followed by
 * "Controller".
 */
using UnityEngine;  
using LuaFramework;  
using LuaInterface;  

public class UICommand : ControllerCommand  
{
    public UICommand()
    {
       
    }
    public override void Execute(IMessage message) 
    {
        string msgType = message.Type + "Controller";
        Util.CallMethod("Game", "OpenPanel",msgType);

    }
}
