/*
 * Draws a one-dimensional mini map of a lane battle, where each unit, flag and the main hero
 * becomes a marker. A marker's horizontal position in a container shows how far its tile lies
 * along the stage's walkable path list. OnInitGUI finds the sliders and the container and records
 * the container width in a static field that CalculateX depends on. OnPreOpen loads the marker
 * prefabs, subscribes to actor messages, and places the defender flags, the attacker base flag and
 * the main hero. Actor create and death messages then add markers through Request and hand soldier
 * markers back to per-side queues through Release for reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UGCBattleMiniMapWin : UIBaseWindow
{
    /// <summary>
    /// Both sliders hold a path fraction from 0 to 1, computed from a flag position in OnPreOpen;
    /// nothing else in this class moves them.
    /// </summary>
    private Slider m_SldAttack = null;
    private Slider m_SldDefend = null;

    private UGCMiniMapElement m_BlueFlag = null;

    /// <summary>
    /// One marker per army flag of the defending headquarters, in the same order as
    /// defendHq.ArmyFlags.
    /// </summary>
    private UGCMiniMapElement[] m_RedFlag = null;

    private UGCMiniMapElement m_MainHero = null;

    /// <summary>
    /// Per-side pools of soldier markers filled by Release; Request takes from these before
    /// instantiating a new marker, and hero markers never enter them.
    /// </summary>
    private Queue<UGCMiniMapElement> m_FreeRedSoldiers = null;
    private Queue<UGCMiniMapElement> m_FreeBlueSoldiers = null;

    private List<int> m_MonsterIds = null;

    /// <summary>
    /// Live markers keyed by actor InstId: filled by OnActorCreate, emptied by OnActorDead and by
    /// the close and destroy paths.
    /// </summary>
    private Dictionary<int, UGCMiniMapElement> m_DictActors = null;

    private GameObject m_Prefab_BlueHero = null;
    private GameObject m_Prefab_BlueSoldier = null;

    private GameObject m_Prefab_BlueFlag = null;
    private GameObject m_Prefab_RedFlag = null;

    private GameObject m_Prefab_RedHero = null;
    private GameObject m_Prefab_RedSoldier = null;

    /// <summary>
    /// Parent of every flag marker; its width, copied into s_ContainerWidth, is the full span that
    /// CalculateX maps the path onto.
    /// </summary>
    private RectTransform m_Container = null;

    // 子物体的宽度
    private static float s_ContainerWidth = 0f;

    /// <summary>
    /// Path length in world units: walkable tile count times UGCModuleDungeon.TILE_SIZE, e.g. 20
    /// tiles of size 2 give 40.
    /// </summary>
    private float m_WalkableLenght = 0f;
    private int m_WalkableListCount = 0;

    private UGCModuleBattleManager m_BattleManager = null;



    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        m_SldAttack = UGUITool.GetChildControl<Slider>(gameObject, "Go_UGCBattleMiniMap/Go_Solider/Pgb_Blue");
        m_SldDefend = UGUITool.GetChildControl<Slider>(gameObject, "Go_UGCBattleMiniMap/Go_Solider/Pgb_Red");

        m_FreeRedSoldiers = new Queue<UGCMiniMapElement>();
        m_FreeBlueSoldiers = new Queue<UGCMiniMapElement>();

        m_MonsterIds= new List<int>();

        m_DictActors = new Dictionary<int, UGCMiniMapElement>();

        m_Container = UGUITool.GetChildControl<RectTransform>(gameObject, "Go_UGCBattleMiniMap/Element_Container");
        // Static so the static CalculateX can read it; until an instance has run OnInitGUI it
        // stays 0, and CalculateX then returns 0 for every position.
        s_ContainerWidth = m_Container.sizeDelta.x;
    }


    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // The prefabs must be loaded before Request runs at the end of this method, because
        // Request instantiates from them.
        m_Prefab_BlueHero = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_UGCBlueHero");
        m_Prefab_BlueSoldier = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_UGCBlueSoldier");

        m_Prefab_BlueFlag = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_UGCBlueFlag");
        m_Prefab_RedFlag = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_UGCRedFlag");

        m_Prefab_RedHero = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_UGCRedHero");
        m_Prefab_RedSoldier = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_UGCRedSoldier");

        // These handlers are removed at the end of OnAfterClose, so they are live only between
        // open and close.
        MsgSender.RegisterMsg(SendType.E_UGCActorCreated, OnActorCreate);
        MsgSender.RegisterMsg(SendType.E_UGCBattleFlagChange, OnFlagChange);
        MsgSender.RegisterMsg(SendType.E_UGCActorDead, OnActorDead);

        // 获取当前战斗的管理器
        m_BattleManager = (Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr) as UGCModuleBattleManager;
        m_WalkableListCount = m_BattleManager.StageCache.mapInfo.walkableList.Count;

        m_WalkableLenght = m_WalkableListCount * UGCModuleDungeon.TILE_SIZE;

        int count = m_BattleManager.defendHq.ArmyFlags.Count;
        m_RedFlag = new UGCMiniMapElement[count];
        GameObject representObj;

        Vector3 anchoredPos = Vector3.zero;

        for (int i = 0; i < count; ++i)
        {
            // SetParent keeps world-space placement by default, so each flag's local scale and
            // position are forced back to one and zero before its x is set.
            representObj = GameObject.Instantiate(m_Prefab_RedFlag);
            m_RedFlag[i] = representObj.AddMissingComponent<UGCMiniMapElement>();

            m_RedFlag[i].transform.SetParent(m_Container);
            m_RedFlag[i].transform.localScale = Vector3.one;
            m_RedFlag[i].transform.localPosition = Vector3.zero;

            // Only x is replaced; y keeps whatever the anchored position is after the local
            // position reset.
            anchoredPos = m_RedFlag[i].rectTransform.anchoredPosition;
            anchoredPos.x = CalculateX(m_BattleManager.defendHq.ArmyFlags[i].Position, EFighterType.Defencer);
            m_RedFlag[i].rectTransform.anchoredPosition = anchoredPos;

            // The attack slider follows the first defender flag: (width - x) / width equals the
            // path fraction, e.g. x = 300 in a 400-wide container gives 0.25.
            if (i == 0)
            {
                m_SldAttack.value = (s_ContainerWidth - anchoredPos.x) / s_ContainerWidth;
            }

        }

        representObj = GameObject.Instantiate(m_Prefab_BlueFlag);

        m_BlueFlag = representObj.AddMissingComponent<UGCMiniMapElement>();
        m_BlueFlag.transform.SetParent(m_Container);
        m_BlueFlag.transform.localScale = Vector3.one;
        m_BlueFlag.transform.localPosition = Vector3.zero;

        anchoredPos = m_BlueFlag.rectTransform.anchoredPosition;
        // The attacker headquarters uses the Attacker branch of CalculateX, which shifts the tile
        // index back by one.
        anchoredPos.x = CalculateX(m_BattleManager.attackHq.Position, EFighterType.Attacker);
        m_BlueFlag.rectTransform.anchoredPosition = anchoredPos;
        m_SldDefend.value = (s_ContainerWidth - anchoredPos.x) / s_ContainerWidth;

        // 创建主角
        m_MainHero = Request(EActorType.Player, EFighterType.Attacker);
        // The main hero marker is never put in m_DictActors, so the close cleanup destroys it
        // separately.
        m_MainHero.Initialize(Singleton<PlayerMgr>.Instance.GetMainHero().InstId, EFighterType.Attacker);


    }

    /// <summary>
    /// Maps a world position to an x in the container. GetTileByVector3 gives a tile coordinate,
    /// its index in walkableList is divided by the list length, scaled by the width and mirrored so
    /// index 0 sits at the right edge. With 20 tiles and a 400-wide container, a defender on index
    /// 5 gives 5/20 = 0.25, then 100, then 400 - 100 = 300. An attacker on index 19 is shifted to
    /// 18, giving 0.9, 360, then 40.
    /// </summary>
    public static float CalculateX(Vector3 position, EFighterType fightType)
    {
        UGCModuleBattleManager battleManager = (Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr) as UGCModuleBattleManager;

        float posX = 0.0f;

        Vector2 tempPos = battleManager.GetTileByVector3(position);

        // IndexOf uses Vector2.Equals, an exact match; a tile not in the list yields -1, which in
        // the example above gives x = 420, past the right edge.
        int indexInWalkableList = battleManager.StageCache.mapInfo.walkableList.IndexOf(tempPos);

        // 攻击方终点所在坐标是下表只到倒数第二个，所以和攻击方单独计算
        if (fightType == EFighterType.Attacker)
        {
            indexInWalkableList--;
        }


        // Multiplying by 1f forces float division; integer division would make every fraction 0.
        float pathFraction = (indexInWalkableList * 1f) / battleManager.StageCache.mapInfo.walkableList.Count;

        posX = pathFraction * (s_ContainerWidth);
     
        posX = s_ContainerWidth - posX;

        return posX;
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();


    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

    }


    protected override void OnAfterClose()
    {
        base.OnAfterClose();

        // Prefabs are loaded fresh in OnPreOpen, so they are let go on every close. They are
        // GameObjects, which Resources.UnloadAsset rejects; a later UnloadUnusedAssets frees them.
        m_Prefab_BlueHero = null;
        m_Prefab_BlueSoldier = null;

        m_Prefab_BlueFlag = null;
        m_Prefab_RedFlag= null;

        m_Prefab_RedHero = null;
        m_Prefab_RedSoldier = null;


        // Live markers, flags, the main hero and pooled soldiers are all destroyed here.
        foreach (var item in m_DictActors.Values)
        {
            // Each live marker is uninitialized before it is destroyed; the dictionary is cleared
            // only after the loop, because it cannot change while being enumerated.
            item.UnInitialize();
            GameObject.Destroy(item.gameObject);
        }
        m_DictActors.Clear();

        if (m_RedFlag != null)
        {
            for (int i = 0; i < m_RedFlag.Length; ++i)
            {
                GameObject.Destroy(m_RedFlag[i].gameObject);
            }
            m_RedFlag = null;
        }

        if (m_BlueFlag != null)
        {
            GameObject.Destroy(m_BlueFlag.gameObject);
            m_BlueFlag = null;
        }

        if (m_MainHero != null)
        {
            m_MainHero.UnInitialize();
            GameObject.Destroy(m_MainHero.gameObject);
            m_MainHero = null;
        }
        m_MonsterIds.Clear();


        // Pooled markers were already uninitialized by Release, so they are only destroyed.
        while (m_FreeBlueSoldiers.Count > 0)
        {
            GameObject.Destroy(m_FreeBlueSoldiers.Dequeue().gameObject);
        }

        m_FreeBlueSoldiers.Clear();

        while (m_FreeRedSoldiers.Count > 0)
        {
            GameObject.Destroy(m_FreeRedSoldiers.Dequeue().gameObject);
        }
        m_FreeRedSoldiers.Clear();

        MsgSender.UnregisterMsg(SendType.E_UGCActorCreated, OnActorCreate);
        MsgSender.UnregisterMsg(SendType.E_UGCBattleFlagChange, OnFlagChange);
        MsgSender.UnregisterMsg(SendType.E_UGCActorDead, OnActorDead);
    }

    /// <summary>
    /// 请求单位显示
    /// </summary>
    private UGCMiniMapElement Request(EActorType actorType, EFighterType fightType)
    {
        // Hero markers are always new instances, while Mob and Elite markers come from their
        // side's free queue first. Any other actor type or side leaves the result null. A pooled
        // element comes back as Release left it, so the caller must call Initialize on it again.
        UGCMiniMapElement element = null;

        GameObject representObj = null;

        if (actorType == EActorType.Player)
        {
            if (fightType == EFighterType.Attacker)
            {
                representObj = GameObject.Instantiate(m_Prefab_BlueHero);
                element = representObj.AddMissingComponent<UGCMiniMapElement>();
            }
            else if (fightType == EFighterType.Defencer)
            {
                representObj = GameObject.Instantiate(m_Prefab_RedHero);
                element = representObj.AddMissingComponent<UGCMiniMapElement>();
            }
        }
        else if (actorType == EActorType.Mob || actorType == EActorType.Elite)
        {
            if (fightType == EFighterType.Attacker)
            {
                if (m_FreeBlueSoldiers.Count > 0)
                {
                    element = m_FreeBlueSoldiers.Dequeue();
                }
                else
                {
                    representObj = GameObject.Instantiate(m_Prefab_BlueSoldier);
                    element = representObj.AddMissingComponent<UGCMiniMapElement>();
                }
            }
            else if (fightType == EFighterType.Defencer)
            {
                if (m_FreeRedSoldiers.Count > 0)
                {
                    element = m_FreeRedSoldiers.Dequeue();
                }
                else
                {
                    representObj = GameObject.Instantiate(m_Prefab_RedSoldier);
                    element = representObj.AddMissingComponent<UGCMiniMapElement>();
                }
            }

        }

        return element;
    }

    /// <summary>
    /// Uninitializes the marker, then queues it on the pool picked by its FightType as read after
    /// UnInitialize; a marker of neither side ends up in no pool.
    /// </summary>
    private void Release(UGCMiniMapElement element)
    {
        element.UnInitialize();

        if (element.FightType == EFighterType.Attacker)
        {
            m_FreeBlueSoldiers.Enqueue(element);
        }
        else if (element.FightType == EFighterType.Defencer)
        {
            m_FreeRedSoldiers.Enqueue(element);
        }


    }

    /// <summary>
    /// objs[0] must be a boxed int actor id; a missing actor is logged and skipped. Dictionary.Add
    /// throws if the same InstId is created twice without a death in between.
    /// </summary>
    private void OnActorCreate(params object[] objs)
    {
        int actorId = (int)objs[0];

        UGCModuleBattleManager battleManager = (Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr) as UGCModuleBattleManager;

        ActorInfo actor = battleManager.GetActor(actorId);

        if (actor == null)
        {
            CatDebugger.Log(string.Format("UGC小地图创建的时候发现实例id : {0} 在管理器中不存在.", actorId));
            return;
        }

        // Refdata.ActorType picks hero or soldier art, and FighterType picks the side.
        UGCMiniMapElement representInfo = Request(actor.Refdata.ActorType, actor.FighterType);
        representInfo.Initialize(actor.InstId, actor.FighterType);

        m_DictActors.Add(actor.InstId, representInfo);


    }

    private void OnFlagChange(params object[] objs)
    {

    }

    /// <summary>
    /// Unlike the create message, this one carries the ActorInfo itself in objs[0]. Actors with no
    /// entry in m_DictActors are ignored. Hero markers are destroyed because Request never pools
    /// them; others go back to the pools.
    /// </summary>
    private void OnActorDead(params object[] objs)
    {
        ActorInfo actorInfo = objs[0] as ActorInfo;

        UGCMiniMapElement miniMapElement;

        if (m_DictActors.TryGetValue(actorInfo.InstId, out miniMapElement))
        {
            if (actorInfo.Refdata.ActorType == EActorType.Player)
            {
                miniMapElement.UnInitialize();
                GameObject.Destroy(miniMapElement.gameObject);
            }
            else
            {
                Release(miniMapElement);
            }
            m_DictActors.Remove(actorInfo.InstId);
        }
    }

    /// <summary>
    /// Destroys the live and pooled markers still held; live markers are not uninitialized first on
    /// this path.
    /// </summary>
    protected override void OnDestroyGUI()
    {
        base.OnDestroyGUI();

        foreach (var item in m_DictActors.Values)
        {
            GameObject.Destroy(item.gameObject);
        }

        m_DictActors.Clear();

        while (m_FreeBlueSoldiers.Count > 0)
        {
            GameObject.Destroy(m_FreeBlueSoldiers.Dequeue().gameObject);
        }

        m_FreeBlueSoldiers.Clear();

        while (m_FreeRedSoldiers.Count > 0)
        {
            GameObject.Destroy(m_FreeRedSoldiers.Dequeue().gameObject);
        }
        m_FreeRedSoldiers.Clear();

    }

}
