/*
 * Shows one guild skill row. InitInfo binds a skill id and a GuildSkillBiz, shows the upgrade
 * button only to the guild president, and subscribes to the biz's selection and upgrade events so
 * the row redraws when they fire. The selected id lives in the biz, so a select click on one row
 * makes every subscribed row recheck its highlight. Skill id 10 shows only the guild level.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 公会技能item
/// </summary>
public class GuildSkillItem : MonoBehaviour {

	Image imgSkill;
	Image imgSelect;
	Text txtLevel;
	Text txtName;
	Text txtEffect;
	Button btnUpgrade;
	Button btnSelect;

	int skillID;
	GuildSkillBiz biz;

	void Awake()
	{
		imgSkill = UGUITool.GetChildControl<Image>(gameObject,"Img_Skill");
		imgSelect = UGUITool.GetChildControl<Image>(gameObject,"Img_Win_Select");
		txtLevel = UGUITool.GetChildControl<Text>(gameObject,"Txt_Level");
		txtName = UGUITool.GetChildControl<Text>(gameObject,"Txt_Name");
		txtEffect = UGUITool.GetChildControl<Text>(gameObject,"Txt_Effect");
		btnUpgrade = UGUITool.GetChildControl<Button>(gameObject,"Btn_Upgrade");
		btnSelect = UGUITool.GetChildControl<Button>(gameObject,"Btn_Select");

		btnUpgrade.onClick.AddListener(BtnUpgradeOnClick);
		btnSelect.onClick.AddListener(BtnSelectOnClick);
    }

	public void InitInfo(int _skillID, GuildSkillBiz _biz)
	{
		skillID = _skillID;
		biz = _biz;
		
		btnUpgrade.gameObject.SetActive(biz.GetGuildMember().Job == GuildJob.President);
		
		SelectShow();
		
		// Removing each handler before adding it keeps one subscription per event when InitInfo
		// runs again with the same biz.
		biz.SkillSelectChangedEvent -= SelectShow;
		biz.SkillSelectChangedEvent += SelectShow;
		
		//单技能事件   用于刷新  单个技能
		biz.SkillUpgradeEvent -= SkillInfo;
		biz.SkillUpgradeEvent += SkillInfo;

		// 公会技能修炼事件    用于刷新 公会技能等级
		biz.GuildSkillUpgradeEvent -= GuildStudyRefresh;
		biz.GuildSkillUpgradeEvent += GuildStudyRefresh;
        
        SkillInfo();
	}

	/// <summary>
	/// 公会技能等级刷新
	/// </summary>
	void GuildStudyRefresh()
	{
		
		int ownLevel = biz.GetOwnSkillLevel(skillID);
		int level = biz.GetGuildSkillLevel(skillID);	
		// Only the level text changes here. For id 10 it shows the guild level alone; other skills
		// show own level over guild level, such as 3/5.
		txtLevel.text = skillID == 10? StringUtil.StringBuild(GameMessage.GetLang("LvKey"),level):StringUtil.StringBuild(GameMessage.GetLang("LvKey"),ownLevel,"/",level);	
	}

	/// <summary>
	/// 加载技能信息
	/// </summary>
	void SkillInfo(){
		
		// For id 10 the displayed level is the guild level; every other skill uses the player's
		// own level.
		int ownLevel =  skillID != 10 ?biz.GetOwnSkillLevel(skillID):biz.GetGuildSkillLevel(skillID);
		// The clamp to 1..100 lets level 0 still find the level-1 config row for the icon, name
		// and description.
		int level = RefGuildSkill.GetSkillID(skillID,Mathf.Clamp(ownLevel,1,100));
		int memberLevel = biz.GetGuildSkillLevel(skillID);
		RefGuildSkill refGuildSkill = RefGuildSkill.GetRefData(level);
		RefIcon.SetSprite(imgSkill, refGuildSkill.icon);
		txtName.text = GameMessage.GetLang(refGuildSkill.name);	
		txtLevel.text = skillID == 10? StringUtil.StringBuild(GameMessage.GetLang("LvKey"),memberLevel):StringUtil.StringBuild(GameMessage.GetLang("LvKey"),ownLevel,"/",memberLevel);	

		// At level 0 the effect shows +0 instead of the level-1 row's value.
		if(ownLevel == 0){
			if(skillID == 10)
				txtEffect.text = StringUtil.StringBuild(GameMessage.GetLang(refGuildSkill.des),RefGeneral.GetIntValue("guildMoneyExchangeDailyLimitDef",0));
			else{
				string percentStr = !refGuildSkill.isPercent ? string.Empty : "%" ;
				txtEffect.text = StringUtil.StringBuild(GameMessage.GetLang(refGuildSkill.des),"+",0,percentStr);
			}
		}else{
			// Percent values are divided by 100, so a value of 250 shows 2.5%.
			string strValue = !refGuildSkill.isPercent ? refGuildSkill.value.ToString() : StringUtil.StringBuild(refGuildSkill.value / 100f,"%");
			txtEffect.text =  skillID != 10 ? StringUtil.StringBuild(GameMessage.GetLang(refGuildSkill.des),"+",strValue) : StringUtil.StringBuild(GameMessage.GetLang(refGuildSkill.des),strValue);
		}
	}
	
	/// <summary>
	/// 选择显示
	/// </summary>
	void SelectShow(){
		imgSelect.gameObject.SetActive(skillID == biz.GetSelectID());
	}

	/// <summary>
	/// 升级按钮点击事件
	/// </summary>
	void BtnUpgradeOnClick(){
		// SetSelectID raises the selection event only when the id changes; the upgrade window is
		// then opened with the biz.
		biz.SetUpgrageID(skillID);
		biz.SetSelectID(skillID);
		Singleton<UIWindowController>.Instance.OpenWindow("GuildSkillUpgradeWin",biz);
	}
	
	/// <summary>
	/// 选中按钮点击事件
	/// </summary>
	void BtnSelectOnClick(){
		biz.SetSelectID(skillID);
	}
}
