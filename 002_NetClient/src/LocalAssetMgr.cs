/*
 * Serves as the game's single entry point for assets, choosing for each request among up to three
 * sources. Resources folders are used when the caller passes fromLocal, editor asset paths under
 * Assets/ExternalResources when the matching DebugAsset flag is set, and asset bundles through
 * AssetBundleMgr or LoadAssetBundle otherwise. Most loaders try these in that order and return
 * null, with an error logged, when the chosen source fails. Loaded prefabs, animator controllers,
 * clips, materials and data assets are kept in dictionaries keyed by name or id. Effects are
 * handed out from per-name pools whose idle instances sit under a persistent root, so Init must
 * run before effects are recycled.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using System.Collections;

/// <summary>
/// Reached through Singleton&lt;LocalAssetMgr&gt;.Instance, as the class itself does in
/// ChangeAnimation and the Plot loaders. The caches below live with that one instance until
/// ClearAssetCacheDic empties them.
/// </summary>
public class LocalAssetMgr : Singleton<LocalAssetMgr>
{
    /// <summary>
    /// Base names of the UI bundles that are requested, each as "ui/&lt;name&gt;.unity3d", before
    /// the prefab is taken from "ui/uiwin.unity3d" in Load_UIPrefab and Load_UIPrefabAsync. Adding
    /// a name here makes both methods request that bundle on every call that reaches the bundle
    /// path.
    /// </summary>
    private string[] UIDependenciesAssetBundle = {
            "uiface",               // 华丽表情
            "uiitemicon",           // 物品图标
            "uiloadingtexture",     // 主界面loading 背景
            "uiloadingtexture1",    // skin 界面 loading 背景
			"uiadornbgtexture",		// 头饰，配饰背景
            "uicommon",             // 常用界面控件定义
            "uibgtexture",          // 背景 2D 纹理
            "uimedal",              // 勋章图标
            "uiportrait",           // 玩家头像图标
            "uiskill",              // 技能显示
            "uiskin",               // SKIN UI 界面
            "uiskinbattle",         // 战斗界面
            "uiskinbg",             // SKIN UI 背景
            "uiskinpopup",          // 弹出框
            "uiskinpre",            // 预载
            "uitower",              // 爬塔UI相关贴图
            "uiugcicon",            // UGC 图标
            "uiweapons",            // 武器图标
            "uiwin",                // WIN 开头的 UI 界面
            "uiunlock",             // 获得界面
            "uiguildicon",          // 公会图标图片
    };

    /// <summary>
    /// When true, PreLoadEffectCtrl only records the request in delayPreloadDic. The pools are
    /// built later by PreLoadEffectInDelayList, which needs this flag to be false again before it
    /// can create them.
    /// </summary>
    public bool effect_delay_preload;

    /// <summary>
    /// Prefixes MobNamePrefix to the model id, so 101 gives "Prefab_Race_101". That name keys
    /// actorModelCacheDict and is the asset name looked up in the mob prefab bundle.
    /// </summary>
    static public string GetActorNameByModelId(int modelId)
    {
        return MobNamePrefix + modelId;
    }

    //------ path -------------------
    public readonly string ab_refdata = "refdata.unity3d";
    /// <summary>
    /// Bundle file names passed to AssetBundleMgr as given, except ab_commonAnimation, which the
    /// animator loaders address under the "mobanimation/" folder.
    /// </summary>
    public const string ab_language = "language.unity3d";
    public const string ab_lua = "lua.unity3d";
    public const string ab_dungeonStatic = "dungeon_static.unity3d";
    public const string ab_loadingScenes = "loadingScenes.unity3d";
    public const string ab_commonAnimation = "commonanimationclips.unity3d";

    /// <summary>
    /// Editor-side folder prefixes, read with Resources.LoadAssetAtPath only while the DebugAsset
    /// flag for that asset kind is set. Callers complete each prefix with a name and a file
    /// extension.
    /// </summary>
    public const string local_path = "Assets/ExternalResources/";
    public const string local_refdata = "Assets/ExternalResources/refdata/";
    public const string local_language = "Assets/ExternalResources/refdata/Language/";
    public const string local_ui = "Assets/ExternalResources/ui/";
    public const string local_loading_config = "Assets/ExternalResources/ui/Loading/Config/";
    public const string local_loading_material = "Assets/ExternalResources/ui/Loading/Materials/";
    public const string local_mob = "Assets/ExternalResources/mob/";
    public const string local_mob_actor_material = "Assets/ExternalResources/mob/ActorMats/";
    public const string local_mob_battle_actor = "Assets/ExternalResources/mob/BattleActorAnimatorControllers/";
    public const string local_ugc_actor = "Assets/ExternalResources/mob/UGCAnimatorControllers/";
    public const string local_mob_exhibition_actor = "Assets/ExternalResources/mob/ExhibitionActorAnimation/";
    public const string local_mob_common_actor = "Assets/ExternalResources/mob/CommonAnimationClips/";
    public const string local_animation_clip = "Assets/ExternalResources/mob/AnimationClips/";
    public const string local_effect = "Assets/ExternalResources/effect/";
    public const string local_effect_material = "Assets/ExternalResources/effect/sfxobj/Material/";
    public const string local_buff_effect = "Assets/ExternalResources/effect/BuffEffect/";
    public const string local_scene_effect = "Assets/ExternalResources/effect/SceneEffect/";
    public const string local_ui_effect = "Assets/ExternalResources/effect/UI_Effect/";
    public const string local_drop_item_effect = "Assets/ExternalResources/effect/DropItems/";
    public const string local_scene_box = "Assets/ExternalResources/effect/Breakable/Boxes/";
    public const string local_music = "Assets/ExternalResources/music/";
    public const string local_dungeon_static = "Assets/ExternalResources/dungeon_static/";
    public const string local_scene_door = "Assets/ExternalResources/scene/Doors/";
    public const string local_audio = "Assets/ExternalResources/audio/";
    public const string local_map = "Assets/ExternalResources/map/Prefabs/";
    public const string local_map_data = "Assets/ExternalResources/map/UGCData/";
    public const string local_guild = "Assets/ExternalResources/mob/Guild/";

    /// <summary>
    /// Roots for Resources.Load, used when a caller passes fromLocal. Resources paths carry no
    /// extension, so names are appended without one.
    /// </summary>
    public const string basic_ui = "Game/UI/";
    public const string basic_shader = "Shader";
    public const string basic_language = "Game/refdata/";
    public const string basic_refdata = "Game/refdata/";
    public const string basic_loading_language = "game/loading";
    public const string basic_music = "game/music/";
    public const string basic_mob = "game/mob/";
    public const string basic_audio = "game/audio/";
    //------ assetbundle -------------------
    const string actor_animator_ab = "mobanimation/race_animation_{0}.unity3d";
    /// <summary>
    /// Format strings that ActorResStr fills with a model id; for 101 the battle controller becomes
    /// "Actor_101_Animator_Controller". The animator loaders read the id back as the second
    /// '_'-separated part of such a name, so the id must stay in that position.
    /// </summary>
    const string actor_battle_animator_controller = "Actor_{0}_Animator_Controller";
    const string actor_exhibition_animator_controller = "Exhibition_{0}_Animator_Controller";

    /// <summary>
    /// Material name patterns, one per look (GUI, in-game, ice, dead) for the body and for three
    /// numbered weapon variants. ActorResStr fills each with the model id.
    /// </summary>
    const string actor_gui_mat = "Race_{0}_GUI";
    const string actor_game_mat = "Race_{0}_Game";
    const string actor_ice_mat = "Race_{0}_Ice";
    const string actor_dead_mat = "Race_{0}_Dead";
    const string actor_wep_gui_mat_1 = "Race_{0}_wep_GUI_1";
    const string actor_wep_gui_mat_2 = "Race_{0}_wep_GUI_2";
    const string actor_wep_gui_mat_3 = "Race_{0}_wep_GUI_3";

    const string actor_wep_game_mat_1 = "Race_{0}_wep_Game_1";
    const string actor_wep_game_mat_2 = "Race_{0}_wep_Game_2";
    const string actor_wep_game_mat_3 = "Race_{0}_wep_Game_3";

    const string actor_wep_ice_mat_1 = "Race_{0}_Ice_1";
    const string actor_wep_ice_mat_2 = "Race_{0}_Ice_2";
    const string actor_wep_ice_mat_3 = "Race_{0}_Ice_3";

    const string actor_wep_dead_mat_1 = "Race_{0}_wep_Dead_1";
    const string actor_wep_dead_mat_2 = "Race_{0}_wep_Dead_2";
    const string actor_wep_dead_mat_3 = "Race_{0}_wep_Dead_3";

    public const string MobNamePrefix = "Prefab_Race_";

    /// <summary>
    /// Pending effect preload requests keyed by Animator.StringToHash of the effect name. The
    /// dictionary is created on first use, filled while effect_delay_preload is set and emptied by
    /// PreLoadEffectInDelayList.
    /// </summary>
    Dictionary<int, Effect_Delay_Preload_Info> delayPreloadDic;

    //-----------------------------------------------
    GameObject goEffectRoot;
    /// <summary>
    /// Persistent parents created in Init. goEffectRoot holds idle pooled effect instances, and
    /// ClearAllEffect uses it to find leftovers to destroy; goUIPrefabRoot plays the same role for
    /// the UI prefab pools.
    /// </summary>
    GameObject goUIPrefabRoot;

    /// <summary>
    /// GameObject pools that serve Load_Effect and RecycleEffect, one per effect name. They are
    /// kept apart from m_EffectPool, which pools EffectCtrl components for LoadEffectCtrl.
    /// </summary>
    Dictionary<string, exEffectPool> effectPoolDict = new Dictionary<string, exEffectPool>();
    Dictionary<string, RuntimeAnimatorController> animatorControllerDict = new Dictionary<string, RuntimeAnimatorController>();
    Dictionary<string, AnimationClip> animationClipDict = new Dictionary<string, AnimationClip>();
    /// <summary>
    /// Loaded effect and breakable prefabs by name. Both kinds share this dictionary, so a name is
    /// resolved once, by whichever loader asks first.
    /// </summary>
    Dictionary<string, GameObject> GamePrefabCacheDict = new Dictionary<string, GameObject>();
    /// <summary>
    /// Actor prefabs keyed by prefab name, e.g. "Prefab_Race_101". UnloadActorAsset removes the
    /// entry, so the next request loads the prefab again.
    /// </summary>
    Dictionary<string, GameObject> actorModelCacheDict = new Dictionary<string, GameObject>();
    Dictionary<int, HitEvent> hitEventDict = new Dictionary<int, HitEvent>();
    /// <summary>
    /// Actor materials keyed by material name. UnloadActorAsset looks entries up by the name of a
    /// renderer's first shared material, so the key must match that name.
    /// </summary>
    Dictionary<string, Material> materialDict = new Dictionary<string, Material>();

    /// <summary>
    /// Per-name EffectCtrl pools, created by PreLoadEffectCtrl with OnGetEffectCtrl and
    /// OnReleaseEffectCtrl as their hooks. m_ActiveEffectList holds, under the same names, the
    /// controllers currently handed out, so that RecyleAllEffectByName and ClearAllEffect can reach
    /// them. Both dictionaries gain a key at the same time.
    /// </summary>
    Dictionary<string, exObjectPool<EffectCtrl>> m_EffectPool = new Dictionary<string, exObjectPool<EffectCtrl>>();
    Dictionary<string, List<EffectCtrl>> m_ActiveEffectList = new Dictionary<string, List<EffectCtrl>>();
    /// <summary>
    /// Pools consulted first by Get_UIPrefabInstantiate; ClearAllUIPrefab clears them and drops
    /// them all.
    /// </summary>
    Dictionary<string, exUIPrefabPool> UIPrefabPoolDict = new Dictionary<string, exUIPrefabPool>();


    /// <summary>
    /// Memoised results of ActorResStr, one per model id.
    /// </summary>
    Dictionary<int, ActorResString> actorResStrDic = new Dictionary<int, ActorResString>();
    /// <summary>
    /// Maps a lower-cased sprite pack name to its bundle file name, built once per pack in
    /// Load_UISprite.
    /// </summary>
    Dictionary<string, string> packUISpriteABNameDict = new Dictionary<string, string>();
    /// <summary>
    /// Attacked-clip info assets keyed by asset name, filled only on successful loads.
    /// </summary>
    Dictionary<string, AttackAnimClipInfo> attackedAnimClipInfoDic = new Dictionary<string, AttackAnimClipInfo>();

    /// <summary>
    /// Fixes the refdata bundle name once. It is the plain "refdata.unity3d" while local refdata
    /// assets are in use, and otherwise "refdata_" + Config's release region + ".unity3d". Because
    /// the field is readonly, a region change after construction is not picked up.
    /// </summary>
    public LocalAssetMgr()
    {
        if (DebugAsset.Use_localRefdataAssets)
        {
            ab_refdata = "refdata.unity3d";
        }
        else
        {
            string region = Config.GetConfig().releaseRegion;
            ab_refdata = StringUtil.StringBuild("refdata_", region, ".unity3d");
        }

    }

    /// <summary>
    /// Logs an error when read before Init has created the root, but still returns the null value,
    /// so callers must check it.
    /// </summary>
    public GameObject GoEffectRoot
    {
        get
        {
            if (goEffectRoot == null)
            {
                CatDebugger.LogError("goEffectRoot 未创建");
            }
            return goEffectRoot;
        }
    }

    public GameObject GoUIprefabRoot
    {
        get
        {
            if (goUIPrefabRoot == null)
            {
                CatDebugger.LogError("GoUIPrefabRoot 未创建");
            }
            return goUIPrefabRoot;
        }
    }

    #region 初始化
   /// <summary>
   /// Coroutine that waits frame by frame until Unity's Caching system reports ready, then creates
   /// both persistent roots and sets Inited. An effect released to a pool before this finishes has
   /// no root to be parented under.
   /// </summary>
   public  IEnumerator Init()
    {
        while (!Caching.ready)
            yield return null;

        InitEffectRoot();
		InitUIPrefabRoot();

        Inited = true;
    }

    /// <summary>
    /// Empties every cache and pool first, which destroys the pooled instances under the roots, and
    /// then destroys the roots themselves.
    /// </summary>
    public void Uninit()
    {
        ClearAssetCacheDic();

        if (goEffectRoot != null)
        {
            MonoBehaviour.Destroy(goEffectRoot);
        }

		if(goUIPrefabRoot != null)
		{
            MonoBehaviour.Destroy(goUIPrefabRoot);
		}
    }

    /// <summary>
    /// Set by Init once both roots exist.
    /// </summary>
    public bool Inited;

    /// <summary>
    /// Returns the GameObject pool registered under the effect name, or null when none has been
    /// created yet.
    /// </summary>
    public exEffectPool GetEffectPoolByName(string _effectName)
    {
        if (effectPoolDict.ContainsKey(_effectName))
        {
            return effectPoolDict[_effectName];
        }

        return null;
    }
    #endregion

    #region 动作替换
    /// <summary>
    /// Builds a new AnimatorOverrideController over the animator's current controller, in which the
    /// clip named _oldName is replaced by _newName. The replacement clip is loaded from the race
    /// animation bundle of the hero's model. The caller has to assign the result to the animator,
    /// and each call creates a new override object.
    /// </summary>
    public AnimatorOverrideController ChangeAnimation(int _heroID, Animator _animtor, string _oldName, string _newName)
    {
        RefActor refactor =  RefActor.GetRefData(_heroID);
        AnimationClip animclip = Singleton<LocalAssetMgr>.Instance.Load_AnimationClip(refactor.ModelId, _newName);

        AnimatorOverrideController overrideController = new AnimatorOverrideController();
        overrideController.runtimeAnimatorController = _animtor.runtimeAnimatorController;
        overrideController[_oldName] = animclip;

        return overrideController;
    }
    #endregion

    #region root
    /// <summary>
    /// An existing root is kept, so repeated calls are harmless. The root sits at the origin with
    /// unit scale and is marked DontDestroyOnLoad, so pooled effects parented to it survive scene
    /// loads.
    /// </summary>
    void InitEffectRoot()
    {
        if (goEffectRoot != null)
        {
            return;
        }

        goEffectRoot = new GameObject("Go_Effect_Pool_Root");
        goEffectRoot.transform.position = Vector3.zero;
        goEffectRoot.transform.rotation = Quaternion.identity;
        goEffectRoot.transform.localScale = new Vector3(1,1,1);

        MonoBehaviour.DontDestroyOnLoad(goEffectRoot);
    }

	/// <summary>
	/// Same as InitEffectRoot, for the root of the UI prefab pools.
	/// </summary>
	void InitUIPrefabRoot()
	{
		if (goUIPrefabRoot != null)
        {
            return;
        }
        
		goUIPrefabRoot = new GameObject("Go_UIPrefab_Pool_Root");
        goUIPrefabRoot.transform.position = Vector3.zero;
        goUIPrefabRoot.transform.rotation = Quaternion.identity;
        goUIPrefabRoot.transform.localScale = new Vector3(1,1,1);

        MonoBehaviour.DontDestroyOnLoad(goUIPrefabRoot);
	}
    #endregion

    #region 单位资源名称
    /// <summary>
    /// Derives every resource name for a model id from the format strings above and memoises the
    /// result, so repeated calls return the same object. For 101 this gives prefab
    /// "Prefab_Race_101", animator bundle "mobanimation/race_animation_101.unity3d", exhibition
    /// controller "Exhibition_101_Animator_Controller", game material "Race_101_Game" and bank
    /// "101.bank".
    /// </summary>
    public ActorResString ActorResStr(int _mobId)
    {
        ActorResString actorResStr = null;

        if (!actorResStrDic.ContainsKey(_mobId))
        {
            actorResStr = new ActorResString();
            actorResStr.actor_prefab = MobNamePrefix + _mobId.ToString();
            actorResStr.actor_animator_ab = string.Format(actor_animator_ab, _mobId);
            actorResStr.actor_battle_animator_controller = string.Format(actor_battle_animator_controller, _mobId);
            actorResStr.actor_exhibition_animator_controller = string.Format(actor_exhibition_animator_controller, _mobId);
            actorResStr.actor_gui_mat = string.Format(actor_gui_mat, _mobId);
            actorResStr.actor_game_mat = string.Format(actor_game_mat, _mobId);
            actorResStr.actor_ice_mat = string.Format(actor_ice_mat, _mobId);
            actorResStr.actor_dead_mat = string.Format(actor_dead_mat, _mobId);
            actorResStr.actor_wep_gui_mat_1 = string.Format(actor_wep_gui_mat_1, _mobId);
            actorResStr.actor_wep_gui_mat_2 = string.Format(actor_wep_gui_mat_2, _mobId);
            actorResStr.actor_wep_gui_mat_3 = string.Format(actor_wep_gui_mat_3, _mobId);
            actorResStr.actor_wep_game_mat_1 = string.Format(actor_wep_game_mat_1, _mobId);
            actorResStr.actor_wep_game_mat_2 = string.Format(actor_wep_game_mat_2, _mobId);
            actorResStr.actor_wep_game_mat_3 = string.Format(actor_wep_game_mat_3, _mobId);
            actorResStr.actor_wep_ice_mat_1 = string.Format(actor_wep_ice_mat_1, _mobId);
            actorResStr.actor_wep_ice_mat_2 = string.Format(actor_wep_ice_mat_2, _mobId);
            actorResStr.actor_wep_ice_mat_3 = string.Format(actor_wep_ice_mat_3, _mobId);
            actorResStr.actor_wep_dead_mat_1 = string.Format(actor_wep_dead_mat_1, _mobId);
            actorResStr.actor_wep_dead_mat_2 = string.Format(actor_wep_dead_mat_2, _mobId);
            actorResStr.actor_wep_dead_mat_3 = string.Format(actor_wep_dead_mat_3, _mobId);

            actorResStr.bank_name = _mobId.ToString() + ".bank";

            actorResStrDic.Add(_mobId, actorResStr);
        }
        else
        {
            actorResStr = actorResStrDic[_mobId];
        }

        return actorResStr;
    }
    #endregion

    #region 加载 Lua语言文件
    /// <summary>
    /// Keeps only the last path segment and ensures a .lua extension before reading the script from
    /// the lua bundle, so "scripts/ui/main" becomes "main.lua". Names that already end in ".lua"
    /// are left as they are.
    /// </summary>
    public TextAsset Load_Lua(string LuaName)
    {
        if (LuaName.LastIndexOf("/") > 0)
        {
            string[] strings = LuaName.Split('/');
            LuaName = strings[strings.Length - 1];
        }
        if (!LuaName.EndsWith(".lua"))
        {
            LuaName += ".lua";
        }
        return Singleton<AssetBundleMgr>.Instance.LoadAsset<TextAsset>(ab_lua, LuaName,true);
    }
    #endregion

    #region 加载 Json等 RefData
    /// <summary>
    /// Resolves a data table in up to three steps and hands it to callback. With fromLocal it tries
    /// Resources under "Game/refdata/". If that yields nothing and local refdata is enabled, it
    /// reads the editor .txt file, and a miss there logs and returns without ever calling callback.
    /// A table found in either step is passed back synchronously; otherwise a coroutine loads it
    /// from the refdata bundle and the callback runs later, so callers must handle both timings.
    /// </summary>
    public void Load_RefData(string name, Action<TextAsset> callback, bool fromLocal = false)
    {
		TextAsset tableTxt = null;

        

		if (fromLocal)
		{
            string file_path = basic_refdata + name;
            tableTxt = Resources.Load<TextAsset>(file_path);
            if (null == tableTxt) { CatDebugger.LogError("Failed Load_RefData from " + file_path); }
            
		}
        
        // Also reached when the fromLocal step found nothing, so a Resources miss falls back to
        // the editor file while local refdata is enabled.
        if (null == tableTxt  && DebugAsset.Use_localRefdataAssets)
        {
            string refdataPath = local_refdata + name + ".txt";
            if (File.Exists(refdataPath))
            {
                tableTxt = Resources.LoadAssetAtPath<TextAsset>(refdataPath);
            }
			else
			{
                CatDebugger.LogError(refdataPath+ "is not exist!");
			}
			
            if (null == tableTxt) { CatDebugger.LogError("Failed Load_RefData from " + refdataPath); return; }

        }

        if (null != tableTxt)
        {
            callback(tableTxt);
			return;
        }

        // Bundle path: the lambda forwards whatever Co_LoadAsset delivers to the caller's
        // callback, once the coroutine has run.
        CoDelegator.Coroutine(Singleton<AssetBundleMgr>.Instance.Co_LoadAsset<TextAsset>((TextAsset _tableText) => {
            callback(_tableText);
        }, ab_refdata, name,true));
    }

    /// <summary>
    /// Same three-step lookup as Load_RefData, but the editor file comes from the Language folder
    /// and the bundle fallback is ab_language. The Resources step still uses the refdata root.
    /// </summary>
    public void Load_LanguageData(string name, Action<TextAsset> callback, bool fromLocal = false)
    {
        TextAsset tableTxt = null;

        if (fromLocal)
        {
            string file_path = basic_refdata + name;
            tableTxt = Resources.Load<TextAsset>(file_path);
            if (null == tableTxt) { CatDebugger.LogError("Failed Load_RefData from " + file_path); }

        }

        if (null == tableTxt && DebugAsset.Use_localRefdataAssets)
        {
            string refdataPath = local_language + name + ".txt";
            if (File.Exists(refdataPath))
            {
                tableTxt = Resources.LoadAssetAtPath<TextAsset>(refdataPath);
            }
            else
            {
                CatDebugger.LogError(refdataPath + "is not exist!");
            }
            if (null == tableTxt) { CatDebugger.LogError("Failed Load_RefData from " + refdataPath); return; }

        }

        if (null != tableTxt)
        {
            callback(tableTxt);
            return;
        }

        CoDelegator.Coroutine(Singleton<AssetBundleMgr>.Instance.Co_LoadAsset<TextAsset>((TextAsset _tableText) => {
            callback(_tableText);
        }, ab_language, name, true));
    }


    /// <summary>
    /// Loading-screen text is tried from Resources under "game/loading", then from the Loading
    /// Config folder when local UI assets are enabled, then from ab_loadingScenes. Unlike the two
    /// loaders above, the editor step is gated by the UI flag rather than the refdata flag.
    /// </summary>
    public void Load_RefLoadingLanguage(string name, Action<TextAsset> callback, bool fromLocal = false)
    {
        TextAsset tableTxt = null;



        if (fromLocal)
        {
            string file_path = basic_loading_language + name;
            tableTxt = Resources.Load<TextAsset>(file_path);
            if (null == tableTxt) { CatDebugger.LogError("Failed Load_RefData from " + file_path); }

        }

        if (null == tableTxt && DebugAsset.Use_localUIAssets)
        {
            string refdataPath = local_loading_config + name + ".txt";
            if (File.Exists(refdataPath))
            {
                tableTxt = Resources.LoadAssetAtPath<TextAsset>(refdataPath);
            }
            else
            {
                CatDebugger.LogError(refdataPath + "is not exist!");
            }

            if (null == tableTxt) { CatDebugger.LogError("Failed Load_RefData from " + refdataPath); return; }

        }

        if (null != tableTxt)
        {
            callback(tableTxt);
            return;
        }


        CoDelegator.Coroutine(Singleton<AssetBundleMgr>.Instance.Co_LoadAsset<TextAsset>((TextAsset _tableText) => {
            callback(_tableText);
        }, ab_loadingScenes, name, true));
    }

    #endregion

    #region 加载 UIPrefab
    /// <summary>
    /// Returns the UI prefab itself, not an instance. fromLocal reads Resources under
    /// "Game/UI/Prefab/". With local UI assets enabled, the editor folders output/Win/UIPrefab,
    /// output/Win and output/Win/TW/Prefab are tried in that order. When all local lookups miss,
    /// the method returns null if logError is set, and otherwise goes on to the bundles.
    /// </summary>
    public GameObject Load_UIPrefab(string name, bool fromLocal = false, bool logError = true)
    {
        GameObject prefab = null;

        if (fromLocal)
        {
            string UIPrefabPath = "Prefab/";
            string path = basic_ui + UIPrefabPath + name;
            prefab = Resources.Load(path) as GameObject;
        }

        if (null == prefab && DebugAsset.Use_localUIAssets)
        {
            string UIPrefabPath = "output/Win/UIPrefab/";
            string path = local_ui + UIPrefabPath + name + ".prefab";

            //加载UI资源进行优化
            prefab = Resources.LoadAssetAtPath<GameObject>(path);

			if(null == prefab)
			{
				UIPrefabPath = "output/Win/";
				path = local_ui + UIPrefabPath + name + ".prefab";
				prefab = Resources.LoadAssetAtPath<GameObject>(path);
				
				if (null == prefab)
				{
					UIPrefabPath = "output/Win/TW/Prefab/";
					path = local_ui + UIPrefabPath + name + ".prefab";
					prefab = Resources.LoadAssetAtPath<GameObject>(path);

					if (logError && null == prefab)
					{
						CatDebugger.LogError("Failed UIPrb_Local from " + path + "." + name);
						return null;
					}
				}
			}
        }

        if (null == prefab)
        {
            string appendStr = string.Empty;
            // Requests each dependency bundle with no asset name and discards the result, so they
            // are in place before the prefab is taken from uiwin. appendStr is empty, giving names
            // like "ui/uiface.unity3d".
            foreach (string item in UIDependenciesAssetBundle)
            {
                Singleton<AssetBundleMgr>.Instance.LoadAsset<GameObject>("ui/" + item + appendStr + ".unity3d", null, true);
            }
            string assetbundleFile = "ui/uiwin" + appendStr + ".unity3d";
            prefab = Singleton<AssetBundleMgr>.Instance.LoadAsset<GameObject>(assetbundleFile, name, true);
        }

      
        return prefab;
    }

    /// <summary>
    /// Async variant. It loads the dependency bundles synchronously through the static
    /// LoadAssetBundleFormLocal, then returns the request for the prefab in "ui/uiwin.unity3d"; the
    /// caller reads the asset once the request completes. There is no local-asset path here.
    /// </summary>
    public AssetBundleRequest Load_UIPrefabAsync(string name)
    {
        foreach (string append in UIDependenciesAssetBundle)
        {
           AssetBundleMgr.LoadAssetBundleFormLocal("ui/" + append + ".unity3d",true);
        }
        string scenename = "ui/uiwin.unity3d";
        return Singleton<AssetBundleMgr>.Instance.LoadAssetAsync<GameObject>(scenename, name,true);
    }
    #endregion

    #region 加载 UI 图片
    /// <summary>
    /// Exactly one source is used: Resources under "Game/UI/Sprite/&lt;pack&gt;/", the editor png
    /// under ui/output/Sprite/&lt;pack&gt;/, or the pack's bundle. A failed editor load logs and
    /// returns null.
    /// </summary>
    public Sprite Load_UISprite(string pack, string name, bool fromLocal = false)
    {
        Sprite sprite = null;

        if (fromLocal)
        {
            string UISpritePath = "Sprite/" + pack + "/";
            string path = basic_ui + UISpritePath + name;
            sprite = Resources.Load<Sprite>(path);
        }
        else if (DebugAsset.Use_localUIAssets)
        {
            string path = "Assets/ExternalResources/ui/output/Sprite/" + pack + "/" + name + ".png";
            sprite = Resources.LoadAssetAtPath<Sprite>(path);
            if (sprite == null)
            {
                CatDebugger.LogError("Load_UISprite: sprite = " + path + ", failed!");
                return null;
            }
        }
        else
        {
            string assetbundleFile=null;
            // The pack name is lower-cased for both the key and the bundle name, so "Icon" and
            // "icon" share one entry mapping to "ui/uiicon.unity3d".
            if(!packUISpriteABNameDict.TryGetValue(pack.ToLower(),out assetbundleFile))
            {
                assetbundleFile=StringUtil.StringBuild("ui/ui",pack.ToLower(),".unity3d");
                packUISpriteABNameDict.Add(pack.ToLower(),assetbundleFile);
            }
            sprite = Singleton<AssetBundleMgr>.Instance.LoadAsset<Sprite>(assetbundleFile, name,true);
        }

        return sprite;
    }
    #endregion

    #region 快速获取常用UI预设
    /// <summary>
    /// Takes an instance from the UI prefab pool of that name when one exists, and activates it.
    /// Otherwise it loads the prefab through Load_UIPrefab with default flags and instantiates it
    /// without a parent.
    /// </summary>
    public GameObject Get_UIPrefabInstantiate(string name)
    {
        GameObject goTemp = null;

        if (UIPrefabPoolDict.ContainsKey(name))
        {
            goTemp = UIPrefabPoolDict[name].Require();
            goTemp.SetActive(true);
            return goTemp;
        }

        if (goTemp == null)
        {
            GameObject prefab = Load_UIPrefab(name);
            goTemp = MonoBehaviour.Instantiate(prefab);
            return goTemp;
        }
        return null;
    }
    #endregion

    #region 加载 战斗 Best 配置
    /// <summary>
    /// Loads a GuildWarOverProcessData asset from dungeon_static. With local dungeon assets
    /// enabled, a miss at the editor path returns null at once, so the bundle is only consulted
    /// when that flag is off. The dungeon loaders that follow behave the same way.
    /// </summary>
    public GuildWarOverProcessData Load_BestShowConfig(string _name)
    {
        GuildWarOverProcessData bestShowConfig = null;

        if (DebugAsset.Use_localDungeonStaticAssets)
        {
            string path = local_dungeon_static + _name + ".asset";
            bestShowConfig = Resources.LoadAssetAtPath<GuildWarOverProcessData>(path);
            if (null == bestShowConfig) { CatDebugger.LogError("GuildWarOverProcessData null , name:" + _name); return null; }
        }

        if (null == bestShowConfig)
        {
            bestShowConfig = Singleton<AssetBundleMgr>.Instance.LoadAsset<GuildWarOverProcessData>(ab_dungeonStatic, _name, true);
            if (null == bestShowConfig) { CatDebugger.LogError("GuildWarOverProcessData not find name : " + _name); return null; }
        }

        return bestShowConfig;
    }
    #endregion

    #region 加载 关卡 Navigation
    /// <summary>
    /// PathFinderData named after the scene, found with the dungeon_static lookup described above.
    /// </summary>
    public PathFinderData Load_DungeonNavData(string _sceneName)
    {
        PathFinderData pathFinderData = null;

        if (DebugAsset.Use_localDungeonStaticAssets)
        {
            string path = local_dungeon_static + _sceneName + ".asset";
            pathFinderData = Resources.LoadAssetAtPath<PathFinderData>(path);
            if (null == pathFinderData) { CatDebugger.LogError("Load_dungeonNavData null , name:" + _sceneName); return null; }
        }

        if (null == pathFinderData)
        {
            pathFinderData = Singleton<AssetBundleMgr>.Instance.LoadAsset<PathFinderData>(ab_dungeonStatic, _sceneName, true);
            if (null == pathFinderData) { CatDebugger.LogError("dungeon nav data not find name : " + _sceneName); return null; }
        }

        return pathFinderData;
    }

    /// <summary>
    /// Uses the same asset name as Load_DungeonNavData but reads it as a TextAsset, from a .json
    /// file or the bundle, and returns its text. For this variant the bundle must hold a text asset
    /// under that scene name.
    /// </summary>
    public string Load_DungeonNavDataJson(string _sceneName)
    {
        TextAsset jsonText = null;

        if (DebugAsset.Use_localDungeonStaticAssets)
        {
            string path = local_dungeon_static + _sceneName + ".json";
            jsonText = Resources.LoadAssetAtPath<TextAsset>(path);
            if (null == jsonText) { CatDebugger.LogError("Load_dungeonNavData null , name:" + _sceneName); return null; }
        }

        if (null == jsonText)
        {
            jsonText = Singleton<AssetBundleMgr>.Instance.LoadAsset<TextAsset>(ab_dungeonStatic, _sceneName, true);
            if (null == jsonText) { CatDebugger.LogError("dungeon nav data not find name : " + _sceneName); return null; }
        }

        return jsonText.text;
    }
    #endregion

    #region 加载 关卡 失重区域
    /// <summary>
    /// Optional per-scene data. A local miss logs only a warning, and a bundle miss returns null
    /// without logging, so callers get null for scenes without this data.
    /// </summary>
    public FreeFallData Load_DungeonFreeFallData(string _sceneName){
        FreeFallData freeFallData = null;

        if (DebugAsset.Use_localDungeonStaticAssets)
        {
            string path = local_dungeon_static + _sceneName + ".asset";
            freeFallData = Resources.LoadAssetAtPath<FreeFallData>(path);
            if (null == freeFallData) { CatDebugger.LogWarning("Load_DungeonFreeFallData null,name:" + _sceneName); return null; }
        }

        if (null == freeFallData)
        {
            freeFallData = Singleton<AssetBundleMgr>.Instance.LoadAsset<FreeFallData>(ab_dungeonStatic, _sceneName, true);
            if (null == freeFallData) { return null; }
        }

        return freeFallData;

    }
    #endregion

    #region 加载 关卡 表面材质
    /// <summary>
    /// Ground material data, treated as optional like the free-fall data: a warning for a local
    /// miss, and a silent null from the bundle.
    /// </summary>
    public MaterialData Load_DungeonGroundMeterialData(string _sceneName) {
        MaterialData materialData = null;

        if (DebugAsset.Use_localDungeonStaticAssets)
        {
            string path = local_dungeon_static + _sceneName + ".asset";
            materialData = Resources.LoadAssetAtPath<MaterialData>(path);
            if (null == materialData) { CatDebugger.LogWarning("Load_DungeonGroundMeterialData null,name:" + _sceneName); return null; }
        }

        if (null == materialData)
        {
            materialData = Singleton<AssetBundleMgr>.Instance.LoadAsset<MaterialData>(ab_dungeonStatic, _sceneName, true);
            if (null == materialData) { return null; }
        }

        return materialData;
    }
    #endregion

    #region 加载 关卡 ugc
    /// <summary>
    /// The key combines map id and level; map 3, level 2 gives "ugc_3_2". It serves as both the
    /// editor file name and the bundle asset name.
    /// </summary>
    public UGCBaseMapData Load_DungeonGroundUGCBaseMapData(int _map_id,int _map_level) {
        UGCBaseMapData baseMap = null;

        string key = "ugc_" + _map_id + "_" + _map_level;

        if (DebugAsset.Use_localDungeonStaticAssets)
        {
            string path = local_dungeon_static + key + ".asset";
            baseMap = Resources.LoadAssetAtPath<UGCBaseMapData>(path);
            if (null == baseMap) { CatDebugger.LogError("Load_DungeonGroundUGCBaseMapData null,_map_id:" + _map_id +  "_map_level:" + _map_level); return null; }
        }

        if (null == baseMap)
        {
            baseMap = Singleton<AssetBundleMgr>.Instance.LoadAsset<UGCBaseMapData>(ab_dungeonStatic, key, true);
            if (null == baseMap) { CatDebugger.LogError("ugc base map data not find name : " + key); return null; }
        }

        return baseMap;
    }

    /// <summary>
    /// The key is "ugc_" followed by config and then the map id. Map 5 gives "ugc_5" with the
    /// default empty config and "ugc_night_5" with config "night_", so config must carry its own
    /// separator.
    /// </summary>
    public UGCBuildingMapInfo Load_UGCBuildingMapInfo(int _map_id,string config = "") {
        UGCBuildingMapInfo MapInfo = null;

        string key = "ugc_" + config + _map_id;

        if (DebugAsset.Use_localDungeonStaticAssets)
        {
            string path = local_dungeon_static + key + ".asset";
            MapInfo = Resources.LoadAssetAtPath<UGCBuildingMapInfo>(path);
            if (null == MapInfo) { CatDebugger.LogError("Load_UGCBuildingMapInfo null,_map_id:" + _map_id); return null; }
        }

        if (null == MapInfo)
        {
            MapInfo = Singleton<AssetBundleMgr>.Instance.LoadAsset<UGCBuildingMapInfo>(ab_dungeonStatic, key, true);
            if (null == MapInfo) { CatDebugger.LogError("Load_UGCBuildingMapInfo not find name : " + key); return null; }
        }

        return MapInfo;
    }

    /// <summary>
    /// Overload that takes the full asset name directly and adds no "ugc_" prefix.
    /// </summary>
    public UGCBuildingMapInfo Load_UGCBuildingMapInfo(string _fileName)
    {
        UGCBuildingMapInfo MapInfo = null;

        string key = _fileName;

        if (DebugAsset.Use_localDungeonStaticAssets)
        {
            string path = local_dungeon_static + key + ".asset";
            MapInfo = Resources.LoadAssetAtPath<UGCBuildingMapInfo>(path);
            if (null == MapInfo) { CatDebugger.LogError("Load_UGCBuildingMapInfo null,filename:" + _fileName); return null; }
        }

        if (null == MapInfo)
        {
            MapInfo = Singleton<AssetBundleMgr>.Instance.LoadAsset<UGCBuildingMapInfo>(ab_dungeonStatic, key, true);
            if (null == MapInfo) { CatDebugger.LogError("Load_UGCBuildingMapInfo not find name : " + key); return null; }
        }

        return MapInfo;
    }

    /// <summary>
    /// Unlike the other dungeon loaders, this returns a new instance rather than the prefab. The
    /// editor key has ".prefab" inside the format string while the bundle key does not: map 7 gives
    /// "UGC_Terrain_7.prefab" locally and "UGC_Terrain_7" in the bundle.
    /// </summary>
    public GameObject LoadUGCTerrain(int _mapId)
    {
        GameObject ter = null;
        if (DebugAsset.Use_localDungeonStaticAssets) {
            string key = string.Format("UGC_Terrain_{0}.prefab", _mapId.ToString());
            string path = local_dungeon_static + key;
            ter = Resources.LoadAssetAtPath<GameObject>(path);
            if (null == ter) { CatDebugger.LogError("LoadUGCTerrain null,_map_id:" + _mapId); return null; }
        }

        if (null == ter) {
            string key = string.Format("UGC_Terrain_{0}", _mapId.ToString());
            ter = Singleton<AssetBundleMgr>.Instance.LoadAsset<GameObject>(ab_dungeonStatic, key, true);
            if (null == ter) { CatDebugger.LogError("ugc base map data not find name : " + key); return null; }
        }

        if (ter != null)
            return MonoBehaviour.Instantiate(ter);

        return null;
    }

    #endregion

    #region 加载 关卡 SceneDoor
    /// <summary>
    /// Door prefabs. The editor lookup, gated by the level flag, tries scene/Doors and then
    /// dungeon_static. The bundle lookup uses LoadAssetBundle's level bundle, and a miss there logs
    /// and returns null.
    /// </summary>
    public GameObject Load_SceneDoor(string _doorPrefabName) {
        GameObject sceneDoorPrefab = null;

        if (DebugAsset.Use_localLevelAssets)
        {
            string path = local_scene_door + _doorPrefabName + ".prefab";
            sceneDoorPrefab = Resources.LoadAssetAtPath<GameObject>(path);
            if (null == sceneDoorPrefab) {
                //找不到门预设尝试去 关卡打包文件夹中寻找
                path = local_dungeon_static + _doorPrefabName + ".prefab";
                sceneDoorPrefab = Resources.LoadAssetAtPath<GameObject>(path);
                if (null == sceneDoorPrefab) {
                    CatDebugger.LogError("load_sceneDoor null,_doorPrefabName:" + _doorPrefabName); return null; 
                }
            }
        }

        if (null == sceneDoorPrefab)
        {
            sceneDoorPrefab = Singleton<LoadAssetBundle>.Instance.LoadAsset<GameObject>(LoadAssetBundle.LEVELS_ASSETBUNDLE_NAME, _doorPrefabName, true);
            if (null == sceneDoorPrefab) { CatDebugger.LogError("door data not find name : " + _doorPrefabName); }
        }

        return sceneDoorPrefab;
    }
    #endregion

    #region 加载 关卡 EnvironmentArea
    /// <summary>
    /// Environment area prefab, found with the dungeon_static pattern; the prefab is returned, not
    /// an instance.
    /// </summary>
    public GameObject Load_EnvironmentArea(string _EnvironmentAreaPrefabName) {
        GameObject envAreaPrefab = null;

        if (DebugAsset.Use_localDungeonStaticAssets)
        {
            string path = local_dungeon_static + _EnvironmentAreaPrefabName + ".prefab";
            envAreaPrefab = Resources.LoadAssetAtPath<GameObject>(path);
            if (null == envAreaPrefab) { CatDebugger.LogError("Load_EnvironmentArea null,_EnvironmentAreaPrefabName:" + _EnvironmentAreaPrefabName); return null; }
        }

        if (null == envAreaPrefab)
        {
            envAreaPrefab = Singleton<AssetBundleMgr>.Instance.LoadAsset<GameObject>(ab_dungeonStatic, _EnvironmentAreaPrefabName, true);
            if (null == envAreaPrefab) { CatDebugger.LogError("dungeon static pos not find name : " + _EnvironmentAreaPrefabName); return null; }
        }

        return envAreaPrefab;
    }
    #endregion

    #region 加载 Actor
    /// <summary>
    /// Builds the prefab name from the model id and delegates to the name overload, which reads
    /// through GetActorPrefab.
    /// </summary>
    public GameObject Load_Actor(int modelId, bool fromLocal = false)
    {
        return Load_Actor(GetActorNameByModelId(modelId), fromLocal);
    }


    /// <summary>
    /// Releases a displayed actor. It looks up the model id for the actor id in RefActor and drops
    /// the cached "Victory_1" and "Weapon_1" clips of that model. It then releases the model's
    /// materials, prefab cache entry, exhibition controller and bundles. Nothing happens when the
    /// actor or its GameObject is null.
    /// </summary>
    public void UnloadActor(Actor Showactor, int _actorId)
    {
        

        if (Showactor != null)
        {
          
            if (Showactor.gameObject != null)
            {
                RefActor refdata = RefActor.GetRefData(_actorId);

                UnloadAnimationClip(refdata.ModelId, "Victory_1");
                UnloadAnimationClip(refdata.ModelId, "Weapon_1");
                UnloadActorAsset(refdata.ModelId, Showactor.gameObject);
            }
            Showactor = null;
        }


    }

    /// <summary>
    /// The key is built with StringUtil.StringBuild from the id and the clip name, exactly as
    /// Load_AnimationClip builds it, so the two must stay in step. A missing key is ignored.
    /// </summary>
    void UnloadAnimationClip(int actorId, string name)
    {
        string key = StringUtil.StringBuild(actorId, name);
        if (animationClipDict.ContainsKey(key))
        {
            Resources.UnloadAsset(animationClipDict[key]);
            animationClipDict.Remove(key);
        }
    }

    /// <summary>
    /// With local mob assets, only the instance is destroyed. Otherwise SFXPlay.StopAndUnload runs
    /// on the instance first, then the cached materials of its renderers are unloaded and dropped
    /// and the instance is destroyed. Next the prefab cache entry and exhibition controller are
    /// removed, unused assets are unloaded, and finally the prefab, material and race animation
    /// bundles are released. Because the cache entries are gone, later requests load these assets
    /// again.
    /// </summary>
    void UnloadActorAsset(int modelId, GameObject _actor)
    {
        if (DebugAsset.Use_localMobAssets)
        {
            MonoBehaviour.Destroy(_actor);
            return;
        }

        Singleton<SFXPlay>.Instance.StopAndUnload(_actor);


        // Only the first shared material of each renderer is checked, and only materials cached by
        // Load_ActorMaterial are unloaded.
        SkinnedMeshRenderer[] bodyMeshRenderers = _actor.GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int i = 0; i < bodyMeshRenderers.Length; i++)
        {
            if (bodyMeshRenderers[i].sharedMaterials[0] != null)
            {
                string key = bodyMeshRenderers[i].sharedMaterials[0].name;
                if (materialDict.ContainsKey(key))
                {
                    Resources.UnloadAsset(materialDict[key]);
                    materialDict.Remove(key);
                }
            }
        }

        MonoBehaviour.Destroy(_actor);
        string actorName = GetActorNameByModelId(modelId);
        if (actorModelCacheDict.ContainsKey(actorName))
        {
            actorModelCacheDict.Remove(actorName);
        }

        // ActorResStr is keyed by the model id here; for model 101 it gives
        // "Exhibition_101_Animator_Controller" and that model's race animation bundle.
        ActorResString actorResStr = ActorResStr(modelId);

        string animatorAssetBundleName = actorResStr.actor_animator_ab;
        string animatorControllerName = actorResStr.actor_exhibition_animator_controller;
        if (animatorControllerDict.ContainsKey(animatorControllerName))
        {
            Resources.UnloadAsset(animatorControllerDict[animatorControllerName]);
            animatorControllerDict.Remove(animatorControllerName);
        }
        Resources.UnloadUnusedAssets();

        //UnLoad assetbundle
        Singleton<UnLoadAssetBundle>.Instance.UnLoadOneAssetBundle(LoadAssetBundle.MOB_PREFAB_ASSETBUNDLE_NAME, animatorControllerName, true, true, false);
        Singleton<UnLoadAssetBundle>.Instance.UnLoadSomeAssetBundle(LoadAssetBundle.MOB_MATS_ASSETBUNDLE_NAME, true, true, false);
        Singleton<UnLoadAssetBundle>.Instance.UnLoadOneAssetBundle(animatorAssetBundleName, animatorControllerName, false, true, true);
    }

    /// <summary>
    /// Discards the whole GameObject pool for the effect named after go, drops its cached prefab
    /// and asks UnLoadAssetBundle to release it from the effect bundle. An effect without such a
    /// pool is left alone, and go itself is not destroyed here.
    /// </summary>
    public void UnloadEffect(GameObject go)
    {

        string assetBundleName = LoadAssetBundle.EFFECT_ASSETBUNDLE_NAME;
        string effectName = go.name;

        if (effectPoolDict.ContainsKey(effectName))
        {
            effectPoolDict[effectName].Clear();
            effectPoolDict.Remove(effectName);

            if (GamePrefabCacheDict.ContainsKey(effectName))
            {
                GamePrefabCacheDict.Remove(effectName);
            }

            Singleton<UnLoadAssetBundle>.Instance.UnLoadOneAssetBundle(assetBundleName, effectName, true, true, false);
        }
    }
    /// <summary>
    /// Returns the cached prefab, or loads it once: from mob/&lt;name&gt;.prefab with local mob
    /// assets, otherwise from the mob prefab bundle. A failed load is logged and not cached, so it
    /// is retried on the next call. In test entry with ForceRaceName, every name is replaced by
    /// DebugScene.UseRaceName before the lookup.
    /// </summary>
    public  GameObject GetActorPrefab(string name, bool fromLocal = false)
    {
        //debug
        if (DebugScene.ForceRaceName && DebugScene.isTestEnter)
        {
            name = DebugScene.UseRaceName;
        }

        GameObject prefab = null;

        if (!actorModelCacheDict.TryGetValue(name, out prefab))
        {
            if (DebugAsset.Use_localMobAssets)
            {
                string path = local_mob + name + ".prefab";
                prefab = Resources.LoadAssetAtPath<GameObject>(path);
            }
            else
            {
                // Warns only when the game is valid, the stage is a DungeonStage and no stage load
                // is running, that is, when a prefab is first loaded during live play.
                if (SingletonMonoBehaviour<CatGame>.IsValid() && Singleton<StageMgr>.Instance.Stage is DungeonStage  && !Singleton<StageMgr>.Instance.IsLoading)
                {
                    CatDebugger.LogWarning("在战斗中加载了新的角色: {0}",name);
                }

                var mobPrefabName = name;
                prefab = Singleton<LoadAssetBundle>.Instance.LoadAsset<GameObject>(LoadAssetBundle.MOB_PREFAB_ASSETBUNDLE_NAME, mobPrefabName, true);
            }

            if (null != prefab)
            {
                actorModelCacheDict.Add(name, prefab);
            }
            else { CatDebugger.LogError("Failed ActorPrefab " + name); }
        }

        return prefab;

    }
    /// <summary>
    /// Wrapper that logs a second error when GetActorPrefab yields null. The returned value is the
    /// shared prefab, not an instance.
    /// </summary>
    public GameObject Load_Actor(string name,  bool fromLocal = false,bool isGUI = false)
    {
		GameObject prefab = GetActorPrefab(name,false);

        if (null == prefab) { CatDebugger.LogError("Load_Actor not find name : " + name); return null; }

        return prefab;
    }

	public bool PreLoadActor(int modelId, bool fromLocal = false)
	{
		string name = GetActorNameByModelId(modelId);
		return PreLoadActor (name,fromLocal);
	}

	// dynamic loading some actor
	public bool PreLoadActor(string name , bool fromLocal = false)
	{
		// Returns true when the name was not cached before this call, even if the load then fails.
		// Only a newly loaded prefab gets one clone, which is instantiated and at once destroyed
		// through UnityEngineExtends.Destroy.
		bool needDestroy = false;

		needDestroy = !actorModelCacheDict.ContainsKey(name);

		GameObject prefab = GetActorPrefab(name, false);

		if(null != prefab){
			
			if(needDestroy)
			{
				GameObject cloneObject = MonoBehaviour.Instantiate(prefab);
				if (cloneObject != null)
				{
					UnityEngineExtends.Destroy(cloneObject);
				}
			}
		}

		return needDestroy;
    }

    /// <summary>
    /// Coroutine that wraps the name overload. The inner callback caches the prefab, adjusts its
    /// skinned mesh quality, then reports the prefab, the model id and the unchanged index back to
    /// the caller.
    /// </summary>
    public IEnumerator Load_Actor_Async(int index, int modelId, Action<GameObject, int, int> callback, bool fromLocal = false)
    {
        string name = GetActorNameByModelId(modelId);
        yield return CoDelegator.Coroutine(
            Load_Actor_Async(name,
                (prefab) =>
                {
                    // caching
                    if (!actorModelCacheDict.ContainsKey(name))
                        actorModelCacheDict.Add(name, prefab);

                    // Reached after the prefab has been cached. The guard above is needed because
                    // the name overload also calls back with prefabs that were already cached, and
                    // Dictionary.Add throws on a duplicate key.
                    AfterActorAsyncLoaded(prefab, name);

                    // world prefab
                    callback(prefab, modelId, index);
                }, 
                fromLocal));
    }

    /// <summary>
    /// Calls back at once with a cached prefab. Otherwise fromLocal tries Resources under
    /// "game/mob/", then local mob mode tries the editor prefab, where a miss logs and ends without
    /// calling back. The last step is the mob prefab bundle, whose loader invokes callback itself.
    /// This overload does not add to the cache; the int overload does.
    /// </summary>
    public IEnumerator Load_Actor_Async(string name, Action<GameObject> callback, bool fromLocal = false)
    {
	    //debug
	    if (DebugScene.ForceRaceName && DebugScene.isTestEnter)
	    {
		    name = DebugScene.UseRaceName;
	    }
        GameObject prefab = null;
        if (actorModelCacheDict.TryGetValue(name, out prefab))
        {
            callback(prefab);
            yield break;
        }

        if (fromLocal)
        {
            string path = basic_mob + name;
            prefab = Resources.Load<GameObject>(path);
            if(null != prefab)
            {
                callback(prefab);
                yield break;
            }
        }

        if (DebugAsset.Use_localMobAssets)
        {
            string path = local_mob + name + ".prefab";
            prefab = Resources.LoadAssetAtPath<GameObject>(path);

            if (null != prefab) { callback(prefab); }
            else if (null == prefab) { CatDebugger.LogError("Failed MobPrb_Local from " + path); yield break; }
        }
        else
        {
            string mobPrefabName = name;
            yield return CoDelegator.Coroutine(
                Singleton<LoadAssetBundle>.Instance.Co_LoadAsset<GameObject>(callback,
                LoadAssetBundle.MOB_PREFAB_ASSETBUNDLE_NAME, mobPrefabName, true));
        }
    }

    /// <summary>
    /// Finds the skinned renderer at child path "&lt;name&gt;/&lt;name&gt;", e.g.
    /// "Prefab_Race_101/Prefab_Race_101", and limits it to two bone influences per vertex. The
    /// prefab asset itself is edited, so every later instance inherits the setting; prefabs without
    /// that child are returned unchanged.
    /// </summary>
    GameObject AfterActorAsyncLoaded(GameObject prefab,string name)
    {
        if (null == prefab) { CatDebugger.LogError("Load_Actor not find name : " + name); return null; }

        SkinnedMeshRenderer skinnedRender = UnityEngineExtends.GetChildControl<SkinnedMeshRenderer>(prefab, name + "/" + name);
        if (skinnedRender != null)
        {
            skinnedRender.quality = SkinQuality.Bone2;
        }
       
        return prefab;
    }
    #endregion

    #region 加载 DungeonStatic
    /// <summary>
    /// Dungeon static prefab from dungeon_static. With local assets enabled, a miss returns null
    /// without falling back to the bundle.
    /// </summary>
    public GameObject Load_DungeonStatic(string name)
    {
        GameObject prefab = null;

        if (DebugAsset.Use_localDungeonStaticAssets)
        {
            string path = local_dungeon_static + name + ".prefab";
            prefab = Resources.LoadAssetAtPath<GameObject>(path);
            if (prefab == null) { CatDebugger.LogError("Load_DungeonStatic null, name:" + name); return null; }
        }

        if (null == prefab)
        {
            prefab = Singleton<AssetBundleMgr>.Instance.LoadAsset<GameObject>(ab_dungeonStatic, name, true);
            if (null == prefab) { CatDebugger.LogError("dungeon static pos not find name : " + name); return null; }
        }

        return prefab;
    }

    #endregion

    #region 加载 Map 模型
    /// <summary>
    /// Map prefab from map/Prefabs under the level flag, otherwise from the level bundle; a bundle
    /// miss logs and returns null.
    /// </summary>
    public GameObject Load_Map(string name)
    {
        GameObject map = null;

        if (DebugAsset.Use_localLevelAssets)
        {
            string path = local_map + name +".prefab";
            map = Resources.LoadAssetAtPath<GameObject>(path);
            if (null == map) { CatDebugger.LogError("Load_Map null,name:" +name); return null; }
        }

        if(null == map)
        {
            map = Singleton<LoadAssetBundle>.Instance.LoadAsset<GameObject>(LoadAssetBundle.LEVELS_ASSETBUNDLE_NAME, name, true);
            if (null == map) { CatDebugger.LogError("map data not find name : " + name); }
        }

        return map;
    }
    #endregion

    #region 加载 UGC 模型
    /// <summary>
    /// Loads the fixed asset "UGCSceneMiscTileInfo" from map/UGCData or from the level bundle.
    /// </summary>
    public UGCSceneMiscTileData  Load_UGCSceneMiscTileData() {
        UGCSceneMiscTileData map = null;

        string name = "UGCSceneMiscTileInfo";
        
        if (DebugAsset.Use_localLevelAssets)
        {
            string path = local_map_data + name + ".asset";
            map = Resources.LoadAssetAtPath< UGCSceneMiscTileData>(path);
            if (null == map) { CatDebugger.LogError("Load_UGCSceneMiscTileData null"); return null; }
        }

        if (null == map)
        {
            map = Singleton<LoadAssetBundle>.Instance.LoadAsset<UGCSceneMiscTileData>(LoadAssetBundle.LEVELS_ASSETBUNDLE_NAME, name, true);
            if (null == map) { CatDebugger.LogError("map data not find name : " + name); }
        }

        return map;
    }

    /// <summary>
    /// Loads the fixed "ugc_configs" asset through the dungeon_static pattern.
    /// </summary>
    public NewUGCConfigs Load_UGCConfigs()
    {
        NewUGCConfigs configs = null;

        string name = "ugc_configs";
        if (DebugAsset.Use_localDungeonStaticAssets)
        {
            string path = local_dungeon_static + name + ".asset";
            configs = Resources.LoadAssetAtPath<NewUGCConfigs>(path);
            if (null == configs) { CatDebugger.LogError("Load_UGCConfigs null ."); return null; }
        }

        if (null == configs)
        {
            configs = Singleton<AssetBundleMgr>.Instance.LoadAsset<NewUGCConfigs>(ab_dungeonStatic, name, true);
            if (null == configs) { CatDebugger.LogError("Load_UGCConfigs not find name : " + name); return null; }
        }

        return configs;
    }
    #endregion

    #region 加载 BattleActor

    /// <summary>
    /// Returns a cached controller when present. Outside local mode, the model id is read from the
    /// second '_' part of the name: "Actor_101_Animator_Controller" gives "101". The common
    /// animation bundle is requested first, and the controller is then loaded from
    /// "mobanimation/race_animation_101.unity3d". Names without a '_' are rejected, and every
    /// loaded controller is cached under its name.
    /// </summary>
    public RuntimeAnimatorController Load_BattleAnimatorController(string name)
    {
        RuntimeAnimatorController raController = null;

        if (animatorControllerDict.ContainsKey(name))
        {
            return animatorControllerDict[name];
        }

        if (DebugAsset.Use_localMobAssets)
        {
            string path = local_mob_battle_actor + name + ".controller";
            raController = Resources.LoadAssetAtPath<RuntimeAnimatorController>(path);
            if (null == raController) { CatDebugger.LogError("Load_BattleAnimatorController null,name:" + name); return null; }
        }

        if (null == raController)
        {
            string[] nameSplit = name.Split('_');
            if (nameSplit.Length < 2)
            {
                CatDebugger.LogError("ab_mobBattleActor not find name : " + name);
                return null;
            }
            string mobIdStr = nameSplit[1];
            //load common actor
            Singleton<AssetBundleMgr>.Instance.LoadAsset<RuntimeAnimatorController>(string.Format("mobanimation/{0}", ab_commonAnimation), null, true);

            raController = Singleton<AssetBundleMgr>.Instance.LoadAsset<RuntimeAnimatorController>(string.Format(actor_animator_ab, mobIdStr), name, true);
            if (null == raController) { CatDebugger.LogError("ab_mobBattleActor not find name : " + name); return null; }
        }

        animatorControllerDict[name] = raController;

        return raController;
    }

    /// <summary>
    /// Same as Load_BattleAnimatorController except that the editor path is the UGC controller
    /// folder. Both share animatorControllerDict, so a name loaded by either method is served from
    /// the cache to both.
    /// </summary>
    public RuntimeAnimatorController Load_UGCAnimatorController(string name)
    {
        RuntimeAnimatorController raController = null;

        if (animatorControllerDict.ContainsKey(name))
        {
            return animatorControllerDict[name];
        }

        if (DebugAsset.Use_localMobAssets)
        {
            string path = local_ugc_actor + name + ".controller";
            raController = Resources.LoadAssetAtPath<RuntimeAnimatorController>(path);
            if (null == raController) { CatDebugger.LogError("Load_UGCAnimatorController null,name:" + name); return null; }
        }

        if (null == raController)
        {
            string[] nameSplit = name.Split('_');
            if (nameSplit.Length < 2)
            {
                CatDebugger.LogError("ab_mobBattleActor not find name : " + name);
                return null;
            }
            string mobIdStr = nameSplit[1];
            //load common actor
            Singleton<AssetBundleMgr>.Instance.LoadAsset<RuntimeAnimatorController>(string.Format("mobanimation/{0}", ab_commonAnimation), null, true);

            raController = Singleton<AssetBundleMgr>.Instance.LoadAsset<RuntimeAnimatorController>(string.Format(actor_animator_ab, mobIdStr), name, true);
            if (null == raController) { CatDebugger.LogError("ab_mobBattleActor not find name : " + name); return null; }
        }

        animatorControllerDict[name] = raController;

        return raController;
    }

    /// <summary>
    /// Exhibition variant. Its cache check also treats an entry whose controller has been unloaded
    /// as missing and reloads it, since Unity's overloaded null comparison makes destroyed objects
    /// equal null. UnloadActorAsset removes these entries by the exhibition controller name.
    /// </summary>
    public RuntimeAnimatorController Load_ExhibitionAnimatorController(string name)
    {
        RuntimeAnimatorController raController = null;

        if (animatorControllerDict.ContainsKey(name))
        {
            animatorControllerDict.TryGetValue(name, out raController);
            if (raController != null)
            {
                return animatorControllerDict[name];
            }

        }

        if (DebugAsset.Use_localMobAssets)
        {
            string path = local_mob_exhibition_actor + name + ".controller";
            raController = Resources.LoadAssetAtPath<RuntimeAnimatorController>(path);
            if (null == raController) { CatDebugger.LogError("Load_ExhibitionAnimatorController null,name:" + name); return null; }
        }

        if (null == raController)
        {
            string[] nameSplit = name.Split('_');
            if (nameSplit.Length < 2)
            {
                CatDebugger.LogError("ab_mobBattleActor not find name : " + name);
                return null;
            }
            string mobIdStr = nameSplit[1];
            //load common actor
            Singleton<AssetBundleMgr>.Instance.LoadAsset<RuntimeAnimatorController>(string.Format("mobanimation/{0}", ab_commonAnimation), null, true);

            raController = Singleton<AssetBundleMgr>.Instance.LoadAsset<RuntimeAnimatorController>(string.Format(actor_animator_ab, mobIdStr), name, true);
            if (null == raController) { CatDebugger.LogError("ab_mobBattleActor not find name : " + name); return null; }
        }

        animatorControllerDict[name] = raController;

        return raController;
    }
    #endregion

    #region 加载 Common Actor
    /// <summary>
    /// Clips are cached under a key that joins race id and clip name. In local mode a clip is read
    /// from mob/Race_&lt;id&gt;/AnimationClips/&lt;name&gt;.anim. Otherwise the common bundle is
    /// requested and the clip is taken from the race bundle,
    /// "mobanimation/race_animation_101.unity3d" for race 101. A cached clip that has been unloaded
    /// is reloaded, as in the exhibition loader.
    /// </summary>
    public AnimationClip Load_AnimationClip(int raceID, string name)
    {
        AnimationClip amClip = null;

        string key = StringUtil.StringBuild(raceID, name);

        if (animationClipDict.ContainsKey(key))
        {
            animationClipDict.TryGetValue(key, out amClip);
            if (amClip != null)
            {
                return animationClipDict[key];
            }

        }

        if (DebugAsset.Use_localMobAssets)
        {
            string path = StringUtil.StringBuild(local_mob, "Race_", raceID, "/", "AnimationClips/",name, ".anim");
            amClip = Resources.LoadAssetAtPath<AnimationClip>(path);
            if (null == amClip) { CatDebugger.LogError("Load_AnimationClip null,name:" + name); return null; }
        }

        if (null == amClip)
        {
            // load common actor
            Singleton<AssetBundleMgr>.Instance.LoadAsset<RuntimeAnimatorController>(string.Format("mobanimation/{0}", ab_commonAnimation), null, true);
            amClip = Singleton<AssetBundleMgr>.Instance.LoadAsset<AnimationClip>(string.Format(actor_animator_ab, raceID), name, true);
        }

        if (null == amClip) { CatDebugger.LogError("load animation clips not find name : " + name); return null; }

        animationClipDict[key] = amClip;

        return amClip;
    }

    /// <summary>
    /// Loads controllers that live in the common animation bundle itself, cached in the same
    /// dictionary as the per-race controllers.
    /// </summary>
    public RuntimeAnimatorController Load_CommonAnimatorController(string name)
    {
        RuntimeAnimatorController raController = null;

        if (animatorControllerDict.ContainsKey(name))
        {
            return animatorControllerDict[name];
        }

        if (DebugAsset.Use_localMobAssets)
        {
            string path = local_mob_common_actor + name + ".controller";
            raController = Resources.LoadAssetAtPath<RuntimeAnimatorController>(path);
            if (null == raController) { CatDebugger.LogError("Load_CommonAnimatorController null,name:" + name); return null; }
        }

        if (null == raController)
        {
            raController = Singleton<AssetBundleMgr>.Instance.LoadAsset<RuntimeAnimatorController>(string.Format("mobanimation/{0}", ab_commonAnimation), name, true);
            if (null == raController) { CatDebugger.LogError("ab_mobBattleActor not find name : " + name); return null; }
        }

        animatorControllerDict[name] = raController;

        return raController;
    }
    #endregion

    #region 加载 Audio 音频
    /// <summary>
    /// Paths come from the RefAudio row: every filePath entry becomes a folder, and the first entry
    /// also names the bundle. For filePath ["ui", "click"] the bundle is "audio/audioui.unity3d",
    /// and the path is the base folder plus "ui/click/" plus the audio name. fromLocal loads from
    /// Resources, local audio mode adds ".wav" to the editor path, and otherwise the clip is taken
    /// from the bundle by audio name.
    /// </summary>
    public AudioClip Load_Audio(int id, bool fromLocal = false)
    {
        AudioClip ac = null;
        string path = string.Empty;
        string ending = string.Empty;

        string audioName = RefAudio.GetRefData(id).audioName;
        string pathName = RefAudio.GetRefData(id).filePath[0];
        string abname = string.Format("audio/audio{0}{1}", pathName, ".unity3d");

        

        // The editor audio folder is chosen when fromLocal is false, and the Resources root when
        // it is true.
        path = !fromLocal ? local_audio : basic_audio;

        List<string> list = RefAudio.GetRefData(id).filePath;
        for (int i = 0; i < list.Count; i++)
        {
            ending = ending + list[i] + "/";
        }

        path = path + ending + audioName;

        if (fromLocal)
        {
            ac = Resources.Load(path) as AudioClip;
            if (null == ac) { CatDebugger.LogError("Failed Load_Audio from " + path); }
            return ac;
        }

        if (DebugAsset.Use_localAudioAssets)
        {
            path = path + ".wav";
            ac = Resources.LoadAssetAtPath<AudioClip>(path);
        }
        else if (null == ac)
        {
            ac = Singleton<AssetBundleMgr>.Instance.LoadAsset<AudioClip>(abname, audioName, true);
        }

        return ac;
    }

    /// <summary>
    /// Music by name, from Resources under "game/music/", the editor wav under music/ when local
    /// audio is on, or "music.unity3d". Local mode does not fall back to the bundle.
    /// </summary>
    public AudioClip Load_Music(string name, bool fromLocal = false)
    {
        AudioClip ac = null;
        string path = string.Empty;

        if (fromLocal)
        {
            path = basic_music + name;
            ac = Resources.Load(path) as AudioClip;
            if (null == ac) { CatDebugger.LogError("Failed Load_Music from " + path); }
            return ac;
        }

        if (DebugAsset.Use_localAudioAssets)
        {
            path = local_music + name + ".wav";
            ac = Resources.LoadAssetAtPath<AudioClip>(path);
        }
        else if (null == ac)
        {
            ac = Singleton<AssetBundleMgr>.Instance.LoadAsset<AudioClip>("music.unity3d", name, true);
        }

        return ac;
    }

    /// <summary>
    /// Same lookup as Load_Music, but the bundle is "musicBg.unity3d".
    /// </summary>
    public AudioClip Load_Music_Bg(string name, bool fromLocal = false)
    {
        AudioClip ac = null;
        string path = string.Empty;

        if (fromLocal)
        {
            path = basic_music + name;
            ac = Resources.Load(path) as AudioClip;
            if (null == ac) { CatDebugger.LogError("Failed Load_Music from " + path + "." + name); }
            return ac;
        }

        if (DebugAsset.Use_localAudioAssets)
        {
            path = local_music + name + ".wav";
            ac = Resources.LoadAssetAtPath<AudioClip>(path);
        }
        else if (null == ac)
        {
            ac = Singleton<AssetBundleMgr>.Instance.LoadAsset<AudioClip>("musicBg.unity3d", name, true);
        }

        return ac;
    }
    #endregion

    #region 加载 特效 Effect
    /// <summary>
    /// Returns the effect prefab, caching it under the requested name. Inside a DungeonStage at a
    /// quality other than High, the "_High" variant is tried before the plain name. Because the
    /// cache key is the plain name, whichever variant loads first is what later calls receive. Null
    /// or empty names return null without logging.
    /// </summary>
    public GameObject GetEffectPrefab(string name)
    {
        if (name == null || name == string.Empty)
        {
            return null;
        }

        string highName = null;

        if (Singleton<StageMgr>.Instance.Stage is DungeonStage && Singleton<CatQualitySetting>.Instance.GetQualityLevel() != QualityLevel.High)
        {
            highName = name + "_High";
        }

        GameObject go = null;

        if (!GamePrefabCacheDict.TryGetValue(name, out go))
        {

            // Editor search order: the effect root (variant, then plain name), SceneEffect,
            // UI_Effect, DropItems and BuffEffect. A total miss returns null without trying the
            // bundle.
            if (DebugAsset.Use_localEffectAssets)
            {
                string path = null;
                if (highName != null)
                {
                    path = local_effect + highName + ".prefab";
                    go = Resources.LoadAssetAtPath<GameObject>(path);
                    if (go == null)
                    {
                        path = local_effect + name + ".prefab";
                        go = Resources.LoadAssetAtPath<GameObject>(path);
                    }
                }
				else
				{
					path = local_effect + name + ".prefab";
					go = Resources.LoadAssetAtPath<GameObject>(path);
				}

                if (null == go)
                {
                    path = local_scene_effect + name + ".prefab";
                    go = Resources.LoadAssetAtPath<GameObject>(path);
                }
                
                if (null == go)
                {
                    path = local_ui_effect + name + ".prefab";
                    go = Resources.LoadAssetAtPath<GameObject>(path);
                }
                if (null == go)
                {
                    path = local_drop_item_effect + name + ".prefab";
                    go = Resources.LoadAssetAtPath<GameObject>(path);
                }
				if (null == go)
				{
					path = local_buff_effect + name + ".prefab";
					go = Resources.LoadAssetAtPath<GameObject>(path);
				}

                if (null == go)
                {
                    CatDebugger.LogError("EffectPrb_Local effect not find name : " + name);
                    return null;
                }
            }

            // go can only still be null here when local effect assets are off, so the bundle is
            // tried for the variant first and then for the plain name.
            if (!string.IsNullOrEmpty(highName) && null == go)
            {
                go = Singleton<LoadAssetBundle>.Instance.LoadAsset<GameObject>(LoadAssetBundle.EFFECT_ASSETBUNDLE_NAME, highName, false);
            }

            if (null == go)
            {
                go = Singleton<LoadAssetBundle>.Instance.LoadAsset<GameObject>(LoadAssetBundle.EFFECT_ASSETBUNDLE_NAME, name, true);
            }

            if (null != go)
            {
                GamePrefabCacheDict.Add(name, go);
            }
        }

        if (null == go)
        {
            CatDebugger.LogError("EffectPrb_Local effect not find name : " + name);
        }

        return go;
    }


	/// <summary>
	/// With effect_delay_preload set, only the latest count per name is recorded for later.
	/// Otherwise the first request for a name creates an EffectCtrl pool and its active list, and
	/// fills the pool with named instances. An existing pool is left as it is, and a prefab that
	/// cannot be loaded creates nothing.
	/// </summary>
	public void PreLoadEffectCtrl(string name, int count = 1)
	{
		if (effect_delay_preload)
		{
            if(delayPreloadDic == null)
            {
                delayPreloadDic = new Dictionary<int, Effect_Delay_Preload_Info>();
            }

            int hash = Animator.StringToHash(name);
            
			if (delayPreloadDic.ContainsKey(hash))
			{
                // Effect_Delay_Preload_Info is a struct, so the copy is changed and written back;
                // changing only the local copy would leave the stored count unchanged.
                Effect_Delay_Preload_Info info = delayPreloadDic[hash];
                info.count = count;
                delayPreloadDic[hash] = info;
                
            }
            else
            {
                Effect_Delay_Preload_Info cacheinfo;
                cacheinfo.effectName = name;
                cacheinfo.count = count;
                delayPreloadDic.Add(hash, cacheinfo);
            }
            
		}
		else
		{
			exObjectPool<EffectCtrl> pool = null;
            int needCount = count;
            //缓存池中有这个EffectCtrl
            if (m_EffectPool.ContainsKey(name))
            {
                pool = m_EffectPool[name];
            }
            else
            {
                //缓存池中没有，创建一个对象池
                GameObject effectPrefab = GetEffectPrefab(name);
                if (effectPrefab != null)
                {
                    pool = new exObjectPool<EffectCtrl>(OnGetEffectCtrl, OnReleaseEffectCtrl);
                    m_EffectPool.Add(name, pool);
                    m_ActiveEffectList.Add(name, new List<EffectCtrl>());
                    //需要预加载，且否缓存池中没有足够的对象，创建对象
                    if (needCount > pool.countInactive)
                    {
                        // Creates needCount - countInactive instances: with count 3 and
                        // countInactive 0 the loop runs i = 2, 1, 0. Each instance is named after
                        // the effect so that RecyleEffectCtrl can find its pool.
                        for (int i = needCount - (pool.countInactive) - 1; 0 <= i; i--)
                        {
                            GameObject goEffect = MonoBehaviour.Instantiate(effectPrefab);
                            goEffect.name = name;
                            EffectCtrl effectCtrl = UGUITool.AddMissingComponent<EffectCtrl>(goEffect);
                            pool.DirectCreate(effectCtrl);
                        }
                    }
                }
            }
        }
	}
	
	/// <summary>
	/// Replays every recorded request through PreLoadEffectCtrl and then empties the record.
	/// effect_delay_preload must be false by then, or PreLoadEffectCtrl records the requests again
	/// instead of building pools.
	/// </summary>
	public void PreLoadEffectInDelayList()
	{
        if(delayPreloadDic != null)
        {
            CatDebugger.Log("需要加载特效:{0}", delayPreloadDic.Count);

            foreach (KeyValuePair<int, Effect_Delay_Preload_Info> item in delayPreloadDic)
            {
                Effect_Delay_Preload_Info info = item.Value;
                PreLoadEffectCtrl(info.effectName, info.count);
            }

            delayPreloadDic.Clear();
        }

    }

    /// <summary>
    /// Makes sure a pool exists, creating one with a single instance and warning when that happens
    /// during live play. The controller taken from the pool is recorded in the active list. When
    /// the prefab cannot be loaded no pool exists, so an error is logged and null returned.
    /// </summary>
    public EffectCtrl LoadEffectCtrl(string name)
    {
        if (!m_EffectPool.ContainsKey(name))
        {
			if (SingletonMonoBehaviour<CatGame>.IsValid() && Singleton<StageMgr>.Instance.Stage is DungeonStage && !Singleton<StageMgr>.Instance.IsLoading)
            {
                CatDebugger.LogWarning("在战斗中加载了新的特效: {0}", name);
            }

            PreLoadEffectCtrl(name);
        }

        EffectCtrl effectCtrl = null;

        if (m_EffectPool.ContainsKey(name))
        {
            // When every pooled instance is in use, one more is instantiated and added rather than
            // failing, so the pool grows with peak demand.
            if (m_EffectPool[name].countInactive == 0)
            {
                GameObject goEffect = GetEffectPrefab(name);
                if (goEffect != null)
                {
                    goEffect = MonoBehaviour.Instantiate(goEffect);
                    goEffect.name = name;
                    EffectCtrl effectAlone = UGUITool.AddMissingComponent<EffectCtrl>(goEffect);
                    m_EffectPool[name].DirectCreate(effectAlone);
                }
            }

            if (m_EffectPool[name].countInactive != 0)
            {
                effectCtrl = m_EffectPool[name].Get();
                m_ActiveEffectList[name].Add(effectCtrl);
            }
        }
        else
        {
            CatDebugger.LogError("要调用的特效在不存在: {0}", name);
        }

        return effectCtrl;
    }

    /// <summary>
    /// Looks the pool up by the GameObject name given at creation, so a renamed instance is
    /// destroyed instead of pooled. Controllers with no pool are destroyed outright; the others go
    /// back to their pool and leave the active list.
    /// </summary>
    public void RecyleEffectCtrl(EffectCtrl effectCtrl)
    {
        if (effectCtrl == null)
            return;

        if (!m_EffectPool.ContainsKey(effectCtrl.name))
        {
            MonoBehaviour.Destroy(effectCtrl.gameObject);
            return;
        }

        m_EffectPool[effectCtrl.name].Release(effectCtrl);
        m_ActiveEffectList[effectCtrl.name].Remove(effectCtrl);

        if (effectCtrl.name.Equals("Race_271@E_Attack_1_1_Projectile_1"))
        {
            CatDebugger.Log("<color=yellow>---- 释放了对象, 释放后还有{0}个", m_EffectPool[effectCtrl.name].countInactive);
        }
    }

    /// <summary>
    /// Pool hook run when a controller is taken: it activates the instance and detaches it from the
    /// root, so the instance lives at scene level.
    /// </summary>
    void OnGetEffectCtrl(EffectCtrl effectCtrl)
    {
        effectCtrl.gameObject.SetActive(true);
        effectCtrl.transform.SetParent(null);
    }

    /// <summary>
    /// Pool hook run on release: it deactivates the instance and parents it under goEffectRoot,
    /// which Init must have created.
    /// </summary>
    void OnReleaseEffectCtrl(EffectCtrl effectCtrl)
    {
        effectCtrl.gameObject.SetActive(false);
        effectCtrl.transform.SetParent(goEffectRoot.transform);
    }

    /// <summary>
    /// Returns every handed-out controller of one effect to its pool, walking the list backwards,
    /// then empties the list.
    /// </summary>
    public void RecyleAllEffectByName(string effectName)
    {
        if (!m_ActiveEffectList.ContainsKey(effectName))
            return;

        for (int i = m_ActiveEffectList[effectName].Count - 1; i >= 0; i--)
        {
            m_EffectPool[effectName].Release(m_ActiveEffectList[effectName][i]);
        }
        m_ActiveEffectList[effectName].Clear();
    }

    /// <summary>
    /// Makes sure the plain GameObject pool of the effect holds at least count instances.
    /// </summary>
    public void PreLoadEffect(string name, int count = 1)
    {
        if (effectPoolDict.ContainsKey(name))
        {
            // An existing pool is resized to count rather than recreated.
            effectPoolDict[name].ResetCapacity(count);
            return;
        }

        GameObject effectPrefab = GetEffectPrefab(name);
        if (effectPrefab == null)
        {
            CatDebugger.LogError("要预加载的特效不存在: {0}", name);
            return;
        }
        effectPoolDict.Add(name, new exEffectPool(effectPrefab, count));
    }

    /// <summary>
    /// Takes an instance of the effect from its plain GameObject pool, creating the pool on first
    /// use. The instance comes inactive; null if the prefab cannot be loaded.
    /// </summary>
    public GameObject Load_Effect(string name)
    {
        if (!effectPoolDict.ContainsKey(name))
        {
            // A failed preload leaves no pool, so the lookup below yields null.
            PreLoadEffect(name, 1);
        }

        exEffectPool pool = GetEffectPoolByName(name);
        return pool == null ? null : pool.Require();
    }

    /// <summary>
    /// Hands an effect instance back: to the GameObject pool of its name when it came from
    /// Load_Effect, otherwise to the EffectCtrl pool (which destroys what no pool owns).
    /// </summary>
    public void RecycleEffect(GameObject go)
    {
        if (go == null)
            return;

        exEffectPool pool = GetEffectPoolByName(go.name);
        if (pool != null)
        {
            pool.Recycle(go);
            return;
        }
        // RecyleEffectCtrl returns at once for a null controller, so a plain object with neither a
        // pool nor an EffectCtrl is destroyed by the check below.
        RecyleEffectCtrl(go.GetComponent<EffectCtrl>());
        if (go.GetComponent<EffectCtrl>() == null)
        {
            MonoBehaviour.Destroy(go);
        }
    }
    #endregion

    #region 加载 Breakable 可破坏物件
    /// <summary>
    /// Breakable prefabs come from Breakable/Boxes in local mode, or otherwise from the effect
    /// bundle with a warning during live play. They are cached in the shared prefab dictionary, and
    /// a local miss returns null without trying the bundle.
    /// </summary>
    public GameObject Load_Breakable(string name)
    {
        GameObject go = null;

        if (!GamePrefabCacheDict.TryGetValue(name, out go))
        {
            if (DebugAsset.Use_localEffectAssets)
            {
                string path = local_scene_box + name + ".prefab";
                go = Resources.LoadAssetAtPath<GameObject>(path);
                if (null == go)
                {
                    CatDebugger.LogError("Local breakable not find name : " + name);
                    return null;
                }
            }

            if (null == go)
            {
	            if (SingletonMonoBehaviour<CatGame>.IsValid() && Singleton<StageMgr>.Instance.Stage is DungeonStage && !Singleton<StageMgr>.Instance.IsLoading)
	            {
                    CatDebugger.LogWarning("在战斗中加载了新的可破坏物件: {0}", name);
	            }
                go = Singleton<LoadAssetBundle>.Instance.LoadAsset<GameObject>(LoadAssetBundle.EFFECT_ASSETBUNDLE_NAME, name, true);
            }

            if (null != go)
            {
                GamePrefabCacheDict.Add(name, go);
            }
        }

        // Returns a new instance of the cached prefab, or null when it is not found.
        return go != null ? MonoBehaviour.Instantiate(go) : null;
    }
    /// <summary>
    /// Returns true when the name was not cached before, even if the bundle load then fails, and
    /// false on a local miss. A newly loaded prefab gets one clone, which is instantiated and
    /// destroyed right away.
    /// </summary>
    public bool PreLoadBreakable(string _name)
    {
        bool needDestroy = false;

        GameObject go = null;

        if (!GamePrefabCacheDict.TryGetValue(_name, out go))
        {
            if (DebugAsset.Use_localEffectAssets)
            {
                string path = local_scene_box + _name + ".prefab";
                go = Resources.LoadAssetAtPath<GameObject>(path);
                if (null == go)
                {
                    CatDebugger.LogError("Local breakable not find name : " + _name);
                    return needDestroy;
                }
            }

            if (null == go)
            {
                go = Singleton<LoadAssetBundle>.Instance.LoadAsset<GameObject>(LoadAssetBundle.EFFECT_ASSETBUNDLE_NAME, _name, true);
            }

            if (null != go)
            {
                GamePrefabCacheDict.Add(_name, go);
            }

            needDestroy = true;
        }
        if (needDestroy && go != null)
        {
            GameObject cloneObject = MonoBehaviour.Instantiate(go);
            if (cloneObject != null)
            {
                UnityEngineExtends.Destroy(cloneObject);
            }
        }


        return needDestroy;
    }
    #endregion

    #region clean
    /// <summary>
    /// Clears the EffectCtrl and UI pools, destroying their instances, then drops the prefab,
    /// controller, clip, hit event and material caches. The name caches actorResStrDic and
    /// packUISpriteABNameDict are kept.
    /// </summary>
    public void ClearAssetCacheDic()
    {
        ClearAllEffect();
        ClearAllUIPrefab();

        actorModelCacheDict.Clear();
        GamePrefabCacheDict.Clear();
        animatorControllerDict.Clear();
        animationClipDict.Clear();
        hitEventDict.Clear();
        materialDict.Clear();
    }

    /// <summary>
    /// Pools are cleared first, then every handed-out instance is destroyed, and finally any
    /// children still under the effect root. Entries already destroyed compare equal to null and
    /// are skipped.
    /// </summary>
    public void ClearAllEffect()
    {
        foreach (KeyValuePair<string, exObjectPool<EffectCtrl>> kv in m_EffectPool)
        {
            exObjectPool<EffectCtrl> pool = kv.Value;
            pool.Clear();
        }
        m_EffectPool.Clear();

        foreach (KeyValuePair<string, List<EffectCtrl>> kv in m_ActiveEffectList)
        {
            List<EffectCtrl> list = kv.Value;
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (list[i] == null)
                    continue;

                MonoBehaviour.Destroy(list[i].gameObject);
            }
            list.Clear();
        }
        m_ActiveEffectList.Clear();

        if (goEffectRoot != null)
        {
            for (int i = goEffectRoot.transform.childCount - 1; i >= 0; i--)
            {
                MonoBehaviour.Destroy(goEffectRoot.transform.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// The UI pools are cleared and dropped, then anything left under the UI root is destroyed.
    /// </summary>
    public void ClearAllUIPrefab()
    {
        foreach (KeyValuePair<string, exUIPrefabPool> kv in UIPrefabPoolDict)
        {
            exUIPrefabPool pool = kv.Value;
            pool.Clear();
        }
        UIPrefabPoolDict.Clear();

        if (goUIPrefabRoot != null)
        {
            for (int i = goUIPrefabRoot.transform.childCount - 1; i >= 0; i--)
            {
                MonoBehaviour.Destroy(goUIPrefabRoot.transform.GetChild(i).gameObject);
            }
        }
    }
    #endregion

    #region AttackAnimClipInfo
    /// <summary>
    /// The asset name is the model id plus "_attackedAnimClipInfo", e.g.
    /// "101_attackedAnimClipInfo". It is read from refdata/AttackedAnimClipInfo in local mode or
    /// from the refdata bundle. Only found assets are cached, so a missing one is looked up again
    /// on every call.
    /// </summary>
    public AttackAnimClipInfo Load_AttackedAnimClipInfo(int _modelId)
    {
        string attckedAnimClipInfoName = _modelId + "_attackedAnimClipInfo";
        AttackAnimClipInfo attackedAnimClipInfo = null;

        if (!attackedAnimClipInfoDic.TryGetValue(attckedAnimClipInfoName, out attackedAnimClipInfo))
        {
            if (DebugAsset.Use_localRefdataAssets)
            {
                string path = "Assets/ExternalResources/refdata/AttackedAnimClipInfo/" + attckedAnimClipInfoName + ".asset";
                attackedAnimClipInfo = Resources.LoadAssetAtPath<AttackAnimClipInfo>(path);
                // Uses Unity's implicit bool conversion, which is false for null and for destroyed
                // objects.
                if (!attackedAnimClipInfo) { CatDebugger.LogError("Load_AttackedAnimClipInfo null"); return null; }
            }

            if (null == attackedAnimClipInfo)
            {
                attackedAnimClipInfo = Singleton<AssetBundleMgr>.Instance.LoadAsset<AttackAnimClipInfo>(ab_refdata, attckedAnimClipInfoName, true);
            }

            if (null != attackedAnimClipInfo)
            {
                attackedAnimClipInfoDic.Add(attckedAnimClipInfoName, attackedAnimClipInfo);
            }
            else { CatDebugger.LogError(string.Format("找不到资源文件 {0}", attckedAnimClipInfoName)); }

        }
        return attackedAnimClipInfo;
    }
    #endregion

    #region hitEvent
    /// <summary>
    /// Hit events are named by the bare skill id, so skill 3001 reads "3001" from hitEventInfo or
    /// from the refdata bundle. Found events are cached by id, and a bundle miss returns null
    /// without logging.
    /// </summary>
    public HitEvent Load_HitEventInfo(int _skillid)
    {
        HitEvent hitEvent = null;

        if (!hitEventDict.TryGetValue(_skillid, out hitEvent))
        {
            string path = string.Empty;
            //!!!!!!!!!!  MUST SAME FOR TOOL: SkillFrameEventEditor  ASSET BUNDLE NAME !!!!!!!!!!!!!
            string assetbundleName = _skillid.ToString();

            if (DebugAsset.Use_localRefdataAssets)
            {
                path = "Assets/ExternalResources/refdata/hitEventInfo/" + _skillid.ToString() + ".asset";
                hitEvent = Resources.LoadAssetAtPath<HitEvent>(path);
                if (hitEvent == null) { CatDebugger.LogError("Load_HitEventInfo null,skillid:" + _skillid); return null; }
            }

            if (null == hitEvent)
            {
                hitEvent = Singleton<AssetBundleMgr>.Instance.LoadAsset<HitEvent>(ab_refdata, assetbundleName, true);
            }

            if (null != hitEvent)
            {
                hitEventDict.Add(_skillid, hitEvent);
            }
        }

        return hitEvent;
    }

    /// <summary>
    /// Loaded from the hitEventInfo folder or the refdata bundle on every call; nothing is cached.
    /// </summary>
    public TeamComboCameraConfig Load_TeamComboCameraConfig()
    {
        TeamComboCameraConfig configInfo = null;

        string name = "TeamComboCameraConfig";
        string path = string.Empty;
        if (DebugAsset.Use_localRefdataAssets)
        {
            path = string.Format("Assets/ExternalResources/refdata/hitEventInfo/{0}.asset",name);
            configInfo = Resources.LoadAssetAtPath<TeamComboCameraConfig>(path);
            if (configInfo == null) { CatDebugger.LogError("Load_TeamComboCameraConfig null"); return null; }
        }

        if (null == configInfo)
        {
            configInfo = Singleton<AssetBundleMgr>.Instance.LoadAsset<TeamComboCameraConfig>(ab_refdata, name, true);
        }

        return configInfo;
    }

    #endregion

    #region  Loading
    /// <summary>
    /// Loading-screen prefab. The fromLocal step and the local UI step each return their own
    /// result, found or not, so only the plain case reaches ab_loadingScenes. logError only
    /// silences the two local messages.
    /// </summary>
    public GameObject Load_LoadScenes(string name, bool fromLocal = false, bool logError = true)
    {
        GameObject prefab = null;

        if (fromLocal)
        {
            string UIPrefabPath = "Prefab/";
            string path = basic_ui + UIPrefabPath + name;
            prefab = Resources.Load(path) as GameObject;
            if (null == prefab)
            {
                if (logError)
                {
                    CatDebugger.LogError("Failed UIPrb_Local from " + path + "." + name);
                }
            }
            return prefab;
        }

        if (DebugAsset.Use_localUIAssets)
        {
            string UIPrefabPath = "Loading/Prefab/";
            string path = local_ui + UIPrefabPath + name + ".prefab";
            prefab = Resources.LoadAssetAtPath<GameObject>(path);
            if (null == prefab)
            {
                if (logError)
                {
                    CatDebugger.LogError("Failed UIPrb_Local from " + path + "." + name);
                }
            }
            return prefab;
        }

        if (null == prefab)
        {
            prefab = Singleton<AssetBundleMgr>.Instance.LoadAsset<GameObject>(LocalAssetMgr.ab_loadingScenes, name, true);
            if (null == prefab) { CatDebugger.LogError("ab_loadingScenes not find name : " + name); return null; }
        }

        return prefab;
    }

    /// <summary>
    /// Guild prefabs come from the editor mob/Guild folder in local mob mode, returned whether
    /// found or not, and otherwise from the mob materials bundle.
    /// </summary>
    public GameObject Load_Guild(string name, bool fromLocal = false, bool logError = true)
    {
        GameObject prefab = null;

        if (DebugAsset.Use_localMobAssets)
        {
            string path = local_guild + name + ".prefab";
            prefab = Resources.LoadAssetAtPath<GameObject>(path);
            if (null == prefab)
            {
                if (logError)
                {
                    CatDebugger.LogError("Failed local Guild from " + path + "." + name);
                }
            }
            return prefab;
        }

        if (null == prefab)
        {
            prefab = Singleton<LoadAssetBundle>.Instance.LoadAsset<GameObject>(LoadAssetBundle.MOB_MATS_ASSETBUNDLE_NAME, name, true);
            if (null == prefab) { CatDebugger.LogError("guild data not find name : " + name); }
        }
        return prefab;
    }

    /// <summary>
    /// Unlike most loaders here, a local miss falls through to the loading-scenes bundle, and a
    /// final miss is logged and returns null.
    /// </summary>
    public Material Load_LoadScenesMaterial(string name)
    {
        Material mat = null;

        if (DebugAsset.Use_localUIAssets)
        {
            string path = local_loading_material + name + ".mat";
            mat = Resources.LoadAssetAtPath<Material>(path);
        }

        if (null == mat)
        {
            mat = Singleton<AssetBundleMgr>.Instance.LoadAsset<Material>(ab_loadingScenes, name, true);
        }

        if (null == mat)
        {
            CatDebugger.LogError("加载不到资源:" + name);
        }

        return mat;
    }
    #endregion

    #region Material
    /// <summary>
    /// Cached by name. The editor ActorMats folder is tried in local mob mode and the mob materials
    /// bundle on a miss, so local mode can still fall back to the bundle. Failed loads are logged
    /// and not cached.
    /// </summary>
    public Material Load_ActorMaterial(string name)
    {
        Material mat = null;

        if (materialDict.ContainsKey(name))
        {
            return materialDict[name];
        }

        if (DebugAsset.Use_localMobAssets)
        {
            string path = local_mob_actor_material + name + ".mat";
            mat = Resources.LoadAssetAtPath<Material>(path);
        }

        if (null == mat)
        {
            mat = Singleton<LoadAssetBundle>.Instance.LoadAsset<Material>(LoadAssetBundle.MOB_MATS_ASSETBUNDLE_NAME, name, true);
        }

        if (null == mat)
        {
            CatDebugger.LogError("加载不到资源:" + name);
        }

        if (mat != null)
        {
            materialDict.Add(name, mat);
        }

        return mat;
    }

    #endregion

    #region Font
    /// <summary>
    /// Fonts come from the editor ttf under ui/output/Font in local UI mode, and otherwise from
    /// their own bundle, "ui/font/&lt;name&gt;.unity3d", through AssetBundleMgr.LoadFont.
    /// </summary>
    public Font Load_Font(string _fontName)
    {
        Font font = null;

        if (DebugAsset.Use_localUIAssets)
        {
            string UIFontPath = "output/Font/";
            string path = local_ui + UIFontPath + _fontName + ".ttf";
            font = Resources.LoadAssetAtPath<Font>(path);
        }
        else
        {
            string AssetBundleName = "ui/font/"+_fontName+".unity3d";
            font =   Singleton<AssetBundleMgr>.Instance.LoadFont(AssetBundleName,_fontName);
        }

        return font;
    }
    #endregion


    /// <summary>
    /// The Plot loaders return asynchronous requests and add nothing to the caches. This one
    /// requests the actor prefab, by its derived name, from the mob prefab bundle.
    /// </summary>
    public AssetBundleRequest Load_Plot_Actor(int _mobId)
    {
        string actor_prefab = ActorResStr(_mobId).actor_prefab;
        return Singleton<LoadAssetBundle>.Instance.LoadAssetAsync<GameObject>(LoadAssetBundle.MOB_PREFAB_ASSETBUNDLE_NAME, actor_prefab);
    }

    /// <summary>
    /// Requests the common animation bundle synchronously first, then starts the async load of the
    /// model's exhibition controller from its race bundle.
    /// </summary>
    public AssetBundleRequest Load_Plot_AnimatorController(int _mobId)
    {
        Singleton<AssetBundleMgr>.Instance.LoadAsset<RuntimeAnimatorController>("mobanimation/" + ab_commonAnimation, null, true);

        ActorResString actorResStr = Singleton<LocalAssetMgr>.Instance.ActorResStr(_mobId);
        string animatorAssetBundleName = actorResStr.actor_animator_ab;
        string animatorControllerName = actorResStr.actor_exhibition_animator_controller;

        return Singleton<AssetBundleMgr>.Instance.LoadAssetAsync<RuntimeAnimatorController>(animatorAssetBundleName, animatorControllerName, true);
    }

    /// <summary>
    /// Requests the in-game body material, or the GUI one when _gui is set; model 101 gives
    /// "Race_101_Game" or "Race_101_GUI".
    /// </summary>
    public AssetBundleRequest Load_Plot_Material(int _mobId, bool _gui = false)
    {
        string mat_name = ActorResStr(_mobId).actor_game_mat;

        if (_gui)
        {
            mat_name = ActorResStr(_mobId).actor_gui_mat;
        }

        return Singleton<LoadAssetBundle>.Instance.LoadAssetAsync<Material>(LoadAssetBundle.MOB_MATS_ASSETBUNDLE_NAME, mat_name);
    }

    /// <summary>
    /// Requests the second weapon game variant, "Race_&lt;id&gt;_wep_Game_2".
    /// </summary>
    public AssetBundleRequest Load_Plot_WepMaterial(int _mobId)
    {
        string mat_name = ActorResStr(_mobId).actor_wep_game_mat_2;
        return Singleton<LoadAssetBundle>.Instance.LoadAssetAsync<Material>(LoadAssetBundle.MOB_MATS_ASSETBUNDLE_NAME, mat_name);
    }

    /// <summary>
    /// Loads the asset named _name from the model's race animation bundle, typed as an
    /// AnimatorOverrideController.
    /// </summary>
    public AssetBundleRequest Load_Plot_Animationclip(int _mobId, string _name)
    {
        ActorResString actorResStr = Singleton<LocalAssetMgr>.Instance.ActorResStr(_mobId);
        string animatorAssetBundleName = actorResStr.actor_animator_ab;

        return Singleton<AssetBundleMgr>.Instance.LoadAssetAsync<AnimatorOverrideController>(animatorAssetBundleName, _name, true);
    }

    /// <summary>
    /// Value type stored in delayPreloadDic; PreLoadEffectCtrl explains why an update must be
    /// written back.
    /// </summary>
    public struct Effect_Delay_Preload_Info
    {
        public string effectName;
        public int count;
    }
}
