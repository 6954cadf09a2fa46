/*
 * Shows one handbook card in a list item. Init caches the child controls on first use, chooses the
 * monster or tile display by card type, and rewires the click to open the upgrade window for that
 * card. Both displays treat a level of zero or less as locked: they show the mask and hide the
 * level. Both take the icon and rarity frame from config data looked up at that level. An unknown
 * card type leaves the previous display in place but still rebinds the button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UGCHandBookCardInfo : MonoBehaviour
{
    private Image imgFrame;     // 卡牌外框

    private Image imgIcon;      // 卡牌图片

    private GameObject goLevel; // 卡牌等级

    private Text txtLevel;

    private GameObject goPopulation;    // 卡牌携带人口

    private Text txtPopulation;

    private GameObject goMask;  // 标示卡牌未解锁的遮罩

    private Button button;      // 按钮，查看卡牌详情

    private UGCCardListBiz.CardInfo cardInfo;

    /// <summary>
    /// Set once BindController has cached the child controls, so a reused item skips the lookups.
    /// </summary>
    private bool bindController = false;

    public void Init(UGCCardListBiz.CardInfo _cardInfo)
    {
        if (!this.bindController)
        {
            this.BindController();
        }

        cardInfo = _cardInfo;

        switch (cardInfo.type)
        {
            case UGCCardListBiz.CardType.Monster:
                DisplayMonster(new UGCMonster(cardInfo.id, cardInfo.level));
                break;
            case UGCCardListBiz.CardType.Tile:
                DisplayTile(new UGCTile(cardInfo.id, cardInfo.level));
                break;
            default:
                break;
        }

        // Removing first keeps a single click handler when the same item is initialised again for
        // another card.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(Btn_OnClick);
    }

    private void DisplayMonster(UGCMonster _monster)
    {
        bool unlocked = _monster.level > 0;

        goPopulation.SetActive(unlocked);
        goLevel.SetActive(unlocked);
        goMask.SetActive(!unlocked);

        // 从配置表中获取卡牌的基本信息 - 图片等
        RefMosterCard refMonsterCard = RefMosterCard.GetRefData(_monster.id, _monster.level);
        RefIcon.SetSprite(imgIcon, refMonsterCard.cardIcon);
        // The frame sprite is chosen by the card's rarity from the config row.
        RefIcon.SetSprite(imgFrame, StringUtil.StringBuild("Adorn_Outer_edgeFrame_0", refMonsterCard.cardRare));

        // 如果已解锁 - 设置卡牌携带人口及等级显示
        if (unlocked)
        {
            txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), _monster.level);
            // Population is filled only when unlocked; a locked card hides it through goPopulation
            // instead.
            txtPopulation.text = refMonsterCard.cardRound.ToString();
        }
    }

    private void DisplayTile(UGCTile _tile)
    {
        bool unlocked = _tile.level > 0;

        // Tiles never show population, even when unlocked.
        goPopulation.SetActive(false);
        goLevel.SetActive(unlocked);
        goMask.SetActive(!unlocked);

        // 从配置表中获取卡牌的基本信息 - 图片等
        RefUGCTrap refUGCTrap = RefUGCTrap.GetRefData(_tile.id, _tile.level);
        RefIcon.SetSprite(imgIcon, refUGCTrap.icon);
        RefIcon.SetSprite(imgFrame, StringUtil.StringBuild("Adorn_Outer_edgeFrame_0", refUGCTrap.cardRare));

        // 如果已解锁 - 设置卡牌等级显示
        if (unlocked)
        {
            txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), _tile.level);
        }
    }

    private void Btn_OnClick()
    {
        // Uses the card info stored by the last Init, so a click always follows the card currently
        // shown.
        UGCCardUpgradeBiz _biz = new UGCCardUpgradeBiz(cardInfo, true);
        Singleton<UIWindowController>.Instance.OpenWindow("UGCCardUpgradeWin", _biz);
    }

    private void BindController()
    {
        // The child paths must match the prefab; if transform.Find finds nothing it returns null
        // and reading gameObject throws.
        button = GetComponent<Button>();
        imgFrame = gameObject.GetChildControl<Image>("Img_Frame");
        imgIcon = gameObject.GetChildControl<Image>("Img_Icon");
        goLevel = transform.Find("Img_LevelBg").gameObject;
        txtLevel = gameObject.GetChildControl<Text>("Img_LevelBg/Txt_Level");
        goPopulation = transform.Find("Img_Round").gameObject;
        txtPopulation = gameObject.GetChildControl<Text>("Img_Round/Txt_RoundNum");
        goMask = transform.Find("Go_Mask").gameObject;

        this.bindController = true;
    }
}
