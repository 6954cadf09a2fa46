/*
 * Shows one row of an infinitely scrolling list of candidate equipment and lets the player pick
 * it. Init binds the row to a HeroEquip: it drops earlier subscriptions, then listens to the row's
 * own HeroEquip property to redraw icon, frame, recommend badge, wearer portrait, name, slot and
 * levels, and to the item manager's shared SelectedCandidateEquip to switch the highlighted
 * background. A click writes this row's equip into that shared value, so every bound row
 * re-evaluates its highlight. When the scroll view recycles the row, DoFirstToLast or
 * DoLastToFirst fetch the neighbouring equip and rebind or hide it. Awake must run before Init,
 * since it creates the HeroEquip property and finds the child objects.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UniRx;

public class CandidateEquipControl : CandidateEquipInfiniteItem {

    /// <summary>
    /// Filled in Awake from the children Img_Star1 to Img_Star5 under Go_Star; RefreshStarLevel
    /// sets a sprite on all five.
    /// </summary>
    Image[] Img_StarList = new Image[5];

    GameObject Go_BG;
    /// <summary>
    /// OnBeSelected switches Go_BG and goBGSelected as an opposite pair, so exactly one of them is
    /// active after it runs.
    /// </summary>
    GameObject goBGSelected;

    GameObject __StarRoot;

    public Image imgEquipIcon;
    public Image imgQualityFrame;

    public GameObject goHeroIcon;
    public HeroPortraitCtrlSimple heroProtrait;
    public Image Img_Recommend;

    public Text txtEquipName;
    public Text txtEquipSlot;
    public Text txtImporvedeLevel;
    public Text Txt_RefineLvl;

    Button button;

    /// <summary>
    /// Subscriptions made by the latest Init; the next Init or UnInit disposes and clears them, so
    /// a recycled row stops reacting to an equip it no longer shows.
    /// </summary>
    List<IDisposable> subscribe = new List<IDisposable>();

    ReactiveProperty<HeroEquip> heroEquip;
    public ReactiveProperty<HeroEquip> HeroEquip
    {
        get
        {
            return heroEquip;
        }
        private set
        {
            heroEquip = value;
        }
    }

    public void Init(HeroEquip _heroEquip)
    {
        // The value is set before subscribing, so the HeroEquip subscription below calls
        // OnShowEquip at once with this equip, because a UniRx ReactiveProperty passes its current
        // value to a new subscriber.
        this.HeroEquip.Value = _heroEquip;
        // Disposing the old subscriptions first keeps a recycled row from stacking handlers and
        // redrawing itself for every equip it has shown.
        for (int i = subscribe.Count - 1; i >= 0; i--)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
        subscribe.Add(this.HeroEquip.Subscribe(x =>
        {
            OnShowEquip(x);
        }));
        subscribe.Add(Singleton<ItemManager>.Instance.SelectedCandidateEquip.Subscribe(x =>
        {
            OnBeSelected(x);
        }));

        // Removing listeners before adding keeps a single OnClick per click however many times
        // Init runs.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(OnClick);
    }

    /// <summary>
    /// Detaches the row from the button and both reactive sources; the visuals already drawn stay
    /// as they are.
    /// </summary>
    public void UnInit()
    {
        button.onClick.RemoveAllListeners();
        for (int i = subscribe.Count - 1; i >= 0; i--)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
    }

    protected override void Awake()
    {
        base.Awake();
        button = GetComponent<Button>();

        // Created here with no value; Init only sets its Value, so calling Init before Awake would
        // hit a null property.
        this.HeroEquip = new ReactiveProperty<HeroEquip>();

        Go_BG = transform.Find("Go_BG").gameObject;
        goBGSelected = transform.Find("Go_BGSelected").gameObject;

        __StarRoot = this.gameObject.GetChildControl<Transform>("Go_Star").gameObject;

        for (int i = 0; i < Img_StarList.Length; i++)
        {
            Img_StarList[i] = UGUITool.GetChildControl<Image>(__StarRoot, string.Format("Img_Star{0}", (i + 1)));
        }
    }

    void OnClick()
    {
        // Every row subscribed in Init receives this value through OnBeSelected, so the previously
        // selected row turns its highlight off as this one turns on.
        Singleton<ItemManager>.Instance.SelectedCandidateEquip.Value = this.HeroEquip.Value;
    }

    void OnShowEquip(HeroEquip _candidateEquip)
    {
        // A null equip returns early and leaves the row's previous visuals in place.
        if (null == _candidateEquip)
        {
            return;
        }
        if (null == Singleton<ItemManager>.Instance.CandidateEquipList.Value)
        {
            Img_Recommend.gameObject.SetActive(false);
        }
        else
        {
            // The badge shows only when the manager's recommended equip for this slot, given the
            // equip currently on show, exists and has the same InstanceId as this row.
            HeroEquip RecommendEquip = Singleton<ItemManager>.Instance.GetRecommendEquip((EquipmentType)_candidateEquip.refEquipData.Slot, Singleton<ItemManager>.Instance.CurShowEquip.Value);
            Img_Recommend.gameObject.SetActive((null != RecommendEquip) && (_candidateEquip.InstanceId == RecommendEquip.InstanceId));
        }

        RefUniformItem UniformRefdata = _candidateEquip.Item.UniformRefdata;
        if (!string.IsNullOrEmpty(UniformRefdata.Icon))
        {
            RefIcon.SetSprite(imgEquipIcon, UniformRefdata.Icon);
            // The frame sprite name is built from the quality, so a Normal frame of quality 3
            // gives equipQualityFrame_3; any other frame type keeps the frame set earlier.
            switch ((ItemFrameType)UniformRefdata.FrameType)
            {
                case ItemFrameType.Normal:
                    RefIcon.SetSprite(imgQualityFrame, string.Format("equipQualityFrame_{0}", UniformRefdata.Quality));
                    break;
                case ItemFrameType.Shard:
                    RefIcon.SetSprite(imgQualityFrame, string.Format("shardQualityFrame_{0}", UniformRefdata.Quality));
                    break;
            }
        }

        // An equipped item shows its wearer's portrait, using the rank level read from that hero's
        // data by ActorID.
        if (_candidateEquip.IsEquiped)
        {
            goHeroIcon.SetActive(true);
            int equipedHero = _candidateEquip.ActorID;
            int HeroRankLevel = HeroModule.BizHero.GetBoHeroData(equipedHero).rankLevel;
            heroProtrait.SetContent(equipedHero, HeroRankLevel);

        }
        else
        {
            goHeroIcon.SetActive(false);
        }

        if (!string.IsNullOrEmpty(UniformRefdata.Name))
        {
            txtEquipName.text = GameMessage.GetLang(UniformRefdata.Name);
            txtEquipName.color = Constant.QualityColor[UniformRefdata.Quality];
        }

        if (!string.IsNullOrEmpty(_candidateEquip.refEquipData.TypeName))
        {
            txtEquipSlot.text = GameMessage.GetLang(_candidateEquip.refEquipData.TypeName);
        }

        // Slots 4 and 5 show PyxBreakLv as the plus-level and hide the stars; every other slot
        // shows RefineLv and the star row.
        if (4 == _candidateEquip.refEquipData.Slot || 5 == _candidateEquip.refEquipData.Slot)
        {
            RefreshRefineLevel(_candidateEquip.PyxBreakLv.Value, _candidateEquip.Item.UniformRefdata.Quality);
            __StarRoot.SetActive(false);
        }
        else
        {
            RefreshRefineLevel(_candidateEquip.RefineLv.Value, _candidateEquip.Item.UniformRefdata.Quality);
            RefreshStarLevel(_candidateEquip.StarLv.Value);
        }
        RefreshStrengthLevel(_candidateEquip.EnchantLvl.Value);

    }

    void OnBeSelected(HeroEquip _heroEquip)
    {
        // Compared with ==, so a null selection or any other equip gives the plain background.
        if (_heroEquip == this.HeroEquip.Value)
        {
            goBGSelected.SetActive(true);
            Go_BG.SetActive(false);
        }
        else
        {
            goBGSelected.SetActive(false);
            Go_BG.SetActive(true); ;
        }
    }

    void RefreshStarLevel(int _level)
    {
        // Below team level 30 the stars are hidden whatever the equip's star level.
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < 30)
        {
            __StarRoot.SetActive(false);
            return;
        }

        __StarRoot.SetActive(true);

        // Every 5 levels fill one tier across all five stars, and the remainder raises the first
        // stars by one tier, capped at 3. For example, level 7 gives star 1 and raisedStarCount 2, so stars
        // show 2,2,1,1,1.
        int star = _level / 5;
        int raisedStarCount = _level % 5;

        // Only raised stars are clamped at 3; the base tier is not. Level 14 gives star 2 and
        // raisedStarCount 4, so stars 1 to 4 get Icon_Star_Lv_3 and star 5 gets Icon_Star_Lv_2.
        for (int i = 0; i < 5; i++)
        {
            string starLvl = i >= raisedStarCount ? star.ToString() : Mathf.Clamp(star + 1, 0, 3).ToString();
            RefIcon.SetSprite(Img_StarList[i], string.Format("Icon_Star_Lv_{0}", starLvl));
        }
    }

    void RefreshRefineLevel(int _level, int _quality)
    {
        // Zero or negative levels show no text, and level 3 shows "+3"; the color follows the item
        // quality, not the level.
        Txt_RefineLvl.text = _level > 0 ? "+" + _level : string.Empty;
        Txt_RefineLvl.color = Constant.QualityColor[_quality];
    }

    void RefreshStrengthLevel(int _level)
    {
        // Only exactly 0 hides the label; any other value is shown through the EquipUpgradeLevel
        // language entry.
        if (_level == 0)
        {
            txtImporvedeLevel.gameObject.SetActive(false);
        }
        else
        {
            txtImporvedeLevel.gameObject.SetActive(true);
            txtImporvedeLevel.text = GameMessage.GetLang("EquipUpgradeLevel", _level);
        }
    }

    /// <summary>
    /// Runs when the scroll view moves this row from the front to the back; it takes the next
    /// equip, and a null means the list has ended, so the row is hidden rather than rebound.
    /// </summary>
    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        HeroEquip _heroEquip = candidateEquipScrollRect.GetNextItem();
        if (null == _heroEquip)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(true);
            Init(_heroEquip);
        }
    }

    /// <summary>
    /// Mirror of DoFirstToLast for scrolling the other way, taking the preceding equip from
    /// GetLastItem.
    /// </summary>
    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        HeroEquip _heroEquip = candidateEquipScrollRect.GetLastItem();
        if (null==_heroEquip)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(true);
            Init(_heroEquip);
        }
    }
}
