/*
 * Shows the main hero placed in one formation slot, or an empty marker, and lets the player pick
 * that slot. The slot number is set in the inspector. Display asks the business object for the
 * hero in that slot, draws it, and marks the slot if it is the selected main slot. It then
 * subscribes to the main-hero-change and slot-selection events, which redraw the cell or move the
 * select sign. Dispose unsubscribes from those events and clears the button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 武将布阵槽主战武将显示行为。
/// </summary>
public class HeroArrayMainHeroBehavior : MonoBehaviour
{
    /// <summary>
    /// 武将布阵槽。
    /// </summary>
    [SerializeField]
    private int m_Slot;

    /// <summary>
    /// 物体_空位。
    /// </summary>
    [SerializeField]
    private GameObject m_Empty;

    /// <summary>
    /// 物体_武将信息。
    /// </summary>
    [SerializeField]
    private GameObject m_HeroInfo;

    /// <summary>
    /// 武将头像。
    /// </summary>
    [SerializeField]
    private HeroPortraitCtrl m_Hero;

    /// <summary>
    /// 文本_武将名。
    /// </summary>
    [SerializeField]
    private Text m_HeroName;

    /// <summary>
    /// 文本_武将战力。
    /// </summary>
    [SerializeField]
    private Text m_Power;

    /// <summary>
    /// 按钮_选择武将布阵槽。
    /// </summary>
    [SerializeField]
    private Button m_Select;

    /// <summary>
    /// 图片_槽选中标志。
    /// </summary>
    [SerializeField]
    private Image m_SelectSign;

    /// <summary>
    /// 武将布阵业务。
    /// </summary>
    private HeroArrayBiz biz;

    /// <summary>
    /// 武将布阵槽。
    /// </summary>
    public int slot { get { return m_Slot; } }

    /// <summary>
    /// 物体_空位。
    /// </summary>
    public GameObject empty { get { return m_Empty; } }

    /// <summary>
    /// 物体_武将信息。
    /// </summary>
    public GameObject heroInfo { get { return m_HeroInfo; } }

    /// <summary>
    /// 武将头像。
    /// </summary>
    public HeroPortraitCtrl hero { get { return m_Hero; } }

    /// <summary>
    /// 文本_武将名。
    /// </summary>
    public Text heroName { get { return m_HeroName; } }

    /// <summary>
    /// 文本_武将战力。
    /// </summary>
    public Text power { get { return m_Power; } }

    /// <summary>
    /// 按钮_选择武将布阵槽。
    /// </summary>
    public Button select { get { return m_Select; } }

    /// <summary>
    /// 图片_槽选中标志。
    /// </summary>
    public Image selectSign { get { return m_SelectSign; } }

    /// <summary>
    /// biz is stored before the try block, so Dispose still sees it and can unsubscribe even if
    /// drawing throws part way through.
    /// </summary>
    public void Display(HeroArrayBiz _biz)
    {
        biz = _biz;
        try
        {
            // 获取武将Id。
            var heroId = biz.GetMainHeroId(slot);
            // A hero Id of 0 or below means the slot has no main hero. In that case the empty
            // object is shown and the hero info is hidden.
            var hasHero = heroId > 0;
            if (hasHero)
            {
                // 激活标志_空位。
                empty.SetActive(false);

                // 激活物体_武将信息。
                heroInfo.SetActive(true);

                // 绘制武将信息。
                DrawMainHeroInfo(heroId);
            }
            else
            {
                // 激活标志_空位。
                empty.SetActive(true);

                // 激活物体_武将信息。
                heroInfo.SetActive(false);
            }

            // 点击武将槽后绘制选中标志。
            selectSign.gameObject.SetActive(biz.selectedMainSlot == slot);

            // 选择武将布阵槽点击事件。
            select.onClick.RemoveAllListeners();
            select.onClick.AddListener(SelectMainHeroSlot);

            // 改变武将事件。
            biz.mainSlotHeroChangeEvent -= OnMainHeroChange;
            // Each handler is removed before it is added, so calling Display again leaves one
            // subscription per event rather than one per call.
            biz.mainSlotHeroChangeEvent += OnMainHeroChange;
            // 选中武将位后事件。
            biz.selectMainSlotEvent -= OnHeroSelected;
            biz.selectMainSlotEvent += OnHeroSelected;
        }
        catch (Exception e)
        {
            CatDebugger.Log(e);
        }
    }

    /// <summary>
    /// 释放资源。
    /// </summary>
    public void Dispose()
    {
        try
        {
            if (biz != null)
            {
                // 清除选中武将位后事件。
                biz.selectMainSlotEvent -= OnHeroSelected;
                // 清除改变武将事件。
                biz.mainSlotHeroChangeEvent -= OnMainHeroChange;
            }

            // 清除选择武将布阵按钮点击事件。
            select.onClick.RemoveAllListeners();
        }
        catch (Exception e)
        {
            CatDebugger.Log(e);
        }
        finally
        {
            // Clearing biz in finally makes a second Dispose skip the unsubscription, even when
            // the first Dispose threw.
            biz = null;
        }
    }

    /// <summary>
    /// 选择武将布阵槽点击事件。
    /// </summary>
    private void SelectMainHeroSlot()
    {
        biz.SelectMainHeroSlot(slot);
    }

    /// <summary>
    /// 选中武将槽后的事件。
    /// </summary>
    /// <param name="_slot">武将布阵槽。</param>
    private void OnHeroSelected(int _slot)
    {
        // Every slot cell receives the chosen slot number. With cells for slots 1, 2 and 3 and
        // slot 2 chosen, only slot 2 shows its sign.
        selectSign.gameObject.SetActive(slot == _slot);
    }

    /// <summary>
    /// 改变主将后事件。
    /// </summary>
    private void OnMainHeroChange()
    {
        // 获取武将Id。
        var heroId = biz.GetMainHeroId(slot);
        // Redraws the slot the same way Display does, but leaves the select sign, the button and
        // the subscriptions untouched.
        var hasHero = heroId > 0;
        if (hasHero)
        {
            // 激活标志_空位。
            empty.SetActive(false);

            // 激活物体_武将信息。
            heroInfo.SetActive(true);

            // 绘制武将信息。
            DrawMainHeroInfo(heroId);
        }
        else
        {
            // 激活标志_空位。
            empty.SetActive(true);

            // 激活物体_武将信息。
            heroInfo.SetActive(false);
        }
    }

    /// <summary>
    /// 绘制武将信息。
    /// </summary>
    /// <param name="_heroId">武将Id。</param>
    private void DrawMainHeroInfo(int _heroId)
    {
        // 获取主战武将伯乐数据。
        var mainHero = HeroModule.BizHero.GetBoHeroData(_heroId);

        // 角色头像。
        hero.SetContent(mainHero.id, mainHero.rankLevel, mainHero.level, mainHero.starLevel);

        // The power and name texts are optional, so a cell without them still shows the portrait.
        // The portrait itself is required here.
        if (power != null)
        {
            // 战力。
            power.text = mainHero.fightPower.ToString();
        }

        if (heroName != null)
        {
            // 名称。
            var refActor = RefActor.GetRefData(mainHero.id);
            var strHeroName = GameMessage.GetLang(refActor.Name);
            var refRankInfo = RefRankInfo.GetRefData(mainHero.id, mainHero.rankLevel);
            // Reference data is looked up by the id held in the hero data. A break level above 0
            // appends "+" and the level; for example, level 1 passes the name, "+" and 1 to
            // StringUtil.StringBuild.
            heroName.text = mainHero.breakLevel <= 0 ? strHeroName : StringUtil.StringBuild(strHeroName, "+", mainHero.breakLevel);
            heroName.color = Constant.QualityColor[refRankInfo.Quality];
        }
    }
}
