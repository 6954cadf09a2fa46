/*
 * Guild skill panel: lists ten GuildSkillItem entries, shows the details of the skill currently
 * selected in GuildSkillBiz, and lets the player learn its next level with guild medals and, for
 * some levels, gold. AddSubscribe gets the biz, builds the list, renders the selection and watches
 * the gold count. OnAfterOpen hooks the biz selection and guild-upgrade events to SelectSkillInfo
 * and GuildStudyRefresh, and OnPreClose removes those hooks. BtnLearnOnClick checks costs and
 * limits against the cached nextSkillData and isMaxLevel, then asks the biz to learn. On success
 * it replays the effect and re-renders the details.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 公会技能窗口
/// </summary>
public class GuildSkillWin : UIBaseWindow
{
        private Button btnClose;
        private Button btnLearn;
        /// <summary>
        /// Grows through LoadCtrl and is reused on each InitInfo call; items are never destroyed
        /// here.
        /// </summary>
        private List<GuildSkillItem> skillItemCtrlList = new List<GuildSkillItem>();
        private GameObject skillContainer;

        private Text txtLearnCost;
        private Text txtHave;
        private Image imgSkill;
        private Text txtName;
        private Text txtLevel;
        private Text txtlevelDescribe;
        private Text txtCurLevel;
        private Text txtNextLevel;
        private Text txtPropertyDescribe;
        private Text txtCurProperty;
        private Text txtNextProperty;
        private Text txtLevelMax;

        private GameObject goSkillBtn;
        private GameObject levelUpEffect;
        private GameObject propertyUpEffect;

        private GameObject goCostGold;
        private Text txtGoldHave;
        private Text txtGoldCost;

        protected override void OnInitGUI()
        {
            base.OnInitGUI();

            btnClose = UGUITool.GetChildControl<Button>(gameObject, "Btn_Close");
            // As with every path in this method, a path missing from the prefab leaves a null
            // control, or makes the transform.Find lines throw.
            btnLearn = UGUITool.GetChildControl<Button>(gameObject, "Go_Skill/Go_Btn/Go_LearnBtn/Btn_Learn");

            txtLearnCost = UGUITool.GetChildControl<Text>(gameObject, "Go_Skill/Go_Btn/Go_LearnBtn/Go_Cost/Txt_Cost");
            txtHave = UGUITool.GetChildControl<Text>(gameObject, "Go_Skill/Go_Btn/Go_LearnBtn/Go_Cost/Txt_Have");
            imgSkill =  UGUITool.GetChildControl<Image>(gameObject, "Go_Skill/Go_SkillInfo/Img_Skill");
            txtName = UGUITool.GetChildControl<Text>(gameObject, "Go_Skill/Go_SkillInfo/Txt_Name");
            txtLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_Skill/Go_SkillInfo/Txt_Level");
            txtlevelDescribe = UGUITool.GetChildControl<Text>(gameObject, "Go_Skill/Go_SkillInfo/Go_Level/Txt_levelDescribe");
            txtCurLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_Skill/Go_SkillInfo/Go_Level/Txt_CurLevel");
            txtNextLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_Skill/Go_SkillInfo/Go_Level/Txt_NextLevel");
            txtPropertyDescribe = UGUITool.GetChildControl<Text>(gameObject, "Go_Skill/Go_SkillInfo/Go_Info/Txt_PropertyDescribe");
            txtCurProperty = UGUITool.GetChildControl<Text>(gameObject, "Go_Skill/Go_SkillInfo/Go_Info/Txt_CurProperty");
            txtNextProperty = UGUITool.GetChildControl<Text>(gameObject, "Go_Skill/Go_SkillInfo/Go_Info/Txt_NextProperty");

            skillContainer = transform.Find("Go_SkillList/Go_SkillScrollRect/Content").gameObject;

            goSkillBtn = transform.Find("Go_Skill/Go_Btn").gameObject;
            levelUpEffect = transform.Find("Go_Skill/Go_SkillInfo/Go_Level/Img_").gameObject;
            propertyUpEffect = transform.Find("Go_Skill/Go_SkillInfo/Go_Info/Img_").gameObject;
            txtLevelMax = UGUITool.GetChildControl<Text>(gameObject, "Go_Skill/Go_SkillInfo/Go_Level/Txt_LevelMax");
            // The gold texts are found relative to goCostGold, so they follow that row wherever it
            // sits.
            goCostGold = transform.Find("Go_Skill/Go_Btn/Go_LearnBtn/Go_CostGold").gameObject;
            txtGoldHave = UGUITool.GetChildControl<Text>(goCostGold, "Txt_Have");
            txtGoldCost = UGUITool.GetChildControl<Text>(goCostGold, "Txt_Cost");
        }

        /// <summary>
        /// The two biz event handlers use biz, which AddSubscribe assigns. Each += here is paired
        /// with a -= in OnPreClose, so repeated opens do not duplicate handlers.
        /// </summary>
        protected override void OnAfterOpen()
        {
            base.OnAfterOpen();

            btnClose.onClick.AddListener(BtnCloseOnClick);
            btnLearn.onClick.AddListener(BtnLearnOnClick);
            biz.SkillSelectChangedEvent += SelectSkillInfo;
            biz.GuildSkillUpgradeEvent += GuildStudyRefresh;
        }

        protected override void OnPreClose()
        {
            base.OnPreClose();
            StopEffect();
            btnClose.onClick.RemoveAllListeners();
            btnLearn.onClick.RemoveAllListeners();
            biz.SkillSelectChangedEvent -= SelectSkillInfo;
            biz.GuildSkillUpgradeEvent -= GuildStudyRefresh;
        }

        protected override void AddSubscribe()
        {
            base.AddSubscribe();
            biz = windowBiz as GuildSkillBiz;
            InitInfo();
            SelectSkillInfo();
            // The subscription is kept in subscribe alongside the base class's others. It fires
            // OnGuildCountChange whenever the gold count changes.
            subscribe.Add(Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe(x => { OnGuildCountChange(x); }));
        }

        /// <summary>
        /// Ignores its argument and re-reads GoldCount. It reads nextSkillData, which
        /// SelectSkillInfo has already set because AddSubscribe calls it before subscribing.
        /// </summary>
        void OnGuildCountChange(int _vale)
        {
                txtGoldHave.text = Singleton<CurrencyMgr>.Instance.GoldCount.Value.ToString();
                txtGoldHave.color = nextSkillData.CostGold > Singleton<CurrencyMgr>.Instance.GoldCount.Value ? Constant.CatColorRed : Constant.CatColorWhite;
        }

        /// <summary>
        /// Rewrites only the level label after a guild upgrade, leaving the rest of the details as
        /// they were.
        /// </summary>
        private void GuildStudyRefresh()
        {
            int selectID = biz.GetSelectID();
            int currentLevel = biz.GetOwnSkillLevel(selectID);
            int upgradeLevel = biz.GetGuildSkillLevel(selectID);
            txtLevel.text = selectID == 10
                ? StringUtil.StringBuild(GameMessage.GetLang("LvKey"), upgradeLevel)
                : StringUtil.StringBuild(GameMessage.GetLang("LvKey"), currentLevel, "/",
                                                        upgradeLevel);
        }

        void PlayEffect()
        {
            //播放特效
            Singleton<SFXPlay>.Instance.PlayUIEffect(levelUpEffect, "E_UI_SoulCraftStrength_4", 1f, true,winInfo.windowType, 0);
            Singleton<SFXPlay>.Instance.PlayUIEffect(propertyUpEffect, "E_UI_SoulCraftStrength_4", 1f, true, winInfo.windowType, 0);
        }

        void StopEffect()
        {
            //回收特效
            Singleton<LocalAssetMgr>.Instance.RecyleAllEffectByName("E_UI_SoulCraftStrength_4");
        }

        /// <summary>
        /// Renders the selected skill and caches nextSkillData and isMaxLevel for BtnLearnOnClick
        /// and OnGuildCountChange.
        /// </summary>
        private void SelectSkillInfo()
        {
            int selectID = biz.GetSelectID();
            // Skill 10 uses the guild's level. Every other skill uses the player's own level,
            // while upgradeLevel is always the guild's.
            var currentLevel = selectID != 10 ? biz.GetOwnSkillLevel(selectID) : biz.GetGuildSkillLevel(selectID);
            int upgradeLevel = biz.GetGuildSkillLevel(selectID);
            int skillIDOld = RefGuildSkill.GetSkillID(selectID, Mathf.Clamp(currentLevel, 1, 100));
            RefGuildSkill oldData = RefGuildSkill.GetRefData(skillIDOld);
            // As in the upgrade window, the clamps make level 0 read the level-1 row. At max level
            // the next row is the max row, so with maxLevel 3 and level 3, isMaxLevel is true.
            int skillID = RefGuildSkill.GetSkillID(selectID, Mathf.Clamp(currentLevel + 1, 1, oldData.maxLevel));
            nextSkillData = RefGuildSkill.GetRefData(skillID);
            isMaxLevel = (oldData.maxLevel <= currentLevel);
            txtCurLevel.text = currentLevel.ToString();
            levelUpEffect.SetActive(!isMaxLevel);
            propertyUpEffect.SetActive(!isMaxLevel);
            txtNextLevel.gameObject.SetActive(!isMaxLevel);
            txtNextProperty.gameObject.SetActive(!isMaxLevel);
            txtLevelMax.gameObject.SetActive(isMaxLevel);
            if (!isMaxLevel)
            {
                txtNextLevel.text = (currentLevel + 1).ToString();
                string nextValue = nextSkillData.isPercent
                    ? StringUtil.StringBuild(nextSkillData.value/100.0f, "%")
                    : nextSkillData.value.ToString();
                txtNextProperty.text = selectID != 10 ? StringUtil.StringBuild("+", nextValue) : nextValue;
                if (nextSkillData.LearnAble)
                {
                    txtHave.text = Singleton<CurrencyMgr>.Instance.GuildMedal.Value.ToString();
                    txtLearnCost.text = nextSkillData.CostGuildMedal.ToString();
                    txtHave.color = nextSkillData.CostGuildMedal > Singleton<CurrencyMgr>.Instance.GuildMedal.Value
                        ? Constant.CatColorRed
                        : Constant.CatColorWhite;
                    // The gold row shows only when the next level has a gold cost; a cost of 0
                    // hides it.
                    goCostGold.SetActive(nextSkillData.CostGold > 0);
                    if (nextSkillData.CostGold > 0)
                    {
                        txtGoldHave.text = Singleton<CurrencyMgr>.Instance.GoldCount.Value.ToString();
                        txtGoldCost.text = nextSkillData.CostGold.ToString();
                        txtGoldHave.color = nextSkillData.CostGold >
                                            Singleton<CurrencyMgr>.Instance.GoldCount.Value
                            ? Constant.CatColorRed
                            : Constant.CatColorWhite;
                    }
                }
            }
            RefIcon.SetSprite(imgSkill, nextSkillData.icon);
            // Skill 10 shows only the guild level. Others show the player's level over the guild
            // level: player 2 and guild 5 give the LvKey text followed by 2/5.
            txtLevel.text = selectID == 10
                ? StringUtil.StringBuild(GameMessage.GetLang("LvKey"), upgradeLevel)
                : StringUtil.StringBuild(GameMessage.GetLang("LvKey"), currentLevel, "/",
                                                        upgradeLevel);
            txtName.text = GameMessage.GetLang(nextSkillData.name);
            txtPropertyDescribe.text = GameMessage.GetLang(nextSkillData.des);
			// At level 0, skill 10 shows the guildMoneyExchangeDailyLimitDef config value, and
			// others show +0, with % for percent skills.
			if (currentLevel == 0)
			{
                if (selectID == 10)
                {
                    txtCurProperty.text =
                        StringUtil.StringBuild(RefGeneral.GetIntValue("guildMoneyExchangeDailyLimitDef", 0));
                }
                else
                {
                    string def = nextSkillData.isPercent ? "%" : string.Empty;
                    txtCurProperty.text = StringUtil.StringBuild("+", 0, def);
                }


			}
			else
			{
                string currentValue = oldData.isPercent
                    ? StringUtil.StringBuild(oldData.value/100.0f, "%")
                    : oldData.value.ToString();
                txtCurProperty.text = selectID != 10 ? StringUtil.StringBuild("+", currentValue) : currentValue.ToString();
			}
           
            // The button area shows for a learnable next level or at max level.
            goSkillBtn.SetActive(nextSkillData.LearnAble || isMaxLevel);
        }

		/// <summary>
		/// The list is fixed at ten entries. Missing items are created first, then each visible
		/// item gets its 1-based position and the biz. Any items beyond ten are hidden.
		/// </summary>
		private void InitInfo()
		{
			int count = 10;
            if (count > skillItemCtrlList.Count)
            {
                LoadCtrl(count - skillItemCtrlList.Count);
            }

            for (int i = 0; i < skillItemCtrlList.Count; i++)
            {
                if (i < count)
                {
                    skillItemCtrlList[i].gameObject.SetActive(true);
                    skillItemCtrlList[i].InitInfo(i + 1, biz);
                }
                else
                {
                    skillItemCtrlList[i].gameObject.SetActive(false);
                }
            }
		}

        /// <summary>
        /// Loads the prefab once and instantiates _count copies under the scroll content, with zero
        /// position, identity rotation and unit scale. A count of zero or less does nothing.
        /// </summary>
        void LoadCtrl(int _count)
        {
            if (_count > 0)
            {
                var item = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_GuildSkillItem");

                for (int i = 0; i < _count; i++)
                {
                    GameObject newGO = Instantiate(item) as GameObject;
                    ExtensionMethod.SetParentEx(newGO.transform, skillContainer.transform, Vector3.zero, Quaternion.identity,
                                    Vector3.one);
                    GuildSkillItem guildSkillItem = newGO.GetComponent<GuildSkillItem>();
                    skillItemCtrlList.Add(guildSkillItem);
                }
            }
        }

        void BtnCloseOnClick()
        {
            GuildNavigationWin.CloseGuildInfoWin();
        }

        /// <summary>
        /// The checks run in order: guild medals, gold, the biz's guild-level limit, the player's
        /// level against the next row's maxLevel, then isMaxLevel. Each failure stops the request.
        /// A gold shortfall opens ResourcePurchaseWin with shop data and item 4004 instead of
        /// showing a tip.
        /// </summary>
        void BtnLearnOnClick()
        {
            if (nextSkillData.CostGuildMedal > Singleton<CurrencyMgr>.Instance.GuildMedal.Value)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("GuildSkillLearnLack"), 200.0f, 1f);
                return;
            }

            if (nextSkillData.CostGold > Singleton<CurrencyMgr>.Instance.GoldCount.Value)
            {
                var shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
                ItemPurchaseBiz itemPurchaseBiz = new ItemPurchaseBiz(shopData, 4004);
                Singleton<UIWindowController>.Instance.OpenWindow(typeof(ResourcePurchaseWin).Name, itemPurchaseBiz);
                return;
            }

            if (biz.IsGreaterThanGuildeSkillLevel())
            {
                GameMessage.TipsMessage(GameMessage.GetLang("GuildSkillLearnUpgradeLevelLimit"), 200.0f, 1f);
                return;
            }
            int selectID = biz.GetSelectID();
            if (biz.GetOwnSkillLevel(selectID) >= nextSkillData.maxLevel)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("GuildSkillLearnMaxLevel"), 200.0f, 1f);
                return;
            }
            if (isMaxLevel)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("GuildSkillLearnMaxLevel"), 200.0f, 1f);
                return;
            }
			
            // The result comes back through GuildSkillStudyByPlayerCallBack.
            biz.GuildSkillStudyByPlayer(GuildSkillStudyByPlayerCallBack);
        }

        /// <summary>
        /// A failure does nothing. A success shows a tip, plays the effect and re-renders the
        /// selection so the new level and costs appear.
        /// </summary>
        private void GuildSkillStudyByPlayerCallBack(bool _isOk)
        {
            if(_isOk)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("GuildSkillLearnOk"), 200.0f, 1f);
                //播放特效
                PlayEffect();
                SelectSkillInfo();
            }
        }

        private RefGuildSkill nextSkillData;
        private GuildSkillBiz biz;
        private bool isMaxLevel;
}
