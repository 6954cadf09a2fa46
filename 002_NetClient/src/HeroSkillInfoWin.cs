/*
 * Shows one hero's skills in a Unity window: seven skill entries on the left, the selected skill's
 * details on the right, and arrows to step to the previous or next hero. OnInitGUI looks up every
 * control once. AddSubscribe takes the biz object from windowBiz and draws the first hero.
 * OnAfterOpen resets the scroll, rebinds the entries and attaches the button listeners, and
 * OnPreClose detaches them. Each SkillInfoCtrl entry maps its 1-based index to a skill id through
 * GetActorSkillId and reports clicks to BtnSkillView_OnClick, which clears the other highlights
 * and redraws the details. Everything after AddSubscribe reads biz, so it needs that assignment to
 * have happened first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeroSkillInfoWin : UIBaseWindow
{
    #region 界面组件

    /// <summary>
    /// Skill indices are 1-based and match entry i + 1 and the Go_Skill{n} child names. They choose
    /// the skill column in GetActorSkillId, the requirement text in RefreshSkillDetails and the
    /// type label in SkillInfoCtrl.Init.
    /// </summary>
    private const int MobaSkillIndex01 = 1;
    private const int MobaSkillIndex02 = 2;
    private const int RageSkillIndex01 = 3;
    private const int RageSkillIndex02 = 4;
    private const int RageSkillIndex03 = 5;
    private const int TeamSkillIndex = 6;
    private const int SpecialSkillIndex = 7;

    // 界面左侧的英雄Icon
    private GameObject goHeroInfo;
    private Image     imgHeroIcon;
    private Text      txtHeroName;

    // 界面左侧具体的技能按钮
    private GameObject             goSkillBtnList;   
    /// <summary>
    /// Seven entries, one per index constant, created once in OnInitGUI and reused for every hero.
    /// </summary>
    private SkillInfoCtrl[]        skillInfoCtrlArray;
    private GridLayoutGroup        gridSkillBtn;
    /// <summary>
    /// Setting its anchoredPosition to zero scrolls the skill list back to its start.
    /// </summary>
    private RectTransform          rectSkillBtnContent;//左侧用于滚动的包裹技能按钮的RectTransform

    

    // 界面右侧的技能描述
    private GameObject goSkillInfo;
    private Text       txtSkillName;
    private Text       txtCastRequirement;
    private Text       txtDescription;

    // 界面右侧具体的技能描述
    private GameObject goExtraEffect;
    private Text       txtExtraEffect;

    // 切换当前英雄的两个按钮
    private Button btnLastHero;
    private Button btnNextHero;

    // 关闭按钮
    private Button btnClose;

    #endregion

    /// <summary>
    /// Assigned with an as cast, so if windowBiz is some other type this becomes null and the first
    /// refresh throws.
    /// </summary>
    private HeroSkillInfoBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        #region 实例化UI组件
        // 初始化和英雄图标有关的资源
        goHeroInfo = transform.Find("Go_HeroSkill/Go_HeroIcon").gameObject;
        imgHeroIcon = goHeroInfo.GetChildControl<Image>("Img_HeroMask/Img_HeroIcon");
        txtHeroName = goHeroInfo.GetChildControl<Text>("Txt_HeroName");

        // 初始化和左侧显示的技能按钮有关的资源
        goSkillBtnList = transform.Find("Go_HeroSkill/Go_SkillList").gameObject;

        //滚动列表的Content也是包含技能的GridLayout
        gridSkillBtn = goSkillBtnList.GetChildControl<GridLayoutGroup>("Go_Scroll/Go_Grid");
        rectSkillBtnContent = gridSkillBtn.GetComponent<RectTransform>();

        //初始化所有技能信息的条目
        skillInfoCtrlArray = new SkillInfoCtrl[7];
        // Entry i is bound to child Go_Skill{i+1}, so i = 0 uses Go_Skill1 and matches
        // MobaSkillIndex01.
        for (int i = 0; i < skillInfoCtrlArray.Length; i++)
        {
            skillInfoCtrlArray[i] = new SkillInfoCtrl();
            // RelateControl attaches the entry's click listener, so it must run only once per
            // entry. OnPreClose clears only the callback, not this listener.
            skillInfoCtrlArray[i].RelateControl(goSkillBtnList.transform.Find(string.Format("Go_Scroll/Go_Grid/Go_Skill{0}", i+1)).gameObject);
        }

        // 初始化和右侧显示的技能详情有关的资源
        goSkillInfo = transform.Find("Go_HeroSkill/Go_SkillDetails").gameObject;
        txtSkillName       = goSkillInfo.GetChildControl<Text>("Go_SkillName/Txt_SkillName");
        txtCastRequirement = goSkillInfo.GetChildControl<Text>("Go_Layout/Go_Cd/Txt_Time");
        txtDescription     = goSkillInfo.GetChildControl<Text>("Go_Layout/Txt_Details");

        // This panel is shown or hidden per skill in RefreshSkillDetails, depending on whether the
        // skill has an extra effect.
        goExtraEffect = transform.Find("Go_HeroSkill/Go_SkillDetails/Go_Effect").gameObject;
        txtExtraEffect = goExtraEffect.GetChildControl<Text>("Txt_Details");

        btnLastHero = gameObject.GetChildControl<Button>("Go_HeroSkill/Btn_Arrow_L");
        btnNextHero = gameObject.GetChildControl<Button>("Go_HeroSkill/Btn_Arrow_R");

        btnClose    = gameObject.GetChildControl<Button>("Go_HeroSkill/Btn_Close");
        #endregion
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        rectSkillBtnContent.anchoredPosition = Vector2.zero;

        //初始化条目，将英雄的技能数据添加给对应的条目
        for (int i = 0; i < skillInfoCtrlArray.Length; i++)
        {
            // UnInit cleared every callback on the last close, so re-running Init here restores
            // them. Highlights are not touched here; RefreshAbstractInfo sets them.
            skillInfoCtrlArray[i].Init(biz.ActorId, i + 1, BtnSkillView_OnClick);
        }

        
        // Added on every open and removed with RemoveAllListeners in OnPreClose, so repeated open
        // and close cycles do not stack handlers.
        btnLastHero.onClick.AddListener(BtnLastHero_OnClick);
        btnNextHero.onClick.AddListener(BtnNextHero_OnClick);
        btnClose.onClick.AddListener(BtnClose_OnClick);
    }

    protected override void OnPreClose()
    {
        //注销条目
        for (int i = 0; i < skillInfoCtrlArray.Length; i++)
        {
            // With the callback cleared, an entry click during or after closing neither notifies
            // the window nor highlights itself.
            skillInfoCtrlArray[i].UnInit();
        }

        // 注销按钮的事件时要先于注销当前页面的反注册方法
        btnLastHero.onClick.RemoveAllListeners();
        btnNextHero.onClick.RemoveAllListeners();

        btnClose.onClick.RemoveAllListeners();

        base.OnPreClose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        biz = windowBiz as HeroSkillInfoBiz;

        //初始化显示
        RefreshAbstractInfo(biz.GetCurHeroSkillViewInfo());

        //显示技能详细信息
        RefreshSkillDetails(MobaSkillIndex01);
    }


    #region 界面响应事件

    /// <summary>
    /// The clicked entry calls this before highlighting itself, so the loop skips it by index and
    /// only clears the others. For example, clicking index 3 skips i = 2 and deselects any other
    /// entry that was selected.
    /// </summary>
    private void BtnSkillView_OnClick(int _skillIndex)
    {
        // 更新选中的技能按钮并通知技能按钮是否被选中
        for (int i = 0; i < skillInfoCtrlArray.Length; i++)
        {
            if (i + 1 != _skillIndex)
            {
                if (skillInfoCtrlArray[i].isSelected)
                {
                    skillInfoCtrlArray[i].Select(false);
                }
            }
        }
        RefreshSkillDetails(_skillIndex);
    }

    //点击上一个英雄按钮
    private void BtnLastHero_OnClick()
    {
        // 切换当前英雄时始终让技能按钮列表滚动至起点，并默认选中第一个技能
        rectSkillBtnContent.anchoredPosition = Vector2.zero;
        // The entries use _info.ActorId while RefreshSkillDetails uses biz.ActorId, so both must
        // name the same hero for the two sides to match.
        RefreshAbstractInfo(biz.GetLastHeroSkillViewInfo());
        RefreshSkillDetails(MobaSkillIndex01);
    }

    //点击下一个英雄按钮
    private void BtnNextHero_OnClick()
    {
        // 切换当前英雄时始终让技能按钮列表滚动至起点，并默认选中第一个技能
        rectSkillBtnContent.anchoredPosition = Vector2.zero;
        RefreshAbstractInfo(biz.GetNextHeroSkillViewInfo());
        RefreshSkillDetails(MobaSkillIndex01);
    }

    //点击关闭窗口按钮
    private void BtnClose_OnClick()
    {
        // The window is closed by its full type name.
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().FullName, true);
    }

    #endregion


    #region 界面逻辑

    private void RefreshAbstractInfo(HeroSkillInfoBiz.SkillViewInfo _info)
    {
        //初始化显示左侧条目
        for (int i = 0; i < skillInfoCtrlArray.Length; i++)
        {
            // Each entry is rebound to the new hero. Then only entry 0 is highlighted, matching
            // the MobaSkillIndex01 details that every caller draws next.
            skillInfoCtrlArray[i].Init(_info.ActorId, i + 1, BtnSkillView_OnClick);

            if (i == 0)
            {
                skillInfoCtrlArray[i].Select(true);
            }
            else
            {
                skillInfoCtrlArray[i].Select(false);
            }
        }

        //初始化显示英雄头像和名称
        RefIcon.SetSprite(imgHeroIcon, _info.HeroIconKey);
        txtHeroName.text = _info.HeroName;
    }

    //显示指定技能的详细信息
    private void RefreshSkillDetails(int _index)
    {
        //通过角色ID找到对应的技能表数据
        int _skillId = GetActorSkillId(biz.ActorId, _index);
        RefSkill _refSkill = RefSkill.GetRefData(_skillId);

        //技能名称
        string _lang = GameMessage.GetLang(_refSkill.SkillNameKey);
        
        // If the name text is empty, the previous skill's name stays on screen.
        if (!string.IsNullOrEmpty(_lang))
        {
            txtSkillName.text = GameMessage.GetLang(_refSkill.SkillNameKey);
        }


        //技能释放条件
        if (_index == MobaSkillIndex01 || _index == MobaSkillIndex02 || _index == SpecialSkillIndex)
        {
            // SkillCD is divided by 1000 and rounded to a whole number, so 7400 is shown as 7.
            txtCastRequirement.text = GameMessage.GetLang("SkillCdTime", Mathf.RoundToInt(_refSkill.SkillCD / 1000.0f));
        }
        else if (_index == RageSkillIndex01 || _index == RageSkillIndex02 || _index == RageSkillIndex03)
        {
            txtCastRequirement.text = GameMessage.GetLang("AngerNumber", _refSkill.AngerRequirement);
        }
        else if (_index == TeamSkillIndex)
        {
            txtCastRequirement.text = GameMessage.GetLang("TeamSkillCondition");
        }
        else
        {
            // Never reached for indices 1 to 7; any other index blanks the requirement.
            txtCastRequirement.text = string.Empty;
        }


        //技能描述
        string _dmg = string.Empty;
        _dmg = GameMessage.GetLang(_refSkill.SkillDes);

        //根据技能公式系数反算出实际伤害

        //查询服务器下发的属性列表
        Dictionary<ActorPropertyType, float> propertyDict = HeroModule.BizHero.GetPropertyDict(biz.ActorId);
        // The dictionary indexer throws if the server list lacks either attack key.
        float actorPhysicAtk = propertyDict[ActorPropertyType.PhysAtk];
        // Coefficients are stored scaled by 10000. With PhysAtk 200, PhyFix 15000, MagicAtk 100
        // and MagFix 5000, the result is 200 * 1.5 + 100 * 0.5 = 350.
        float skillPhysicParam = _refSkill.PhyFix / 10000.0f;
        float actorMagicAtk = propertyDict[ActorPropertyType.MagicAtk];
        float skillMagicParam = _refSkill.MagFix / 10000.0f;
        int actualDmg = Mathf.RoundToInt(actorPhysicAtk * skillPhysicParam + actorMagicAtk *skillMagicParam);

        string _sDmgTypeVal = string.Empty;
        // Any damage type without a case here leaves the type text empty.
        switch (_refSkill.SkillDmgType)
        {
            case SkillDmgType.PhysDmg:
            {
                _sDmgTypeVal = GameMessage.GetLang("SkillDamageTypePhysic");
                break;
            }
            case SkillDmgType.MagicDmg:
            {
                _sDmgTypeVal = GameMessage.GetLang("SkillDamageTypeMagic");
                break;
            }
            case SkillDmgType.Cure:
            {
                _sDmgTypeVal = GameMessage.GetLang("SkillDamageTypeCure");
                break;
            }
            case SkillDmgType.Both:
            {
                _sDmgTypeVal = GameMessage.GetLang("SkillDamageTypeBoth");
                break;
            }
        }

        // 表现物理和魔法的公式用换行来分开
        string _sDmgMultVal = string.Empty;
        string _format = GameMessage.GetLang("PhysicsAttackDescription");
        string _format02  = GameMessage.GetLang("MagicAttackDescription");
        // When both coefficients exceed the tiny threshold, both terms are shown. Otherwise a
        // positive physical coefficient shows the physical term alone, and every remaining case
        // shows the magic term, even when its coefficient is 0.00.
        if (skillPhysicParam > 0.00001f && skillMagicParam > 0.00001f)
        {
            // Coefficients are printed with two decimals and wrapped in the green rich-text color
            // tag, which the literal </color> closes.
            _sDmgMultVal = string.Format("{0}*{1}+{2}*{3}", _format, Constant.CatColorStringGreen + skillPhysicParam.ToString("f2") + "</color>", _format02, Constant.CatColorStringGreen + skillMagicParam.ToString("f2") + "</color>");
        }
        else if (skillPhysicParam > 0.0f)
        {
            _sDmgMultVal = string.Format("{0}*{1}",_format,Constant.CatColorStringGreen+ skillPhysicParam.ToString("f2") + "</color>");
        }
        else
        {
            _sDmgMultVal = string.Format("{0}*{1}",_format02,Constant.CatColorStringGreen+ skillMagicParam.ToString("f2") + "</color>");
        }

        if (!string.IsNullOrEmpty(_dmg))
        {
            // The localized description is a format string whose {0}, {1} and {2} receive the
            // colored damage, the damage type and the formula. If it is empty, the previous
            // description stays.
            txtDescription.text = string.Format(_dmg, Constant.CatColorStringGreen + actualDmg.ToString()+ "</color>", _sDmgTypeVal, _sDmgMultVal);
        }
        

        //额外效果
        string _extraEffect = _refSkill.SkillEffect;
        // The extra-effect panel is hidden when the skill has no effect key, so an earlier skill's
        // effect text is not left showing.
        if (string.IsNullOrEmpty(_extraEffect))
        {
            goExtraEffect.SetActive(false);
        }
        else
        {
            goExtraEffect.SetActive(true);
            txtExtraEffect.text = GameMessage.GetLang(_extraEffect);
        }
    }

    //通过角色ID和索引查询到角色对应的技能ID
    private static int GetActorSkillId(int _actorId, int _skillIndex)
    {
        // Indices outside 1 to 7 fall through the switch and return 0.
        RefActor _refActor = RefActor.GetRefData(_actorId);
        int                _skillId = 0;
        switch (_skillIndex)
        {
            case MobaSkillIndex01:
            {
                // Only the first two mobaSkillIds and the first three RageSkill_1_Ids are used, so
                // shorter arrays would throw here.
                _skillId = _refActor.mobaSkillIds[0];
                break;
            }
            case MobaSkillIndex02:
            {
                _skillId = _refActor.mobaSkillIds[1];
                break;
            }
            case RageSkillIndex01:
            {
                _skillId = _refActor.RageSkill_1_Ids[0];
                break;
            }
            case RageSkillIndex02:
            {
                _skillId = _refActor.RageSkill_1_Ids[1];
                break;
            }
            case RageSkillIndex03:
            {
                _skillId = _refActor.RageSkill_1_Ids[2];
                break;
            }
            case TeamSkillIndex:
            {
                _skillId = _refActor.TeamSkillId;
                break;
            }
            case SpecialSkillIndex:
            {
                _skillId = _refActor.OffsettingSkillId;
                break;
            }
        }
        return _skillId;
    }

    #endregion

    // 技能头像Icon，技能名称，技能类型
    // 封装一个包含技能界面条目中的逻辑方法
    private class SkillInfoCtrl
    {
        //技能的信息
        private Image        imgSkillIcon;
        private Text         txtSkillName;
        private Text         txtSkillType;
        private Button       btnSkillView;
        private GameObject   goSelected;

        //当前这一条是第几个技能
        private int skillIndex;
        //保存按钮被点击时的回调事件，回传点击了第几个技能
        private  Action<int> clickCallBack;

        /// <summary>
        /// 是否是点击过的
        /// </summary>
        public bool isSelected { get;private set; }


        //初始化该条目的所有控件
        public void RelateControl(GameObject _parent)
        {
            imgSkillIcon = _parent.GetChildControl<Image>("Img_SkillIcon");
            txtSkillName = _parent.GetChildControl<Text>("Txt_SkillName");
            txtSkillType = _parent.GetChildControl<Text>("Txt_SkillType");
            // The Button sits on the entry root itself, while the other controls are its children.
            btnSkillView = _parent.GetComponent<Button>();
            goSelected   = _parent.transform.Find("Img_Selected").gameObject;

            //添加点击事件
            btnSkillView.onClick.AddListener(BtnSkillView_OnClick);
        }


        //根据技能索引及英雄的ID初始化对应的条目
        public void Init(int _actorId,int _skillIndex,Action<int> _clickCallBack)
        {
            // Called at every open and on every hero change, so both the callback and the index
            // are replaced each time.
            clickCallBack = _clickCallBack;

            skillIndex = _skillIndex;

            //技能的Id
            int _skillId = HeroSkillInfoWin.GetActorSkillId(_actorId, _skillIndex);
            
            //查询技能对应的表
            var _refSkill = RefSkill.GetRefData(_skillId);

            //初始化图标
            RefIcon.SetSprite(imgSkillIcon, _refSkill.Icon);


            //初始化技能名称
            txtSkillName.text = GameMessage.GetLang(_refSkill.SkillNameKey);
            
            //初始化技能类型
            switch (_skillIndex)
            {
                // Indices 1 and 2 are labelled major, 3 to 5 anger, 6 team and 7 exclusive. Any
                // other index leaves the previous label.
                case MobaSkillIndex01:
                {
                    txtSkillType.text = GameMessage.GetLang("MajorSkill");
                }
                    break;
                case MobaSkillIndex02:
                {
                    txtSkillType.text = GameMessage.GetLang("MajorSkill");
                }
                    break;
                case RageSkillIndex01:
                {
                    txtSkillType.text = GameMessage.GetLang("AngerSkill");
                }
                    break;
                case RageSkillIndex02:
                {
                    txtSkillType.text = GameMessage.GetLang("AngerSkill");
                }
                    break;
                case RageSkillIndex03:
                {
                    txtSkillType.text = GameMessage.GetLang("AngerSkill");
                }
                    break;
                case TeamSkillIndex:
                {
                    txtSkillType.text = GameMessage.GetLang("TeamSkill");
                }
                    break;
                case SpecialSkillIndex:
                {
                    txtSkillType.text = GameMessage.GetLang("ExclusiveSkill");
                }
                    break;
            }
        }

        //注销点击回调
        public void UnInit()
        {
            // The button listener stays attached, but the null check in BtnSkillView_OnClick turns
            // later clicks into no-ops.
            clickCallBack = null;
        }


        //设置点击之后的按钮状态
        public void Select(bool _value)
        {
            // This is the only place isSelected is written, so the flag and the Img_Selected
            // highlight always change together.
            isSelected = _value;
            goSelected.SetActive(isSelected);
        }

        //通知是选中了哪个技能，会有回调函数通知父对象选中了哪个技能
        private void BtnSkillView_OnClick()
        {
            // The window is notified before this entry selects itself, so the window's loop sees
            // the old state but skips this entry by index. Without a callback the entry is not
            // highlighted either.
            if (clickCallBack != null)
            {
                clickCallBack(skillIndex);

                Select(true);
            }
        }
    }
}
