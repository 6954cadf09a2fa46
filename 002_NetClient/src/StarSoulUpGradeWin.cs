/*
 * Runs the window where one star soul is upgraded by using up other star souls as materials.
 * AddSubscribe takes the StarSoulBiz passed to the window, loads the target star soul by the id
 * the biz holds, and hooks the biz events that add and remove materials. It reads the model field,
 * which OnPreOpen assigns. Each material change reruns ReSetUpGradeExp, which previews the
 * experience, gold cost, level and main attribute values. The upgrade button saves the current
 * stats into the biz and sends the request, and the callback plays the success sequence.
 * OnPreClose unhooks the events and resets the shared state on the biz.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;


public class StarSoulUpGradeWin:UIBaseWindow,IEscapeClickHandler
{
    /// <summary>
    /// Highest level the preview may predict. Once afterLevel reaches it, level prediction stops
    /// and no more materials are accepted.
    /// </summary>
    private const int MaxStarSoulUpGradeLevel = 15;
    private StarSoulBehavior StarSoulItem;
    private Text Text_Level_Before;
    private Text Text_Level_After;
    private Slider Pgb_Exp;
    private Text Txt_Exp;
    /// <summary>
    /// The fixed sizes of these arrays match the number of attribute rows in the layout: 2 main and
    /// 4 other. Attributes past these counts are not shown.
    /// </summary>
    private GameObject[] Go_MainAttrArray=new GameObject[2];
    private Text[] Txt_MainAttrNameArray=new Text[2];
    private Text[] Txt_MainAttrValueBeforeArray=new Text[2];
    private Text[] Txt_MainAttrValueAfterArray=new Text[2];
    private GameObject[] Go_OtherAttrArray=new GameObject[4];
    private Text[] Txt_OtherAttrNameArray=new Text[4];
    private Text[] Txt_OtherAttrValueBeforeArray=new Text[4];
    private Text[] Txt_OtherAttrValueAfterArray=new Text[4];

    private Text Txt_Cost;
    private Button Btn_Upgrade;
    private Button Btn_Back;
    private GameObject[] Go_BurningArray=new GameObject[3];
    private ImageEffect IE_Btn_Upgrade;
    private StarSoul starSoul;
    /// <summary>
    /// Total gold for the selected materials, summed in ReSetUpGradeExp. Btn_UpgradeOnClick and
    /// OnGlodChange compare it with the player's gold.
    /// </summary>
    private int costGlod = 0;
    /// <summary>
    /// Level the target would reach with the selected materials. It equals the current level when
    /// no materials are selected.
    /// </summary>
    private int afterLevel;
    private StarSoulBiz biz;
    private StarSoulModel model;
    /// <summary>
    /// True while the two-second success sequence runs. While it is true, upgrade clicks are
    /// ignored.
    /// </summary>
    private bool isEffectShow;
    /// <summary>
    /// Materials currently selected, in the order they were added. Filled through the biz events
    /// and emptied after a successful request or on close.
    /// </summary>
    List<StarSoul> starSoulMaterialList=new List<StarSoul>();

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        // Slot names such as Go_MainAttr_1 use 1-based indices, so each lookup below formats with
        // i+1.
        StarSoulItem = transform.Find("Go_UpGrade/ItemSlot").gameObject.GetComponent<StarSoulBehavior>();
      
        Text_Level_Before=UGUITool.GetChildControl<Text>(gameObject,"Go_UpGrade/Go_Level/Text_Level_Before");
        Text_Level_After=UGUITool.GetChildControl<Text>(gameObject,"Go_UpGrade/Go_Level/Text_Level_After");
        Pgb_Exp=UGUITool.GetChildControl<Slider>(gameObject,"Go_UpGrade/Pgb_Exp");
        Txt_Exp=UGUITool.GetChildControl<Text>(gameObject,"Go_UpGrade/Pgb_Exp/Txt_Exp");
        for (int i=0;i<Go_MainAttrArray.Length;i++)
        {
            Go_MainAttrArray[i]=transform.Find(string.Format("Go_UpGrade/Go_Attr/Go_AttrList/Go_MainAttr_{0}",i+1)).gameObject;
            Txt_MainAttrNameArray[i]=UGUITool.GetChildControl<Text>(gameObject, string.Format("Go_UpGrade/Go_Attr/Go_AttrList/Go_MainAttr_{0}/Text_Name",i+1));
            Txt_MainAttrValueBeforeArray[i]=UGUITool.GetChildControl<Text>(gameObject, string.Format("Go_UpGrade/Go_Attr/Go_AttrList/Go_MainAttr_{0}/Text_ValueBefore",i+1));
            Txt_MainAttrValueAfterArray[i]=UGUITool.GetChildControl<Text>(gameObject, string.Format("Go_UpGrade/Go_Attr/Go_AttrList/Go_MainAttr_{0}/Text_ValueAfter",i+1));

        }

        for (int i=0;i<Go_OtherAttrArray.Length;i++)
        {
            Go_OtherAttrArray[i]=transform.Find(string.Format("Go_UpGrade/Go_Attr/Go_AttrList/Go_OtherAttr_{0}",i+1)).gameObject;
            Txt_OtherAttrNameArray[i]=UGUITool.GetChildControl<Text>(gameObject, string.Format("Go_UpGrade/Go_Attr/Go_AttrList/Go_OtherAttr_{0}/Text_Name",i+1));
            Txt_OtherAttrValueBeforeArray[i]=UGUITool.GetChildControl<Text>(gameObject, string.Format("Go_UpGrade/Go_Attr/Go_AttrList/Go_OtherAttr_{0}/Text_ValueBefore",i+1));
            Txt_OtherAttrValueAfterArray[i]=UGUITool.GetChildControl<Text>(gameObject, string.Format("Go_UpGrade/Go_Attr/Go_AttrList/Go_OtherAttr_{0}/Text_ValueAfter",i+1));
        }
        Txt_Cost=UGUITool.GetChildControl<Text>(gameObject,"Go_UpGrade/Go_Btn/Go_Cost/Text_Cost");
        Btn_Upgrade=UGUITool.GetChildControl<Button>(gameObject,"Go_UpGrade/Go_Btn/Btn_Upgrade");
        Btn_Back=UGUITool.GetChildControl<Button>(gameObject,"Go_Title/Btn_Back");
        for (int i=0;i<Go_BurningArray.Length;i++)
        {
            Go_BurningArray[i]=transform.Find(string.Format("Go_UpGrade/Go_Background/Go_Burning{0}",i+1)).gameObject;
        }
           // Makes sure the upgrade button image has an ImageEffect, then starts it ungrayed. The
           // success coroutine grays it and ungrays it again.
           IE_Btn_Upgrade=UGUITool.AddMissingComponent<ImageEffect>(Btn_Upgrade.transform.Find("Img_Btn").gameObject);
           IE_Btn_Upgrade.EndGray();
    }



    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        Btn_Upgrade.onClick.AddListener(Btn_UpgradeOnClick);
        Btn_Back.onClick.AddListener(Btn_Back_OnClick);
        model=Singleton<PersistentMgr>.Instance.GetInterface<StarSoulModel>();
        isEffectShow=false;
        // Starts the looping idle effect on the item slot. OnPreClose stops it by the same effect
        // name.
        ShowBaseEffect();

    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Started by name so it is tied to this MonoBehaviour.
        StartCoroutine("Co_OpenStarSoulMaterialsWin");
    }
    /// <summary>
    /// Waits one frame, then opens the materials window with the same biz. That window then reports
    /// picks back through the biz events hooked in AddSubscribe.
    /// </summary>
    IEnumerator Co_OpenStarSoulMaterialsWin()
    {
        yield return null;
        Singleton<UIWindowController>.Instance.OpenWindow("StarSoulMaterialsWin", biz, null);      
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Upgrade.onClick.RemoveAllListeners();
        Btn_Back.onClick.RemoveAllListeners();
        // Unhooks the handlers here so a closed window no longer reacts to material or reconnect
        // events on the shared biz.
        biz.addStarSoulSlotUpgredeMaterialsEevent -= AddStarSoulMaterial;
        biz.removeStarSoulSlotUpgredeMaterialsEevent -= RemoveStarSoulMaterial;
        biz.reconnectedEvent -=OnReconnected;
        // The saved pre-upgrade stats and level are cleared so the next opening starts without a
        // stale snapshot.
        if (biz.UpGradeBeforebasePropertyDict != null)
        {
            biz.UpGradeBeforebasePropertyDict.Clear();
            biz.UpGradeBeforebasePropertyDict = null;
        }
        if (biz.UpGradeBeforeextraPropertyDict != null)
        {
            biz.UpGradeBeforeextraPropertyDict.Clear();           
        }
        biz.beforeLevel = 0;
        Singleton<SFXPlay>.Instance.Stop(StarSoulItem.gameObject,"E_UI_StarSoulUpGrade_1");
        Singleton<SFXPlay>.Instance.Stop(StarSoulItem.gameObject,"E_UI_StarSoulUpGrade_2");
        // This works only because Co_UpgradeStarSoulSuccess is started by its string name. A
        // coroutine started from an IEnumerator cannot be stopped this way.
        StopCoroutine("Co_UpgradeStarSoulSuccess");
        isEffectShow=false;
        Singleton<UIWindowController>.Instance.CloseWindow("StarSoulToolTipWin",true);
        starSoulMaterialList.Clear();
        // Also empties the biz-side selection and allows interaction again, in case the window
        // closes while the success coroutine is running.
        biz.selectedUpgradeMaterials.Clear();
        biz.isUpGradeCanInteraction=true;
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // Recolors the cost text whenever the gold count changes.
        subscribe.Add(Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe(x => OnGlodChange()));
        biz = windowBiz as StarSoulBiz; 
        if (biz != null)
        {
            int instanceId=biz.needUpGradeStarSoulInstanceId;
            model.TryGetStarSoul(instanceId,out starSoul);
            // Each handler is removed before it is added, so opening the window again never
            // attaches it twice.
            biz.addStarSoulSlotUpgredeMaterialsEevent -= AddStarSoulMaterial;
            biz.removeStarSoulSlotUpgredeMaterialsEevent -= RemoveStarSoulMaterial;
            biz.addStarSoulSlotUpgredeMaterialsEevent += AddStarSoulMaterial;
            biz.removeStarSoulSlotUpgredeMaterialsEevent += RemoveStarSoulMaterial;
            biz.reconnectedEvent -=OnReconnected;
            biz.reconnectedEvent +=OnReconnected;
            biz.isUpGradeCanInteraction=true;
        }
        // Runs even when the biz cast fails. SetUiInfo then returns early because starSoul stays
        // null.
        SetUiInfo();
    }

    /// <summary>
    /// After a reconnect, the target is fetched again by its instance id and the whole display is
    /// rebuilt from the fetched data.
    /// </summary>
    public void OnReconnected()
    {
        int instanceId=biz.needUpGradeStarSoulInstanceId;
        model.TryGetStarSoul(instanceId,out starSoul);
        SetUiInfo();
    }

    /// <summary>
    /// If a tooltip is already open, waits 0.3 seconds before opening it again for the newly added
    /// material. The tooltip is skipped while the upgrade success window is showing.
    /// </summary>
    IEnumerator Co_OpenStarSoulToolTipWinWaitForSeconds()
    {
        if (Singleton<UIWindowController>.Instance.IsWindowOpened("StarSoulToolTipWin") == true)
        {
            yield return new WaitForSeconds(0.3f);
        }
        biz.starSoulToolTipWinPosType=StarSoulToolTipWinPosType.UpGrade;       
        if(!Singleton<UIWindowController>.Instance.IsWindowOpened("StarsoulUpgradeSuccessWin"))
        {
            Singleton<UIWindowController>.Instance.OpenWindow("StarSoulToolTipWin", biz, null);
        }
    }

    /// <summary>
    /// Closes this window and the materials window together. Returns false, leaving the key
    /// unhandled, unless this window is fully opened.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("StarSoulUpGradeWin", true);
            Singleton<UIWindowController>.Instance.CloseWindow("StarSoulMaterialsWin",true);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks run in order: a success sequence in progress, then no materials, then not enough
    /// gold. Not enough gold opens a resource purchase window instead of sending the request.
    /// </summary>
    void Btn_UpgradeOnClick()
    {
        if(isEffectShow == true)
        {
            return;
        }
        if (starSoulMaterialList.Count == 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ChooseTips"),200.0f,1.0f);
            return;
        }
        if (Singleton<CurrencyMgr>.Instance.GoldCount.Value < costGlod)
        {
            IShopData shopdatamodel = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
            ItemPurchaseBiz iPBiz = new ItemPurchaseBiz(shopdatamodel, 4004);
            Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", iPBiz, null);
            return;
        }

        if(biz.UpGradeBeforebasePropertyDict != null)
        {
            biz.UpGradeBeforebasePropertyDict.Clear();
            biz.UpGradeBeforebasePropertyDict = null;
        }
        if(biz.UpGradeBeforeextraPropertyDict != null)
        {
            biz.UpGradeBeforeextraPropertyDict.Clear();
        }
        // Copies the base and extra attribute dictionaries before the request so the pre-upgrade
        // values stay available in the biz after starSoul changes.
        biz.UpGradeBeforebasePropertyDict = new Dictionary<ActorPropertyType, float>(starSoul.BasePropertyDict);
        biz.UpGradeBeforeextraPropertyDict = new Dictionary<ActorPropertyType, float>(starSoul.ExtraPropertyDict);

        biz.beforeLevel = starSoul.level;
        biz.RequestUpgradeStarSoul(starSoul.instanceId, RequestUpgradeStarSoulCallBack);
    }

    /// <summary>
    /// On success, the selection is emptied. A level gain is detected by comparing the saved
    /// beforeLevel with starSoul.level as it is when the callback runs. With no gain, only the
    /// effect plays and the display refreshes. On failure, the saved snapshot is discarded.
    /// </summary>
    void RequestUpgradeStarSoulCallBack(bool _ok)
    {
        if(_ok == true)
        {
            starSoulMaterialList.Clear();
            if(biz.beforeLevel < starSoul.level)
            {
                StartCoroutine("Co_UpgradeStarSoulSuccess");
            }else
            {
                Singleton<SFXPlay>.Instance.PlayUIEffect(StarSoulItem.gameObject,"E_UI_StarSoulUpGrade_2",1.0f,true,winInfo.windowType,0);
                SetUiInfo();
            }

        }else
        {
            if (biz.UpGradeBeforebasePropertyDict != null)
            {
                biz.UpGradeBeforebasePropertyDict.Clear();
                biz.UpGradeBeforebasePropertyDict = null;
            }
            if (biz.UpGradeBeforeextraPropertyDict != null)
            {
                biz.UpGradeBeforeextraPropertyDict.Clear();           
            }
            biz.beforeLevel = 0;
        }
    }

    /// <summary>
    /// Blocks upgrade clicks and biz interaction, grays the button, and plays the effect for two
    /// seconds. Then it refreshes the display, opens the success window with the biz that holds the
    /// saved stats, and restores everything.
    /// </summary>
    IEnumerator Co_UpgradeStarSoulSuccess()
    {
        isEffectShow=true;
        biz.isUpGradeCanInteraction=false;
        IE_Btn_Upgrade.BeginGray();
        Singleton<SFXPlay>.Instance.PlayUIEffect(StarSoulItem.gameObject,"E_UI_StarSoulUpGrade_2",1.0f,true,winInfo.windowType,0);
        yield return new WaitForSeconds(2.0f);
        SetUiInfo();
        Singleton<UIWindowController>.Instance.OpenWindow("StarsoulUpgradeSuccessWin",biz,null);
        IE_Btn_Upgrade.EndGray();
        biz.isUpGradeCanInteraction=true;
        isEffectShow=false;
       
    }

    void Btn_Back_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("StarSoulUpGradeWin",true);
        Singleton<UIWindowController>.Instance.CloseWindow("StarSoulMaterialsWin",true);
    }



    /// <summary>
    /// Redraws the target's icon, experience bar, level and current attribute values. The "after"
    /// texts are hidden first, then ReSetUpGradeExp puts back any preview for materials still
    /// selected.
    /// </summary>
    void SetUiInfo()
    {
        if (starSoul == null)
        {
            return;
        }
        StarSoulItem.Init(starSoul.itemId);

        afterLevel=starSoul.level;
        // Strengthen rows are keyed as StarLevel*100+level. For example, star level 3 at level 7
        // reads row 307.
        RefStarSoulStrengthen refStarSoulStrengthen=RefStarSoulStrengthen.GetRefData((RefStarSoul.GetRefData(starSoul.itemId).StarLevel)*100+(starSoul.level));
        Txt_Exp.text=starSoul.exp+"/"+refStarSoulStrengthen.StrengthenNeedExp;
        Pgb_Exp.value=starSoul.exp/(float)refStarSoulStrengthen.StrengthenNeedExp;
        Text_Level_After.gameObject.SetActive(false);
        Text_Level_Before.text=string.Format(GameMessage.GetLang("EquipUpgradeLevel"),starSoul.level);

        List<ActorPropertyType> basePropertyList=new List<ActorPropertyType>(starSoul.BasePropertyDict.Keys);
        for (int i=0;i<Go_MainAttrArray.Length;i++)
        {
            if (i < starSoul.BasePropertyDict.Count)
            {
                Go_MainAttrArray[i].SetActive(true);
                Txt_MainAttrNameArray[i].text=GameMessage.GetLang(basePropertyList[i].ToString());
                // Property types whose enum value is above 21 are stored scaled by 100 and shown
                // as a percentage. For example, 1250 becomes "12.50%". Other types are shown as a
                // truncated integer.
                if ((int)basePropertyList[i] > 21)
                {
                    Txt_MainAttrValueBeforeArray[i].text=StringUtil.StringBuild((starSoul.BasePropertyDict[basePropertyList[i]] * 0.01f).ToString("f2"), "%");
                }else
                {
                    Txt_MainAttrValueBeforeArray[i].text=((int)starSoul.BasePropertyDict[basePropertyList[i]]).ToString();
                }
            }else
            {
                Go_MainAttrArray[i].SetActive(false);
            }
        }

        // Extra attributes are filled like the base ones, but only main attributes ever get a
        // predicted "after" value.
        List<ActorPropertyType> extraPropertyList=new List<ActorPropertyType>(starSoul.ExtraPropertyDict.Keys);
        for (int i=0;i<Go_OtherAttrArray.Length;i++)
        {
            if (i < starSoul.ExtraPropertyDict.Count)
            {
                Go_OtherAttrArray[i].SetActive(true);
                Txt_OtherAttrNameArray[i].text=GameMessage.GetLang(extraPropertyList[i].ToString());
                if ((int)extraPropertyList[i] > 21)
                {
                    Txt_OtherAttrValueBeforeArray[i].text=StringUtil.StringBuild((starSoul.ExtraPropertyDict[extraPropertyList[i]] * 0.01f).ToString("f2"), "%");
                }else
                {
                    Txt_OtherAttrValueBeforeArray[i].text=((int)starSoul.ExtraPropertyDict[extraPropertyList[i]]).ToString();
                }
            }else
            {
                Go_OtherAttrArray[i].SetActive(false);
            }
        }

        for (int i=0;i<Go_MainAttrArray.Length;i++)
        {
            Txt_MainAttrValueAfterArray[i].gameObject.SetActive(false);            
        }
        ReSetUpGradeExp();
    }


    /// <summary>
    /// Red means the current gold is below the summed cost. The same rule is applied in
    /// ReSetUpGradeExp.
    /// </summary>
    void OnGlodChange()
    {
        if (Singleton<CurrencyMgr>.Instance.GoldCount.Value < costGlod)
        {
            Txt_Cost.color=Color.red;
        }else
        {
            Txt_Cost.color=Color.white;
        }
    }


    /// <summary>
    /// Rebuilds the preview from the selected materials. With none selected, it shows the current
    /// state at zero cost. Otherwise it sums each material's StarSoulTurnExp and UpgradeCostGold
    /// from its own strengthen row and works out the reachable level.
    /// </summary>
    void  ReSetUpGradeExp()
    {
        if (starSoul == null)
        {
            return;
        }
        if (starSoulMaterialList.Count == 0)
        {
            Text_Level_After.gameObject.SetActive(false);
            Txt_Cost.text="0";
            Txt_Cost.color=Color.white;
            RefStarSoulStrengthen refStarSoulStrengthen=RefStarSoulStrengthen.GetRefData((RefStarSoul.GetRefData(starSoul.itemId).StarLevel)*100+(starSoul.level));
            Txt_Exp.text=starSoul.exp+"/"+refStarSoulStrengthen.StrengthenNeedExp;
            Pgb_Exp.value=starSoul.exp/(float)refStarSoulStrengthen.StrengthenNeedExp;
            for (int i=0;i<Go_MainAttrArray.Length;i++)
            {
                Txt_MainAttrValueAfterArray[i].gameObject.SetActive(false);            
            }
            afterLevel=starSoul.level;
        }else
        {
            int afterExp=starSoul.exp;
            afterLevel=starSoul.level;
            costGlod=0;
            RefStarSoulStrengthen refMaterialStarSoulStrengthen=null;
            RefStarSoulStrengthen refStarSoulStrengthen=RefStarSoulStrengthen.GetRefData((RefStarSoul.GetRefData(starSoul.itemId).StarLevel)*100+(starSoul.level));

            for(int i=0;i<starSoulMaterialList.Count;i++)
            {
              int starLevel=starSoulMaterialList[i].refStarSoulData.StarLevel;
              refMaterialStarSoulStrengthen = RefStarSoulStrengthen.GetRefData(starLevel*100+starSoulMaterialList[i].level);
              // A material whose star level and level have no strengthen row adds no experience
              // and no cost.
              if (refMaterialStarSoulStrengthen != null)
              {
                  afterExp += refMaterialStarSoulStrengthen.StarSoulTurnExp;
                  costGlod += refMaterialStarSoulStrengthen.UpgradeCostGold;
              }
            }

            Txt_Cost.text=costGlod.ToString();
            if (Singleton<CurrencyMgr>.Instance.GoldCount.Value < costGlod)
            {
                Txt_Cost.color=Color.red;
            }else
            {
                Txt_Cost.color=Color.white;
            }

            Txt_Exp.text=afterExp+"/"+refStarSoulStrengthen.StrengthenNeedExp;
            // The bar fills completely once the total reaches the current level's requirement,
            // even if the surplus would carry over into later levels.
            if (afterExp >= refStarSoulStrengthen.StrengthenNeedExp)
            {
                Pgb_Exp.value=1;
            }
            else if(afterExp ==0)
            {
                Pgb_Exp.value=0;
            }
            else
            {
                Pgb_Exp.value=afterExp/(float)refStarSoulStrengthen.StrengthenNeedExp;
            }
            int exp=afterExp;
            // Spends the experience level by level, moving to the next strengthen row through
            // id+1. For example, with 80 current exp plus 150 from materials and needs of 100 then
            // 120: 230 → 130 (+1 level) → 10 (+2 levels). The loop stops at the level cap.
            while (exp >= refStarSoulStrengthen.StrengthenNeedExp)
            {
                exp=exp-refStarSoulStrengthen.StrengthenNeedExp;
                afterLevel=afterLevel+1;
                refStarSoulStrengthen=RefStarSoulStrengthen.GetRefData(refStarSoulStrengthen.id+1);
                if (afterLevel == MaxStarSoulUpGradeLevel)
                {
                    break;
                }
            }
            if (afterLevel > starSoul.level)
            {
                Text_Level_After.gameObject.SetActive(true);
                Text_Level_After.text=string.Format(GameMessage.GetLang("EquipUpgradeLevel"),afterLevel);
                List<ActorPropertyType> propertyList=new List<ActorPropertyType>(starSoul.BasePropertyDict.Keys);
                refStarSoulStrengthen=RefStarSoulStrengthen.GetRefData((RefStarSoul.GetRefData(starSoul.itemId).StarLevel)*100+(starSoul.level));
                for (int i=0;i<Go_MainAttrArray.Length;i++)
                {
                    if (i < starSoul.BasePropertyDict.Count)
                    {
                        float afterValue=starSoul.BasePropertyDict[propertyList[i]];
                        // Removes the current level's BaseAttributeAdd percentage and applies the
                        // predicted level's. For example, a value of 110 at +10% becomes 100, then
                        // 125 at +25%.
                        afterValue=afterValue/(1+RefStarSoulStrengthen.GetRefData((RefStarSoul.GetRefData(starSoul.itemId).StarLevel)*100+(starSoul.level)).BaseAttributeAdd  * 0.01f)*(1+RefStarSoulStrengthen.GetRefData((RefStarSoul.GetRefData(starSoul.itemId).StarLevel)*100+(afterLevel)).BaseAttributeAdd * 0.01f);
                        if ((int)propertyList[i] > 21)
                        {
                            Txt_MainAttrValueAfterArray[i].text=StringUtil.StringBuild((afterValue * 0.01f).ToString("f2"), "%");
                        }else
                        {
                            Txt_MainAttrValueAfterArray[i].text=((int)afterValue).ToString();
                        }
                        Txt_MainAttrValueAfterArray[i].gameObject.SetActive(true);
                    }
                }
            }else
            {
                Text_Level_After.gameObject.SetActive(false);
                for (int i=0;i<Go_MainAttrArray.Length;i++)
                {
                    Txt_MainAttrValueAfterArray[i].gameObject.SetActive(false);           
                }
            }
        }
    }

    void ShowBaseEffect()
    {
        Singleton<SFXPlay>.Instance.PlayUIEffect(StarSoulItem.gameObject,"E_UI_StarSoulUpGrade_1",1.0f,true,winInfo.windowType,0);
    }


    /// <summary>
    /// False once the predicted level is at the cap, so more materials would add nothing.
    /// </summary>
    public bool CanAddStarSoulMaterial()
    {
        if (afterLevel == MaxStarSoulUpGradeLevel)
        {         
            return false;
        }

        return true;
    }

    /// <summary>
    /// Refuses with a tip at the level cap. Otherwise it shows the tooltip for the material,
    /// appends the material looked up by id, and reruns the preview. This local starSoul shadows
    /// the target field.
    /// </summary>
    public void AddStarSoulMaterial(int _instanceId)
    {
        if (afterLevel == MaxStarSoulUpGradeLevel)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("StarSoulMaxTips"),200.0f,1.0f);
            return;
        }
        biz.toolTipWinShowStarSoulInstanceId=_instanceId; 
        StartCoroutine(Co_OpenStarSoulToolTipWinWaitForSeconds());     
        StarSoul starSoul=null;
        model.TryGetStarSoul(_instanceId,out starSoul);
        starSoulMaterialList.Add(starSoul);
        ReSetUpGradeExp();
    }

    /// <summary>
    /// Removes only the first entry with the given instance id. The preview is rebuilt even when no
    /// entry matches.
    /// </summary>
    public void RemoveStarSoulMaterial(int _instanceId)
    {
        for(int i=0;i<starSoulMaterialList.Count;i++)
        {
            if (starSoulMaterialList[i].instanceId == _instanceId)
            {
                starSoulMaterialList.Remove(starSoulMaterialList[i]);
                break;
            }
        }
        ReSetUpGradeExp();

    }
}
