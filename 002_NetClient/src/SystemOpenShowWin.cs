/*
 * Shows newly unlocked systems one at a time, with biz.GetSystemOpenId supplying the next id,
 * where a positive value means one remains. Each entry loads its icon, name and description from
 * RefFunctionOpen and runs a coroutine that scales the icon in over half a second while the button
 * is disabled. Clicking the background shows the next entry or closes the window when no id is
 * left, and Escape closes it only once the pop-in has finished. OnPreClose removes the listener,
 * stops the effects and notifies biz.Closed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// 系统开启面板
/// </summary>
public class SystemOpenShowWin : UIBaseWindow, IEscapeClickHandler
{
    private Image imgSystemIcon;
    private Text txtName;
    private Text txtDescription;
    private Button btnNextOrClose;
    private Text txtBtnContent;
    private SystemOpenShowBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        imgSystemIcon = UGUITool.GetChildControl<Image>(this.gameObject, "Img_BuildingIcon");
        txtName = UGUITool.GetChildControl<Text>(this.gameObject, "Go_BuildingName/Txt_des");
        txtDescription = UGUITool.GetChildControl<Text>(this.gameObject, "Txt_des");
        // The background image doubles as the next/close button.
        btnNextOrClose = UGUITool.GetChildControl<Button>(this.gameObject, "Img_bg");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // biz is set here so OnAfterOpen can query the first id.
        biz = (SystemOpenShowBiz)windowBiz;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        btnNextOrClose.onClick.AddListener(BtnNextOrClose_OnClick);
        // A non-positive id leaves the panel without content until a click, which closes it if
        // GetSystemOpenId still returns no id.
        int id = biz.GetSystemOpenId();
        if (id > 0)
            ShowSystemOpen(id);
    }

    protected override void OnPreClose()
    {
        btnNextOrClose.onClick.RemoveAllListeners();
        Singleton<SFXPlay>.Instance.Stop(this.gameObject, "E_UI_BuildingItemDrop_1");
        Singleton<SFXPlay>.Instance.Stop(imgSystemIcon.gameObject);
        StopCoroutine("ShowEffect");
        biz.Closed();
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    IEnumerator ShowEffect()
    {
        yield return new WaitForSeconds(1f);
        Singleton<SFXPlay>.Instance.PlayUIEffect(imgSystemIcon.gameObject, "E_WeaponEvolution_2_1", 1f, true, WindowType.Flag, 0);
        yield return new WaitForSeconds(1f);
        var effect = Singleton<SFXPlay>.Instance.PlayUIEffect(imgSystemIcon.gameObject, "E_UI_SoulCraftStrength_2", 1f, true, WindowType.Flag, 0);
        GameObject go = SingletonMonoBehaviour<UIRootTwoD>.Instance.transform.Find("NormalPanel/MainWin/Go_Menu").gameObject;
        iTween.MoveTo(effect.gameObject, iTween.Hash("position", go.transform.position, "time", 1f, "easetype", iTween.EaseType.linear));
    }

    void BtnNextOrClose_OnClick()
    {
        int id = biz.GetSystemOpenId();
        if (id > 0)
            ShowSystemOpen(id);
        else
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
    }

    void ShowSystemOpen(int _id)
    {
        RefFunctionOpen data = RefFunctionOpen.GetRefData(_id);
        RefIcon.SetSprite(imgSystemIcon, data.SystemIcon);
        txtName.text = GameMessage.GetLang(data.Name);
        txtDescription.text = GameMessage.GetLang(data.Description);
        StartCoroutine(Co_SystemOpen());
    }

    IEnumerator Co_SystemOpen()
    {
        // The drop effect is stopped first so consecutive entries restart it instead of stacking
        // copies.
        Singleton<SFXPlay>.Instance.Stop(this.gameObject, "E_UI_BuildingItemDrop_1");
        Singleton<SFXPlay>.Instance.PlayUIEffect(this.gameObject, "E_UI_BuildingItemDrop_1", 1f, true, winInfo.windowType, 0);

        float time = 0.5f;
        float deltaTime = 0f;
        imgSystemIcon.transform.localScale = Vector3.zero;
        // The button is disabled during the scale-in so clicks and Escape cannot advance
        // mid-animation.
        btnNextOrClose.interactable = false;
        while (deltaTime < time)
        {
            deltaTime += Time.deltaTime;
            // For example, at deltaTime 0.25 the scale is 0.5, and Clamp01 keeps the frame that
            // overshoots 0.5 at scale 1.
            imgSystemIcon.transform.localScale = Mathf.Clamp01(deltaTime / time) * Vector3.one;
            yield return null;
        }
        // Snaps to exactly 1 and re-enables input once the loop ends.
        imgSystemIcon.transform.localScale = Vector3.one;
        btnNextOrClose.interactable = true;
    }

    public bool OnEscapeClick()
    {
        // Escape is ignored while the pop-in is running, mirroring the disabled button.
        if (windowState == WindowState.Opened && btnNextOrClose.interactable)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
            return true;
        }
        return false;
    }
}
