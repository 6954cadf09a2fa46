/*
 * Lets a player pick which of up to three heroes to switch to in a guild war while a relive
 * countdown runs. GuildWarChooseHeroBiz carries three hero slots and a callback; an instance id of
 * -1 marks an empty slot. GuildWarChooseHeroWin reads the biz in OnPreOpen, shows one HeroPanel
 * per filled slot, and wires each panel click to DoSwitchHero with that slot's instance id. Update
 * refreshes the countdown once per second, and OnPreClose clears every panel's handlers and
 * portrait so the next open starts clean.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 公会战内需要对象。
/// </summary>
public class GuildWarChooseHeroBiz : CatBizBase {

    /// <summary>
    /// Receives the instance id of the hero the player clicked.
    /// </summary>
    private System.Action<ushort> doSwitchHero;

    private bool begin = false;
    private float reliveTime = 0;
    /// <summary>
    /// Starts as the first slot's instance id; the window highlights the slot whose id matches it,
    /// but only while IsBegin is true.
    /// </summary>
    private int lastSelectedHeroInstId = -1;

    /// <summary>
    /// -1 means the slot holds no hero, and the window hides that slot's panel.
    /// </summary>
    private int hero01InstId = -1;
    private int hero02InstId = -1;
    private int hero03InstId = -1;

    private int hero01Id;
    private int hero02Id;
    private int hero03Id;

    /// <summary>
    /// Shown on the panel as plain digits.
    /// </summary>
    private uint hero01Power;
    private uint hero02Power;
    private uint hero03Power;

    public GuildWarChooseHeroBiz(bool _begin, float _reliveTime, int _hero01InstId, 
        int _hero02InstId, int _hero03InstId, int _hero01Id, int _hero02Id, int _hero03Id, 
            uint _hero01Power, uint _hero02Power, uint _hero03Power, System.Action<ushort> _doSwitchHero)
    {
        CatDebugger.Log("<color=blue>GuildWarChooseHeroBiz.GuildWarChooseHeroBiz(...)</color>");
        this.begin = _begin;
        this.reliveTime = _reliveTime;
        lastSelectedHeroInstId = _hero01InstId;
        hero01InstId = _hero01InstId;
        hero02InstId = _hero02InstId;
        hero03InstId = _hero03InstId;

        hero01Id = _hero01Id;
        hero02Id = _hero02Id;
        hero03Id = _hero03Id;

        hero01Power = _hero01Power;
        hero02Power = _hero02Power;
        hero03Power = _hero03Power;

        // Subscribed with +=, so the field holds only this callback when the object is new.
        this.doSwitchHero += _doSwitchHero;
    }

    public bool IsBegin
    {
        get
        {
            return begin;
        }
        set
        {
            begin = value;
        }
    }
    public float ReliveTime 
    {
        get
        {
            return reliveTime;
        }
        set
        {
            reliveTime = value;
        }
    }
    public int LastSelectedHeroInstId
    {
        get
        {
            return lastSelectedHeroInstId;
        }
        set
        {
            lastSelectedHeroInstId = value;
        }
    }
    public int Hero01InstId
    {
        get
        {
            return hero01InstId;
        }
    }
    public int Hero02InstId
    {
        get
        {
            return hero02InstId;
        }
    }
    public int Hero03InstId
    {
        get
        {
            return hero03InstId;
        }
    }

    public int Hero01Id
    {
        get
        {
            return hero01Id;
        }
    }

    public int Hero02Id
    {
        get
        {
            return hero02Id;
        }
    }

    public int Hero03Id
    {
        get
        {
            return hero03Id;
        }
    }

    public uint Hero01Power
    {
        get
        {
            return hero01Power;
        }
    }

    public uint Hero02Power
    {
        get
        {
            return hero02Power;
        }
    }

    public uint Hero03Power
    {
        get
        {
            return hero03Power;
        }
    }

    /// <summary>
    /// The id is already narrowed to ushort by the caller; without a callback, the click only logs
    /// an error.
    /// </summary>
    public void DoSwitchHero(ushort _heroInstId)
    {
        if (doSwitchHero != null)
        {
            doSwitchHero(_heroInstId);
        }
        else
        {
            CatDebugger.LogError("GuildWarChooseHeroBiz.DoSwitchHero，doSwitchHero == null");
        }
    }

}

public class GuildWarChooseHeroWin : UIBaseWindow {

    private GuildWarChooseHeroBiz biz;
    private Text txtTimeSecLeft;
    private HeroPanel[] arrHeroPanels;
    /// <summary>
    /// Seconds gathered from deltaTime since the last countdown refresh.
    /// </summary>
    private float updateTime;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        txtTimeSecLeft = gameObject.GetChildControl<Text>("Go_Title/Txt_Time");
        arrHeroPanels = new HeroPanel[3];
        for (int i = 0; i < 3; i++)
        {
            // Panels are found by 1-based child names Go_Player1 to Go_Player3 and stored at index
            // 0 to 2.
            GameObject panelObject = transform.Find("Go_PlayerInfo/Go_Player"+(i+1)).gameObject;
            arrHeroPanels[i] = new HeroPanel(panelObject);
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        biz = windowBiz as GuildWarChooseHeroBiz;
        // Whole seconds left are truncated: ReliveTime 12.7 at Time.time 10.0 gives 2.7, shown as
        // "2"; once past ReliveTime it shows "0".
        if (Time.time > biz.ReliveTime)
        {
            txtTimeSecLeft.text = "0";
        }
        else
        {
            txtTimeSecLeft.text = ((int)(biz.ReliveTime - Time.time)).ToString();
        }

        // A filled slot re-activates its panel, since an earlier open may have hidden it.
        if (biz.Hero01InstId != -1)
        {
            arrHeroPanels[0].SetActivity(true);
            // The name comes from the actor reference row for the hero id. The panel is marked
            // selected only when it is the last selected slot and the fight has begun.
            arrHeroPanels[0].DisplayHeroInfo(biz.Hero01Id, RefLanguage.GetLanguage(RefActor.GetRefData(biz.Hero01Id).Name).Content, 
                biz.Hero01Power, (biz.LastSelectedHeroInstId == biz.Hero01InstId && biz.IsBegin), 
                () => 
                {
                    biz.DoSwitchHero((ushort)biz.Hero01InstId);
                }
            );
        }
        else
        {
            // Same effect as SetActivity(false); DisplayHeroInfo is not called, so this panel gets
            // no click handler.
            arrHeroPanels[0].parent.SetActive(false);
        }

        if (biz.Hero02InstId != -1)
        {
            arrHeroPanels[1].SetActivity(true);
            arrHeroPanels[1].DisplayHeroInfo(biz.Hero02Id, RefLanguage.GetLanguage(RefActor.GetRefData(biz.Hero02Id).Name).Content,
                biz.Hero02Power, (biz.LastSelectedHeroInstId == biz.Hero02InstId && biz.IsBegin),
                () => 
                {
                    biz.DoSwitchHero((ushort)biz.Hero02InstId);
                }
            );
        }
        else
        {
            arrHeroPanels[1].parent.SetActive(false);
        }

        if (biz.Hero03InstId != -1)
        {
            arrHeroPanels[2].SetActivity(true);
            arrHeroPanels[2].DisplayHeroInfo(biz.Hero03Id, RefLanguage.GetLanguage(RefActor.GetRefData(biz.Hero03Id).Name).Content,
                biz.Hero03Power, (biz.LastSelectedHeroInstId == biz.Hero03InstId && biz.IsBegin),
                () => 
                {
                    biz.DoSwitchHero((ushort)biz.Hero03InstId);
                }
            );
        }
        else
        {
            arrHeroPanels[2].parent.SetActive(false);
        }
    }

    protected override void OnPreClose()
    {
        // Clears every panel, hidden ones included; Clear on a panel that was never filled only
        // empties already empty handlers.
        for (int i = 0; i < arrHeroPanels.Length; i++)
        {
            arrHeroPanels[i].Clear();
        }

        base.OnPreClose();
    }


    protected override void Update()
    {
        base.Update();
        updateTime += Time.deltaTime;
        // Refreshes about once per second. Resetting to 0 drops any overshoot, so 1.02 s of
        // gathered time starts the next second at 0.
        if (updateTime >= 1)
        {
            updateTime = 0;
            // Update can run before OnPreOpen has set biz.
            if (biz != null)
            {
                if (Time.time > biz.ReliveTime)
                {
                    txtTimeSecLeft.text = "0";
                }
                else
                {
                    txtTimeSecLeft.text = ((int)(biz.ReliveTime - Time.time)).ToString();
                }

             }
        }
    }

    /// <summary>
    /// Wraps one slot's GameObject, which carries the Button itself, with name, power, a selection
    /// marker and a mount point for a portrait.
    /// </summary>
    private class HeroPanel
    {
        public GameObject parent = null;

        private Button btnSelect = null;
        private Text txtHeroName = null;
        private Text txtHeroPower = null;
        private Transform trfHeroPosition = null;
        private GameObject goSelected;
        private GameObject goCharactor = null;
        private System.Action onClickAction;

        /// <summary>
        /// Child paths are relative to the slot object; a missing Go_Hero or Img_Select child fails
        /// here.
        /// </summary>
        public HeroPanel(GameObject _parent)
        {
            parent = _parent;
            btnSelect = parent.GetComponent<Button>();
            txtHeroName = parent.GetChildControl<Text>("Txt_Name");
            txtHeroPower = parent.GetChildControl<Text>("Go_Power/Txt_Power");
            trfHeroPosition = parent.transform.Find("Go_Hero");
            goSelected = parent.transform.Find("Img_Select").gameObject;
        }

        public void SetActivity(bool _activity)
        {
            parent.SetActive(_activity);
        }

        public void DisplayHeroInfo(int _heroId, string _heroName, uint _power, bool _selected, System.Action _onClickAction)
        {
            // Both the action and the listener are added, not replaced, so Clear must run between
            // displays or one click would fire several switches.
            onClickAction += _onClickAction;
            btnSelect.onClick.AddListener(OnSelectBtnClick);
            txtHeroName.text = _heroName;
            txtHeroPower.text = _power.ToString();
            goSelected.SetActive(_selected);


            // Any earlier portrait is destroyed before a new one is made, so only one stays under
            // Go_Hero.
            if (goCharactor != null)
            {
                UnityEngineExtends.Destroy(goCharactor);
                goCharactor = null;
            }
            // The portrait prefab is named by hero id, e.g. hero 1005 loads "HeroPortrait_1005";
            // if it does not load, the slot shows no portrait.
            GameObject goPrefeb = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("HeroPortrait_" + _heroId, false, true);
            if (goPrefeb != null)
            {
                goCharactor = Object.Instantiate(goPrefeb);
                // Snapped to the mount point with zero offset, no rotation and unit scale.
                goCharactor.transform.SetParentEx(trfHeroPosition, Vector3.zero, Quaternion.identity, Vector3.one);
                goCharactor.SetActive(true);
            }
        }

        private void OnSelectBtnClick()
        {
            if (onClickAction != null)
            {
                onClickAction();
            }
        }

        /// <summary>
        /// Undoes both halves of DisplayHeroInfo's wiring and destroys the portrait, leaving the
        /// panel ready for the next open.
        /// </summary>
        public void Clear()
        {
            onClickAction = null;
            btnSelect.onClick.RemoveAllListeners();
            if (goCharactor != null)
            {
                UnityEngineExtends.Destroy(goCharactor);
                goCharactor = null;
            }
        }

    }

}
