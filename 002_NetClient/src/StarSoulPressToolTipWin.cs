/*
 * Shows a tooltip for a star soul while the finger or mouse is held down, and closes it on
 * release. When the business object is attached, DrawStarSoulInfo fills in the name, quality
 * colour, icon, up to six summed property rows and the two-piece and four-piece suit texts.
 * CalculateShowPos then places the panel next to the press point. Placement pushes the panel
 * inward when the press is near the top, left or right edge, and otherwise puts it above the
 * press. Each property row is a nested PropertyBar bound to one fixed child object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 窗口 : 星魂的长按显示的内容
/// </summary>
public class StarSoulPressToolTipWin : UIBaseWindow
{
    //view
    private RectTransform content;
    private StarSoulBehavior starSoulBehavior;
    private Text txtName;
    /// <summary>
    /// Six rows, bound to Go_Properties_01 to Go_Properties_06 in OnInitGUI; properties past the
    /// sixth are not shown.
    /// </summary>
    private PropertyBar[] propertySet = new PropertyBar[6];
    private Text txtTwoSuitDescription;
    private Text txtFourSuitDescription;

    //data
    private StarSoulPressToolTipBiz biz;

    #region  Mono Api
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        content = this.GetChildControl<RectTransform>("Go_Content");
        starSoulBehavior = this.GetChildControl<StarSoulBehavior>("Go_Content/Go_Info/Go_Property/Go_BasicInformation/Img_Icon");
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_Info/Go_Property/Go_BasicInformation/Go_Name/Txt_Name");
        for (int i = 0; i < propertySet.Length; i++)
        {
            propertySet[i] = new PropertyBar();
            // StringBuild joins the prefix with i + 1, so index 0 binds Go_Properties_01 and index
            // 5 binds Go_Properties_06.
            propertySet[i].BindController(transform.Find(StringUtil.StringBuild("Go_Content/Go_Info/Go_Property/Go_Properties/Go_Properties_0", i + 1)).gameObject);
        }
        txtTwoSuitDescription = this.GetChildControl<Text>("Go_Content/Go_Info/Go_Property/Go_SuitsProperties/Txt_SuitsProperty_01");
        txtFourSuitDescription = this.GetChildControl<Text>("Go_Content/Go_Info/Go_Property/Go_SuitsProperties/Txt_SuitsProperty_02");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnPreClose()
    {
        this.StopAllCoroutines();
        base.OnPreClose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        biz = this.windowBiz as StarSoulPressToolTipBiz;
        // Drawing must come after biz is read, and the panel's position comes from the press point
        // stored in GameMessage.PressMousePosition.
        DrawStarSoulInfo();

        this.CalculateShowPos(GameMessage.PressMousePosition, this.content);
    }

    protected override void Update()
    {
        base.Update();

        //手指抬起则关闭按压窗口
        if (Input.GetMouseButtonUp(0))
        {
            // Checked every frame, so any left button or touch release closes this window by its
            // type name.
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
        }
    }
    #endregion

    #region Private Api
    /// <summary>
    /// 修改星魂信息内容
    /// </summary>
    private void DrawStarSoulInfo()
    {
        StarSoul starSoulDetails;
        // If no star soul is available, the previously drawn content stays on screen.
        if (!this.biz.TryGetStarSoul(out starSoulDetails))
        {
            return;
        }

        this.txtName.text = GameMessage.GetLang(starSoulDetails.refItemData.Name);
        // StarLevel is used directly as an index into Constant.QualityColor.
        this.txtName.color = Constant.QualityColor[starSoulDetails.refStarSoulData.StarLevel];
        this.starSoulBehavior.Init(starSoulDetails.itemId);

        // Base and extra properties are merged by type, and tempList keeps first-seen order with
        // base types first. Example: base {Atk: 10} and extra {Atk: 5, Hp: 20} give rows Atk 15
        // and Hp 20, with rows three to six hidden.
        Dictionary<ActorPropertyType, float> tempDic = new Dictionary<ActorPropertyType, float>();
        List<ActorPropertyType> tempList = new List<ActorPropertyType>();
        foreach (ActorPropertyType key in starSoulDetails.BasePropertyDict.Keys)
        {
            if (tempDic.ContainsKey(key))
            {
                //已有同类型属性项，加值
                tempDic[key] += starSoulDetails.BasePropertyDict[key];
            }
            else
            {
                tempDic.Add(key, starSoulDetails.BasePropertyDict[key]);
                tempList.Add(key);
            }
        }
        foreach (ActorPropertyType key in starSoulDetails.ExtraPropertyDict.Keys)
        {
            if (tempDic.ContainsKey(key))
            {
                //已有同类型属性项，加值
                tempDic[key] += starSoulDetails.ExtraPropertyDict[key];
            }
            else
            {
                tempDic.Add(key, starSoulDetails.ExtraPropertyDict[key]);
                tempList.Add(key);
            }
        }

        for (int i = 0; i < propertySet.Length; i++)
        {
            // Rows with no property are hidden rather than cleared, so their old text remains
            // until reused.
            if (i < tempList.Count)
            {
                propertySet[i].SetActive(true);
                ActorPropertyType type = tempList[i];
                propertySet[i].DisplayProperty(type, tempDic[type]);
            }
            else
            {
                propertySet[i].SetActive(false);
            }
        }

        this.txtTwoSuitDescription.text = RefStarSoulSkill.GetTwoSuitEffectDes(starSoulDetails.refStarSoulData.SuitType);
        this.txtFourSuitDescription.text = RefStarSoulSkill.GetFourSuitEffectDes(starSoulDetails.refStarSoulData.SuitType);
    }

    /// <summary>
    /// 计算窗口位置
    /// </summary>
    private void CalculateShowPos(Vector3 _pressScreenPos, RectTransform _rectT)
    {
        // Reference resolution used to turn the panel size into a fraction of the viewport.
        float maxScreenHeight = 1080;
        float maxScreenWidth = 1920;

        // Example: a panel 540 high and 960 wide gives 0.5 and 0.5, so a press above viewport y
        // 0.5 counts as the top band, and a press left of x 0.25 or right of x 0.75 counts as a
        // side band.
        float contentMinHeight = _rectT.rect.height / maxScreenHeight;
        float contentMinWidth = _rectT.rect.width / maxScreenWidth;
        Vector3 pressViewportPos = CameraManager.UGUICamera.ScreenToViewportPoint(_pressScreenPos);

        float offsetX = 0;
        float offsetY = 0;
        // Corners are checked before plain edges, so a press near the top left shifts the panel
        // right and down by half its size.
        if (pressViewportPos.y > (1 - contentMinHeight) && pressViewportPos.x < contentMinWidth * 0.5f)
        {
            offsetX = _rectT.rect.width * 0.5f;
            offsetY = -_rectT.rect.height * 0.5f;
        }
        else if (pressViewportPos.y > (1 - contentMinHeight) && pressViewportPos.x > (1 - contentMinWidth * 0.5f))
        {
            offsetX = -_rectT.rect.width * 0.5f;
            offsetY = -_rectT.rect.height * 0.5f;
        }
        else if (pressViewportPos.y > (1 - contentMinHeight))
        {
            offsetX = 0;
            offsetY = -_rectT.rect.height * 0.5f;
        }
        else if (pressViewportPos.x < (contentMinWidth * 0.5f))
        {
            offsetX = _rectT.rect.width * 0.5f;
            offsetY = 0;
        }
        else if (pressViewportPos.x > (1 - contentMinWidth * 0.5f))
        {
            offsetX = -_rectT.rect.width * 0.5f;
            offsetY = 0;
        }
        else
        {
            // Away from the edges the panel rises half its height, so it sits above the press
            // point.
            offsetX = 0;
            offsetY = _rectT.rect.height * 0.5f;
        }

        // Moves the panel's pivot onto the press point first, then adds the offset in local units
        // and sets the local z to 0.
        _rectT.position = CameraManager.UGUICamera.ViewportToWorldPoint(pressViewportPos);
        _rectT.localPosition += new Vector3(offsetX, offsetY, -_rectT.localPosition.z);
    }
    #endregion

    /// <summary>
    /// 属性条
    /// </summary>
    private class PropertyBar
    {
        private GameObject parent;
        private Text txtName;
        private Text txtValue;

        public PropertyBar()
        {
        }

        public void BindController(GameObject _parent)
        {
            this.parent = _parent;
            this.txtName = parent.GetChildControl<Text>("Txt_Name");
            this.txtValue = parent.GetChildControl<Text>("Txt_Value");
        }

        public void SetActive(bool _active)
        {
            this.parent.SetActive(_active);
        }

        public void DisplayProperty(ActorPropertyType _type, float _value)
        {
            this.txtName.text = GameMessage.GetLang(_type.ToString());
            // Types above 21 are scaled by 0.01 and shown with two decimals, so a value of 1250 is
            // shown as 12.50%.
            if ((int)_type > 21)//其他都是万分比
            {
                this.txtValue.text = StringUtil.StringBuild((_value * 0.01f).ToString("f2"), "%");
            }
            else
            {
                // Other types are cut to a whole number, so 99.7 shows as 99.
                this.txtValue.text = ((int)_value).ToString();
            }
        }
    }
}
