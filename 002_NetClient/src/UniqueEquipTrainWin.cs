/*
 * Shows a hero's unique weapon and lets the player advance it one level at a time, drawing every
 * figure from the RefUniqueWeaponConf rows that belong to the hero's actor id. OnInitGUI binds the
 * child controls by path, and AddSubscribe takes the UniqueEquipBiz and draws the panel once.
 * OnCurrentHeroChange redraws the name, stars, combo data, summed attributes, next-level bonus,
 * gold cost and materials each time it is called. A tap on the advance button runs the activation,
 * hero-level, gold and material checks in that order, then asks ItemManager to upgrade, with
 * UniqueUpEffect as the callback. A successful result blocks UI raycasts, plays effects in a
 * coroutine, redraws the panel and reopens raycasts, while isInshow records whether raycasts are
 * blocked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;


/// <summary>
/// The lifecycle hooks depend on their order: OnInitGUI must bind the controls before AddSubscribe
/// draws with them, and AddSubscribe must set biz before OnAfterOpen attaches HeroChangeEvent.
/// OnPreClose detaches the same handlers.
/// </summary>
public class UniqueEquipTrainWin : UIBaseWindow
{

    #region 控件

    //装备名称
    private Text Txt_EquipName;
    //装备等级
    private Text Txt_EquipLevel;
    //装备图标
    private Image Img_EquipIcon;
    //装备背景
    private Image Img_EquipBg;
    //装备背框
    private Image Img_EquipFrame;

    //装备感叹号
    private GameObject Go_Sign;
    //装备升星图片
    private Image[] SignList = new Image[3];
    //激活属性
    private Text Txt_ActivationAttribute;
    //锻造观察窗体
    private GameObject Go_EquipTrain;
    //材料列表
    private GameObject Go_UniqueItemList;
    //属性
    private GameObject Go_ArrtibuteLayout;
    //属性条
    AttributeStrip[] attributeStrip = new AttributeStrip[4];
    //装备道具列表
    private Go_UniqueItem[] uniqueItem = new Go_UniqueItem[5];

    //操作区域
    private GameObject Go_Operate;
    //升级按钮
    private Button Btn_Advance;
    //升级按钮图片
    private Image Img_Btn;
    //等级提示
    private Text Txt_LevelTip;

    //升级所需花费的金币背景
    private GameObject Go_Gold;
    //升级所需花费的金币
    private Text Txt_GoldNum;

    //顶级图片
    private GameObject Go_Max;

    //进阶材料
    private GameObject Go_Layout;
    //特效播放点
    private GameObject Go_EffectPoint;

    //自定义
    //属性
    Dictionary<ActorPropertyType, WeapProperty> weapPropertyDic = new Dictionary<ActorPropertyType, WeapProperty>(4);
    //英雄展示位置
    private GameObject heroShowPosition;










    #endregion


    #region 数据

    /// <summary>
    /// Cast from windowBiz in AddSubscribe; it supplies the actor id, the current weapon level, the
    /// hero level and the equipment id for every lookup, so no method here works before
    /// AddSubscribe.
    /// </summary>
    private UniqueEquipBiz biz;
    //下一个词条的ID
    private int NextCofID;
    //最大进阶限制等级
    private int maxLevel;
    //升级消耗金币
    private int CostGlod;
    //强化显示数据
    private RefUniqueWeaponConf nextconfinfo;

    //预览
    Button Btn_Preview;

    //combo图标
    private Image Img_Icon_Combo;
    //combo等级
    private Text Txt_Level_Combo;
    //combo数值
    private Text Txt_Num_Combo;
    //combo类型
    private Text Txt_Attribute_Combo;
    //combo伤害
    private Text Txt_Dmg_Combo;
    //激活属性
    private Text Txt_ComboAttribute;
    //当前
    private RefUniqueWeaponConf curCofInfo;
    #endregion

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        Txt_EquipName = UGUITool.GetChildControl<Text>(this.gameObject, "Go_UniqueEquipTrain/Go_EquipInfo/Go_EquipName/Txt_EquipName");
        Txt_EquipLevel = UGUITool.GetChildControl<Text>(this.gameObject, "Go_UniqueEquipTrain/Go_EquipInfo/Go_EquipName/Txt_EquipLevel");
        Img_EquipIcon = UGUITool.GetChildControl<Image>(this.gameObject, "Go_UniqueEquipTrain/Go_EquipInfo/Go_EquipIcon/Img_EquipIcon");
        Img_EquipBg = UGUITool.GetChildControl<Image>(this.gameObject, "Go_UniqueEquipTrain/Go_EquipInfo/Go_EquipIcon/Img_EquipBg");
        Img_EquipFrame = UGUITool.GetChildControl<Image>(this.gameObject, "Go_UniqueEquipTrain/Go_EquipInfo/Go_EquipIcon/Img_EquipFrame");
        Go_Sign = this.transform.Find("Go_UniqueEquipTrain/Go_EquipInfo/Go_EquipIcon/Go_Sign").gameObject;
        // The array sizes decide how many children are looked up: three stars named Img_Sign0 to
        // Img_Sign2, five material slots built from the Go_UniqueItem prefix with indexes 0 to 4,
        // and four attribute strips.
        for (int i = 0; i < SignList.Length; i++)
        {
            //图标遍历
            SignList[i] = Go_Sign.transform.Find(string.Format("Img_Sign{0}",i)).GetComponent<Image>();
        }
        Txt_ActivationAttribute = UGUITool.GetChildControl<Text>(this.gameObject, "Go_UniqueEquipTrain/Go_EquipTrain/Go_Attribute/Txt_ActivationAttribute");
        Go_EquipTrain = this.transform.Find("Go_UniqueEquipTrain/Go_EquipTrain").gameObject;
        Go_UniqueItemList = Go_EquipTrain.transform.Find("Go_UniqueItemList").gameObject;
        for (int i = 0; i < uniqueItem.Length ; i++)
        {
            //图标遍历
            uniqueItem[i] = Go_UniqueItemList.transform.Find(StringUtil.StringBuild("Go_UniqueItem", i)).GetComponent<Go_UniqueItem>();
        }
        Go_Operate = this.transform.Find("Go_UniqueEquipTrain/Go_Operate").gameObject;
        Btn_Advance = UGUITool.GetChildControl<Button>(this.gameObject, "Go_UniqueEquipTrain/Go_Operate/Btn_Advance");
        Img_Btn = UGUITool.GetChildControl<Image>(this.gameObject, "Go_UniqueEquipTrain/Go_Operate/Btn_Advance/Img_Btn");
        Txt_LevelTip = UGUITool.GetChildControl<Text>(this.gameObject, "Go_UniqueEquipTrain/Go_Operate/Btn_Advance/Txt_LevelTip");

        Go_Gold = this.transform.Find("Go_UniqueEquipTrain/Go_Operate/Go_Gold").gameObject;
        Txt_GoldNum = UGUITool.GetChildControl<Text>(Go_Gold, "Txt_GoldNum");

        //属性初始化
        Go_ArrtibuteLayout = this.transform.Find("Go_UniqueEquipTrain/Go_EquipInfo/Go_Attribute/Go_ArrtibuteLayout").gameObject;
        // Strip objects are numbered from one, so index i reads Go_Attribute{i+1}; index 0 binds
        // Go_Attribute1.
        for (int i = 0; i < attributeStrip.Length; i++)
        {
            //图标遍历
            attributeStrip[i] = new AttributeStrip(Go_ArrtibuteLayout.transform.Find(string.Format("Go_Attribute{0}", i + 1)).gameObject);
        }
        Go_Max = this.transform.Find("Go_UniqueEquipTrain/Go_Max").gameObject;
        Go_EffectPoint = this.transform.Find("Go_UniqueEquipTrain/Go_EffectPoint").gameObject;

        Btn_Preview = UGUITool.GetChildControl<Button>(this.gameObject, "Go_UniqueEquipTrain/Go_EquipInfo/Btn_Preview");
        Img_Icon_Combo = UGUITool.GetChildControl<Image>(this.gameObject, "Go_UniqueEquipTrain/Go_ComboAdvance/Go_Icon/Img_Icon");
        Txt_Level_Combo = UGUITool.GetChildControl<Text>(this.gameObject, "Go_UniqueEquipTrain/Go_ComboAdvance/Go_Icon/Txt_Level");
        Txt_Num_Combo = UGUITool.GetChildControl<Text>(this.gameObject, "Go_UniqueEquipTrain/Go_ComboAdvance/Go_ComboInfo/Go_InfoList/Go_Level/Txt_Num");
        Txt_Attribute_Combo = UGUITool.GetChildControl<Text>(this.gameObject, "Go_UniqueEquipTrain/Go_ComboAdvance/Go_ComboInfo/Go_InfoList/Go_Attribute/Txt_Attribute");
        Txt_Dmg_Combo = UGUITool.GetChildControl<Text>(this.gameObject, "Go_UniqueEquipTrain/Go_ComboAdvance/Go_ComboInfo/Go_InfoList/Go_Attribute/Txt_Num");
        Txt_ComboAttribute = UGUITool.GetChildControl<Text>(this.gameObject, "Go_UniqueEquipTrain/Go_EquipTrain/Go_Attribute/Txt_ComboAttribute");

    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // Redraws right away with the level held by biz, before OnAfterOpen hooks HeroChangeEvent,
        // so the panel is filled even if no change event fires.
        biz = windowBiz as UniqueEquipBiz;
        //英雄改变监听
        OnCurrentHeroChange(biz.UniqueEquiLevel);
        // Recolors the cost text each time the gold count publishes a value, compared against the
        // CostGlod last set by OnCurrentHeroChange.
        subscribe.Add(Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe(x =>
        {
            RefreshCostNumColor(x);
        }));
    }
    /// <summary>
    /// 金币刷新的时候判断颜色
    /// </summary>
    /// <param name="_vale"></param>
    private void RefreshCostNumColor(int _vale)
    {
        // Red when gold is short, white otherwise: with 500 gold and a cost of 800 the text turns
        // red, and at 800 or more it is white.
        Txt_GoldNum.color = _vale < CostGlod ? Constant.CatColorRed : Constant.CatColorWhite;
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_Advance.onClick.AddListener(BtnAdvanceOn_Click);
        //预览
        Btn_Preview.onClick.AddListener(Btn_Preview_OnClick);
        biz.HeroChangeEvent += OnCurrentHeroChange;
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        // Reopens raycasts if the window closes while an upgrade animation has them blocked, and
        // stops the evolution effect on the icon.
        StopAllEffect();
        biz.DisposeSubscribe();
        Btn_Advance.onClick.RemoveAllListeners();
        Btn_Preview.onClick.RemoveAllListeners();

        biz.HeroChangeEvent -= OnCurrentHeroChange;
    }
    //英雄切换
    private void OnCurrentHeroChange(int _value)
    {
        // Grays the advance button image when the current hero is not activated; the click handler
        // repeats this check, so the gray state is only visual.
        if (!HeroModule.BizHero.IsHeroActived(HeroModule.BizHero.GetCurrentHero()))
        {
            UGUITool.AddMissingComponent<ImageEffect>(Btn_Advance.transform.FindChild("Img_Btn")).BeginGray();
        }
        else 
        {
            UGUITool.AddMissingComponent<ImageEffect>(Btn_Advance.transform.FindChild("Img_Btn")).EndGray();
        }
        // The config row for the current weapon level; the star count, combo data, gold cost, hero
        // level requirement and materials below all come from this row.
        var id = RefUniqueWeaponConf.LevelGetQueWeaponID(biz.ActorId, _value);
        curCofInfo = RefUniqueWeaponConf.GetRefData(id);
        //图标配置文件
        RefUniformItem uItemInfo = RefUniformItem.GetRefdata(biz.UniqueEquipId);
        // Returns before any text is set when the item row is missing, but the gray state and
        // curCofInfo set above stay in effect.
        if (uItemInfo == null)
        {
            //配置表数据错误
            return;
        }
        //名字
        Txt_EquipName.text = GameMessage.GetLang(uItemInfo.Name);
        // Quality indexes Constant.QualityColor, so the name is recolored only for values from 1
        // to its length minus one; other values keep the previous color.
        if (curCofInfo.quality > 0 && curCofInfo.quality < Constant.QualityColor.Length)
        {
            Txt_EquipName.color = Constant.QualityColor[curCofInfo.quality];
        }
        //Lv.1    装备等级
        Txt_EquipLevel.gameObject.SetActive(curCofInfo.reallevel != 0);
        // A reallevel of 0 hides the level label instead of showing a zero.
        if (curCofInfo.reallevel != 0)
        {
            Txt_EquipLevel.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"), curCofInfo.reallevel);
            Txt_EquipLevel.color = Constant.QualityColor[curCofInfo.quality];
        }
        //图标设置
        RefIcon.SetSprite(Img_EquipIcon, curCofInfo.uniWeaponIcon);
        RefIcon.SetSprite(Img_EquipBg, $"equipQualityBG_{curCofInfo.quality}");
        RefIcon.SetSprite(Img_EquipFrame, $"equipQualityFrame_{curCofInfo.quality}");

        RefIcon.SetSprite(Img_Icon_Combo, curCofInfo.comboIconKey);
        //措施等级
        for (int i = 0; i < SignList.Length; i++)
        {
            //赋值
            if (i <curCofInfo.level)
            {
                // A star is lit for each of the first curCofInfo.level slots, with its sprite
                // chosen by quality minus one; with level 2, stars 0 and 1 show and star 2 is
                // hidden.
                RefIcon.SetSprite(SignList[i], $"UniqueEquipQuality{curCofInfo.quality-1}");
            }
            //级别
            SignList[i].gameObject.SetActive(i < curCofInfo.level);
        }
        //Lv.1
        Txt_Level_Combo.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"), curCofInfo.level+1);
        //Lv.1
        Txt_Num_Combo.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"), curCofInfo.level+1);
        //暴击率
        Txt_Attribute_Combo.text = GameMessage.GetLang(curCofInfo.comboTypeKey);
        //暴击率提升 
        Txt_Dmg_Combo.text = curCofInfo.comboDmgTotal.ToString();
        //激活属性
        Txt_ComboAttribute.text = string.Format("{0}+{1}", GameMessage.GetLang("UniqueWeaponTeamSkill"),
            curCofInfo.comboDmgAdd);
        //刷新属性数值
        weapPropertyDic.Clear();
        // Walks every level from the first row after the actor's initial weapon id up to
        // UniqueMaxLevel, reading the ids as consecutive integers, and folds them into one entry
        // per first attribute type.
        var eqid = RefUniqueWeaponConf.LevelGetInitWeaponID(biz.ActorId);
        maxLevel = RefGeneral.GetIntValue("UniqueMaxLevel",0);
        RefUniqueWeaponConf nextcofinfotemp = null;
        Dictionary<ActorPropertyType, WeapProperty> tempDic = new Dictionary<ActorPropertyType, WeapProperty>(4);
        for (int i = 0; i < maxLevel; i++)
        {
            eqid += 1;
            var cofinfo = RefUniqueWeaponConf.GetRefData(eqid);
            // The first level that grants an attribute type creates its entry, unlocked when that
            // level index is below _value, and records that row's level for display.
            if(!weapPropertyDic.ContainsKey(cofinfo.attributeList[0]))
            {
                var weapProperty = new WeapProperty(cofinfo.attributeList[0], cofinfo.isPercent, cofinfo.attrValue, i < _value, cofinfo.level);
                weapPropertyDic.Add(cofinfo.attributeList[0], weapProperty);
            }
            else
            {
                WeapProperty weaptemp;
                weapPropertyDic.TryGetValue(cofinfo.attributeList[0],out weaptemp );
                // Later levels add to an entry only if it is unlocked and the level itself is
                // reached. Example with _value 2 and three attack rows of 100, 150 and 200: index
                // 0 creates 100 unlocked, index 1 adds 150 for 250, and index 2 is skipped,
                // leaving 250.
                if(weaptemp.isunlock && i < _value)
                {
                    weaptemp.addValue = weaptemp.addValue + cofinfo.attrValue;
                    // Writes the updated entry back under the same key.
                    weapPropertyDic[cofinfo.attributeList[0]] = weaptemp;
                }
            }

            if (!tempDic.ContainsKey(cofinfo.attributeList[0]))
            {
                var weapProperty = new WeapProperty(cofinfo.attributeList[0], cofinfo.isPercent, cofinfo.attrValue,i < _value, cofinfo.level);
                tempDic.Add(cofinfo.attributeList[0], weapProperty);
            }
            else
            {
                WeapProperty weaptemp;
                tempDic.TryGetValue(cofinfo.attributeList[0], out weaptemp);
                weaptemp.addValue = weaptemp.addValue + cofinfo.attrValue;
                tempDic[cofinfo.attributeList[0]] = weaptemp;
            }
            nextcofinfotemp = cofinfo;
        }
        var list = new List<ActorPropertyType>(weapPropertyDic.Keys);
        //属性条设置
        for (int i = 0; i < attributeStrip.Length; i++)
        {
            // Fills one strip per distinct attribute type, at most four; strips past the number of
            // types are left as they were. Locked entries are gray. A percent entry shows addValue
            // times 0.01, so 250 reads "+ 2.5%", and a flat entry reads "+ 250".
            if (i < list.Count)
            {
                attributeStrip[i].Txt_Attribute.color = !weapPropertyDic[list[i]].isunlock ? Constant.UniquePropertyGray : Constant.CatColorWhite;
                //数值颜色
                attributeStrip[i].Txt_Num.color = !weapPropertyDic[list[i]].isunlock ? Constant.UniquePropertyGray : Constant.CatColorGreen;

                //属性类型
                attributeStrip[i].Txt_Attribute.text = GameMessage.GetLang(weapPropertyDic[list[i]].name);
                //等级
                if (attributeStrip[i].Txt_Level != null)
                {
                    // Not every strip has a level text, so it is checked before use.
                    attributeStrip[i].Txt_Level.color = !weapPropertyDic[list[i]].isunlock ? Constant.UniquePropertyGray : Constant.CatColorWhite;
                    attributeStrip[i].Txt_Level.text = string.Format("{0}{1}",GameMessage.GetLang("LvKey"),weapPropertyDic[list[i]].lv);
                }
                //属性数值
                attributeStrip[i].Txt_Num.text = weapPropertyDic[list[i]].ispercen == 1 ? string.Format("+ {0}%", weapPropertyDic[list[i]].addValue * 0.01) : string.Format("+ {0}",weapPropertyDic[list[i]].addValue);
                //保存属性类型
                attributeStrip[i].PropertyType = list[i];
            }
        }
       
        //进阶
        //顶级装备
        Go_Max.SetActive(biz.UniqueEquiLevel + 1 > maxLevel);
        //装备操作区
        Go_Operate.SetActive(biz.UniqueEquiLevel + 1 <= maxLevel);
        Go_EquipTrain.SetActive(biz.UniqueEquiLevel + 1 <= maxLevel);
        // At the last level the max marker replaces the operate and training areas and nothing
        // below runs. For example, level 10 with UniqueMaxLevel 10 counts as the last level, since
        // 11 exceeds 10. Cost, materials and CostGlod then keep their earlier values.
        if (biz.UniqueEquiLevel + 1 > maxLevel)
        {
            //顶级装备
            return;
        }

        // The training panel previews the next level's row: its first attribute and value are what
        // the advance will activate.
        NextCofID = RefUniqueWeaponConf.LevelGetQueWeaponID(biz.ActorId, _value + 1);
        nextconfinfo = RefUniqueWeaponConf.GetRefData(NextCofID);
        if (nextconfinfo == null)
        {
            return;
        }
        var property = RefProperties.GetRefData((int)nextconfinfo.attributeList[0]);
        if (property == null)
        {
            return;
        }
        // Uses the same percent rule as the strips: an attrValue of 900 with isPercent 1 reads 9%,
        // and otherwise 900.
        var attribute = nextconfinfo.isPercent == 1 ? string.Format("{0}%", nextconfinfo.attrValue * 0.01) : nextconfinfo.attrValue.ToString();
        //一级属 攻击 +900
        Txt_ActivationAttribute.text = string.Format("{0}+{1}",GameMessage.GetLang(property.Name),attribute);
        //消耗
        Txt_GoldNum.text = curCofInfo.costGold.ToString();
        //升级消耗
        CostGlod = curCofInfo.costGold;
        // The cost and the hero level requirement come from the current row, the same row
        // BtnAdvanceOn_Click checks, so the row for level n holds the price of going to n+1. Below
        // the requirement the button turns gray and shows the unlock level; otherwise it turns
        // blue.
        if (biz.Herolevel < curCofInfo.levelReq)
        {
            //英雄等级不足
            Txt_LevelTip.text = string.Format(GameMessage.GetLang("UniqueWeaponUnlockLevel"), curCofInfo.levelReq);
            //升级按钮置灰
            RefIcon.SetSprite(Img_Btn, "Btn_02_Gray_H");
        }
        else
        {
            //升级按钮蓝色
            RefIcon.SetSprite(Img_Btn, "Btn_02_blue_H");
            //等级文本
            Txt_LevelTip.text = GameMessage.GetLang("$Win_BuildingOperation_02");
        }


        // Slots are filled in order from the current row's material list; slots beyond its count
        // are hidden and reset, and materials past the fifth are not shown.
        for (int i = 0; i < uniqueItem.Length; i++)
        {
            if (i < curCofInfo.costItemList.Count)
            {
                uniqueItem[i].gameObject.SetActive(true);
                uniqueItem[i].InitInfo(curCofInfo.costItemList[i], curCofInfo.costItemNum[i],2);
            }
            else
            {
                uniqueItem[i].gameObject.SetActive(false);
                uniqueItem[i].SetItem();
            }
        }
    }
    /// <summary>
    /// True only from the moment UniqueUpEffect blocks raycasts until they are reopened, either by
    /// PlayLastEffect or by StopAllEffect on close.
    /// </summary>
    private bool isInshow;
    /// <summary>
    /// 动画结束恢复
    /// </summary>
    private void StopAllEffect()
    {
        if (isInshow)
        {
            isInshow = false;
            SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenRaycaster();
        }
        Singleton<SFXPlay>.Instance.Stop(Img_EquipIcon.gameObject, "E_WeaponEvolution_3");
    }
    /// <summary>
    /// 播放升级动画
    /// </summary>
    /// <param name="_isOk"></param>
    private void UniqueUpEffect(bool _isOk)
    {
        // A failed upgrade result does nothing, so raycasts stay open and no effect plays.
        if (_isOk)
        {
            isInshow = true;
            //禁止射线检测
            SingletonMonoBehaviour<UIRootTwoD>.Instance.ShutUpRaycaster();
            PlayEffect();
        }
    }
    /// <summary>
    /// 播放特效
    /// </summary>
    void PlayEffect()
    {
        //播放升级前动画
        for (int i = 0; i < uniqueItem.Length; i++)
        {
            // Plays an effect on each slot that holds a material, aimed at Go_EffectPoint, then
            // starts the closing sequence by name.
            if (i < curCofInfo.costItemList.Count)
            {
                uniqueItem[i].PlayEffect(Go_EffectPoint);
            }
        }
       StartCoroutine("PlayLastEffect");
    }
    /// <summary>
    /// 动画播放结束
    /// </summary>
    /// <returns></returns>
    IEnumerator PlayLastEffect()
    {

        //模板上显示武器
        Actor actor = HeroInfoWin.GetShowHero();
        // The show position is looked up once by scene path and cached in the field.
        if (heroShowPosition == null)
        {
            heroShowPosition = GameObject.Find("HeroExhibition/Hero_Position");
        }

        if (actor != null)
        {
            actor.transform.localEulerAngles = Vector3.zero;
        }
        // Rotations are reset to zero so the hero faces forward for the animation that plays next.
        heroShowPosition.transform.localEulerAngles = Vector3.zero;
        MsgSender.SendMsg(SendType.GradualePlayAnimation, "Idle_1");
        // Waits 1.25 s, plays the strengthen effect, switches to the Show animation, then waits
        // 1.2 s more, about 2.45 s in all before the panel is redrawn.
        yield return new WaitForSeconds(1.25f);
        var effectCtrl = Singleton<SFXPlay>.Instance.PlayUIEffect(Go_EffectPoint, "E_UI_SoulCraftStrength_8",1,true, WindowType.Flag);
        if(actor != null)
        {
            // Projects the hero's body position through the exhibition camera into UI space, then
            // sets z to 0 so the effect sits over the model.
            effectCtrl.transform.position = UI3DWidgetManager.WorldToUgui(actor.BodyRender.transform.position, GameObject.Find("HeroExhibition/HeroCamera").GetComponent<Camera>());
            effectCtrl.transform.localPosition = effectCtrl.transform.localPosition.SetZ(0);
        }
        MsgSender.SendMsg(SendType.GradualePlayAnimation, "Show");
        yield return new WaitForSeconds(1.2f);
        //刷新数值
        OnCurrentHeroChange(biz.UniqueEquiLevel);
        // The redraw uses the level biz now holds; the weapon is swapped and the success window
        // opened only while that level plus one is still within UniqueMaxLevel.
        if (biz.UniqueEquiLevel + 1 <= maxLevel)
        {
            //升级成功
            //切换武器并打开成功界面
            var refactor = RefActor.GetRefData(biz.ActorId);
            if (actor != null)
            {
                // curCofInfo was just refreshed, so the weapon quality shown is that of the new
                // level.
                actor.Changeweapon(refactor, RefUniqueWeaponConf.GetShowQuality(curCofInfo.quality));
                actor.ShowWeaponEffect(refactor, RefUniqueWeaponConf.GetShowQuality(curCofInfo.quality));
            }
            Singleton<UIWindowController>.Instance.OpenWindow("UniqueEquipUpgradeSuccessWin", biz);
        }
        //恢复射线检测
        SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenRaycaster();
        // Cleared after raycasts are reopened so a later close does not reopen them a second time.
        isInshow = false;
    }
    /// <summary>
    /// 进阶
    /// </summary>
    private void BtnAdvanceOn_Click()
    {
        // Runs before any check, so it applies to every tap, including taps that fail validation.
        UGUITool.IgnoreRaycast(Btn_Advance.gameObject, 0.5f);
        //判断当前英雄是否已激活
        if (!HeroModule.BizHero.IsHeroActived(HeroModule.BizHero.GetCurrentHero()))
        {
            //当前英雄没有激活
            GameMessage.TipsMessage(GameMessage.GetLang("UniqueWeaponUpGradeFail_01"), 200, 1);
            return;
        }
        // Re-reads the row for the level biz holds rather than using curCofInfo, so the checks use
        // the level at tap time.
        var curid = RefUniqueWeaponConf.LevelGetQueWeaponID(biz.ActorId, biz.UniqueEquiLevel);
        var cofinfo = RefUniqueWeaponConf.GetRefData(curid);
        if (biz.Herolevel < cofinfo.levelReq)
        {
            //英雄等级不足
            GameMessage.TipsMessage(GameMessage.GetLang("RuneHeroLack"), 200, 1);
            return;
        }
        // When gold is short, the resource purchase window opens instead of a tip, and the
        // material check does not run.
        if (Singleton<CurrencyMgr>.Instance.GoldCount.Value < cofinfo.costGold)
        {
            //金币不足
            IShopData shopdata = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
            //打开商城显示当前物品
            //金币不足
            //金币等不够飞到哪里都一样
            var purchaseBiz = new ItemPurchaseBiz(shopdata, 4004);
            Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", purchaseBiz);
            return;
        }
        //判断材料
        if(!CheckMaterial(cofinfo))
        {
            //材料不足
            GameMessage.TipsMessage(GameMessage.GetLang("MaterialLack"), 200, 1);
            // The upgrade request goes out only after all four checks pass, and its callback
            // decides whether the effects play.
            return;
        }
        //播放升级动画
        Singleton<ItemManager>.Instance.UpUniqueWeapon(biz.ActorId, UniqueUpEffect);
    }
    /// <summary>
    /// 检测进阶材料是否足够
    /// </summary>
    /// <param name="_curCofInfo"></param>
    /// <returns></returns>
    bool CheckMaterial(RefUniqueWeaponConf _curCofInfo)
    {
        //检测材料够不够
        for (int j = 0; j < _curCofInfo.costItemList.Count; j++)
        {
            //判断材料
            if (Singleton<ItemManager>.Instance.GetItemNum(_curCofInfo.costItemList[j]) < _curCofInfo.costItemNum[j])
            {
                // costItemList and costItemNum are read as parallel lists by index. The first
                // short material sets the static ItemAcquiringWayWin.ItemId before the window
                // opens, then the loop stops, so later shortages are not reported.
                ItemAcquiringWayWin.ItemId = _curCofInfo.costItemList[j];
                //打开道具获取系统
                Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin", null, null);

                return false;
            }
        } 
        // An empty material list passes.
        return true;
    }

    /// <summary>
    /// 预览
    /// </summary>
    void Btn_Preview_OnClick()
    {
        // Opens the preview window without passing biz.
        Singleton<UIWindowController>.Instance.OpenWindow("UniqueEquipShowWin");
    }
}
