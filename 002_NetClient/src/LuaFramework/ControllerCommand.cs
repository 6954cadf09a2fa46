/*
 * Base command whose Execute does nothing until a subclass overrides it.
 */
using UnityEngine;


namespace LuaFramework {
    public class ControllerCommand : LuaFramework.ICommand 
    {   
        public ControllerCommand()
        {

        }
        public virtual void Execute(IMessage message) 
        {

        }
    }
}
