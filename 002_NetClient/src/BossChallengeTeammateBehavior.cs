/*
 * Unity component that shows one teammate slot in the boss-challenge room, filled from a
 * BossChallengeRoomBiz. Setting biz moves the join, leave and team-change subscriptions to the new
 * object, and each event only acts when its slot matches this component's slot. DisplayTeammate
 * draws the first state and hooks the add-hero buttons, and Dispose destroys the spawned portrait,
 * clears the listeners and detaches biz. The add-hero buttons check the local player's own team,
 * open the team edit window and close the room window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BossChallengeTeammateBehavior : MonoBehaviour {

    /// <summary>
    /// Compared with the slot number of each room event and passed to TryGetTeammate, so it must
    /// match the room's slot numbering.
    /// </summary>
    [SerializeField]
    private int m_Slot;

    [SerializeField]
    private GameObject m_HeroesContainer;

    [SerializeField]
    private GameObject m_EmptyContainer;

    [SerializeField]
    private Text m_Power;

    [SerializeField]
    private Transform m_FirstHeroPoint;

    [SerializeField]
    private Text m_FirstHeroName;

    [SerializeField]
    private Text m_FirstHeroLevel;

    [SerializeField]
    private Image m_FirstHeroStar;

    [SerializeField]
    private HeroPortraitCtrl m_Hero2;

    [SerializeField]
    private HeroPortraitCtrl m_Hero3;

    [SerializeField]
    private CatButton m_AddHero2;

    [SerializeField]
    private CatButton m_AddHero3;

    /// <summary>
    /// The one portrait spawned for the first hero; it is destroyed before a new one is made and in
    /// Dispose.
    /// </summary>
    private GameObject heroPortrait;

    /// <summary>
    /// 槽位
    /// </summary>    
    public int slot{
        get{
            return m_Slot;
        }
    }

    /// <summary>
    /// 英雄容器
    /// </summary>    
    public GameObject heroesContainer{
        get{
            return m_HeroesContainer;
        }
    }

    /// <summary>
    /// 空容器
    /// </summary>    
    public GameObject emptyContainer{
        get{
            return m_EmptyContainer;
        }
    }

    /// <summary>
    /// 战力
    /// </summary>    
    public Text txtPower{
        get{
            return m_Power;
        }
    }

    /// <summary>
    /// 英雄锚点
    /// </summary>    
    public Transform firstHeroPoint{
        get{
            return m_FirstHeroPoint;
        }
    }

    /// <summary>
    /// 玩家名字
    /// </summary>
    public Text playerName{
        // Holds the m_FirstHeroName text, which DrawHeroes fills with the teammate's name.
        get{
            return m_FirstHeroName;
        }
    }

    /// <summary>
    /// 第一个英雄等级
    /// </summary>    
    public Text firstHeroLevel{
        get{
            return m_FirstHeroLevel;
        }
    }

    /// <summary>
    /// 第一个英雄的星级
    /// </summary>    
    public Image firstHeroStar{
        get{
            return m_FirstHeroStar;
        }
    }

    /// <summary>
    /// 英雄2
    /// </summary>    
    public HeroPortraitCtrl hero2{
        get{
            return m_Hero2;
        }
    }

    /// <summary>
    /// 英雄3
    /// </summary>    
    public HeroPortraitCtrl hero3{
        get{
            return m_Hero3;
        }
    }

    /// <summary>
    /// 添加英雄2的按钮
    /// </summary>    
    public CatButton addHero2{
        get{
            return m_AddHero2;
        }
    }

    /// <summary>
    /// 添加英雄3的按钮
    /// </summary>    
    public CatButton addHero3{
        get{
            return m_AddHero3;
        }
    }

    private BossChallengeRoomBiz m_Biz;
    /// <summary>
    /// 业务类
    /// </summary>
    public BossChallengeRoomBiz biz{
        get{
            return m_Biz;
        }
        // Unsubscribing from the old biz first stops it from still driving this component; setting
        // null only detaches.
        set{
            if(m_Biz != null){
                m_Biz.mateJoinEvent -= OnMateJoin;
                m_Biz.mateLeaveEvent -= OnMateLeave;
                m_Biz.mateChangeBattleTeamEvent -= OnMateChangeBattleTeam;
            }
            m_Biz = value;
            if(m_Biz != null){
                m_Biz.mateJoinEvent += OnMateJoin;
                m_Biz.mateLeaveEvent += OnMateLeave;
                m_Biz.mateChangeBattleTeamEvent += OnMateChangeBattleTeam;
            }
        }
    }

    public void DisplayTeammate(){
        BossChallengeTeammate teammate = new BossChallengeTeammate();
        // biz must already be set, or this call throws.
        if(biz.TryGetTeammate(slot, out teammate)){
            // 队友存在 根据数据绘制
            SetMateExist(true);
            DrawHeroes();
            // 效果
            if(addHero2 != null){
                // Each call adds another listener, and only Dispose removes them, so calling this
                // twice makes one click run the handler twice.
                addHero2.onClick.AddListener(EditBattleTeam2);
            }
            if(addHero3 != null){
                addHero3.onClick.AddListener(EditBattleTeam3);
            }
        }else{
            SetMateExist(false);
        }
    }

    public void Dispose(){
        // Clears the spawned portrait so it does not outlive the slot.
        if(heroPortrait != null){
            Destroy(heroPortrait);
        }
        if(addHero2 != null){
            addHero2.onClick.RemoveAllListeners();
        }
        if(addHero3 != null){
            addHero3.onClick.RemoveAllListeners();
        }
        // Going through the property setter removes the three event handlers from the old biz.
        biz = null;
    }

    private void OnMateJoin(int _slot){
        if(slot == _slot){
            // 自己的槽位，且有人加入
            SetMateExist(true);
            // 进行队友数据绘制
            DrawHeroes();
        }
    }

    private void OnMateLeave(int _slot){
        if(slot == _slot){
            // 自己的槽位，且有人离开
            SetMateExist(false);
        }
    }

    private void OnMateChangeBattleTeam(int _slot){
        if(slot == _slot){
            // 自己位置的队友，更换了出战
            DrawHeroes();
        }
    }

    /// <summary>
    /// 绘制英雄
    /// </summary>    
    private void DrawHeroes(){
        // Any exception in drawing is logged, and the steps after it are skipped, so the slot may
        // be drawn only in part.
        try{
            BossChallengeTeammate teammate = new BossChallengeTeammate();
            // The bool result is not checked; a failure from using the returned teammate is caught
            // and logged below.
            biz.TryGetTeammate(slot, out teammate);
            // 绘制战力
            txtPower.text = teammate.power.ToString();
            // 绘制名字
            playerName.gameObject.SetActive(true);
            playerName.text = teammate.name;
            // 绘制英雄1， 首发
            bool heroesContainsFirstOne = (teammate.heroes != null) && (teammate.heroes.Count > 0);
            if(heroesContainsFirstOne){
                BossChallengeHero firstHero = teammate.heroes[0];
                // 显示
                firstHeroPoint.gameObject.SetActive(true);
                firstHeroStar.gameObject.SetActive(true);
                firstHeroLevel.gameObject.SetActive(true);
                // 获取静态数据
                RefActor refHero = RefActor.GetRefData(firstHero.id);
                // 绘制
                RefIcon.SetSprite(firstHeroStar, Constant.HeroStarKeySet[firstHero.star - 1]);
                firstHeroLevel.text = firstHero.level.ToString();
                // 创建英雄头像
                if(heroPortrait != null){
                    Destroy(heroPortrait);
                }
                // The prefab name is built from the hero id, e.g. id 1001 gives
                // "HeroPortrait_1001".
                GameObject heroPortraitPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab(
                    StringUtil.StringBuild("HeroPortrait_", firstHero.id), false, true);
                heroPortrait = Instantiate(heroPortraitPrefab);
                // Placed on the anchor with zero offset, no rotation and unit scale, so the anchor
                // sets its position.
                ExtensionMethod.SetParentEx(heroPortrait.transform, firstHeroPoint.transform,
                    Vector3.zero, Quaternion.identity, Vector3.one);
            }else{
                firstHeroPoint.gameObject.SetActive(false);
                firstHeroStar.gameObject.SetActive(false);
                firstHeroLevel.gameObject.SetActive(false);
            }
            // 绘制英雄2
            bool isTwoHeros = (teammate.heroes != null) && (teammate.heroes.Count > 1);
            // The add button works only when position 2 is empty and this slot is the local
            // player's; e.g. on the own slot with one hero both add buttons are on, and with two
            // heroes only addHero3 stays on.
            addHero2.enabled = !isTwoHeros && biz.mySlot == slot;
            if(isTwoHeros){
                BossChallengeHero hero = teammate.heroes[1];
                hero2.SetContent(hero.id, hero.rank, hero.level, hero.star);
            }else{
                // All zeros are passed to clear the portrait when there is no second hero.
                hero2.SetContent(0, 0, 0, 0);
            }
            // 绘制英雄3
            bool isThreeHeros = (teammate.heroes != null) && (teammate.heroes.Count > 2);
            addHero3.enabled = !isThreeHeros && biz.mySlot == slot;
            if(isThreeHeros){
                BossChallengeHero hero = teammate.heroes[2];
                hero3.SetContent(hero.id, hero.rank, hero.level, hero.star);
            }else{
                hero3.SetContent(0, 0, 0, 0);
            }
        }catch(Exception e){
            CatDebugger.Log(e);
        }
    }

    /// <summary>
    /// Shows exactly one of the two containers: heroes when a mate is present, the empty view
    /// otherwise.
    /// </summary>
    private void SetMateExist(bool _true){
        heroesContainer.SetActive(_true);
        emptyContainer.SetActive(!_true);
    }

    /// <summary>
    /// Checks the local player's team via mySlot, not this slot, and goes on only if it has fewer
    /// than two heroes.
    /// </summary>
    private void EditBattleTeam2(){
        BossChallengeTeammate self = new BossChallengeTeammate();
        if(biz.TryGetTeammate(biz.mySlot, out self)
            && self.heroes.Count < 2){
            // The dungeon type is set before the team edit window is built.
            Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.BossInvade;
            TeamEditBiz teamEditBiz = new TeamEditBiz(true, EDungeonType.BossInvade, EDungeonTeamType.Attacker, TeamEditType.BossInvade, 0);
            Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", teamEditBiz, 
            (UIBaseWindow win)=>{
                // 打开队伍编辑窗口，然后关闭约战房间窗口，因为约战房间窗口继续打开下去会导致队友部分的数据刷新不准确
                Singleton<UIWindowController>.Instance.CloseWindow("BossChallengeRoomWin", true);
            });
        }
    }

    /// <summary>
    /// Same flow as EditBattleTeam2, but goes on while the own team has fewer than three heroes.
    /// </summary>
    private void EditBattleTeam3(){
        BossChallengeTeammate self = new BossChallengeTeammate();
        if(biz.TryGetTeammate(biz.mySlot, out self)
            && self.heroes.Count < 3){
            Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.BossInvade;
            TeamEditBiz teamEditBiz = new TeamEditBiz(true, EDungeonType.BossInvade, EDungeonTeamType.Attacker, TeamEditType.BossInvade, 0);
            Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", teamEditBiz, 
            (UIBaseWindow win)=>{
                // 打开队伍编辑窗口，然后关闭约战房间窗口，因为约战房间窗口继续打开下去会导致队友部分的数据刷新不准确
                Singleton<UIWindowController>.Instance.CloseWindow("BossChallengeRoomWin", true);
            });
        }
    }
}
