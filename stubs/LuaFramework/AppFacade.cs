// Stand-in for the LuaFramework template's facade (AppFacade; the template is not in the project).
// Commands are registered by name with their type and run when a message of that name is sent: a new
// command object gets the message (name, type, body). Managers are components on one persistent
// "GameManager" object, found again by the name they were added under. Compiled into the game's
// assembly: its commands, messages and managers are the game's.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LuaFramework
{
    /// <summary>The template's command interface: the game's own ICommand under the template's name.</summary>
    public interface ICommand : global::ICommand
    {
    }

    public class AppFacade
    {
        static AppFacade instance;

        readonly Dictionary<string, Type> commands = new Dictionary<string, Type>();
        readonly Dictionary<string, Component> managers = new Dictionary<string, Component>();
        GameObject managerObject;

        public static AppFacade Instance
        {
            get { return instance ?? (instance = new AppFacade()); }
        }

        public void RegisterCommand(string commandName, Type commandType)
        {
            commands[commandName] = commandType;
        }

        /// <summary>Runs the command registered under message; one with none is logged and dropped.</summary>
        public void SendMessageCommand(string message, string type = null, object body = null)
        {
            Type commandType;
            if (!commands.TryGetValue(message, out commandType))
            {
                Debug.LogWarning("AppFacade: no command registered for message '" + message + "' (type " + (type ?? "null") + ")");
                return;
            }
            global::ICommand command = (global::ICommand)Activator.CreateInstance(commandType);
            command.Execute(new Message(message, type, body));
        }

        public T AddManager<T>(string typeName) where T : Component
        {
            Component existing;
            if (managers.TryGetValue(typeName, out existing) && existing != null) return (T)existing;
            T manager = ManagerObject.AddComponent<T>();
            managers[typeName] = manager;
            return manager;
        }

        /// <summary>The manager added under that name, or null.</summary>
        public T GetManager<T>(string typeName) where T : class
        {
            Component manager;
            if (!managers.TryGetValue(typeName, out manager) || manager == null) return null;
            return manager as T;
        }

        GameObject ManagerObject
        {
            get
            {
                if (managerObject == null)
                {
                    managerObject = GameObject.Find("GameManager");
                    if (managerObject == null)
                    {
                        managerObject = new GameObject("GameManager");
                        UnityEngine.Object.DontDestroyOnLoad(managerObject);
                    }
                }
                return managerObject;
            }
        }
    }
}
