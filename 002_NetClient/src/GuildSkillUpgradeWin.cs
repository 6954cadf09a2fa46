/*
 * Shows one guild skill's current and next level, the guild level it needs, and its guild fund and
 * skill badge costs against what the guild holds, then sends the upgrade request. OnInitGUI caches
 * the controls by hierarchy path. AddSubscribe takes the GuildSkillBiz from windowBiz and calls
 * InitInfo, which fills the display and sets nextskillData, skillID and isMaxLevel.
 * BtnUpgradeOnClick reads those three fields, so InitInfo must have run before an upgrade click. A
 * successful upgrade callback plays the effect and runs InitInfo again to show the new level.
 */
using UnityEngine;
using UnityEngine.UI;
public class GuildSkillUpgradeWin : UIBaseWindow,IEscapeClickHandler
{
     private Button btnUpgrade;
        private Button btnClose;

        private Text txtCostGuildMoney;
        private Text txtCostSkillBadge;
        private Text txtGuildLevel;
        private Image imgSkillIcon;
        private Text txtName;
        private Text txtLevelNow;
        private Text txtLevelNext;
        private Text txtValuelNow;
        private Text txtValueNext;
        private Text txtEffectName;

        private Text txtHaveGuildMoney;
        private Text txtHaveSkillBadge;

        private GameObject levelUpEffect;
        private GameObject propertyUpEffect;

        private GameObject goGuildLevelNeed;
        private GameObject goCost;
        /// <summary>
        /// Bound to Txt_LevelMax under Go_Level, while txtLevelMax below is bound to the one under
        /// Go_Info; both are shown only at max level, so the pair behaves the same either way.
        /// </summary>
        private Text txtEffectMax;
        private Text txtLevelMax; 

        /// <summary>
        /// Every path must match the prefab hierarchy: transform.Find returns null for a missing
        /// path, and reading .gameObject from it throws.
        /// </summary>
        protected override void OnInitGUI()
        {
            base.OnInitGUI();

            btnUpgrade = UGUITool.GetChildControl<Button>(gameObject, "Go_Content/Btn_Upgrade");
            btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_Content/Btn_Close");
            txtCostGuildMoney =
                UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_Cost/Go_CostGuildMoney/Txt_Cost");
            txtCostSkillBadge =
                UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_Cost/Go_CostSkillBadge/Txt_Cost");
            txtGuildLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_GuildLevelNeed/Txt_GuildLevel");
            imgSkillIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_Content/Go_SkillInfo/Img_SkillIcon");
            txtName = UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_SkillInfo/Txt_Name");
            txtEffectName = UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_SkillInfo/Go_Info/Txt_EffectName");
            txtLevelNow = UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_SkillInfo/Go_Level/Txt_LevelNow");
            txtLevelNext = UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_SkillInfo/Go_Level/Txt_LevelNext");
            txtValuelNow = UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_SkillInfo/Go_Info/Txt_ValuelNow");
            txtValueNext = UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_SkillInfo/Go_Info/Txt_ValueNext");
            txtHaveGuildMoney =
                UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_Cost/Go_CostGuildMoney/Txt_Have");
            txtHaveSkillBadge =
                UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_Cost/Go_CostSkillBadge/Txt_Have");
            levelUpEffect = transform.Find("Go_Content/Go_SkillInfo/Go_Level/Img_Up").gameObject;
            propertyUpEffect = transform.Find("Go_Content/Go_SkillInfo/Go_Info/Img_Up").gameObject;

            goGuildLevelNeed = transform.Find("Go_Content/Go_GuildLevelNeed").gameObject;
            goCost = transform.Find("Go_Content/Go_Cost").gameObject;
            txtEffectMax = UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_SkillInfo/Go_Level/Txt_LevelMax");
            txtLevelMax = UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_SkillInfo/Go_Info/Txt_LevelMax");
        }

        protected override void OnAfterOpen()
        {
            base.OnAfterOpen();
            btnUpgrade.onClick.AddListener(BtnUpgradeOnClick);
            btnClose.onClick.AddListener(BtnCloseOnClick);
        }

        /// <summary>
        /// RemoveAllListeners undoes the AddListener calls in OnAfterOpen, so reopening the window
        /// does not stack duplicate handlers.
        /// </summary>
        protected override void OnPreClose()
        {
            base.OnPreClose();
            // Recycles the effects started by PlayEffect by name, so none outlive the window.
            StopEffect();
            btnUpgrade.onClick.RemoveAllListeners();
            btnClose.onClick.RemoveAllListeners();
        }

        protected override void AddSubscribe()
        {
            base.AddSubscribe();
            // The as cast gives null for any other biz type, and InitInfo would then throw on its
            // first biz call.
            biz = windowBiz as GuildSkillBiz;
            InitInfo();
            
        }
        void PlayEffect()
        {
            //播放特效
            Singleton<SFXPlay>.Instance.PlayUIEffect(levelUpEffect, "E_UI_SoulCraftStrength_4", 1f, true, winInfo.windowType,
                0);
            Singleton<SFXPlay>.Instance.PlayUIEffect(propertyUpEffect, "E_UI_SoulCraftStrength_4", 1f, true, winInfo.windowType,
                0);
        }

        void StopEffect()
        {
            //回收特效
            Singleton<LocalAssetMgr>.Instance.RecyleAllEffectByName("E_UI_SoulCraftStrength_4");
        }


        private RefGuildSkill nextskillData;
        private GuildSkillBiz biz;
        private int skillID;
        private bool isMaxLevel;

		/// <summary>
		/// Fills the window from the biz state and config rows, and caches the next-level row and
		/// the max flag for the click handler.
		/// </summary>
		private void InitInfo()
		{
			skillID = biz.GetUpgrageID();
			int currentLevel = biz.GetGuildSkillLevel(skillID);
			
            // The level is clamped to at least 1 because a level-0 skill has no current row, but
            // its level-1 row still supplies maxLevel.
            int skillIDOld = RefGuildSkill.GetSkillID(skillID, Mathf.Clamp(currentLevel,1, 100));
            RefGuildSkill oldData = RefGuildSkill.GetRefData(skillIDOld);

            // The clamp keeps the next level within maxLevel. With maxLevel 5 and current level 5,
            // the next row is the level-5 row and isMaxLevel becomes true. With current level 0,
            // the old and next rows are both the level-1 row.
            int skillIDNext = RefGuildSkill.GetSkillID(skillID, Mathf.Clamp(currentLevel + 1, 1, oldData.maxLevel));
            nextskillData = RefGuildSkill.GetRefData(skillIDNext);

            isMaxLevel = (oldData.maxLevel <= biz.GetGuildSkillLevel(skillID));
            // At max level the requirement, cost, next-value and arrow effect objects are hidden,
            // and only the max labels show.
            goGuildLevelNeed.SetActive(!isMaxLevel);
            goCost.SetActive(!isMaxLevel);
            levelUpEffect.SetActive(!isMaxLevel);
            propertyUpEffect.SetActive(!isMaxLevel);
            txtLevelNext.gameObject.SetActive(!isMaxLevel);
            txtValueNext.gameObject.SetActive(!isMaxLevel);
            txtEffectMax.gameObject.SetActive(isMaxLevel);
            txtLevelMax.gameObject.SetActive(isMaxLevel);
            if (!isMaxLevel)
            {
                txtGuildLevel.text = nextskillData.guildLevelNeed.ToString();
                // Red marks a requirement or cost the guild does not meet. An equal amount counts
                // as met and stays white.
                txtGuildLevel.color = nextskillData.guildLevelNeed > biz.GetGuildBaseData().Level
                    ? Constant.CatColorRed
                    : Constant.CatColorWhite;
                txtCostGuildMoney.text = nextskillData.CostGuildMoney.ToString();
                txtHaveGuildMoney.text = biz.GetGuildBaseData().GuildFund.ToString();
                txtCostSkillBadge.text = nextskillData.CostGuildSkillBadge.ToString();
                txtHaveSkillBadge.text = biz.GetGuildBaseData().SkillMedal.ToString();
                txtHaveGuildMoney.color = nextskillData.CostGuildMoney > biz.GetGuildBaseData().GuildFund
                    ? Constant.CatColorRed
                    : Constant.CatColorWhite;
                txtHaveSkillBadge.color = nextskillData.CostGuildSkillBadge > biz.GetGuildBaseData().SkillMedal
                    ? Constant.CatColorRed
                    : Constant.CatColorWhite;
                txtLevelNext.text = (currentLevel + 1).ToString();
                // A percent value is stored times 100, so it is divided by 100 before the % is
                // appended; a value of 250 shows as 2.5.
                string nextStr = nextskillData.isPercent
                    ? StringUtil.StringBuild(nextskillData.value/100.0f, "%")
                    : nextskillData.value.ToString();
                // Skill 10 is shown without the leading +, here and for the current value below.
                txtValueNext.text = skillID != 10 ? StringUtil.StringBuild("+", nextStr) : nextStr;
            }
            // Icon, name and description always come from nextskillData; at max level that is the
            // max-level row itself.
            RefIcon.SetSprite(imgSkillIcon, nextskillData.icon);
            txtName.text = GameMessage.GetLang(nextskillData.name);
            txtEffectName.text = GameMessage.GetLang(nextskillData.des);
            txtLevelNow.text = currentLevel.ToString();
			// At level 0 there is no owned value. Skill 10 shows the
			// guildMoneyExchangeDailyLimitDef config value, and every other skill shows +0, with %
			// for percent skills.
			if(currentLevel == 0)
			{
			    if (skillID == 10)
			    {
                    txtValuelNow.text = StringUtil.StringBuild(RefGeneral.GetIntValue("guildMoneyExchangeDailyLimitDef", 0));
			    }
			    else
			    {
                    string def = nextskillData.isPercent ? "%" : string.Empty;
                    txtValuelNow.text = StringUtil.StringBuild("+", 0, def);
			    }
				
			}
			else
			{
            string valueNow = oldData.isPercent
                ? StringUtil.StringBuild(oldData.value/100.0f, "%")
                : oldData.value.ToString();
            txtValuelNow.text = skillID != 10 ? StringUtil.StringBuild("+", valueNow) : valueNow;
			}            
		}

        /// <summary>
        /// The checks run in order: fund, badges, guild level, max level. The first one that fails
        /// shows its tip and stops. At max level, nextskillData is the max-level row, so a cost or
        /// guild level shortfall against that row is reported before the max-level tip.
        /// </summary>
        void BtnUpgradeOnClick()
        {
            if (nextskillData.CostGuildMoney > biz.GetGuildBaseData().GuildFund)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("GuildSkillUpgradeLack1"), 200.0f, 1f);
                return;
            }

            if (nextskillData.CostGuildSkillBadge > biz.GetGuildBaseData().SkillMedal)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("GuildSkillUpgradeLack2"), 200.0f, 1f);
                return;
            }

            if (nextskillData.guildLevelNeed > biz.GetGuildBaseData().Level)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("GuildSkillUpgradeGLv"), 200.0f, 1f);
                return;
            }

            if (isMaxLevel)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("GuildSkillUpgradeMaxLevel"), 200.0f, 1f);
                return;
            }
            
			// The result comes back through GuildSkillStudyCallBack.
			biz.GuildSkillStudy(skillID,GuildSkillStudyCallBack);
        }

        /// <summary>
        /// A failed request changes nothing here. A success plays the effect and rebuilds the
        /// display, because InitInfo re-reads the new level from the biz.
        /// </summary>
        private void GuildSkillStudyCallBack(bool _Ok)
        {
            if(_Ok)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("GuildSkillUpgradeOk"), 200.0f, 1f);
                //播放特效
                PlayEffect();
                InitInfo();              
            }
        }

        void BtnCloseOnClick()
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
        }

        /// <summary>
        /// Closes the window and returns true only while it is Opened; in any other state it
        /// returns false and leaves the escape unhandled.
        /// </summary>
        public bool OnEscapeClick()
        {
            if (windowState == WindowState.Opened)
            {
                Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
                return true;
            }
            return false;
        }

    }
