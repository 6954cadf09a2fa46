/*
 * Shows the general loading screen with a progress bar and, outside UGC mode, a randomly picked
 * hero with its class and four attribute bars. OnInitGUI caches the controls. OnPreOpen resets the
 * bar, starts listening for LoadResource messages, and shows the first-login tip only in the
 * character-creation dungeon. AddSubscribe then fills the screen through ShowWinInfo. The listener
 * is removed both in OnPreClose and in OnDestroyGUI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingWin:UIBaseWindow
{
    /// <summary>
    /// Four attribute bars and their number texts; index i matches HeroAttribute[i] and the i-th
    /// maximum in ShowWinInfo.
    /// </summary>
    private LoadingHeroPropertyBar[] sliderArry = new LoadingHeroPropertyBar[4];
    private Text[] textArry = new Text[4];
    private Image imgBg;
    private Image imgUGC;
    private Image imgHero;
    private LoadingSliderCtrl loadingSlider;
    private Text firstLoginTip;
    private GameObject goHero;
    private Text txtName;
    private Text txtTile;
    private Image imgTypeOffense;
    private Image imgTypeDefense;
    private Image imgTypeSupport;
    private GameObject goOffense;
    private GameObject goDefense;
    private GameObject goSupport;
    private Image imgLogo;
    private ResourceRequest resourceRequest;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        imgBg = gameObject.GetChildControl<Image>("Go_BackGround/Img_BackGround");
        imgUGC = gameObject.GetChildControl<Image>("Go_BackGround/Img_UGC");
        imgHero = gameObject.GetChildControl<Image>("Go_BackGround/Img_Hero");
        loadingSlider = gameObject.GetChildControl<LoadingSliderCtrl>("Go_ResourceLoad");
        firstLoginTip = gameObject.GetChildControl<Text>("Txt_FirstLoginTip");
        goHero = this.transform.Find("Go_Hero").gameObject;
        imgTypeOffense = gameObject.GetChildControl<Image>("Go_Hero/Go_Info/Img_Type_Offense");
        imgTypeDefense = gameObject.GetChildControl<Image>("Go_Hero/Go_Info/Img_Type_Defense");
        imgTypeSupport = gameObject.GetChildControl<Image>("Go_Hero/Go_Info/Img_Type_Support");
        goOffense = this.transform.Find("Go_Hero/Img_Offense").gameObject;
        goDefense = this.transform.Find("Go_Hero/Img_Defense").gameObject;
        goSupport = this.transform.Find("Go_Hero/Img_Support").gameObject;
        txtName = gameObject.GetChildControl<Text>("Go_Hero/Go_Info/Txt_Name");
        txtTile = gameObject.GetChildControl<Text>("Go_Hero/Go_Info/Txt_Title");

        // Attribute rows are named Go_AttributeList0 to Go_AttributeList3 under
        // Go_Attribute/Go_AttributeList.
        for (int i = 0; i < sliderArry.Length; i++)
        {
            sliderArry[i] = goHero.GetChildControl<LoadingHeroPropertyBar>(StringUtil.StringBuild("Go_Attribute/Go_AttributeList/Go_AttributeList", i.ToString(), "/Foreground"));
            textArry[i] = goHero.GetChildControl<Text>(StringUtil.StringBuild("Go_Attribute/Go_AttributeList/Go_AttributeList", i.ToString(), "/Txt_Num"));
        }

        imgLogo = UGUITool.GetChildControl<Image>(gameObject, "Img_Logo");
        // The logo is optional; its sprite covers the whole LOGO texture from Resources, with the
        // pivot at the bottom-left corner.
        if(imgLogo!=null)
        {
            imgLogo.gameObject.SetActive(true);
            Texture2D logoTexture2D = Resources.Load("ReplacementResources/LOGO", typeof(Texture2D)) as Texture2D;
            Sprite logoSprite= Sprite.Create(logoTexture2D, new Rect(0, 0, logoTexture2D.width, logoTexture2D.height), new Vector2(0.0f, 0.0f));
            imgLogo.sprite = logoSprite;
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        loadingSlider.ResetProgressState();
        WinMsg.RegisterMsg(WinMsgType.LoadResource, OnLoadResource);
        firstLoginTip.gameObject.SetActive(Singleton<DungeonMgr>.Instance.EDungeonType==EDungeonType.CreateRole);
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnDestroyGUI()
    {
        base.OnDestroyGUI();
        WinMsg.UnregisterMsg(WinMsgType.LoadResource, OnLoadResource);
    }

    protected override void OnPreClose()
    {
        WinMsg.UnregisterMsg(WinMsgType.LoadResource, OnLoadResource);
        // The tip is hidden again so it does not carry over; OnPreOpen decides it anew.
        firstLoginTip.gameObject.SetActive(false);
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        ShowWinInfo();
    }

    /// <summary>
    /// _objs[0] must be a boxed int, otherwise the unboxing cast throws.
    /// </summary>
    private void OnLoadResource(params object[] _objs)
    {
        int progress = (int)_objs[0];
        loadingSlider.SetProgress(progress);
    }

    private void ShowWinInfo()
    {
        // UGC mode shows only the Bg_UgcLoading image; every other mode shows the hero panel,
        // background and hero picture.
        bool isUgc = Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode;
      
        goHero.SetActive(!isUgc);
        imgUGC.gameObject.SetActive(isUgc);
        imgBg.gameObject.SetActive(!isUgc) ;
        imgHero.gameObject.SetActive(!isUgc);
        if (isUgc)
        {
            RefIcon.SetSprite(imgUGC, "Bg_UgcLoading");
        }
        else
        {

        // Random.Range with int arguments excludes the upper bound, so any index from 0 to Count-1
        // can be picked.
        int heroId = GeneralDefine.HeroListShow[UnityEngine.Random.Range(0, GeneralDefine.HeroListShow.Count)];
        RefActor refActor = RefActor.GetRefData(heroId);
        RefheroIntro refheroIntro = RefheroIntro.GetRefData(heroId);

        // The name text receives the hero name and the title text receives the title key.
        txtName.text = GameMessage.GetLang(refActor.Name);
        txtTile.text = GameMessage.GetLang(refActor.TitleKey);

        // Per-attribute maximums come from the general config entry LoadingBgHeroStateMax, which
        // needs at least four values.
        List<float> maxValueArry = RefGeneral.GetListValue<float>("LoadingBgHeroStateMax");

        // Each class has an icon and an image, and only those matching refActor.Class are shown; a
        // class that matches none of the three hides all six.
        imgTypeOffense.gameObject.SetActive(refActor.Class == (int)HeroClassType.Offense);
        imgTypeDefense.gameObject.SetActive(refActor.Class == (int)HeroClassType.Defense);
        imgTypeSupport.gameObject.SetActive(refActor.Class == (int)HeroClassType.Support);

        goOffense.SetActive(refActor.Class == (int)HeroClassType.Offense);
        goDefense.SetActive(refActor.Class == (int)HeroClassType.Defense);
        goSupport.SetActive(refActor.Class == (int)HeroClassType.Support);

        RefIcon.SetSprite(imgBg, refheroIntro.LoadingBG);
        RefIcon.SetSprite(imgHero, StringUtil.StringBuild("Race_",heroId.ToString()));

        // Bar fill is the attribute divided by its maximum; for example, 60 with a maximum of 80
        // gives 0.75.
        for (int i = 0; i < sliderArry.Length; i++)
        {
            textArry[i].text = refheroIntro.HeroAttribute[i].ToString();
            sliderArry[i].progress =(refheroIntro.HeroAttribute[i]/maxValueArry[i]);
        }
     }

    }
}
