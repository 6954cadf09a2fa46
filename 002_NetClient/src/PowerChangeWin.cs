/*
 * Shows a combat power change whenever GameMessage.CombatPowerChangeEvent fires while the window
 * is open. Each event stores the before and after values, places the panel at the given position
 * or at its default position, sets the up or down arrow, and restarts Co_ChangeCombatPower so that
 * a new change replaces one already in progress. The coroutine counts the number from the before
 * value to the after value over about one second. It then either refreshes the main window at
 * once, or plays an effect that flies to the main window's power text before refreshing it.
 * Finally it hides the panel.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class PowerChangeWin : UIBaseWindow
{
    private GameObject Go_Power;
    private Image Img_ArrowUp;
    private Image Img_ArrowDown;
    private Text Txt_Num;
    private Text Txt_NumBonus;

    private int beforeValue;
    private int afterValue;
    private Vector3 defaultPos;

    private EffectCtrl moveEffect;

    private bool isShowEffect = true;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Go_Power = transform.Find("Go_Power").gameObject;
        Txt_Num = UGUITool.GetChildControl<Text>(Go_Power, "Txt_Num");
        Txt_NumBonus = UGUITool.GetChildControl<Text>(Go_Power, "Txt_NumBonus");
        Img_ArrowUp = UGUITool.GetChildControl<Image>(Go_Power, "Img_ArrowUp");
        Img_ArrowDown = UGUITool.GetChildControl<Image>(Go_Power, "Img_Arrow");

        // The local position at init becomes the default, used when an event passes a zero
        // position.
        defaultPos = new Vector3(Go_Power.transform.localPosition.x, Go_Power.transform.localPosition.y, 0f);
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        
        // The handler is subscribed only between open and close, so changes raised while the
        // window is closed are not shown.
        GameMessage.CombatPowerChangeEvent += OnCombatPowerChange;
        
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        GameMessage.CombatPowerChangeEvent -= OnCombatPowerChange;
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
    }

    //接受消息
    void OnCombatPowerChange(int _before, int _after,bool _isShowEffect,Vector3 _pos)
    {
        // A zero vector means no position was given; any other value is applied as a world
        // position, not a local one.
        if (_pos == default(Vector3))
        {
            Go_Power.transform.localPosition = defaultPos;
        }
        else
        {
            Go_Power.transform.position = _pos;
        }

        beforeValue = _before;
        afterValue = _after;
        isShowEffect = _isShowEffect;

        //根据战力差，显示变化方向
        if (_after > _before)
        {
            Img_ArrowUp.gameObject.SetActive(true);
            Img_ArrowDown.gameObject.SetActive(false);
        }
        else
        {
            // Equal values also take this branch and show the down arrow.
            Img_ArrowDown.gameObject.SetActive(true);
            Img_ArrowUp.gameObject.SetActive(false);
        }

        // A fly effect left over from an interrupted run is destroyed so that only one exists.
        if (moveEffect != null)
        {
            moveEffect.gameObject.Destroy();
        }

        // The coroutine is started by name, which lets it be stopped by name here, so at most one
        // run is active.
        StopCoroutine("Co_ChangeCombatPower");
        //开启协程
        StartCoroutine("Co_ChangeCombatPower");
    }

    IEnumerator Co_ChangeCombatPower()
    {
        float tempFloat = 1f;

        // Deactivating and then activating the panel makes its components' OnEnable logic run
        // again on each run.
        Go_Power.SetActive(false);
        Go_Power.SetActive(true);

        Txt_Num.text = beforeValue.ToString();


        // Example: a change from 1000 to 1200 shows +200.
        Txt_NumBonus.text = "+" + (afterValue - beforeValue).ToString();

        MainWin win = Singleton<UIWindowController>.Instance.GetWindow<MainWin>("MainWin");
        //第一段：0-0.5s
        yield return new WaitForSeconds(0.5f);
        //第二段：0.5-2
        if (isShowEffect)
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/ui/vfx/E_UI_Power");
            Singleton<SFXPlay>.Instance.PlayUIEffect(Go_Power, "E_TeamPower_1", _winType: this.winInfo.windowType);
        }
        
        // tempFloat falls from 1 to 0 over about one second of frames, and Lerp(after, before, t)
        // moves the shown value from before to after. Example: from 1000 to 1200, the text shows
        // about 1100 halfway; Lerp clamps a final negative t, so the count ends on exactly 1200.
        while (tempFloat > 0)
        {
            tempFloat -= Time.deltaTime;
            Txt_Num.text = ((int)(Mathf.Lerp(afterValue, beforeValue, tempFloat))).ToString();
            yield return null;
        }

        Img_ArrowUp.gameObject.SetActive(false);
        Img_ArrowDown.gameObject.SetActive(false);

        if (!isShowEffect) 
        {
            // The main window is refreshed only if it exists and is open.
            if (win != null && Singleton<UIWindowController>.Instance.IsWindowOpened("MainWin"))
            {
                win.RefreshCombatPower();
            }
            yield return new WaitForSeconds(1f);
        }
        else
        {
           

            tempFloat = 1f;
            moveEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(Go_Power, "E_TeamPower_2", _winType: this.winInfo.windowType);


            //第三段：上升特效飞到右上角，回复1.5，知道动画结束
            var textGameObject = SingletonMonoBehaviour<UIRootTwoD>.Instance.transform
                .Find("NormalPanel/MainWin/Go_TeamInfo/Go_Power/Txt_Num").gameObject;

            // The target text is found by this exact path under the 2D UI root, and Transform.Find
            // returns null if the path changes. The effect then moves from the panel (t = 1) to
            // that text (t = 0) over about one second.
            while (tempFloat >= 0)
            {
                tempFloat -= Time.deltaTime;
                moveEffect.transform.position = Vector3.Lerp(textGameObject.transform.position, Go_Power.transform.position, tempFloat);
                yield return null;
            }

            var endEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(textGameObject, "E_TeamPower_3", _winType: this.winInfo.windowType);
            moveEffect.gameObject.Destroy();


            if (win != null && Singleton<UIWindowController>.Instance.IsWindowOpened("MainWin"))
            {
                win.RefreshCombatPower();
            }

            // After 1.5 seconds the end effect is hidden, not destroyed.
            yield return new WaitForSeconds(1.5f);

            endEffect.gameObject.SetActive(false);
        }

        Go_Power.SetActive(false);
    }
}
