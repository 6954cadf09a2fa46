/*
 * Tooltip window that shows a hero's portrait, name and intro text next to where the player
 * pressed. AddSubscribe casts windowBiz to HeroTooltipBiz and fills the content at once, so the
 * biz must already be set when it runs. CalculateShowPos then moves the panel to
 * GameMessage.PressMousePosition, shifted away from the screen edges. Update closes the window on
 * any left mouse button release.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class HeroPressTipsWin : UIBaseWindow
{
    private GameObject goContent;
    private RectTransform rectContent;

    private HeroPortraitCtrl heroHead;              //英雄头像
    private Text txtHeroName;                       //英雄名称
    private Text txtDescription;                    //弹框提示

    private HeroTooltipBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        goContent = transform.Find("Go_Content").gameObject;
        rectContent = goContent.transform as RectTransform;
        heroHead = gameObject.GetChildControl<HeroPortraitCtrl>("Go_Content/Go_Info/Go_HeroInfo/HeroHead");
        txtHeroName = gameObject.GetChildControl<Text>("Go_Content/Go_Info/Go_HeroInfo/Txt_Name");
        txtDescription = gameObject.GetChildControl<Text>("Go_Content/Go_Info/Go_Content/Txt_Content");
    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as HeroTooltipBiz;
        OnShowContent();
    }
    protected override void Update()
    {
        base.Update();
        if (Input.GetMouseButtonUp(0))
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
    }
    /// <summary>
    /// Activated heroes show rank, level and star, with the name colored by their rank's Quality
    /// and "+breakLevel" appended when it is above 0 (breakLevel 2 gives "Name+2"); unactivated
    /// heroes use zeros and QualityColor[0].
    /// </summary>
    private void OnShowContent()
    {
        int _heroId = biz.heroId;
        RefActor refActor = RefActor.GetRefData(_heroId);
        string heroName = GameMessage.GetLang(refActor.Name);
        if (biz.heroData.actived)
        {
            heroHead.SetContent(biz.heroData.id, biz.heroData.rankLevel, biz.heroData.level, biz.heroData.starLevel);
            RefRankInfo refRankInfo = RefRankInfo.GetRefData(biz.heroData.id, biz.heroData.rankLevel);
            txtHeroName.color = Constant.QualityColor[refRankInfo.Quality];
            txtHeroName.text = biz.heroData.breakLevel <= 0 ? heroName : StringUtil.StringBuild(heroName, "+", biz.heroData.breakLevel);
        }
        else
        {
            heroHead.SetContent(biz.heroData.id, 0, 0, 0);
            txtHeroName.color = Constant.QualityColor[0];
            txtHeroName.text = heroName;
        }

        RefheroIntro refHeroInfo = RefheroIntro.GetRefData(_heroId);
        txtDescription.text = GameMessage.GetLang(refHeroInfo.heroTips);
        CalculateShowPos(GameMessage.PressMousePosition, rectContent);
    }
    /// <summary>
    /// Works in viewport units against a fixed 1920x1080 reference, where ratio = panel size /
    /// reference. The top band is y &gt; 1 - heightRatio, and the side bands lie within half the
    /// widthRatio of each edge. Example: a 480-wide panel gives widthRatio 0.25, so the left band
    /// is x &lt; 0.125. A press in the top-left corner gets offset (+w/2, -h/2); a press away from
    /// all edges places the panel h/2 above it.
    /// </summary>
    private void CalculateShowPos(Vector3 _pressScreenPos, RectTransform _rectT)
    {
        float screenHeight = 1080;
        float screenWidth = 1920;

        float rectHeight_ratio = _rectT.rect.height / screenHeight;
        float rectWidth_ratio = _rectT.rect.width / screenWidth;

        Vector3 _viewportPos = CameraManager.UGUICamera.ScreenToViewportPoint(_pressScreenPos);
        float _offsetX = 0;
        float _offsetY = 0;

        if (_viewportPos.y > (1 - rectHeight_ratio) && _viewportPos.x < (rectWidth_ratio * 0.5f))
        {
            _offsetX = _rectT.rect.width * 0.5f;
            _offsetY = -(_rectT.rect.height * 0.5f);
        }
        else if (_viewportPos.y > (1 - rectHeight_ratio) && _viewportPos.x > (1 - rectWidth_ratio * 0.5f))
        {
            _offsetX = -(_rectT.rect.width * 0.5f);
            _offsetY = -(_rectT.rect.height * 0.5f);
        }
        else if (_viewportPos.y > 1 - rectHeight_ratio)
        {
            _offsetX = 0;
            _offsetY = -(_rectT.rect.height * 0.5f);
        }
        else if (_viewportPos.x < rectWidth_ratio * 0.5f)
        {
            _offsetX = _rectT.rect.width * 0.5f;
            _offsetY = 0;
        }
        else if (_viewportPos.x > (1 - rectWidth_ratio * 0.5f))
        {
            _offsetX = -(_rectT.rect.width * 0.5f);
            _offsetY = 0;
        }
        else
        {
            _offsetX = 0;
            _offsetY = _rectT.rect.height * 0.5f;
        }
        // Puts the panel's pivot on the press in world space, then adds the offset in local units
        // and zeroes the local z.
        _rectT.position = CameraManager.UGUICamera.ViewportToWorldPoint(_viewportPos);
        _rectT.localPosition += new Vector3(_offsetX, _offsetY, -_rectT.localPosition.z);
    }
}
