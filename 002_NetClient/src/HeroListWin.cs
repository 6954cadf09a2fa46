/*
 * Hero list window: on open it wires the class toggles, the back, filter and formation-unlock
 * buttons, then builds a list of hero ids and passes it to HeroListScrollRect to display.
 * UpdateHeroList is the one path that fills the list: it closes any HeroArrayWin, drops ids absent
 * from GeneralDefine.HeroListShow, orders the rest by one of three comparisons, then keeps only
 * the selected ActorClass. The toggle handlers share currentShowClass, isFiltrate and viewArray to
 * skip needless rebuilds and to reuse the current class after a filter change or a
 * HeroActiveSuccess message. Listeners and subscriptions added in OnAfterOpen are removed in
 * OnPreClose, so the two must stay paired.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;
using UnityEngine.EventSystems;



/// <summary>
/// 英雄列表界面
/// </summary>
public class HeroListWin : UIBaseWindow, IEscapeClickHandler
{
    #region UI 控件
    /// <summary>
    /// The first four toggles pick the class shown (none, dps, tank, heals); togArray switches to
    /// the formation view instead of a class.
    /// </summary>
    private Toggle togAll;
    private Toggle togDmg;
    private Toggle togTank;
    private Toggle togSupport;
    private Toggle togArray;
    /// <summary>
    /// 解锁布阵
    /// </summary>
    private Button btnArrayUnLock;
    /// <summary>
    ///  返回按钮
    /// </summary>
    private Button btnBack;
    //图鉴视图滤镜
    private Button btnFiltrate;
    private GameObject goHeroArrayLock;
    private Image imgHeroArrayRedpoint;
    /// <summary>
    /// Check mark under Btn_Filtrate, active exactly while isFiltrate is true.
    /// </summary>
    private GameObject filtrateGo;
    #endregion
    #region 属性    
    // 当前显示的列表对应职业
    private ActorClass currentShowClass = ActorClass.none;
    private GameObject heroListPanel;
    private HeroListScrollRect heroListScrollRect;
    /// <summary>
    /// Looked up through PersistentMgr on every access; the red point event is added in OnAfterOpen
    /// and removed in OnPreClose through this same getter.
    /// </summary>
    private HeroArrayModel heroArrayModel
    {
        get { return Singleton<PersistentMgr>.Instance.GetInterface<HeroArrayModel>(); }
    }
    /// <summary>
    /// Stays false until the scroll rect has been found in OnInitGUI, then mirrors its arrangeEnd.
    /// </summary>
    public bool arrangeEnd
    {
        get
        {
            bool _return = false;
            if(null != heroListScrollRect)
            {
                _return = heroListScrollRect.arrangeEnd;
            }
            return _return;
        }
    }
    /// <summary>
    /// Quality-sort flag, saved in LocalSave under "isFiltrate" so the choice survives reopening
    /// the window.
    /// </summary>
    private bool isFiltrate = false;
    /// <summary>
    /// True while the formation view replaces the list; the class toggles check it so that
    /// selecting the same class again still rebuilds the list.
    /// </summary>
    private bool viewArray = false;
    #endregion
    #region 系统函数
    /// <summary>
    /// Controls are found by fixed hierarchy paths, so renaming a node in the prefab breaks this;
    /// transform.Find returns null for a missing path and the following .gameObject then throws.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        togAll = gameObject.GetChildControl<Toggle>("Go_ToggleList/Toggle_0");
        togDmg = gameObject.GetChildControl<Toggle>("Go_ToggleList/Toggle_1");
        togTank = gameObject.GetChildControl<Toggle>("Go_ToggleList/Toggle_2");
        togSupport = gameObject.GetChildControl<Toggle>("Go_ToggleList/Toggle_3");
        togArray = gameObject.GetChildControl<Toggle>("Go_ToggleList/Toggle_4");
        btnArrayUnLock = gameObject.GetChildControl<Button>("Go_ToggleList/Btn_HeroArray");
        imgHeroArrayRedpoint = gameObject.GetChildControl<Image>("Go_ToggleList/Toggle_4/Img_RedPoint");
        btnBack = gameObject.GetChildControl<Button>("Btn_Back");
        btnFiltrate = gameObject.GetChildControl<Button>("Btn_Filtrate");

        filtrateGo = transform.Find("Btn_Filtrate/Img_BG/Img_CheckMark").gameObject;
        heroListPanel = transform.Find("Panel_HeroList").gameObject;
        heroListScrollRect = gameObject.GetChildControl<HeroListScrollRect>("Panel_HeroList/ScrollRect");
        // The content starts hidden; UpdateHeroList fills it on open, and OnAfterClose hides it
        // again.
        heroListScrollRect.HideContent();
    }
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        viewArray = false;

        // Home camera input is disabled while this window is open and re-enabled in OnAfterClose.
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = false;
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // The unlock button stays visible until function 71 is open and the team level reaches its
        // TeamLevelNeed; pressing it only shows the level tip in TestArrayUnLock.
        bool _isOpenLock = RefFunctionOpen.IsFunctionOpen(71) && ((int)Singleton<CharacterMgr>.Instance.TeamLevel.Value >= RefFunctionOpen.GetRefData(71).TeamLevelNeed);
        btnArrayUnLock.gameObject.SetActive(!_isOpenLock);

        // Read before the first build so that build uses the saved sort.
        isFiltrate = LocalSave.GetBool("isFiltrate", false);

        // Set before any listener is added, so no handler runs here; the first list is built
        // explicitly by UpdateHeroList below.
        togAll.isOn = true;
        togAll.onValueChanged.AddListener(ToggleAll_OnValuceChange);
        togDmg.onValueChanged.AddListener(ToggleDps_OnValuceChange);
        togTank.onValueChanged.AddListener(ToggleTank_OnValuceChange);
        togSupport.onValueChanged.AddListener(ToggleSupport_OnValuceChange);
        togArray.onValueChanged.AddListener(ViewHeroArray);
        btnArrayUnLock.onClick.AddListener(TestArrayUnLock);
        btnBack.onClick.AddListener(OnBtn_Back);
        btnFiltrate.onClick.AddListener(OnBtnFiltrate);

        filtrateGo.SetActive(isFiltrate);

        // Any value other than -1 makes UpdateHeroList use the guide ordering instead of the
        // normal sorts.
        int _guideHero = Singleton<GameGuideManager>.Instance.GetGuideHero();
        heroListPanel.SetActive(true);
        btnFiltrate.gameObject.SetActive(true);
        UpdateHeroList(ActorClass.none, _guideHero, isFiltrate); 

        // Activating a hero rebuilds the list with the current class and sort.
        MsgSender.RegisterMsg(SendType.HeroActiveSuccess, OnHeroActiveSuccess);

        // Synced once here; after that the redpointChangeEvent keeps it current.
        imgHeroArrayRedpoint.gameObject.SetActive(heroArrayModel.redpoint);
        heroArrayModel.redpointChangeEvent += OnHeroArrayRedpointValueChange;
    }    
    protected override void OnPreClose()
    {
        base.OnPreClose();
        // Closes the formation window in case togArray left it open.
        Singleton<UIWindowController>.Instance.CloseWindow("HeroArrayWin", true);

        // RemoveAllListeners matches the AddListener calls made on every OnAfterOpen; without it,
        // a reopened window would run each handler once per earlier open.
        togAll.onValueChanged.RemoveAllListeners();
        togDmg.onValueChanged.RemoveAllListeners();
        togTank.onValueChanged.RemoveAllListeners();
        togSupport.onValueChanged.RemoveAllListeners();
        togArray.onValueChanged.RemoveAllListeners();
        btnArrayUnLock.onClick.RemoveAllListeners();
        btnBack.onClick.RemoveAllListeners();
        btnFiltrate.onClick.RemoveAllListeners();

        MsgSender.UnregisterMsg(SendType.HeroActiveSuccess, OnHeroActiveSuccess);

        heroArrayModel.redpointChangeEvent -= OnHeroArrayRedpointValueChange;
    }
    protected override void OnAfterClose()
    {
        base.OnAfterClose();

        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = true;
        heroListScrollRect.HideContent();
    }
    #endregion
    #region 函数
    private void OnBtn_Back()
    {
        // Closes this window by its class name and opens ResourceWin and MainWin; OnEscapeClick
        // reuses this path.
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin", null, null);
        Singleton<UIWindowController>.Instance.OpenWindow("MainWin", null, null);
    }
    private void OnBtnFiltrate()
    {
        // Flips between quality sort and default sort, saves the choice and rebuilds the current
        // class; passing -1 drops any guide ordering.
        isFiltrate = !isFiltrate;
        LocalSave.SetBool("isFiltrate", isFiltrate);
        filtrateGo.SetActive(isFiltrate);
        UpdateHeroList(currentShowClass, -1, isFiltrate); 
    }
    /// <summary>
    /// 测试解锁布阵
    /// </summary>
    private void TestArrayUnLock()
    {
        // Only shows a level-limit tip when the team level is below function 71's TeamLevelNeed;
        // it unlocks nothing itself.
        int _level = (int)Singleton<CharacterMgr>.Instance.TeamLevel.Value; 
        int _needLevel = RefFunctionOpen.GetRefData(71).TeamLevelNeed;
        if (_level < _needLevel)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("FunctionOpenLevelLimit", _needLevel), 200f, 1f);
        }
    }
    private void ViewHeroArray(bool _value)
    {
        // Only the switch-on event is handled; leaving the view happens when a class toggle calls
        // UpdateHeroList, which closes HeroArrayWin and shows the list again.
        if (_value)
        {
            viewArray = true;
            Singleton<UIWindowController>.Instance.OpenWindow("HeroArrayWin", new HeroArrayBiz(), null);
            heroListPanel.SetActive(false);
            btnFiltrate.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Each class handler ignores the off event of the toggle being deselected and rebuilds only if
    /// the class changes or the formation view was showing. Example: on tank, pressing dps
    /// rebuilds; after the formation view, pressing All rebuilds even though currentShowClass is
    /// still none.
    /// </summary>
    private void ToggleAll_OnValuceChange(bool _value)
    {
        if (_value)
        {
            if (viewArray || (currentShowClass != ActorClass.none))
            {
                viewArray = false;
                UpdateHeroList(ActorClass.none, -1, isFiltrate); 
            }
        }
    }
    private void ToggleDps_OnValuceChange(bool _value)
    {
        if (_value)
        {
            if (viewArray || (currentShowClass != ActorClass.dps))
            {
                viewArray = false;
                UpdateHeroList(ActorClass.dps, -1, isFiltrate); 
            }
        }
    }
    private void ToggleTank_OnValuceChange(bool _value)
    {
        if (_value)
        {
            if (viewArray || (currentShowClass != ActorClass.tank))
            {
                viewArray = false;
                UpdateHeroList(ActorClass.tank, -1, isFiltrate); 
            }
        }
    }
    /// <summary>
    /// The support toggle maps to ActorClass.heals.
    /// </summary>
    private void ToggleSupport_OnValuceChange(bool _value)
    {
        if (_value)
        {
            if (viewArray || (currentShowClass != ActorClass.heals))
            {
                viewArray = false;
                UpdateHeroList(ActorClass.heals, -1, isFiltrate); 
            }
        }
    }
    private void OnHeroArrayRedpointValueChange()
    {
        imgHeroArrayRedpoint.gameObject.SetActive(heroArrayModel.redpoint);
    }
    /// <summary>
    /// Moves one id to the front. If _heroID is not in the list, it falls back to id 113, and if
    /// that is also absent the list is returned untouched. Example: [101,113,105] with id 999 gives
    /// 113 first. List.Sort is not stable, so the other ids, which all compare as 0, may not keep
    /// their input order.
    /// </summary>
    private List<int> SortGuideHeroList(List<int> _heroList, int _heroID)
    {
        int guidehero = _heroID;
        if(!_heroList.Contains(guidehero))
        {
            guidehero = 113;
        }       
        if (_heroList.Contains(guidehero))
        {
            _heroList.Sort(delegate(int id1,int id2)
            {
                if (id1 == guidehero
                    && id2 != guidehero)
                {
                    return -1;
                }
                else if (id2 == guidehero
                    && id1 != guidehero)
                {
                    return 1;
                }
                return 0;
            });
        }
        return _heroList;
    }
    /// <summary>
    /// Flow: filter by HeroListShow, then sort, then filter by class. A guide id other than -1
    /// takes priority over isSortQuality.
    /// </summary>
    private void UpdateHeroList(ActorClass _class, int _heroID = -1,bool isSortQuality=false)
    {
        // Closing HeroArrayWin and showing the panel here is what takes the window out of the
        // formation view.
        Singleton<UIWindowController>.Instance.CloseWindow("HeroArrayWin", true);
        heroListPanel.SetActive(true);
        btnFiltrate.gameObject.SetActive(true);

        currentShowClass = _class;
        List<int> _showList = new List<int>();
        // The returned list is filtered in place; the loop runs backward so RemoveAt does not
        // shift indices that are still to be visited.
        List<int> _allList = HeroModule.BizHero.SortOriginalHeroList();

        //_allList移除不符合的英雄id
        for (int i = _allList.Count - 1; i >= 0; i--)
        {
            if (!GeneralDefine.HeroListShow.Contains(_allList[i]))
            {
                _allList.RemoveAt(i);
            }
        }

        if (_heroID != -1)
        {
            _allList = SortGuideHeroList(_allList, _heroID);
        }
        else if (isSortQuality)
        {
            SortHeroListForQuality(ref _allList);
        }
        else
        {
            SortHeroList(ref _allList);
        }
        // ActorClass.none shows every remaining id; otherwise RefActor's int Class is compared
        // with the enum cast to int, and the sorted order is kept.
        if (_class == ActorClass.none)
        {
            _showList = _allList;
        }
        else
        {
            for (int i = 0; i < _allList.Count; i++)
            {
                if (RefActor.GetRefData(_allList[i]).Class == (int)_class)
                {
                    _showList.Add(_allList[i]);
                }
            }
        }

        heroListScrollRect.RefreshContent(_showList);       
    }
    /// <summary>
    /// The message arguments are ignored; only the current class and sort are reused.
    /// </summary>
    private void OnHeroActiveSuccess(params object[] _objs)
    {
        UpdateHeroList(currentShowClass, -1, isFiltrate);
    }
    /// <summary>
    /// Acts only when the window is fully Opened and returns true only then, so escape presses
    /// during opening or closing are reported as unhandled.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            OnBtn_Back();
            return true;
        }
        return false;
    }      
    /// <summary>
    /// 按已激活未激活排序
    /// </summary>
    /// <param name="_heroList"></param>
    private void SortHeroList(ref List<int> _heroList)
    {
        // Groups: unactivated heroes with shardCount at or above RefHeroStar needShard come first,
        // then activated heroes by fightPower descending and id ascending, then the remaining
        // unactivated heroes by shardCount descending and id ascending. Example: A activated with
        // power 500, B activated with 800, C unactivated with 40 of 30 shards, D unactivated with
        // 10 gives C, B, A, D.
        _heroList.Sort(delegate(int id1, int id2)
        {
            HeroModule.BoHeroInfoStruct hero1 = HeroModule.BizHero.GetBoHeroData(id1);
            HeroModule.BoHeroInfoStruct hero2 = HeroModule.BizHero.GetBoHeroData(id2);

            bool isEnough1 = !hero1.actived && (hero1.shardCount >= RefHeroStar.GetRefData(hero1.id).needShard);
            bool isEnough2 = !hero2.actived && (hero2.shardCount >= RefHeroStar.GetRefData(hero2.id).needShard);

            if (isEnough1 && !isEnough2)
            {
                return -1;
            }
            else if (!isEnough1 && isEnough2)
            {
                return 1;
            }
            else if (hero1.actived && hero2.actived)
            {
                if (hero1.fightPower < hero2.fightPower)
                {
                    return 1;
                }
                else if (hero1.fightPower > hero2.fightPower)
                {
                    return -1;
                }
                else if (hero1.id < hero2.id)
                {
                    return -1;
                }
                else if (hero1.id > hero2.id)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            else if (!hero1.actived && !hero2.actived)
            {
                if (hero1.shardCount > hero2.shardCount)
                {
                    return -1;
                }
                else if (hero1.shardCount < hero2.shardCount)
                {
                    return 1;
                }
                else if (hero1.id < hero2.id)
                {
                    return -1;
                }
                else if (hero1.id > hero2.id)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            else if (hero1.actived && !hero2.actived)
            {
                return -1;
            }
            else if (!hero1.actived && hero2.actived)
            {
                return 1;
            }
            return 0;
        });
    }    
    /// <summary>
    /// Same groups as SortHeroList, but activated heroes compare by quality descending, then
    /// starLv/10 descending, then fightPower and id. The integer division buckets star levels by
    /// tens: 25 and 29 both give 2 and fall through to fightPower, while 31 gives 3 and ranks above
    /// them.
    /// </summary>
    private void SortHeroListForQuality(ref List<int> _heroList)
    {
        _heroList.Sort(delegate(int id1, int id2)
        {
            HeroModule.BoHeroInfoStruct hero1 = HeroModule.BizHero.GetBoHeroData(id1);
            HeroModule.BoHeroInfoStruct hero2 = HeroModule.BizHero.GetBoHeroData(id2);
            RefHeroStar star1 = RefHeroStar.GetRefData(hero1.id);
            RefHeroStar star2 = RefHeroStar.GetRefData(hero2.id);

            bool isEnough1 = !hero1.actived && (hero1.shardCount >= star1.needShard);
            bool isEnough2 = !hero2.actived && (hero2.shardCount >= star2.needShard);
            int star1Quality = star1.quality;
            int star2Quality = star2.quality;
            int star1StarLv = star1.starLv/10;
            int star2StarLv = star2.starLv / 10;
            if (isEnough1 && !isEnough2)
            {
                return -1;
            }
            else if (!isEnough1 && isEnough2)
            {
                return 1;
            }
            else if (hero1.actived && hero2.actived)
            {
                if (star1Quality > star2Quality)
                {
                    return -1;
                }
                else if (star1Quality < star2Quality)
                {
                    return 1;
                }
                else if (star1StarLv > star2StarLv)
                {
                    return -1;
                }
                else if (star1StarLv < star2StarLv)
                {
                    return 1;
                }
                else if (hero1.fightPower < hero2.fightPower)
                {
                    return 1;
                }
                else if (hero1.fightPower > hero2.fightPower)
                {
                    return -1;
                }
                else if (hero1.id < hero2.id)
                {
                    return -1;
                }
                else if (hero1.id > hero2.id)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            else if (!hero1.actived && !hero2.actived)
            {
                if (hero1.shardCount > hero2.shardCount)
                {
                    return -1;
                }
                else if (hero1.shardCount < hero2.shardCount)
                {
                    return 1;
                }
                else if (hero1.id < hero2.id)
                {
                    return -1;
                }
                else if (hero1.id > hero2.id)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            else if (hero1.actived && !hero2.actived)
            {
                return -1;
            }
            else if (!hero1.actived && hero2.actived)
            {
                return 1;
            }
            return 0;
        });
    }    
    #endregion
}
