/*
 * Shows one hero as a selectable cell in the formation candidate list and keeps its selection mark
 * in step with the formation business object. Display stores the business object and hero Id,
 * draws the cell, subscribes OnSelected to candidateChangeEvent and wires the button to Select.
 * Dispose undoes both of those hookups. A click toggles the hero through the business object, and
 * the select sign and background change only when OnSelected runs.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 武将布阵候选武将或其他武将显示格。
/// </summary>
public class HeroArrayCandidate : MonoBehaviour
{
    /// <summary>
    /// 图片_背景图。
    /// </summary>
    [SerializeField]
    private Image m_BackGound;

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
    /// 武将头像。
    /// </summary>
    [SerializeField]
    private HeroPortraitCtrl m_HeroHead;

    /// <summary>
    /// 图片_选中标志。
    /// </summary>
    [SerializeField]
    private Image m_SelectSign;

    /// <summary>
    /// 按钮_选中。
    /// </summary>
    [SerializeField]
    private Button m_Select;

    /// <summary>
    /// 图片_武将阵型标志。
    /// </summary>
    [SerializeField]
    private Image m_HeroSign;

    /// <summary>
    /// 武将布阵业务。
    /// </summary>
    private HeroArrayBiz biz;

    /// <summary>
    /// 武将Id。
    /// </summary>
    private int heroIdValue;

    /// <summary>
    /// 图片_背景图。
    /// </summary>
    public Image backGround { get { return m_BackGound; } }

    /// <summary>
    /// 文本_角色名。
    /// </summary>
    public Text heroName { get { return m_HeroName; } }

    /// <summary>
    /// 文本_战力。
    /// </summary>
    public Text power { get { return m_Power; } }

    /// <summary>
    /// 武将头像。
    /// </summary>
    public HeroPortraitCtrl heroHead { get { return m_HeroHead; } }

    /// <summary>
    /// 图片_选中标志。
    /// </summary>
    public Image selectSign { get { return m_SelectSign; } }

    /// <summary>
    /// 按钮_选中。
    /// </summary>
    public Button select { get { return m_Select; } }

    /// <summary>
    /// 图片_武将阵型标志。
    /// </summary>
    public Image heroSign { get { return m_HeroSign; } }

    /// <summary>
    /// 实例化或显示武将布阵候选武将格。
    /// </summary>
    /// <param name="_heroId">实例化或显示的武将Id。</param>
    /// <param name="_biz">武将布阵业务。</param>
    public void Display(int _heroId, HeroArrayBiz _biz)
    {
        // 记录相关数据。
        biz = _biz;
        // The setter is private, so Display is the only place that changes which hero this cell
        // shows. Every later draw and toggle reads this value.
        heroId = _heroId;

        // 绘制武将信息。
        DrawHeroInfo();
        // 重置选中候选武将将后要做的事件。
        biz.candidateChangeEvent -= OnSelected;
        // Removing before adding keeps a single OnSelected subscription when Display runs again on
        // the same cell. Without it, each repeat would add another redraw per event.
        biz.candidateChangeEvent += OnSelected;
        // 添加选中按钮点击事件。
        select.onClick.RemoveAllListeners();
        // Listeners are cleared first so a redisplayed cell calls Select once per click. Two calls
        // would select the hero and then unselect it.
        select.onClick.AddListener(Select);
    }

    /// <summary>
    /// 释放资源。
    /// </summary>
    public void Dispose()
    {
        // 清除相关点击事件。
        select.onClick.RemoveAllListeners();
        // Dispose can run on a cell that was never displayed, where biz is still null.
        if (biz != null)
        {
            biz.candidateChangeEvent -= OnSelected;
        }
    }

    /// <summary>
    /// 武将Id。
    /// </summary>
    public int heroId
    {
        get { return heroIdValue; }
        private set { heroIdValue = value; }
    }

    /// <summary>
    /// 绘制武将信息。
    /// </summary>
    private void DrawHeroInfo()
    {
        // 武将伯乐数据。
        var heroInfo = HeroModule.BizHero.GetBoHeroData(heroId);

        // 绘制武将头像。
        heroHead.SetContent(heroInfo.id, heroInfo.rankLevel, heroInfo.level, heroInfo.starLevel);
        var refActor = RefActor.GetRefData(heroId);
        var strHeroName = GameMessage.GetLang(refActor.Name);
        // A break level of 0 or below shows the bare name. A break level of 2 instead passes the
        // name, "+" and 2 to StringUtil.StringBuild.
        heroName.text = heroInfo.breakLevel <= 0 ? strHeroName : StringUtil.StringBuild(strHeroName, "+", heroInfo.breakLevel);
        var refRankInfo = RefRankInfo.GetRefData(heroId, heroInfo.rankLevel);
        // The text colour comes from Constant.QualityColor, indexed by the quality of the hero's
        // current rank level.
        heroName.color = Constant.QualityColor[refRankInfo.Quality];

        // 绘制战力值。
        power.text = heroInfo.fightPower.ToString();

        // 绘制选中标志。
        var selected = biz.IsCandidateSelected(heroId);
        selectSign.gameObject.SetActive(selected);

        // 绘制武将布阵标志。
        if (biz.IsMainHero(heroId))
        {
            heroSign.gameObject.SetActive(true);
            // The main check comes first, so a hero the business object reports as both main and
            // vice gets the main icon.
            RefIcon.SetSprite(heroSign, "Icon_HeroArray_Main");
        }
        else if (biz.IsViceHero(heroId))
        {
            heroSign.gameObject.SetActive(true);
            RefIcon.SetSprite(heroSign, "Icon_HeroArray_Legatus");
        }
        else
        {
            heroSign.gameObject.SetActive(false);
        }

        // 绘制背景边框图。
        DrawBackGround();
    }

    /// <summary>
    /// 选中或取消选中候选武将。
    /// </summary>
    private void Select()
    {
        var selected = biz.IsCandidateSelected(heroId);
        if (selected)
        {
            // A selected hero is removed from the candidates and any other hero is selected. This
            // method redraws nothing itself; the cell changes only when OnSelected runs.
            biz.RemvoeCandidate(heroId);
        }
        else
        {
            biz.SelectCandidate(heroId);
        }
    }

    /// <summary>
    /// 选中候选武将后要做的事情。
    /// </summary>
    private void OnSelected()
    {
        // 绘制武将的选中标志。
        var selected = biz.IsCandidateSelected(heroId);
        selectSign.gameObject.SetActive(selected);

        // 绘制背景边框图。
        DrawBackGround();
    }

    /// <summary>
    /// 绘制背景边框图。
    /// </summary>
    private void DrawBackGround()
    {
        // 绘制背景边框图。
        var selected = biz.IsCandidateSelected(heroId);
        // Selected cells get the selected background sprite and others get the normal one. Both
        // callers have just set the select sign from the same state.
        RefIcon.SetSprite(backGround, selected ? "StationCandidateSelectedBG" : "StationCandidateNormalBG");
    }
}
