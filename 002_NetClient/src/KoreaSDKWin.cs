/*
 * Runs a small panel of platform buttons, including a cafe button and a control button that
 * expands or collapses a group with an Animator. AddSubscribe resets the panel on every opening:
 * collapsed "Empty" state, IsOpen false, achievement and game-center buttons hidden. The cafe
 * button is shown only when ThirdPlatformManager reports IsHaveIcon1. Opening the group re-checks
 * IsHaveIcon2 for the achievement button and grays the control image; closing restores it. Button
 * clicks forward to ThirdPlatformManager's ClickIcon1 or ClickIcon2.
 */
using UnityEngine;
using UnityEngine.UI;
public class KoreaSDKWin : UIBaseWindow
{
    private GameObject goCafe;
    private Button btnCafe;
    private Button btnAchievement;
    private Button btnControl;
    private Button btnGamecenter;
    private ImageEffect imgControl;
    private Animator btnAnim;
    private GameObject goControlBtn;
    private bool IsOpen = false;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        goControlBtn = transform.Find("Go_ControlBtn").gameObject;
        btnAchievement = gameObject.GetChildControl<Button>("Go_ControlBtn/Go_KoreaSDK/Btn_Achievement");
        goCafe = transform.Find("Go_Cafe").gameObject;
        btnCafe = gameObject.GetChildControl<Button>("Go_Cafe/Btn_Cafe");
        btnControl = gameObject.GetChildControl<Button>("Go_ControlBtn/Btn_Control");
        btnGamecenter = gameObject.GetChildControl<Button>("Btn_Gamecenter");
        Transform imgBtn = transform.Find("Go_ControlBtn/Btn_Control/Img_Btn");
        // imgControl stays null when Img_Btn is absent, so the gray toggling below checks it
        // before use.
        if (imgBtn)
            imgControl = imgBtn.AddMissingComponent<ImageEffect>();
        btnAnim = transform.Find("Go_ControlBtn").GetComponent<Animator>();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Listeners are added on each open and cleared in OnPreClose, so reopening does not stack
        // handlers.
        btnGamecenter.onClick.AddListener(BtnGamecenterOnClick);
        btnAchievement.onClick.AddListener(BtnAchievementOnClick);
        btnCafe.onClick.AddListener(BtnCafeOnClick);
        btnControl.onClick.AddListener(BtnControlOnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnGamecenter.onClick.RemoveAllListeners();
        btnCafe.onClick.RemoveAllListeners();
        btnAchievement.onClick.RemoveAllListeners();
        btnControl.onClick.RemoveAllListeners();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        goControlBtn.SetActive(true);
        btnGamecenter.gameObject.SetActive(false);
        btnAnim.Play("Empty", 0, 0);
        IsOpen = false;
        btnAchievement.gameObject.SetActive(false);
        goCafe.gameObject.SetActive(Singleton<ThirdPlatformManager>.Instance.IsHaveIcon1());
    }

    private void InitWindow()
    {
        // Called on each expand, so the achievement button follows the current IsHaveIcon2 result
        // rather than the value at open time.
        btnAchievement.gameObject.SetActive(Singleton<ThirdPlatformManager>.Instance.IsHaveIcon2());
    }

    private void BtnControlOnClick()
    {
        if (IsOpen == false)
        {
            InitWindow();
            btnAnim.Play("Open", 0, 0);
            IsOpen = true;
            if (imgControl)
            {
                imgControl.BeginGray();
            }
        }
        else
        {
            btnAnim.Play("Close", 0, 0);
            IsOpen = false;
            if (imgControl)
            {
                imgControl.EndGray();
            }
        }
    }

    private void BtnAchievementOnClick()
    {
        Singleton<ThirdPlatformManager>.Instance.ClickIcon2();
    }

    private void BtnCafeOnClick()
    {
        Singleton<ThirdPlatformManager>.Instance.ClickIcon1();
    }

    /// <summary>
    /// Both this and the achievement button call ClickIcon2.
    /// </summary>
    private void BtnGamecenterOnClick()
    {
        Singleton<ThirdPlatformManager>.Instance.ClickIcon2();
    }
}
