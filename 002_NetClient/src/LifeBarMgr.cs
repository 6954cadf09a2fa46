/*
 * Hands out and takes back head-up life bars, using one prefab and one GameObjectPoolEx per
 * LifeBarStyle. RequireActorPropertyBar picks the style's own Require method. That method loads
 * the prefab on first use, takes an instance from the pool and makes sure it carries a LifeBar.
 * The bar is then bound with Init and parented under the HUDRoot canvas for its style.
 * LifeBar.Recycle calls back into Recycle with its style, and that switch must send each style to
 * the same pool its Require method draws from. ClearAll empties every pool and drops the cached
 * prefabs, so the next request loads them again.
 */
using System.Collections.Generic;
using UnityEngine;

public class LifeBarMgr
{
    #region 血条样式
    /// <summary>
    /// Prefabs are cached per style after the first load. The pairing is 01 OwnHero, 02 Mob, 03
    /// UGCAttack, 04 UGCDefence, 05 TaskTarget, 06 MobWithSuperArmor, 07 EnemyHero, 08 AttackMob,
    /// 09 AllyHero and 10 Goblin.
    /// </summary>
    static GameObject style01 = null;
    static GameObject style02 = null;
    static GameObject style03 = null;
    static GameObject style04 = null;
    static GameObject style05 = null;
    static GameObject style06 = null;
    static GameObject style07 = null;
    static GameObject style08 = null;
    static GameObject style09 = null;
    static GameObject style10 = null;
    #endregion

    #region 对象池
    /// <summary>
    /// Pools use the same numbering as the prefabs; a bar must go back to the pool it came from, as
    /// the switch in Recycle does.
    /// </summary>
    static GameObjectPoolEx lifeBarPool01 = new GameObjectPoolEx(10);
    static GameObjectPoolEx lifeBarPool02 = new GameObjectPoolEx(10);
    static GameObjectPoolEx lifeBarPool03 = new GameObjectPoolEx(30);
    static GameObjectPoolEx lifeBarPool04 = new GameObjectPoolEx(30);
    static GameObjectPoolEx lifeBarPool05 = new GameObjectPoolEx(10);
    static GameObjectPoolEx lifeBarPool06 = new GameObjectPoolEx(10);
    static GameObjectPoolEx lifeBarPool07 = new GameObjectPoolEx(10);
    static GameObjectPoolEx lifeBarPool08 = new GameObjectPoolEx(5);
    static GameObjectPoolEx lifeBarPool09 = new GameObjectPoolEx(5);
    static GameObjectPoolEx lifeBarPool10 = new GameObjectPoolEx(2);
    #endregion

    #region 血条对象共享接口
    /// <summary>
    /// 获取LifeBar
    /// </summary>
    /// <param name="_actor"></param> 角色对象
    /// <param name="_style"></param> LifeBar类型
    /// <param name="_isAlwaysShow"></param> 是否总是显示
    public static LifeBar RequireActorPropertyBar(Actor _actor, LifeBarStyle _style, bool _isAlwaysShow = false, string _name = "")
    {
        LifeBar lifeBar = null;

        // With the debug switch set, no bar is made and the caller gets null.
        if(DebugBasic.HideLifeBarAndHeadUpNum)
        {
            return lifeBar;
        }
        

        // A style with no case here leaves lifeBar null, so nothing is bound or parented and null
        // is returned.
        switch (_style)
        {
            case LifeBarStyle.OwnHero:
                lifeBar = RequireOwnHeroPropertyBar();
                break;
            case LifeBarStyle.AllyHero:
                lifeBar = RequireAllyHeroPropertyBar();
                break;
            case LifeBarStyle.EnemyHero:
                lifeBar = RequireEnemyHeroPropertyBar();
                break;
            case LifeBarStyle.Mob:
                lifeBar = RequireMobPropertyBar();
                break;
            case LifeBarStyle.UGCAttack:
                lifeBar = RequireUGCAttackPropertyBar();
                break;
            case LifeBarStyle.UGCDefence:
                lifeBar = RequireUGCDefencePropertyBar();
                break;
            case LifeBarStyle.TaskTarget:
                lifeBar = RequireTaskTargetPropertyBar();
                break;
            case LifeBarStyle.MobWithSuperArmor:
                lifeBar = RequireMobWithSuperArmorPropertyBar();
                break;
            case LifeBarStyle.AttackMob:
                lifeBar = RequireMobPropertyBar1();
                break;
            case LifeBarStyle.Goblin:
                lifeBar = RequireGoblinPropertyBar();
                break;
        }
        if (lifeBar != null)
        {
            // Init runs before parenting; the LifeBarOffset setting becomes a vertical offset from
            // the actor's mount point, while x and z stay 0.
            var height = RefGeneral.GetFloatValue("LifeBarOffset");
            lifeBar.Init(_actor, _style, new Vector3(0, height, 0), _isAlwaysShow,_name);
            // The HUD root is created from its prefab the first time a bar needs a parent and none
            // exists, so callers need not set it up first.
            if (!SingletonMonoBehaviour<HUDRoot>.IsValid())
            {
                GameObject go =
                    GameObject.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("HUDRoot", false, true));
                go.name = "HUDRoot";
            }
            // UGCAttack and UGCDefence bars go on canvas02 and every other style on canvas01,
            // passing zero position, identity rotation and unit scale.
            if (_style == LifeBarStyle.UGCAttack || _style == LifeBarStyle.UGCDefence)
            {
                lifeBar.transform.SetParentEx(SingletonMonoBehaviour<HUDRoot>.Instance.canvas02.transform, Vector3.zero, Quaternion.identity, Vector3.one);
            }
            else
            {
                lifeBar.transform.SetParentEx(SingletonMonoBehaviour<HUDRoot>.Instance.canvas01.transform, Vector3.zero, Quaternion.identity, Vector3.one);
            }
        }
        return lifeBar;
    }
    /// <summary>
    /// 初始化特定类型lifeBar对象池
    /// </summary>
    /// <param name="_style"></param> lifeBar类型
    /// <param name="_num"></param> 预缓存数量
    public static void InitLifeBarPool(LifeBarStyle _style, int _num)
    {
        // Pre-warms a pool. All _num bars are requested before any is put back, which keeps the
        // pool from reusing an instance just returned, so _num objects end up cached.
        List<LifeBar> lifeBarList = new List<LifeBar>();
        // Only the styles listed here can be pre-warmed; AllyHero, EnemyHero and Goblin fall
        // through and nothing happens.
        switch (_style)
        {
            case LifeBarStyle.OwnHero:
                for (int i = 0; i < _num; i++)
                {
                    var lifeBar = RequireOwnHeroPropertyBar();
                    lifeBarList.Add(lifeBar);
                }
                // Bars go back without Init, so they carry no owner, style or subscriptions until
                // a later request binds them.
                for (int i = 0; i < _num; i++)
                {
                    lifeBarPool01.Recycle(lifeBarList[i].gameObject);
                }
                break;
            case LifeBarStyle.Mob:
                for (int i = 0; i < _num; i++)
                {
                    var lifeBar = RequireMobPropertyBar();
                    lifeBarList.Add(lifeBar);
                }
                for (int i = 0; i < _num; i++)
                {
                    lifeBarPool02.Recycle(lifeBarList[i].gameObject);
                }
                break;
            case LifeBarStyle.UGCAttack:
                for (int i = 0; i < _num; i++)
                {
                    var lifeBar = RequireUGCAttackPropertyBar();
                    lifeBarList.Add(lifeBar);
                }
                for (int i = 0; i < _num; i++)
                {
                    lifeBarPool03.Recycle(lifeBarList[i].gameObject);
                }
                break;
            case LifeBarStyle.UGCDefence:
                for (int i = 0; i < _num; i++)
                {
                    var lifeBar = RequireUGCDefencePropertyBar();
                    lifeBarList.Add(lifeBar);
                }
                for (int i = 0; i < _num; i++)
                {
                    lifeBarPool04.Recycle(lifeBarList[i].gameObject);
                }
                break;
            case LifeBarStyle.TaskTarget:
                for (int i = 0; i < _num; i++)
                {
                    var lifeBar = RequireTaskTargetPropertyBar();
                    lifeBarList.Add(lifeBar);
                }
                for (int i = 0; i < _num; i++)
                {
                    lifeBarPool05.Recycle(lifeBarList[i].gameObject);
                }
                break;
            case LifeBarStyle.MobWithSuperArmor:
                for (int i = 0; i < _num; i++)
                {
                    var lifeBar = RequireMobWithSuperArmorPropertyBar();
                    lifeBarList.Add(lifeBar);
                }
                for (int i = 0; i < _num; i++)
                {
                    lifeBarPool06.Recycle(lifeBarList[i].gameObject);
                }
                break;
            case LifeBarStyle.AttackMob:
                for (int i = 0; i < _num; i++)
                {
                    var lifeBar = RequireMobPropertyBar1();
                    lifeBarList.Add(lifeBar);
                }
                for (int i = 0; i < _num; i++)
                {
                    // AttackMob uses pool 08, matching RequireMobPropertyBar1 and the AttackMob
                    // case in Recycle.
                    lifeBarPool08.Recycle(lifeBarList[i].gameObject);
                }
                break;
        }
    }
    #endregion

    #region 血条对象独立接口
    /// <summary>
    /// 获取玩家角色LifeBar
    /// </summary>
    static LifeBar RequireOwnHeroPropertyBar()
    {
        LifeBar lifeBar = null;

        // The debug switch is checked here as well as in RequireActorPropertyBar, so a direct call
        // also yields null.
        if(DebugBasic.HideLifeBarAndHeadUpNum)
        {
            return lifeBar;
        }
        // The prefab is loaded once and kept in style01 until ClearAll sets it back to null.
        if (style01 == null)
        {
            style01 = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("PlayerPropertyBar",false,true);
        }
        // The pool returns an instance of the prefab; AddMissingComponent adds a LifeBar when the
        // prefab lacks one, so even a plain prefab normally yields a usable bar.
        lifeBar = lifeBarPool01.Require(null, style01).AddMissingComponent<LifeBar>();
        // When no LifeBar could be obtained, a warning is logged and null goes back to
        // RequireActorPropertyBar, which then skips Init.
        if (lifeBar == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the lifeBar！");
            return null;
        }
        return lifeBar;
    }

    /// <summary>
    /// 获取玩家角色LifeBar
    /// </summary>
    static LifeBar RequireAllyHeroPropertyBar()
    {
        LifeBar lifeBar = null;

        if (DebugBasic.HideLifeBarAndHeadUpNum)
        {
            return lifeBar;
        }
        if (style09 == null)
        {
            style09 = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("AllyPlayerPropertyBar", false, true);
        }
        // AllyHero uses prefab and pool 09.
        lifeBar = lifeBarPool09.Require(null, style09).AddMissingComponent<LifeBar>();
        if (lifeBar == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the lifeBar！");
            return null;
        }
        return lifeBar;
    }

    static LifeBar RequireEnemyHeroPropertyBar()
    {
        LifeBar lifeBar = null;

        if (DebugBasic.HideLifeBarAndHeadUpNum)
        {
            return lifeBar;
        }
        if (style07 == null)
        {
            style07 = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("EnemyPlayerPropertyBar", false, true);
        }
        // EnemyHero uses prefab and pool 07.
        lifeBar = lifeBarPool07.Require(null, style07).AddMissingComponent<LifeBar>();
        if (lifeBar == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the lifeBar！");
            return null;
        }
        return lifeBar;
    }

    /// <summary>
    /// 获取怪物角色LifeBar
    /// </summary>
    static LifeBar RequireMobPropertyBar()
    {
        LifeBar lifeBar = null;

        if (DebugBasic.HideLifeBarAndHeadUpNum)
        {
            return lifeBar;
        }
        if (style02 == null)
        {
            style02 = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("MobPropertyBar", false, true);
        }
        // Mob uses prefab and pool 02; InitLifeBarPool pre-warms that same pool.
        lifeBar = lifeBarPool02.Require(null, style02).AddMissingComponent<LifeBar>();
        if (lifeBar == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the lifeBar！");
            return null;
        }
        return lifeBar;
    }

    /// <summary>
    /// 获取怪物角色LifeBar1，任务系统专用
    /// </summary>
    static LifeBar RequireMobPropertyBar1()
    {
        LifeBar lifeBar = null;

        if (DebugBasic.HideLifeBarAndHeadUpNum)
        {
            return lifeBar;
        }
        if (style08 == null)
        {
            style08 = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("TaskMobPropertyBar", false, true);
        }
        // AttackMob bars come from the TaskMobPropertyBar prefab and pool 08.
        lifeBar = lifeBarPool08.Require(null, style08).AddMissingComponent<LifeBar>();
        if (lifeBar == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the lifeBar！");
            return null;
        }
        return lifeBar;
    }

    /// <summary>
    /// 获取怪物角色LifeBar
    /// </summary>
    static LifeBar RequireUGCAttackPropertyBar()
    {
        LifeBar lifeBar = null;

        if (DebugBasic.HideLifeBarAndHeadUpNum)
        {
            return lifeBar;
        }
        if (style03 == null)
        {
            style03 = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("UGCBluePropertyBar", false, true);
        }
        // UGCAttack bars come from the UGCBluePropertyBar prefab and pool 03, and
        // RequireActorPropertyBar puts them on canvas02.
        lifeBar = lifeBarPool03.Require(null, style03).AddMissingComponent<LifeBar>();
        if (lifeBar == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the lifeBar！");
            return null;
        }
        return lifeBar;
    }

    /// <summary>
    /// 获取怪物角色LifeBar
    /// </summary>
    static LifeBar RequireUGCDefencePropertyBar()
    {
        LifeBar lifeBar = null;

        if (DebugBasic.HideLifeBarAndHeadUpNum)
        {
            return lifeBar;
        }
        if (style04 == null)
        {
            style04 = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("UGCRedPropertyBar", false, true);
        }
        // UGCDefence uses prefab and pool 04, and its bars also go on canvas02.
        lifeBar = lifeBarPool04.Require(null, style04).AddMissingComponent<LifeBar>();
        if (lifeBar == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the lifeBar！");
            return null;
        }
        return lifeBar;
    }

    /// <summary>
    /// 获取任务目标LifeBar
    /// </summary>
    static LifeBar RequireTaskTargetPropertyBar()
    {
        LifeBar lifeBar = null;

        if (DebugBasic.HideLifeBarAndHeadUpNum)
        {
            return lifeBar;
        }

        if (style05 == null)
        {
            style05 = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("TaskTargetPropertyBar", false, true);
        }
        // TaskTarget uses prefab and pool 05.
        lifeBar = lifeBarPool05.Require(null, style05).AddMissingComponent<LifeBar>();
        if (lifeBar == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the lifeBar！");
            return null;
        }
        return lifeBar;
    }

    /// <summary>
    /// 获取带有霸体槽的Mob角色LifeBar
    /// </summary>
    static LifeBar RequireMobWithSuperArmorPropertyBar()
    {
        LifeBar lifeBar = null;

        if (DebugBasic.HideLifeBarAndHeadUpNum)
        {
            return lifeBar;
        }

        if (style06 == null)
        {
            style06 = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("MobWithSuperArmorPropertyBar", false, true);
        }
        // MobWithSuperArmor uses prefab and pool 06.
        lifeBar = lifeBarPool06.Require(null, style06).AddMissingComponent<LifeBar>();
        if (lifeBar == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the lifeBar！");
            return null;
        }
        return lifeBar;
    }

    /// <summary>
    /// 获取怪物角色LifeBar
    /// </summary>
    static LifeBar RequireGoblinPropertyBar()
    {
        LifeBar lifeBar = null;
        // Unlike the other style methods, this one has no debug check of its own; when it is
        // reached through RequireActorPropertyBar, that method's check still applies.
        if (style10 == null)
        {
            style10 = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("GoblinMobPropertyBar", false, true);
        }
        lifeBar = lifeBarPool10.Require(null, style10).AddMissingComponent<LifeBar>();
        if (lifeBar == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the lifeBar！");
            return null;
        }
        return lifeBar;
    }

    /// <summary>
    /// 回收特定类型LifeBar
    /// </summary>
    public static void Recycle(LifeBar _lifeBar ,LifeBarStyle _style )
    {
        // Routes the object back by style; a style with no case is not returned to any pool. The
        // usual caller is LifeBar.Recycle, which passes the style it got in Init.
        switch (_style)
        {
            case LifeBarStyle.OwnHero:
                lifeBarPool01.Recycle(_lifeBar.gameObject);
                break;
            case LifeBarStyle.Mob:
                lifeBarPool02.Recycle(_lifeBar.gameObject);
                break;
            case LifeBarStyle.UGCAttack:
                lifeBarPool03.Recycle(_lifeBar.gameObject);
                break;
            case LifeBarStyle.UGCDefence:
                lifeBarPool04.Recycle(_lifeBar.gameObject);
                break;
            case LifeBarStyle.TaskTarget:
                lifeBarPool05.Recycle(_lifeBar.gameObject);
                break;
            case LifeBarStyle.MobWithSuperArmor:
                lifeBarPool06.Recycle(_lifeBar.gameObject);
                break;
            case LifeBarStyle.EnemyHero:
                lifeBarPool07.Recycle(_lifeBar.gameObject);
                break;
            case LifeBarStyle.AttackMob:
                lifeBarPool08.Recycle(_lifeBar.gameObject);
                break;
            case LifeBarStyle.AllyHero:
                lifeBarPool09.Recycle(_lifeBar.gameObject);
                break;
            case LifeBarStyle.Goblin:
                lifeBarPool10.Recycle(_lifeBar.gameObject);
                break;
        }
    }

    /// <summary>
    /// 隐藏或显示血条
    /// </summary>
    /// <param name="_value"></param>
    public static void ToggleDisplay(bool _value)
    {
        if(DebugBasic.HideLifeBarAndHeadUpNum)
        {
            return;
        }

        // Only the first four pools are toggled: OwnHero, Mob, UGCAttack and UGCDefence. Bars of
        // the other six styles are left as they are.
        lifeBarPool01.ToggleDisplay(_value);
        lifeBarPool02.ToggleDisplay(_value);
        lifeBarPool03.ToggleDisplay(_value);
        lifeBarPool04.ToggleDisplay(_value);
    }

    /// <summary>
    /// 清除全部缓存
    /// </summary>
    public static void ClearAll()
    {
        // Every pool is emptied, and then each prefab reference is dropped; each Require method
        // reloads its prefab when its field is null.
        lifeBarPool01.Clear();
        lifeBarPool02.Clear();
        lifeBarPool03.Clear();
        lifeBarPool04.Clear();
        lifeBarPool05.Clear();
        lifeBarPool06.Clear();
        lifeBarPool07.Clear();
        lifeBarPool08.Clear();
        lifeBarPool09.Clear();
        lifeBarPool10.Clear();

        style01 = null;
        style02 = null;
        style03 = null;
        style04 = null;
        style05 = null;
        style06 = null;
        style07 = null;
        style08 = null;
        style09 = null;
        style10 = null;
    }
    #endregion

}
