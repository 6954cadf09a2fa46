/*
 * Shows one piece of equipment in a reusable row of the recycle selection list, and toggles
 * whether that piece is selected for recycling. When the owning scroll rect wraps a row from one
 * end to the other, DoFirstToLast or DoLastToFirst pulls the neighbouring equip from
 * EquipRecycleScrollRect and passes it to DisplayEquip. DisplayEquip looks up the child controls
 * the first time it gets a real equip, then fills the icon, quality frame, name, level, type and
 * stars. It reads the selection state from RecycleBiz's static list. Clicks change that list, and
 * the RecycleSelectChange message makes every registered row recheck its own highlight.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipRecycleInfiniteItem : InfiniteItem
{
    /// <summary>
    /// Cast with "as", so it is null when the owning scroll rect is not an EquipRecycleScrollRect.
    /// </summary>
    private EquipRecycleScrollRect equipRecycleScrollRect { get { return scrollRect as EquipRecycleScrollRect; } }

    private Button button;
    private Image imgBg;                        //底框  未选中  和 选中
    private GameObject goSelecetSign;           //选中对号
    private Image imgIcon;                      //装备icon 
    private Image imgFrame;                     //装备品质框
    private Image imgEquipBg;                   //装备BG
    private Text txtName;                       //装备名称
    private Text txtLevelAndType;               //强化等级  和 装备类型
    private StarPanel starPanel;                //星级
    /// <summary>
    /// Guards the one-time lookup of child controls done in BindController.
    /// </summary>
    private bool bindController = false;        
    private HeroEquip heroEquip;

    /// <summary>
    /// A null equip clears the row's click handler; the rest of the row keeps whatever it displayed before.
    /// </summary>
    public void DisplayEquip(HeroEquip _heroEquip)
    {
        heroEquip = _heroEquip;
        if (heroEquip == null)
        {
            if (button != null)
            {
                button.onClick.RemoveAllListeners();
            }
            return;
        }

        // Controls are looked up only here, so a row that has only ever received null has no
        // button yet; that is why the null branch checks button.
        if(!bindController)
        {
            BindController();
        }

        //是被被选中
        bool ifHas = RecycleBiz.HasSelect(heroEquip);
        SetSelected(ifHas);

        //icon
        RefIcon.SetSprite(imgIcon, _heroEquip.Item.UniformRefdata.Icon);
        //品质
        RefIcon.SetSprite(imgFrame, Constant.itemFrameKeySet[_heroEquip.Item.UniformRefdata.Quality]);
        RefIcon.SetSprite(imgEquipBg, Constant.itemBgKeySet[_heroEquip.Item.UniformRefdata.Quality]);

        //名称
        string name = GameMessage.GetLang(_heroEquip.Item.UniformRefdata.Name);
        // Slots 4 and 5 show PyxBreakLv as the suffix, and every other slot shows RefineLv. For
        // example, a name "X" with level 3 becomes "X+3", while a level of 0 or below leaves just
        // "X".
        if(heroEquip.refEquipData.Slot == 4 || heroEquip.refEquipData.Slot == 5)
        {
            txtName.text = _heroEquip.PyxBreakLv.Value <= 0 ? name : StringUtil.StringBuild(name, "+", _heroEquip.PyxBreakLv.Value.ToString());
        }
        else
        {
            txtName.text = _heroEquip.RefineLv.Value <= 0 ? name : StringUtil.StringBuild(name, "+", _heroEquip.RefineLv.Value.ToString());
        }
        
        //强化等级 和 类型
        string slotName = GameMessage.GetLang(_heroEquip.refEquipData.TypeName);
        // Builds the text from the LvKey label, the enchant level, four spaces and the localized
        // slot type name.
        txtLevelAndType.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), _heroEquip.EnchantLvl.Value , "    ", slotName);

        //星级
        starPanel.DisplayStar(_heroEquip.StarLv.Value);

        // The row is reused for many equips, so the old listener is removed first; this keeps
        // exactly one click handler bound to the current equip.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(delegate { OnClick(); });

        // Unregistering before registering stops repeated DisplayEquip calls on the same row from
        // stacking duplicate message handlers.
        WinMsg.UnregisterMsg(WinMsgType.RecycleSelectChange, OnSelectedItem);
        WinMsg.RegisterMsg(WinMsgType.RecycleSelectChange, OnSelectedItem);
    }

    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        // GetNext returns null when nothing is left below, and DisplayEquip then only clears the
        // click handler.
        HeroEquip heroEquip = equipRecycleScrollRect.GetNext();
        DisplayEquip(heroEquip);
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        HeroEquip heroEquip = equipRecycleScrollRect.GetLast();
        DisplayEquip(heroEquip);
    }

    private void BindController()
    {
        button = this.GetComponent<Button>();
        imgBg = gameObject.GetChildControl<Image>("Img_Win");
        goSelecetSign = transform.Find("Checkmark").gameObject;
        imgIcon = gameObject.GetChildControl<Image>("Go_EquipIcon/Img_ItemIcon");
        imgFrame = gameObject.GetChildControl<Image>("Go_EquipIcon/Img_QualityFrame");
        imgEquipBg = gameObject.GetChildControl<Image>("Go_EquipIcon/Img_ItemIBg");
        txtName = gameObject.GetChildControl<Text>("Go_EquipBaseInfo/Txt_EquipName");
        txtLevelAndType = gameObject.GetChildControl<Text>("Go_EquipStrengthInfo/Txt_LevelAndType");
        starPanel = new StarPanel();
        starPanel.BindController(transform.Find("Go_Star").gameObject);

        bindController = true;
    }

    /// <summary>
    /// Drops the message handler registered in DisplayEquip, so the message system no longer calls
    /// back into a destroyed row.
    /// </summary>
    protected override void OnDestroy()
    {
        WinMsg.UnregisterMsg(WinMsgType.RecycleSelectChange, OnSelectedItem);
    }

    /// <summary>
    /// AddSelect and RemoveSelect also broadcast RecycleSelectChange, so OnSelectedItem runs for
    /// this row too and sets the same state again.
    /// </summary>
    private void OnClick()
    {
        if (RecycleBiz.HasSelect(heroEquip))
        {
            RecycleBiz.RemoveSelect(heroEquip);
            SetSelected(false);
        }
        else
        {
            RecycleBiz.AddSelect(heroEquip);
            SetSelected(true);
        }
    }

    /// <summary>
    /// Ignores the message payload and rechecks this row's own equip, so any selection change
    /// refreshes every registered row.
    /// </summary>
    private void OnSelectedItem(params object[] _objs)
    {
        bool ifHas = RecycleBiz.HasSelect(heroEquip);
        SetSelected(ifHas);
    }

    private void SetSelected(bool _select)
    {
        // The background switches between the unselected and the selected sprite, and the
        // checkmark follows the same flag.
        RefIcon.SetSprite(imgBg, !_select ? "StationCandidateNormalBG" : "StationCandidateSelectedBG");
        goSelecetSign.SetActive(_select);
    }

    /// <summary>
    /// Controls the five star images named Img_Star1 to Img_Star5 under Go_Star.
    /// </summary>
    private class StarPanel
    {
        private GameObject parent;
        private Image[] imgStarSet;

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            imgStarSet = new Image[5];
            for(int i=0;i<imgStarSet.Length;i++)
            {
                imgStarSet[i] = parent.GetChildControl<Image>(string.Format("Img_Star{0}", i + 1));
            }
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        /// <summary>
        /// Shows the first _star images and hides the rest. For example, 3 shows stars 1 to 3 and
        /// hides 4 and 5; 0 or less hides all of them, and more than 5 shows all five.
        /// </summary>
        public void DisplayStar(int _star)
        {
            for(int i=0;i<imgStarSet.Length;i++)
            {
                if(i < _star)
                {
                    imgStarSet[i].gameObject.SetActive(true);
                }
                else
                {
                    imgStarSet[i].gameObject.SetActive(false);
                }
            }
        }

    }
}
