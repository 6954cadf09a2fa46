/*
 * Runs the guild prayer window: it shows the goddess level and experience, the guild's prayer
 * progress toward three reward boxes, and three prayer tiers paid in gold or diamonds. OnInitGUI
 * caches every widget by hierarchy path. AddSubscribe binds Biz, reads the cost and config tables,
 * fills the view through InitWin and tracks currency changes. OnAfterOpen attaches click, press
 * and Biz event handlers, and OnPreClose removes each one again. A prayer click checks the
 * personal limit and the currency, then calls Biz.GuildToBless; on success a coroutine plays
 * effects, shows gain tips, redraws through InitWin and opens the award window, reading the
 * blessType and CurGoodLevel fields set earlier.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NetClient;
using UniRx;

public class GuildPrayWin : UIBaseWindow, IEscapeClickHandler
{
	/// <summary>
	/// Pool of reward entries that InitGuildPrayReward reuses. It grows only when a chest lists
	/// more items than it holds, and is never shrunk; TipHideGuildPrayReward deactivates every
	/// entry.
	/// </summary>
	List<Go_GuildPrayReward> goGuildPrayRewardList = new List<Go_GuildPrayReward>();			
	#region Widgets

	Button btnClose;							
	GameObject goTooltip;						
	GameObject goGuildPrayRewardTooltip;

	Text txtguildMedalNum;						
	Text txtguildContributionNum;				
	GameObject goGuildGoddessPackage;			
	Image ImgGuildGoddessPackage;				
	Text txtGuildGoddessPackageName;			
	Text txtGuildGoddessPackageNum;				
	GameObject goGuildGoddessPackage2;		    
	Image ImgGuildGoddessPackage2;				
	Text txtGuildGoddessPackageName2;			
	Text txtGuildGoddessPackageNum2;			
	Text txtGuildExp;							
	Text txtGuildGoddessExp;					
	Text txtGuildMoney;      

	Text texPrayAmount;						
	Text txtGoddessLevel;						
	Text txtGoddessExt;							
	Text txtLevelMax;							
	Button btnRules;							
	Slider sldExp;							
	GameObject goNormalPray;					
	GameObject gonExpertPray;				
	GameObject gonSuperPray;					
	Button btnNormalPray;	
	Button btnExpertPray;					
	Button btnSuperPray;					
	Text txtNormalPray;						
	Text txtExpertPray;						
	Text txtSuperPray;						

	Image imgNormalPray;					
	Image imgExpertPray;					
	Image imgSuperPray;						

	ImageAction imageActionNormalPray;		
	ImageAction imageActionExpertPray;		
	ImageAction imageActionSuperPray;		

	ImageEffect imageEffectNormalPray;		
	ImageEffect imageEffectExpertPray;		
	ImageEffect imageEffectSuperPray;		

	/// <summary>
	/// Box widgets for Go_Box1 to Go_Box3. Index i is box i + 1, and the array's Length also sets
	/// how many chest icons are collected in OnInitGUI.
	/// </summary>
	GuildPrayBoxItem[] PrayBoxArry = new GuildPrayBoxItem[3];				

	/// <summary>
	/// Closed and open chest icons, indexed by prayer tier minus one, so entry 0 belongs to
	/// Go_Pray_1.
	/// </summary>
	List<GameObject> goPrayChestList = new List<GameObject>();				
	List<GameObject> goPrayChestOpenList = new List<GameObject>();			

	/// <summary>
	/// Asset name passed to LocalAssetMgr each time a new reward entry is instantiated.
	/// </summary>
	string goGuildPrayReward = "Go_GuildPrayReward";							
	GameObject goGuildPrayRewardPrefab;

	/// <summary>
	/// Each lookup uses a fixed path into the window's prefab. The transform.Find results are
	/// dereferenced directly, so every path must exist.
	/// </summary>
	protected override void OnInitGUI()
	{
		base.OnInitGUI();
		texPrayAmount = UGUITool.GetChildControl<Text>(gameObject,"Go_GuildPray/Tex_PrayAmount");
		txtGoddessLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildPray/Go_DetailInfo/Go_BaseInfo/Tex_Level");
		txtGoddessExt = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildPray/Go_DetailInfo/Go_Exp/Tex_Exp");
		txtLevelMax = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildPray/Go_DetailInfo/Go_Exp/Tex_LevelMax");
		btnRules = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildPray/Btn_Rules");
		sldExp = UGUITool.GetChildControl<Slider>(gameObject, "Go_GuildPray/Sld_Exp");
		// Box i is read from Go_Box(i + 1), so index 0 maps to Go_Box1.
		for (int i = 0; i < PrayBoxArry.Length; i++)
		{
			PrayBoxArry[i] = transform.Find("Go_GuildPray/Go_Boxes/Go_Box" + (i + 1)).GetComponent<GuildPrayBoxItem>();
		}
		goNormalPray = transform.Find("Go_GuildPray/Go_PrayBtn/Go_Pray_1").gameObject;
		gonExpertPray = transform.Find("Go_GuildPray/Go_PrayBtn/Go_Pray_2").gameObject;
		gonSuperPray = transform.Find("Go_GuildPray/Go_PrayBtn/Go_Pray_3").gameObject;
		btnNormalPray = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildPray/Go_PrayBtn/Go_Pray_1/Btn_Pray");
		btnExpertPray = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildPray/Go_PrayBtn/Go_Pray_2/Btn_Pray");
		btnSuperPray = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildPray/Go_PrayBtn/Go_Pray_3/Btn_Pray");
		txtNormalPray = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildPray/Go_PrayBtn/Go_Pray_1/Btn_Pray/Go_Cost/Tex_Num");
		txtExpertPray = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildPray/Go_PrayBtn/Go_Pray_2/Btn_Pray/Go_Cost/Tex_Num");
		txtSuperPray = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildPray/Go_PrayBtn/Go_Pray_3/Btn_Pray/Go_Cost/Tex_Num");
		imgNormalPray = UGUITool.GetChildControl<Image>(gameObject, "Go_GuildPray/Go_PrayBtn/Go_Pray_1/Btn_Pray/Go_Cost/Img_Icon");
		imgExpertPray = UGUITool.GetChildControl<Image>(gameObject, "Go_GuildPray/Go_PrayBtn/Go_Pray_2/Btn_Pray/Go_Cost/Img_Icon");
		imgSuperPray = UGUITool.GetChildControl<Image>(gameObject, "Go_GuildPray/Go_PrayBtn/Go_Pray_3/Btn_Pray/Go_Cost/Img_Icon");
		imageActionNormalPray = UGUITool.GetChildControl<ImageAction>(gameObject, "Go_GuildPray/Go_PrayBtn/Go_Pray_1/Btn_Chest");
		imageActionExpertPray = UGUITool.GetChildControl<ImageAction>(gameObject, "Go_GuildPray/Go_PrayBtn/Go_Pray_2/Btn_Chest");
		imageActionSuperPray = UGUITool.GetChildControl<ImageAction>(gameObject, "Go_GuildPray/Go_PrayBtn/Go_Pray_3/Btn_Chest");
		imageEffectNormalPray = UGUITool.GetChildControl<ImageEffect>(gameObject, "Go_GuildPray/Go_PrayBtn/Go_Pray_1/Btn_Pray/Img_Btn");
		imageEffectExpertPray = UGUITool.GetChildControl<ImageEffect>(gameObject, "Go_GuildPray/Go_PrayBtn/Go_Pray_2/Btn_Pray/Img_Btn");
		imageEffectSuperPray = UGUITool.GetChildControl<ImageEffect>(gameObject, "Go_GuildPray/Go_PrayBtn/Go_Pray_3/Btn_Pray/Img_Btn"); 
		goTooltip = transform.Find("Go_GuildPray/Go_Tooltip").gameObject;
		txtguildMedalNum = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildPray/Go_Tooltip/Go_PersonalReward/Go_GuildMedal/Txt_Num");
		txtguildContributionNum = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildPray/Go_Tooltip/Go_PersonalReward/Go_GuildContribution/Txt_Num");
		goGuildGoddessPackage = transform.Find("Go_GuildPray/Go_Tooltip/Go_PersonalReward/Go_GuildGoddessPackage_1").gameObject;
		ImgGuildGoddessPackage = UGUITool.GetChildControl<Image>(gameObject, "Go_GuildPray/Go_Tooltip/Go_PersonalReward/Go_GuildGoddessPackage_1/Img_Icon");
		txtGuildGoddessPackageName = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildPray/Go_Tooltip/Go_PersonalReward/Go_GuildGoddessPackage_1/Txt_Name");
		txtGuildGoddessPackageNum = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildPray/Go_Tooltip/Go_PersonalReward/Go_GuildGoddessPackage_1/Txt_Num");
		goGuildGoddessPackage2 = transform.Find("Go_GuildPray/Go_Tooltip/Go_PersonalReward/Go_GuildGoddessPackage_2").gameObject;
		ImgGuildGoddessPackage2 = UGUITool.GetChildControl<Image>(gameObject, "Go_GuildPray/Go_Tooltip/Go_PersonalReward/Go_GuildGoddessPackage_2/Img_Icon");
		txtGuildGoddessPackageName2 = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildPray/Go_Tooltip/Go_PersonalReward/Go_GuildGoddessPackage_2/Txt_Name");
		txtGuildGoddessPackageNum2 = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildPray/Go_Tooltip/Go_PersonalReward/Go_GuildGoddessPackage_2/Txt_Num");
		txtGuildExp = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildPray/Go_Tooltip/Go_GuildReward/Go_GuildExp/Txt_Num");
		txtGuildGoddessExp = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildPray/Go_Tooltip/Go_GuildReward/Go_GuildGoddessExp/Txt_Num");
		txtGuildMoney = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildPray/Go_Tooltip/Go_GuildReward/Go_GuildMoney/Txt_Num");
		// Uses PrayBoxArry.Length (3) to collect the closed and open chest icons under Go_Pray_1
		// to Go_Pray_3, in tier order.
		for (int i = 0; i < PrayBoxArry.Length; i++)
		{
			goPrayChestList.Add(transform.Find("Go_GuildPray/Go_PrayBtn/Go_Pray_" + (i + 1) + "/Btn_Chest/Img_Icon").gameObject);
			goPrayChestOpenList.Add(transform.Find("Go_GuildPray/Go_PrayBtn/Go_Pray_" + (i + 1) + "/Btn_Chest/Img_Open").gameObject);
		}
		goGuildPrayRewardTooltip = transform.Find("Go_GuildPray/Go_GuildPrayRewardTooltip").gameObject;

		btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildPray/Btn_Close");	
	}

	/// <summary>
	/// Uses the Biz events, so Biz must already have been set in AddSubscribe. Every listener added
	/// here has a matching removal in OnPreClose.
	/// </summary>
	protected override void OnAfterOpen()
	{
		base.OnAfterOpen();
		btnRules.onClick.AddListener(BtnRulesOnClick);
		btnNormalPray.onClick.AddListener(BtnNormalPrayOnClick);
		btnExpertPray.onClick.AddListener(BtnExpertPrayOnClick);
		btnSuperPray.onClick.AddListener(BtnSuperPrayOnClick);
		btnClose.onClick.AddListener(BtnCloseOnClick);
		// Each chest icon gets a show/hide pair that fills and positions the shared goTooltip for
		// its own tier.
		imageActionNormalPray.SetPressEvent(0.5f, TipShow1, TipHide1);
		imageActionExpertPray.SetPressEvent(0.5f, TipShow2, TipHide2);
		imageActionSuperPray.SetPressEvent(0.5f, TipShow3, TipHide3);
		goTooltip.SetActive(false);
		Biz.GuildBlessSucceed += InitWin;
		Biz.HideGuildPrayReward += TipHideGuildPrayReward;
		Biz.ShowGuildPrayReward += TipShowGuildPrayReward;
		Biz.GuildBlessAwardSucceed += GuildBlessAwardCallBack;
		// The reward tooltip starts hidden, and any pooled entries from an earlier showing are
		// deactivated as well.
		TipHideGuildPrayReward();
	}

	/// <summary>
	/// Stops the level-up effect hosted on the level text and the prayer effect hosted on goEffect.
	/// It then detaches every handler, so Biz events raised after closing no longer reach this
	/// window.
	/// </summary>
	protected override void OnPreClose()
	{
		base.OnPreClose();
		Singleton<SFXPlay>.Instance.Stop(txtGoddessLevel.gameObject);
		// goEffect stays null until a successful prayer has run GuildToBlessEffect.
		if(goEffect != null)
		{
			Singleton<SFXPlay>.Instance.Stop(goEffect);
		}
		btnClose.onClick.RemoveAllListeners();
		btnRules.onClick.RemoveAllListeners();
		btnNormalPray.onClick.RemoveAllListeners();
		btnExpertPray.onClick.RemoveAllListeners();
		btnSuperPray.onClick.RemoveAllListeners();
		imageActionNormalPray.RemovePressEvent();
		imageActionExpertPray.RemovePressEvent();
		imageActionSuperPray.RemovePressEvent();
		Biz.GuildBlessSucceed -= InitWin;
		Biz.HideGuildPrayReward -= TipHideGuildPrayReward;
		Biz.ShowGuildPrayReward -= TipShowGuildPrayReward;
		Biz.GuildBlessAwardSucceed -= GuildBlessAwardCallBack;
	}

	protected override void OnAfterClose()
	{
		base.OnAfterClose();
		Biz.CloseCallback();
	}
	#endregion

	private GuildPrayBiz Biz;                           //获取业务逻辑类
	/// <summary>
	/// Runs the data setup. The cost and type lists must each hold at least three entries, at
	/// indexes 0 to 2 for the normal, expert and super tiers.
	/// </summary>
	protected override void AddSubscribe()
	{
		base.AddSubscribe();
		// If the key is missing the limit is 0, and then any non-negative MyBlessTimes counts as
		// at the limit: the buttons turn gray and clicks only show the limit tip.
		guildPrayLimit = RefGeneral.GetIntValue("GuildPrayLimit", 0);//工会祈祷上限次数
		// The "as" cast gives null if windowBiz is not a GuildPrayBiz, and every later use of Biz
		// relies on it.
		Biz = windowBiz as GuildPrayBiz;

		PrayBoxCostList = RefGeneral.GetListValue<float>("GuildPrayCostQuantity");              //每种宝箱对应价格
		PrayBoxTypeList = RefGeneral.GetListValue<int>("GuildPrayCostType");					//每种宝箱对应类型
		// Level config is read once here, for the guild level at that moment. InitWin and InitBox
		// keep using this copy for prayRequirement and the chest item lists.
		guildData = RefGuildLevel.GetRefData(Biz.GuildLevel);
		txtNormalPray.text = PrayBoxCostList[0].ToString();
		txtExpertPray.text = PrayBoxCostList[1].ToString();
		txtSuperPray.text = PrayBoxCostList[2].ToString();
		RefUniformItem refData1 = RefUniformItem.GetRefdata(PrayBoxTypeList[0]);
		RefUniformItem refData2 = RefUniformItem.GetRefdata(PrayBoxTypeList[1]);
		RefUniformItem refData3 = RefUniformItem.GetRefdata(PrayBoxTypeList[2]);
		RefIcon.SetSprite(imgNormalPray,refData1.Icon);
		RefIcon.SetSprite(imgExpertPray,refData2.Icon);
		RefIcon.SetSprite(imgSuperPray,refData3.Icon);
		InitWin();
		// Recolors the cost texts whenever the gold or diamond streams emit. The subscriptions go
		// into the base class's subscribe collection.
		subscribe.Add(Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe(x => OnGlodCountChange(x)));
		subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(x => OnDiamondCountCountChange(x)));
	}

	#region 数据处理

	int CurGoodLevel; 		                     //记录每次进来的女神等级，用于播放特效，如果一直是同一个等级，是不进行升级特效播放的
	int guildPrayLimit;							// 工会祈祷上限
	List<float> PrayBoxCostList = null;          //每种宝箱对应价格
	List<int> PrayBoxTypeList = null;            //每种宝箱对应类型
	List<int> chestItem = new List<int>();       //奖励道具类型	
	List<int> chestItemQuantity = new List<int>(); //奖励道具数量
	/// <summary>
	/// Config row for the current guild level. Its prayRequirement is indexed 0 to 2 per box, and
	/// its chest_N lists feed the reward tooltip.
	/// </summary>
	RefGuildLevel guildData;
	/// <summary>
	/// Prayer button that hosted the latest prayer effect, so OnPreClose can stop that effect.
	/// </summary>
	GameObject goEffect;
	/// <summary>
	/// 金币数量发生改变时
	/// </summary>
	/// <param name="_glod"></param>
	private void OnGlodCountChange(int _glod)
	{
		// Compares the int balance against the float cost: with a cost of 500, a balance of 499
		// shows red and 500 shows white.
		txtNormalPray.color = _glod >= PrayBoxCostList[0] ? Constant.CatColorWhite : Constant.CatColorRed;
	}
	/// <summary>
	/// One diamond balance covers both the expert and super costs, so each tier is colored
	/// separately against its own price.
	/// </summary>
	private void OnDiamondCountCountChange(int _diamond)
	{
		txtExpertPray.color = _diamond >= PrayBoxCostList[1] ? Constant.CatColorWhite : Constant.CatColorRed;
		txtSuperPray.color = _diamond >= PrayBoxCostList[2] ? Constant.CatColorWhite : Constant.CatColorRed;
	}
	#endregion

	#region UI显示

	/// <summary>
	/// 界面更新
	/// </summary>
	private void InitWin()
	{
		// Records the level before any prayer finishes. GuildToBlessEffect compares it with the
		// updated level to decide whether to play the level-up effect.
		CurGoodLevel = Biz.GuildBless.Godlevel;
		texPrayAmount.text = GameMessage.GetLang("$Win_GuildPray_02", Biz.GuildBless.BlessTimes);
		txtGoddessLevel.text = GameMessage.GetLang("LvKey") + Biz.GuildBless.Godlevel;
		RefGuildGoddessExp refGuildGoddessExpData = RefGuildGoddessExp.GetRefData(Biz.GuildBless.Godlevel);
		// Max level is reached when the experience table has no more rows than the level. For
		// example, with 10 rows, level 10 hides the exp text and shows the max label.
		bool isMaxLevel = (RefGuildGoddessExp.Count <= Biz.GuildBless.Godlevel ? true : false);//是否满级
		txtGoddessExt.gameObject.SetActive(!isMaxLevel);
		// Still filled at max level, from the row for the current level, even though the text is
		// hidden.
		txtGoddessExt.text = Biz.GuildBless.GodExp + "/" + refGuildGoddessExpData.needExp;
		txtLevelMax.gameObject.SetActive(isMaxLevel);
		// Progress is the guild's prayer count over the third box's threshold. For example, 30
		// prayers against a requirement of 60 sets the slider to 0.5.
		sldExp.value = Biz.GuildBless.BlessTimes / (float)guildData.prayRequirement[2];//箱子内的个数除以最大可开内的个数
		for (int i = 0; i < goPrayChestOpenList.Count; i++)// 宝箱已打开
		{
			// GodBlessState holds 1-based tiers whose chests are open. With {1, 3}, chests 1 and 3
			// show their open icon and chest 2 shows its closed icon.
			if (Biz.GuildBless.GodBlessState.Contains(i + 1))
			{
				goPrayChestOpenList[i].SetActive(true);
				goPrayChestList[i].SetActive(false);
			}
			else//宝箱未开
			{
				goPrayChestOpenList[i].SetActive(false);
				goPrayChestList[i].SetActive(true);
			}
		}
		// The same personal-limit test guards each prayer click handler. Graying here only signals
		// that state to the player.
		if (Biz.GuildBless.MyBlessTimes >= guildPrayLimit)//祈祷达到上限
		{
			imageEffectNormalPray.BeginGray();
			imageEffectExpertPray.BeginGray();
			imageEffectSuperPray.BeginGray();
		}
		else
		{
			imageEffectNormalPray.EndGray();
			imageEffectExpertPray.EndGray();
			imageEffectSuperPray.EndGray();
		}
		InitBox();
	}

	/// <summary>
	/// 初始化宝箱列表
	/// </summary>
	private void InitBox()
	{
		for (int i = 0; i < PrayBoxArry.Length; i++)
		{
			// Each box gets Biz, its 1-based number, the shared progress count and its own
			// threshold from prayRequirement[i].
			PrayBoxArry[i].SetInfo(Biz,i + 1, Biz.GuildBless.BlessAwardProgress, guildData.prayRequirement[i]);
		}
	}

	/// <summary>
	/// 设置详细
	/// </summary>
	/// <param name="_index"></param>
	private void SetTooltip(int _index)
	{
		// The config key is level * 10 + tier: level 3 with the expert tier (2) reads row 32. The
		// key assumes the tier stays below 10.
		RefGuildGoddess refData = RefGuildGoddess.GetRefData(Biz.GuildBless.Godlevel * 10 + _index);
		txtguildMedalNum.text = refData.guildMedal.ToString();
		txtguildContributionNum.text = refData.guildContribution.ToString();
		// Only the first two itemID entries have slots, and itemQuantity is read at the same
		// index. Each slot is hidden when its entry is absent.
		if (refData.itemID.Count >= 1)
		{
			goGuildGoddessPackage.SetActive(true);
			RefUniformItem refItem = RefUniformItem.GetRefdata(refData.itemID[0]);
			RefIcon.SetSprite(ImgGuildGoddessPackage, refItem.Icon);
			txtGuildGoddessPackageName.text = GameMessage.GetLang(refItem.Name);
			txtGuildGoddessPackageNum.text = refData.itemQuantity[0].ToString();
		}
		else
		{
			goGuildGoddessPackage.SetActive(false);
		}
		if (refData.itemID.Count >= 2)
		{
			goGuildGoddessPackage2.SetActive(true);
			RefUniformItem refItem1 = RefUniformItem.GetRefdata(refData.itemID[1]);
			RefIcon.SetSprite(ImgGuildGoddessPackage2, refItem1.Icon);
			txtGuildGoddessPackageName2.text = GameMessage.GetLang(refItem1.Name);
			txtGuildGoddessPackageNum2.text = refData.itemQuantity[1].ToString();
		}
		else
		{
			goGuildGoddessPackage2.SetActive(false);
		}
		txtGuildExp.text = refData.guildExp.ToString();
		txtGuildGoddessExp.text = refData.goddessExp.ToString();
		txtGuildMoney.text = refData.guildMoney.ToString();

	}
    /// <summary>
    /// 显示宝箱详细奖励列表
    /// </summary>
    /// <param name="_index">配置索引值</param>
    private void InitGuildPrayReward(int _index)
    {
        // Selects the item and quantity lists for chest 1, 2 or 3. Any other index keeps the lists
        // from the previous call; before any call, these are the empty lists from the field
        // initializers.
        switch (_index)
        {
            case 1:
                chestItem = guildData.chest_1_item;
                chestItemQuantity = guildData.chest_1_itemQuantity;
                break;
            case 2:
                chestItem = guildData.chest_2_item;
                chestItemQuantity = guildData.chest_2_itemQuantity;
                break;
            case 3:
                chestItem = guildData.chest_3_item;
                chestItemQuantity = guildData.chest_3_itemQuantity;
                break;
            default:
                break;
        }
				
        // Reuses pool entry i when it exists and instantiates a new one under the tooltip
        // otherwise. Entries past chestItem.Count are not changed here.
        for (int i = 0; i < chestItem.Count; i++)
        {
            if(goGuildPrayRewardList.Count <= i)
            {
                GameObject go_item = Singleton<LocalAssetMgr>.Instance.Get_UIPrefabInstantiate(goGuildPrayReward);
                UGUITool.SwitchParent(goGuildPrayRewardTooltip.transform, go_item.transform);
                Go_GuildPrayReward tempPrayReward = go_item.AddMissingComponent<Go_GuildPrayReward>();
                goGuildPrayRewardList.Add(tempPrayReward);
            }
            goGuildPrayRewardList[i].gameObject.SetActive(true);
            // chestItemQuantity is read at the same index as chestItem, so it must be at least as
            // long.
            goGuildPrayRewardList[i].InitInfo(chestItem[i], chestItemQuantity[i]);
		}
    }
    /// <summary>
    /// CurShowShowIndex is 1-based. It picks the chest lists and, minus one, the box that anchors
    /// the tooltip 1.2 world units below it.
    /// </summary>
    private void TipShowGuildPrayReward()
    {
        InitGuildPrayReward(Biz.CurShowShowIndex);
        Vector3 tempBtn = PrayBoxArry[Biz.CurShowShowIndex - 1].transform.position;
        goGuildPrayRewardTooltip.transform.position = new Vector3(tempBtn.x, tempBtn.y - 1.2f, tempBtn.z);
        goGuildPrayRewardTooltip.SetActive(true);
    }
    /// <summary>
    /// Deactivates every pooled entry before hiding the container, so the next showing starts with
    /// all entries hidden.
    /// </summary>
    private void TipHideGuildPrayReward()
    {
        for (int i = 0; i < goGuildPrayRewardList.Count; i++)
        {
            goGuildPrayRewardList[i].gameObject.SetActive(false);
        }
        goGuildPrayRewardTooltip.SetActive(false);
    }
	/// <summary>
	/// 普通祈祷高亮
	/// </summary>
	private void TipShow1()
	{
		// Tier 1 rewards. The tooltip takes the chest's x and z but a fixed world y of 1, and the
		// same placement is used for tiers 2 and 3.
		SetTooltip(1);
		Vector3 tempBtn = imageActionNormalPray.transform.position;
		goTooltip.transform.position = new Vector3(tempBtn.x, 1, tempBtn.z);
		goTooltip.SetActive(true);
	}
	/// <summary>
	/// All three hide callbacks close the same shared tooltip, whichever tier opened it.
	/// </summary>
	private void TipHide1()
	{
		goTooltip.SetActive(false);
	}
	/// <summary>
	/// 高级祈祷高亮
	/// </summary>
	private void TipShow2()
	{
		SetTooltip(2);
		Vector3 tempBtn = imageActionExpertPray.transform.position;
		goTooltip.transform.position = new Vector3(tempBtn.x, 1, tempBtn.z);
		goTooltip.SetActive(true);
	}
	private void TipHide2()
	{
		goTooltip.SetActive(false);
	}
	/// <summary>
	/// 至尊祈祷高亮
	/// </summary>
	private void TipShow3()
	{
		SetTooltip(3);
		Vector3 tempBtn = imageActionSuperPray.transform.position;
		goTooltip.transform.position = new Vector3(tempBtn.x, 1, tempBtn.z);
		goTooltip.SetActive(true);
	}
	private void TipHide3()
	{
		goTooltip.SetActive(false);
	}
	#endregion

	#region UI点击事件

	/// <summary>
	/// 规则
	/// </summary>
	private void BtnRulesOnClick()
	{
		GameMessage.OpenGeneralRuleWin(108);
	}

	/// <summary>
	/// 普通祈祷点击事件
	/// </summary>
	private void BtnNormalPrayOnClick()
	{
		// Called before the checks, so it applies even when the handler returns early.
		UGUITool.IgnoreRaycast(btnNormalPray.gameObject, 0.3f);
		if (Biz.GuildBless.MyBlessTimes >= guildPrayLimit)
		{
			GameMessage.TipsMessage(GameMessage.GetLang("GuildGoddessPrayLimit"), 200f, 1f);
			return;
		}
		// A gold shortfall goes to ProcessItemLack, and no request is sent.
		if (Singleton<CurrencyMgr>.Instance.GoldCount.Value < PrayBoxCostList[0])
		{
			Singleton<ItemManager>.Instance.ProcessItemLack(2);
			return;
		}
		// Must be set before the request, because GuildToBlessEffect reads it only after the
		// success callback.
		blessType = BlessType.Ordinary;
		Biz.GuildToBless(1, GuildToBlessCallBack);
	}

	/// <summary>
	/// 精英祈祷
	/// </summary>
	private void BtnExpertPrayOnClick()
	{
		UGUITool.IgnoreRaycast(btnExpertPray.gameObject, 0.3f);
		if (Biz.GuildBless.MyBlessTimes >= guildPrayLimit)
		{
			GameMessage.TipsMessage(GameMessage.GetLang("GuildGoddessPrayLimit"), 200f, 1f);
			return;
		}

		// The expert tier is paid in diamonds against cost index 1.
		if (Singleton<CurrencyMgr>.Instance.DiamondCount.Value < PrayBoxCostList[1])
		{
			Singleton<ItemManager>.Instance.ProcessItemLack(1);
			return;
		}
		blessType = BlessType.Senior;
		Biz.GuildToBless(2, GuildToBlessCallBack);
	}

	/// <summary>
	/// 至尊祈祷
	/// </summary>
	private void BtnSuperPrayOnClick()
	{
		UGUITool.IgnoreRaycast(btnSuperPray.gameObject, 0.3f);

		if (Biz.GuildBless.MyBlessTimes >= guildPrayLimit)
		{
			GameMessage.TipsMessage(GameMessage.GetLang("GuildGoddessPrayLimit"), 200f, 1f);
			return;
		}
		// The super tier is paid in diamonds against cost index 2.
		if (Singleton<CurrencyMgr>.Instance.DiamondCount.Value < PrayBoxCostList[2])
		{
			Singleton<ItemManager>.Instance.ProcessItemLack(1);
			return;
		}
		blessType = BlessType.Super;
		Biz.GuildToBless(3, GuildToBlessCallBack);
	}
	/// <summary>
	/// Tier chosen by the last prayer click. The coroutine uses it to pick the effect and casts it
	/// to int to build the RefGuildGoddess key.
	/// </summary>
	BlessType blessType;

	/// <summary>
	/// 祈祷特效播放完成
	/// </summary>
	/// <returns></returns>
	IEnumerator GuildToBlessEffect()
	{
		// Timeline after a successful prayer: a shared text effect, then 0.5 s later the tier
		// effect, then 1 s later the level-up effect if the level changed. After another 0.5 s
		// come the gain tips and the refresh.
		string EffectName = string.Empty;
		Vector3 EffectSpace = Vector3.zero;
		EffectCtrl effectCtrl1 = null;
		switch (blessType)
		{
			case BlessType.Ordinary:
				{
					EffectName = "E_UI_GuildPray_02_01";
					// The tier's button becomes the effect host, and the vector offsets the first
					// effect from it.
					goEffect = goNormalPray;
					EffectSpace = new Vector3(40, 30, 0);
				}
				break;
			case BlessType.Senior:
				{
					EffectName = "E_UI_GuildPray_02_02";
					goEffect = gonExpertPray;
					EffectSpace = new Vector3(0, 30, 0);
				}
				break;
			case BlessType.Super:
				{
					EffectName = "E_UI_GuildPray_02_03";
					goEffect = gonSuperPray;
					EffectSpace = new Vector3(-25, 30, 0);
				}
				break;
			default:
				break;
		}
		//文字特效
		if (goEffect != null && !string.IsNullOrEmpty(EffectName))
		{
			effectCtrl1 = Singleton<SFXPlay>.Instance.PlayUIEffect(goEffect, "E_UI_RageSkill_Step_3", 1f, true, winInfo.windowType);
			effectCtrl1.transform.localPosition = EffectSpace;
			yield return new WaitForSeconds(0.5f);
			Singleton<SFXPlay>.Instance.PlayUIEffect(goEffect, EffectName, 1f, true, winInfo.windowType);
		}
		yield return new WaitForSeconds(1f);
		//升级特效
		EffectCtrl effectCtrl2 = null;
		// CurGoodLevel still holds the level from the last InitWin. A different value in
		// Biz.GuildBless means this prayer raised the level.
		if (CurGoodLevel != Biz.GuildBless.Godlevel)
		{
			effectCtrl2 = Singleton<SFXPlay>.Instance.PlayUIEffect(txtGoddessLevel.gameObject, "E_UI_GuildPray_01", 1f, true, winInfo.windowType);
			effectCtrl2.transform.localPosition = new Vector3(70, 0, 0);
		}
		yield return new WaitForSeconds(0.5f);
		// Uses the level from before the prayer. For example, level 2 with blessType cast to 3
		// reads row 23, the same key SetTooltip shows for that tier.
		RefGuildGoddess refData = RefGuildGoddess.GetRefData(CurGoodLevel * 10 + (int)blessType);
		GameMessage.TipsMessage(GameMessage.GetLang("GuildExpGet",refData.guildExp),200,1);
		GameMessage.TipsMessage(GameMessage.GetLang("GuildMoneyGet", refData.guildMoney), 200, 1);
		GameMessage.TipsMessage(GameMessage.GetLang("GuildGoddessExpGet", refData.goddessExp), 200, 1);
		// Redraws the window only after the tips, then shows any items the prayer granted.
		GuildToBless();

	}

	private void GuildToBless()
	{
		InitWin();
		GainItemBatch mBlessItemBatch = Biz.GetBlessItemBatch();
		// A null batch means there is nothing to show, so no award window opens.
		if (mBlessItemBatch != null)
		{
			AwardReceiveBiz biz = new AwardReceiveBiz(null, mBlessItemBatch._equip_set, mBlessItemBatch._item_set, null);
			Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", biz);
		}
	}

	private void GuildToBlessCallBack(bool _isOk)
	{
		// A failed request leaves the window unchanged, with no effects and no refresh.
		if (_isOk)
		{
			StartCoroutine("GuildToBlessEffect");
		}
	}

	/// <summary>
	/// 宝箱开打回调
	/// </summary>
	private void GuildBlessAwardCallBack()
	{
		// Redraws only the boxes, then opens the award window with the batch Biz returns.
		InitBox();

		GainItemBatch blessAwardBatch = Biz.GetGuildBlessAward();
		AwardReceiveBiz blessAwardBiz = new AwardReceiveBiz(null, blessAwardBatch._equip_set, blessAwardBatch._item_set, null);
		Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", blessAwardBiz);
	}

	/// <summary>
	/// 关闭按钮
	/// </summary>
	private void BtnCloseOnClick()
	{
		Singleton<UIWindowController>.Instance.CloseWindow("GuildPrayWin");
	}
	#endregion

	/// <summary>
	/// ESC事件
	/// </summary>
	public bool OnEscapeClick()
	{
		// Closes and reports the key as handled only while the window is Opened; any other state
		// returns false.
		if (this.windowState == WindowState.Opened)
		{
			BtnCloseOnClick();
			return true;
		}
		else
		{
			return false;
		}
	}
}
