/*
 * Lets the player pick between new-player and veteran guide modes. OnAfterOpen hooks the buttons
 * and records their starting local positions. OnPreClose unhooks them and calls ResetInfo, which
 * restores both buttons, the positions and the tip text for the next opening. A choice hides the
 * other button and slides the chosen one toward the parent's x over flashTime. After a further
 * second, the guide either continues or the forced guide is skipped. The veteran choice also
 * reports a guide step to the PHP endpoint and the SDK.
 */
using LuaFramework;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GuideSettingWin : UIBaseWindow
{
    /// <summary>
    /// Length of the slide, in seconds.
    /// </summary>
    private const float flashTime = 0.7f;

    private GameObject goNew;
    private GameObject goOld;
    private Text txtGuideTip;
    private Button btnNew;
    private Button btnOld;

    private Vector3 goNewPos;
    private Vector3 goOldPos;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        goNew = transform.Find("Go_GuideSetting/Btn_New").gameObject;
        goOld = transform.Find("Go_GuideSetting/Btn_Old").gameObject;
        txtGuideTip = gameObject.GetChildControl<Text>("Go_GuideSetting/Txt_Des");
        btnNew = UGUITool.GetChildControl<Button>(gameObject, "Go_GuideSetting/Btn_New");
        btnOld = UGUITool.GetChildControl<Button>(gameObject, "Go_GuideSetting/Btn_Old");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnNew.onClick.AddListener(BtnNewOnClick);
        btnOld.onClick.AddListener(BtnOldOnClick);

        // These values are what ResetInfo writes back to undo the slide done by Co_AfterSelect.
        goNewPos = goNew.transform.localPosition;
        goOldPos = goOld.transform.localPosition;
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnNew.onClick.RemoveAllListeners();
        btnOld.onClick.RemoveAllListeners();
        ResetInfo();
    }

    private void BtnNewOnClick()
    {
        UGUITool.IgnoreRaycast(btnNew.gameObject, 0.5f);
        StartCoroutine(Co_AfterSelect(true));
    }

    private void BtnOldOnClick()
    {
        UGUITool.IgnoreRaycast(btnOld.gameObject, 0.5f);
        StartCoroutine(Co_AfterSelect(false));

        // 发送新手免费跳过引导
        UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 70300);
        UtilGame.SendNoviceStageStepToSdk(18);
    }

    private void ResetInfo()
    {
        goNew.transform.localPosition = goNewPos;
        goOld.transform.localPosition = goOldPos;
        txtGuideTip.text = GameMessage.GetLang("$Win_GuideSetting_03");
        goNew.SetActive(true);
        goOld.SetActive(true);
    }

    private IEnumerator Co_AfterSelect(bool _isNew) {
        goNew.SetActive(_isNew);
        goOld.SetActive(!_isNew);
        txtGuideTip.text = _isNew ? GameMessage.GetLang("GuideModeSelectTipNewPlayer") : GameMessage.GetLang("GuideModeSelectTipOldPlayer");

        GameObject go = _isNew ? goNew : goOld;
        float delayTime = 0;
        Vector3 fromPos = go.transform.position;
        // The target is built from the button's world position and the parent's world x, so the
        // chosen button slides sideways.
        Vector3 toPos = Unity.SetX(go.transform.position, go.transform.parent.position.x);

        // Clamp01 keeps the blend at or below 1, so the last frame lands exactly on toPos even
        // when deltaTime overshoots. At 0.35 seconds the button is halfway there.
        while (delayTime < flashTime)
        {
            delayTime += Time.deltaTime;
            go.transform.position = Vector3.Lerp(fromPos, toPos, Mathf.Clamp01(delayTime / flashTime));
            yield return null;
        }

        // The chosen button and its tip stay on screen for one second before control passes to the
        // guide manager.
        yield return new WaitForSeconds(1);

        // The new-player choice calls OnClickEvent with null. The veteran choice calls
        // SkipForceGuide.
        if (_isNew)
        {
            Singleton<GameGuideManager>.Instance.OnClickEvent(null);
        }
        else
        {
            Singleton<GameGuideManager>.Instance.SkipForceGuide();
        }
    }
}
