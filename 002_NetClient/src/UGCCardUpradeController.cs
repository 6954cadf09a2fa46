/*
 * Shows one monster or tile card with its icon, rarity frame, fragment progress, level, population
 * and an upgrade red dot. Init stores the biz and card data, binds the child UI once, wires the
 * click to open the upgrade window, draws the card and subscribes to the biz upgrade event
 * matching the card type. When that event fires for this card's id, OnUpgrade reloads the card
 * from the biz and redraws it. OnDestroy drops both subscriptions, and Init must run before any
 * click or event, since cardInfo and biz are only set there.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// UGC - 卡牌升级控制
/// </summary>
public class UGCCardUpradeController: MonoBehaviour
{
    /// <summary>
    /// 卡牌图片
    /// </summary>
    private Image imgCard;

    /// <summary>
    /// 卡牌框
    /// </summary>
    private Image imgFrame;

    /// <summary>
    /// 代表是否可以升级的红点
    /// </summary>
    private Image imgRedPoint;

    /// <summary>
    /// 升级进度条前景
    /// </summary>
    private Image imgSliderFore;

    /// <summary>
    /// 升级进度条
    /// </summary>
    private Slider sldShard;

    /// <summary>
    /// 人口数
    /// </summary>
    private GameObject goPopulation;

    /// <summary>
    /// 人口数文本
    /// </summary>
    private Text txtPopulation;

    /// <summary>
    /// 升级进度条后方文本
    /// </summary>
    private Text txtShard;

    /// <summary>
    /// 等级区块
    /// </summary>
    private GameObject goLevel;

    /// <summary>
    /// 怪物等级文本
    /// </summary>
    private Text txtLevel;
    
    
    /// <summary>
    /// 卡片点击区域
    /// </summary>
    private Button btnSelect;

    /// <summary>
    /// 没有解锁时的遮罩
    /// </summary>
    private GameObject goMask;

    /// <summary>
    /// 是否绑定UI的Flag;
    /// </summary>
    private bool alreadyBindController;

    /// <summary>
    /// 卡牌数据
    /// </summary>
    private UGCCardListBiz.CardInfo cardInfo;

    /// <summary>
    /// UGC卡片列表商业邏輯
    /// </summary>
    private UGCCardListBiz biz;

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="_biz">UGC卡片列表商业邏輯</param>
    /// <param name="_card">卡片資訊</param>
    public void Init ( UGCCardListBiz _biz, UGCCardListBiz.CardInfo _card )
    {
        biz      = _biz;
        cardInfo = _card;
        // Binding runs only on the first Init, so an item reused for another card keeps its cached
        // child references; BindController sets the flag.
        if ( !alreadyBindController )
            BindController();

        // Clearing first keeps a single OpenUpgradeWin handler even when Init is called many times
        // on the same item.
        btnSelect.onClick.RemoveAllListeners();
        btnSelect.onClick.AddListener ( OpenUpgradeWin );
        
        // A type other than Monster or Tile draws nothing and subscribes to no event.
        switch ( cardInfo.type )
        {
        case UGCCardListBiz.CardType.Monster:
            DisplayMonsterInfo( new UGCMonster ( cardInfo.id, cardInfo.level ), cardInfo.frag );
            // Removing before adding leaves exactly one OnUpgrade on this event however often Init
            // is called with the same biz.
            biz.UGCMonsterUpgradeEvent -= OnUpgrade;
            biz.UGCMonsterUpgradeEvent += OnUpgrade;
            break;
        case UGCCardListBiz.CardType.Tile:
            DisplayTitleInfo ( new UGCTile ( cardInfo.id, cardInfo.level ), cardInfo.frag );
            biz.UGCTileUpgradeEvent -= OnUpgrade;
            biz.UGCTileUpgradeEvent += OnUpgrade;
            break;
        }
    }

    /// <summary>
    /// 显示怪物相关资讯
    /// </summary>
    /// <param name="_monster">怪物资料</param>
    private void DisplayMonsterInfo( UGCMonster _monster, int _fragCount )
    {
        // 用来判断是否解锁
        var isOpened = _monster.level > 0;
        // A level of 0 counts as locked: population and level are hidden and the mask is shown.
        goPopulation.SetActive ( isOpened );
        goLevel.SetActive      ( isOpened );
        goMask.SetActive       ( !isOpened );

        // Reference data is looked up by both id and level; the frame sprite name is built from
        // the fixed prefix plus cardRare.
        var info = RefMosterCard.GetRefData( _monster.id, _monster.level );
        RefIcon.SetSprite( imgCard,  info.cardIcon );
        RefIcon.SetSprite( imgFrame, StringUtil.StringBuild( "Adorn_Outer_edgeFrame_0", info.cardRare ) );        
        
        // The float cast avoids integer division: 15 fragments with cardCost 20 gives 0.75, where
        // integer division would give 0.
        sldShard.value = _fragCount / (float)info.cardCost;
        txtShard.text  = StringUtil.StringBuild( _fragCount, "/", info.cardCost );

        var _level = 0;
        // The red dot is decided from the cardInfo field, not from _monster, so cardInfo must
        // already hold the current data; the out level is not used.
        imgRedPoint.gameObject.SetActive(UGCCardUpgradeBiz.CheckUpgradable( cardInfo, out _level ));

        if ( isOpened )
        {
            // The population badge shows cardRound and is filled only for unlocked monsters.
            txtPopulation.text = info.cardRound.ToString();
            txtLevel.text      = StringUtil.StringBuild ( GameMessage.GetLang ( "LvKey" ), _monster.level );
        }
    }

    /// <summary>
    /// 显示地块相关资讯
    /// </summary>
    /// <param name="_tile">地块资料</param>
    private void DisplayTitleInfo( UGCTile _tile, int _fragCount )
    {
        // 用来判别是否解锁
        var isOpened = _tile.level > 0;
        // Tiles never show a population badge, whatever their level.
        goPopulation.SetActive( false );
        goLevel.SetActive( isOpened );
        goMask.SetActive( !isOpened );
        
        var info = RefUGCTrap.GetRefData ( _tile.id, _tile.level );
        RefIcon.SetSprite ( imgCard, info.icon );
        RefIcon.SetSprite ( imgFrame, StringUtil.StringBuild( "Adorn_Outer_edgeFrame_0", info.cardRare ) );

        // Same fragment ratio as for monsters, using shardCost as the target.
        sldShard.value = _fragCount / (float)info.shardCost;
        txtShard.text  = StringUtil.StringBuild ( _fragCount, "/", info.shardCost );  

        var _level = 0;
        imgRedPoint.gameObject.SetActive(UGCCardUpgradeBiz.CheckUpgradable( cardInfo, out _level ));

        if ( isOpened )
        {
            txtLevel.text = StringUtil.StringBuild ( GameMessage.GetLang ( "LvKey" ), _tile.level ); 
        }
    }

    /// <summary>
    /// 开启卡片升級視窗
    /// </summary>
    private void OpenUpgradeWin()
    {
        // A new upgrade biz is made on every click from the current cardInfo, so the window opens
        // with the data OnUpgrade last loaded.
        var biz = new UGCCardUpgradeBiz( cardInfo, false );
        Singleton<UIWindowController>.Instance.OpenWindow ( "UGCCardUpgradeWin", biz );
    }

    /// <summary>
    /// 绑定UGCCardUpgradeController的UI控制
    /// </summary>
    private void BindController()
    {
        // Every path is relative to this GameObject, so the prefab must contain each of these
        // children for binding to succeed.
        imgCard        = gameObject.GetChildControl<Image>         ( "Go_Card/Img_Icon" );
        imgFrame       = gameObject.GetChildControl<Image>         ( "Go_Card/Img_CardFrame" );
        imgRedPoint    = gameObject.GetChildControl<Image>         ( "Img_RedPoint" );
        sldShard       = gameObject.GetChildControl<Slider>        ( "Pgb_Shard" );
        imgSliderFore  = gameObject.GetChildControl<Image>         ( "Pgb_Shard/Foreground" );
        txtShard         = gameObject.GetChildControl<Text>          ( "Pgb_Shard/Txt_Shard" );
        goLevel        = transform.Find ( "Go_Card/Img_LevelBg" ).gameObject;
        txtLevel         = gameObject.GetChildControl<Text>          ( "Go_Card/Img_LevelBg/Txt_Level" );
        goPopulation   = transform.Find ( "Go_Card/Img_Population" ).gameObject;
        goMask         = transform.Find ( "Go_Card/Go_Mask" ).gameObject;
        txtPopulation  = gameObject.GetChildControl<Text>          ( "Go_Card/Img_Population/Txt_Population" );
        // The Button sits on this root object, so the whole card is the click area.
        btnSelect      = GetComponent<Button>      ();
        
        alreadyBindController = true;
    }

    private void OnUpgrade ( int _id )
    {
        // The upgrade events are shared by every item subscribed to the biz, so each item ignores
        // ids other than its own card's.
        if ( cardInfo.id != _id ) return;

        // TryGetCardInfo writes straight into cardInfo; the card is redrawn only when the lookup
        // succeeds.
        if ( biz.TryGetCardInfo ( cardInfo.type, _id, out cardInfo ) )
        {
            switch ( cardInfo.type )
            {
            case UGCCardListBiz.CardType.Monster:
                DisplayMonsterInfo( new UGCMonster ( cardInfo.id, cardInfo.level ), cardInfo.frag );
                break;
            case UGCCardListBiz.CardType.Tile:
                DisplayTitleInfo ( new UGCTile ( cardInfo.id, cardInfo.level ), cardInfo.frag );
                break;
            }
        }
    }
    
    private void OnDestroy()
    {
        // biz stays null if Init never ran; removing a handler that was never added to an event
        // does nothing, so both events can be cleared.
        if ( biz != null )
        {
            biz.UGCMonsterUpgradeEvent -= OnUpgrade;
            biz.UGCTileUpgradeEvent -= OnUpgrade;
        }
    }
}
