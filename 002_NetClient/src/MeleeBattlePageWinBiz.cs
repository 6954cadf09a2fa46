
/*
 * Logic holder for the melee page; its reconnect and dispose overrides only call the base class.
 */
using UnityEngine;
    
    /// <summary>
    /// 乱战页面逻辑处理类
    /// </summary>
    public class MeleeBattlePageWinBiz : CatBizBase
    {
        protected override void OnAfterReconnected()
        {
            base.OnAfterReconnected();
            
        }

        protected override void OnDispose()
        {
            base.OnDispose();
        }
    }
