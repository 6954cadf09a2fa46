/*
 * Starts the Lua side when the component wakes: it keeps the object across scene loads, starts the
 * Lua manager, runs Game.lua and calls Game.OnInitFrame, then sets the static flag. The Lua
 * manager is closed on destroy.
 */
using UnityEngine;
using LuaFramework;

namespace LuaFramework
{
    public class GameManager : Manager
    {
        public GameManager()
        {

        }

        protected static bool initialize = false;

        /// <summary>
        /// 初始化
        /// </summary>
        void Awake() {
            Init();
        }

        /// <summary>
        /// 初始化游戏管理器
        /// </summary>
        void Init() {
            DontDestroyOnLoad(gameObject);  //防止销毁自己
            this.LuaManager.InitStart();
            this.LuaManager.DoFile("Game.lua");
            Util.CallMethod("Game", "OnInitFrame");             //初始化Game
            initialize = true;
        }

        void OnDestroy() 
        {
            if (this.LuaManager != null) this.LuaManager.Close();            
        }
    }
}
