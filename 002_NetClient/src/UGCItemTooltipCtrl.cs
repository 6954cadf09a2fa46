/*
 * Fills a tooltip panel for one UGC item, showing either a card view or a global-skill view.
 * OnInitGUI must run first: it looks up each child widget by its hierarchy path and initialises
 * the six attribute rows of both views. InitCtrl then binds the item, and ShowItemInfo hides both
 * views and turns on the one that matches the item's runtime type. A null item shows the card view
 * with its inner info, description and attributes hidden. The card view scales the actor's base
 * stats by the card's growth factor and adds a speed text, while the skill view fills up to three
 * rows and hides the rest.
 */
using UnityEngine;
using UnityEngine.UI;

public class UGCItemTooltipCtrl : MonoBehaviour{

    /// <summary>
    /// The outer container holds a child with the same name, so the inner one is found at
    /// "Go_CardInfo/Go_CardInfo"; the description text sits under the outer one and is toggled on
    /// its own.
    /// </summary>
    private GameObject mGoCardInfo;
    private GameObject mGoInnerCardInfo;
    
    private Image mImgCardIcon;
    private Text mTxtCostNum;
    private Text mTxtCardName;
    private Text mTxtCardItemLevel;
    private Text mTxtCardDesc;
    private Text mTxtCardType;
    private Text mTxtCardGradeNum;
    private Image mImgCardLevelBg;
    private Image mImgCardFrame;

    private GameObject mGoSkillInfo;
    private GameObject mGoInnerSkillInfo;

    private Image mImgSkillIcon;
    private Text mTxtSkillName;
    private Text mTxtSkillDesc;
    private Text mTxtSkillItemLevel;
    private Text mTxtSkillType;
    private Text mTxtSkillGradeNum;
    private Image mImgSkillLevelBg;
    private Image mImgSkillFrame;

    /// <summary>
    /// Sizes both row arrays and every loop over them, so the prefab needs children Go_Attribute1
    /// up to Go_Attribute6 in both views; the card view fills all six rows, the skill view at most
    /// the first three.
    /// </summary>
    private const int ATTRIB_NUM = 6;
    private GameObject mGoCardAttrib;
    private GoCardAttribCtrl[] mCardAttribArr = new GoCardAttribCtrl[ATTRIB_NUM];
    private GoCardAttribCtrl[] mSkillAttribArr = new GoCardAttribCtrl[ATTRIB_NUM];


    /// <summary>
    /// Set only by InitCtrl; ShowCardFrame and ShowSkillFrame test this field, not their parameter,
    /// to decide whether anything is shown.
    /// </summary>
    private UGCItem mBindUGCItem;

    /// <summary>
    /// Must be called once before InitCtrl; transform.Find returns null for a path that is not
    /// there, and reading .gameObject from it throws, so every path here must match the prefab.
    /// </summary>
    public void OnInitGUI()
    {
        mGoCardInfo = transform.Find("Go_CardInfo").gameObject;
        mGoInnerCardInfo = mGoCardInfo.transform.Find("Go_CardInfo").gameObject;
        mImgCardIcon = UGUITool.GetChildControl<Image>(mGoInnerCardInfo, "Go_Icon/Img_Icon");
        mTxtCostNum = UGUITool.GetChildControl<Text>(mGoInnerCardInfo, "Go_Icon/Txt_TurnNum");
        mTxtCardName = UGUITool.GetChildControl<Text>(mGoInnerCardInfo, "Go_Name/Txt_Name");
        mTxtCardItemLevel = UGUITool.GetChildControl<Text>(mGoInnerCardInfo, "Go_Icon/Txt_Level");
        // The description is looked up under the outer container rather than the inner one, unlike
        // the other card widgets.
        mTxtCardDesc = UGUITool.GetChildControl<Text>(mGoCardInfo, "Go_Interduce/Txt_Interduce");
        mTxtCardType = UGUITool.GetChildControl<Text>(mGoInnerCardInfo, "Go_Type/Txt_TypeName");
        mTxtCardGradeNum = UGUITool.GetChildControl<Text>(mGoInnerCardInfo, "Go_Grade/Txt_GradeNum");
        mImgCardLevelBg = UGUITool.GetChildControl<Image>(mGoInnerCardInfo, "Go_Icon/Img_Bg");
        mImgCardFrame = UGUITool.GetChildControl<Image>(mGoInnerCardInfo, "Go_Icon/Img_Frame");


        mGoSkillInfo = transform.Find("Go_SkillInfo").gameObject;
        mGoInnerSkillInfo = mGoSkillInfo.transform.Find("Go_SkillInfo").gameObject;
        mImgSkillIcon = UGUITool.GetChildControl<Image>(mGoInnerSkillInfo, "Go_Icon/Img_Icon");
        mTxtSkillName = UGUITool.GetChildControl<Text>(mGoInnerSkillInfo, "Go_Name/Txt_Name");
        mTxtSkillDesc = UGUITool.GetChildControl<Text>(mGoSkillInfo, "Go_Interduce/Txt_Interduce");
        mTxtSkillItemLevel = UGUITool.GetChildControl<Text>(mGoInnerSkillInfo, "Go_Icon/Txt_Level");
        mTxtSkillType = UGUITool.GetChildControl<Text>(mGoInnerSkillInfo, "Go_Type/Txt_TypeName");
        mTxtSkillGradeNum = UGUITool.GetChildControl<Text>(mGoInnerSkillInfo, "Go_Grade/Txt_GradeNum");
        mImgSkillLevelBg = UGUITool.GetChildControl<Image>(mGoInnerSkillInfo, "Go_Icon/Img_Bg");
        mImgSkillFrame = UGUITool.GetChildControl<Image>(mGoInnerSkillInfo, "Go_Icon/Img_Frame");
       

        // Card rows are found from the root through "Go_CardInfo/Go_Attribute", skill rows
        // relative to the skill container; names are 1-based, so index 0 maps to "Go_Attribute1".
        mGoCardAttrib = transform.Find("Go_CardInfo/Go_Attribute").gameObject;

        for (int i = 0; i < ATTRIB_NUM; ++i)
        {
            mCardAttribArr[i] = UGUITool.GetChildControl<GoCardAttribCtrl>(mGoCardAttrib, "Go_Attribute" + (i + 1));
            mCardAttribArr[i].OnInitGUI();
        }

        for (int i = 0; i < ATTRIB_NUM; ++i)
        {
            mSkillAttribArr[i] = UGUITool.GetChildControl<GoCardAttribCtrl>(mGoSkillInfo, "Go_Attribute/Go_Attribute" + (i + 1));
            mSkillAttribArr[i].OnInitGUI();
        }
    }

    /// <summary>
    /// A null item is accepted and yields an empty card frame rather than an error.
    /// </summary>
    public void InitCtrl(UGCItem item)
    {
        mBindUGCItem = item;      
        ShowItemInfo();
    }

    private void ShowItemInfo()
    {
        // Both views are hidden first so that at most one is active afterwards; an item that is
        // neither a card nor a global skill leaves both hidden.
        mGoCardInfo.SetActive(false);
        mGoSkillInfo.SetActive(false);

        if (mBindUGCItem == null)
        {
            mGoCardInfo.SetActive(true);
            ShowCardFrame(null);
        }
        else if (mBindUGCItem is UGCItemCard)
        {
            mGoCardInfo.SetActive(true);
            ShowCardFrame(mBindUGCItem as UGCItemCard);
        }
        else if (mBindUGCItem is UGCItemGlobalSkill)
        {
            mGoSkillInfo.SetActive(true);
            ShowSkillFrame(mBindUGCItem as UGCItemGlobalSkill);
        }
    }

    private void ShowCardFrame(UGCItemCard card)
    {
        // Inner info and description start hidden and are re-enabled only when an item is bound,
        // so the null case shows just the outer frame.
        mGoInnerCardInfo.SetActive(false);
        mTxtCardDesc.gameObject.SetActive(false);
        if (mBindUGCItem == null)
        {
            mGoCardAttrib.SetActive(false);
        }
        else
        {
            mGoInnerCardInfo.SetActive(true);
            mTxtCardDesc.gameObject.SetActive(true);
            // Reached only when the bound item is a UGCItemCard, so the cast passed in by
            // ShowItemInfo is not null here.
            RefMosterCard refData = card.GetRefData();

            RefIcon.SetSprite(mImgCardIcon, refData.cardIcon);
            mTxtCardName.text = GameMessage.GetLang(refData.cardName);
            mTxtCardItemLevel.text = "Lv." + refData.cardLv;
            // cardRare indexes both colour tables, so it must stay within their bounds.
            mTxtCardItemLevel.color = Constant.CardFontQualityColor[refData.cardRare];
            mImgCardLevelBg.color = Constant.CardQualityColor[refData.cardRare];
            mTxtCostNum.text = refData.cardRound.ToString();
            mTxtCardDesc.text = GameMessage.GetLang(refData.cardDes);
            mTxtCardType.text = GameMessage.GetLang(refData.monTypeKey);
            mTxtCardGradeNum.text = card.mItemScore.ToString();
            // The attribute container is switched on before the actor lookup; if the actor record
            // is missing, the method returns and the rows are not re-initialised.
            mGoCardAttrib.SetActive(true);
            RefActor actorData = RefActor.GetRefData(refData.actorId);
            if (actorData == null)
            {
                return;
            }

            
            UGCCardAttribData[] attribArr = new UGCCardAttribData[ATTRIB_NUM];
            // Each stat is base × (1 + growFix), truncated toward zero by the int cast; for
            // example, a base of 45 with growFix 0.1 gives 49.5, shown as 49.
            int realAddLifeValue = (int)(actorData.MaxHP * (1 + refData.growFix));
            int realAddPhysValue = (int)(actorData.PhysAtk * (1 + refData.growFix));
            int realAddMagicValue = (int)(actorData.MagicAtk * (1 + refData.growFix));
            int realAddPhysDefValue = (int)(actorData.PhysDef * (1 + refData.growFix));
            int realAddMagicDefValue = (int)(actorData.MagicDef * (1 + refData.growFix));
            // Speed is shown as localised text from the first speedKey entry, not as a number, so
            // speedKey must have at least one element.
            string realAddMoveSpeed = GameMessage.GetLang(refData.speedKey[0]);
            // Labels for rows 0 to 4 come from the RefProperties names of the matching
            // PropertyName; the one local variable is reused for each lookup.
            RefProperties refProData = RefProperties.GetRefData((int)PropertyName.MAXHP);
            attribArr[0] = new UGCCardAttribData("UGC_MaxHp", realAddLifeValue.ToString(), GameMessage.GetLang(refProData.Name));
            refProData = RefProperties.GetRefData((int)PropertyName.PHYSATK);
            attribArr[1] = new UGCCardAttribData("UGC_PhyAttackIcon", realAddPhysValue.ToString(), GameMessage.GetLang(refProData.Name));
            refProData = RefProperties.GetRefData((int)PropertyName.MAGICATK);
            attribArr[2] = new UGCCardAttribData("UGC_MagAttackIcon", realAddMagicValue.ToString(), GameMessage.GetLang(refProData.Name));
            refProData = RefProperties.GetRefData((int)PropertyName.PHYSDEF);
            attribArr[3] = new UGCCardAttribData("UGC_PhyDefendIcon", realAddPhysDefValue.ToString(), GameMessage.GetLang(refProData.Name));
            refProData = RefProperties.GetRefData((int)PropertyName.MAGICDEF);
            attribArr[4] = new UGCCardAttribData("UGC_MagDefendIcon", realAddMagicDefValue.ToString(), GameMessage.GetLang(refProData.Name));           
            attribArr[5] = new UGCCardAttribData("UGC_SpeedIcon", realAddMoveSpeed, GameMessage.GetLang("MoveAttackSpeed"));

            // Row i receives attribArr[i], so the order built above must match the order of
            // Go_Attribute1 to Go_Attribute6 in the prefab.
            for(int i=0; i< ATTRIB_NUM; ++i)
            {
                mCardAttribArr[i].InitCtrl(attribArr[i]);
            }
        }
    }

    /// <summary>
    /// Only a bound skill fills the view; with no item just the inner info and description are
    /// hidden, and the rows keep their previous state.
    /// </summary>
    private void ShowSkillFrame(UGCItemGlobalSkill skill)
    {
        mGoInnerSkillInfo.SetActive(false);
        mTxtSkillDesc.gameObject.SetActive(false);
        if (mBindUGCItem == null)
        {

        }
        else
        {
            mGoInnerSkillInfo.SetActive(true);
            mTxtSkillDesc.gameObject.SetActive(true);
            RefUGCGlobalSkill refData = skill.GetRefData();          
            RefIcon.SetSprite(mImgSkillIcon, refData.Icon);
            mTxtSkillName.text = GameMessage.GetLang(refData.NameKey);
            mTxtSkillDesc.text = GameMessage.GetLang(refData.Describe);
            mTxtSkillItemLevel.text = "Lv." + refData.skillLv;
            mTxtSkillGradeNum.text = skill.mItemScore.ToString();
            mTxtSkillItemLevel.color = Constant.CardFontQualityColor[refData.skillRare];
            mImgSkillLevelBg.color = Constant.CardQualityColor[refData.skillRare];
            // Each of the three rows appears only when its value is positive; damage is scaled by
            // growFix and truncated like the card stats, and it uses the physical-attack label.
            if (refData.Damage > 0)
            {
                int realSkillDamage = (int)(refData.Damage * (1 + refData.growFix));
                RefProperties refProData = RefProperties.GetRefData((int)PropertyName.PHYSATK);
                UGCCardAttribData attribData = new UGCCardAttribData("UGC_PhyAttackIcon", realSkillDamage.ToString(), GameMessage.GetLang(refProData.Name));                
                mSkillAttribArr[0].gameObject.SetActive(true);
                mSkillAttribArr[0].InitCtrl(attribData);
            }
            else
            {
                mSkillAttribArr[0].gameObject.SetActive(false);
                                
            }

            if (refData.Radius > 0)
            {                
                // Radius and EffectTime are shown as raw values without growth scaling.
                UGCCardAttribData attribData = new UGCCardAttribData("UGC_AttackRange", refData.Radius.ToString(), GameMessage.GetLang("AttackRange"));
                mSkillAttribArr[1].gameObject.SetActive(true);
                mSkillAttribArr[1].InitCtrl(attribData);
            }
            else
            {
                mSkillAttribArr[1].gameObject.SetActive(false);
            }

            if (refData.EffectTime > 0)
            {
                UGCCardAttribData attribData = new UGCCardAttribData("UGC_DurationIcon", refData.EffectTime.ToString(), GameMessage.GetLang("Duration"));
                mSkillAttribArr[2].gameObject.SetActive(true);
                mSkillAttribArr[2].InitCtrl(attribData);
            }
            else
            {               
                mSkillAttribArr[2].gameObject.SetActive(false);
            }

            // Rows 3 to 5 are always hidden for skills, since only three skill stats are shown.
            mSkillAttribArr[3].gameObject.SetActive(false);
            mSkillAttribArr[4].gameObject.SetActive(false);
            mSkillAttribArr[5].gameObject.SetActive(false);

            
            
        }
    }





}
