/*
 * A chest tile that presents one UGCChestControl in three panels: locked, opening with a countdown
 * and gem cost, and opened. The tile switches panels from the control's reactive state. Init binds
 * a control, or unbinds with null. It always drops earlier subscriptions first and then subscribes
 * to state. Entering InTheOpen adds a subscription to the control's cdTime, which keeps the timer
 * and price labels current. Without a control, only the title placeholder is visible. A click
 * reports the interaction, then claims the reward for an opened chest or opens the UGCChestWin
 * window with a new UGCChestBiz.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class Go_Chest_UGCChestWin : MonoBehaviour,IPointerClickHandler
{

    private GameObject Go_Unlock;
    private Text Txt_TimeRequired_Unlock;
    private Image Img_Chest_Unlock;
    private GameObject Go_Opening;
    private Text Txt_Time_Opening;
    private Image Img_Chest_Opening;
    private Text Txt_Cost_Openint;
    private GameObject Go_Open;
    private Image Img_Chest_Open;
    private Text Txt_Title;

    private Animator anim_time;

    private UGCChestControl ctrl;
    private List<IDisposable> subscribe = new List<IDisposable>();

    private void Awake()
    {
        Go_Unlock = transform.Find("Go_Unlock").gameObject;
        Txt_TimeRequired_Unlock = UGUITool.GetChildControl<Text>(Go_Unlock, "Txt_TimeRequired");
        Img_Chest_Unlock = UGUITool.GetChildControl<Image>(Go_Unlock, "Img_Chest");

        Go_Opening = transform.Find("Go_Opening").gameObject;
        Txt_Time_Opening = UGUITool.GetChildControl<Text>(Go_Opening, "Go_Time/Txt_Time");
        Img_Chest_Opening = UGUITool.GetChildControl<Image>(Go_Opening, "Img_Chest");
        Txt_Cost_Openint = UGUITool.GetChildControl<Text>(Go_Opening, "Go_Cost/Txt_Cost");

        Go_Open = transform.Find("Go_Open").gameObject;
        Img_Chest_Open = UGUITool.GetChildControl<Image>(Go_Open, "Img_Chest");

        Txt_Title = UGUITool.GetChildControl<Text>(gameObject, "Go_Null/Txt_Title");

        anim_time = UGUITool.GetChildControl<Animator>(Go_Opening, "Go_Time/Go_Time");
    }


    private void OnCdTimeChange(int _cdTime)
    {
        // Seconds become hh:mm:ss. Example: 3725 gives 01:02:05.
        Txt_Time_Opening.text = string.Format("{0:D2}:{1:D2}:{2:D2}", _cdTime / 3600, (_cdTime % 3600) / 60, _cdTime % 60);
        // Each started 10-minute block costs UgcChestCostFix gems, with 0 used when that setting
        // is absent. Example: 3725 / 600 = 6.2, which rounds up to 7 blocks.
        int gemCost = Mathf.CeilToInt(_cdTime / 600.0f) * RefGeneral.GetIntValue("UgcChestCostFix", 0);
        Txt_Cost_Openint.text = gemCost.ToString();
        // The cost is drawn red when it exceeds the player's diamonds and white otherwise, and it
        // is re-checked on every timer tick.
        if (gemCost > Singleton<CurrencyMgr>.Instance.DiamondCount.Value)
        {
            Txt_Cost_Openint.color = Constant.CatColorRed;
        }
        else
        {
            Txt_Cost_Openint.color = Constant.CatColorWhite;
        }
    }

    private void OnStateChange(UGCChestState _stage)
    {
        switch (_stage)
        {
            case UGCChestState.Closs:
                Go_Unlock.SetActive(true);
                Go_Opening.SetActive(false);
                Go_Open.SetActive(false);
                RefIcon.SetSprite(Img_Chest_Unlock, ctrl.ChestData.closeIcon);

                // Integer division keeps whole hours only. Example: 5400 seconds shows "1"
                // followed by the localized hour word.
                Txt_TimeRequired_Unlock.text = string.Format("{0} {1}", ctrl.ChestData.cdTime / 3600, GameMessage.GetLang("Hour"));
                break;
            case UGCChestState.InTheOpen:
                Go_Unlock.SetActive(false);
                Go_Opening.SetActive(true);
                Go_Open.SetActive(false);
                RefIcon.SetSprite(Img_Chest_Opening, ctrl.ChestData.closeIcon);

                // This subscription sits in the same list as the state subscription, so the next
                // Init or OnDestroy disposes both.
                subscribe.Add(ctrl.cdTime.Subscribe(x =>
                {
                    OnCdTimeChange(x);
                }));
                anim_time.enabled = true;

                // The effect on Go_Opening is stopped before replaying, so re-entering this state
                // restarts the effect rather than layering it.
                Singleton<SFXPlay>.Instance.Stop(Go_Opening);
                Singleton<SFXPlay>.Instance.PlayUIEffect(Go_Opening, "E_ChestOpening_1", 1.0f);
                
                break;
            case UGCChestState.Opened:
                Go_Unlock.SetActive(false);
                Go_Opening.SetActive(false);
                Go_Open.SetActive(true);
                RefIcon.SetSprite(Img_Chest_Open, ctrl.ChestData.openIcon);
            
                break;
        }
    }

    private void OnDestroy()
    {
        DisposeSubscribe();
    }

    private void DisposeSubscribe()
    {
        // Disposes every subscription in reverse order, then empties the list so it can be
        // refilled.
        for (int i = subscribe.Count - 1; i >= 0; i--)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();

    }

    public void Init(UGCChestControl _ctr)
    {
        ctrl = _ctr;
        if (ctrl == null)
        {
            // With no control, every chest panel is hidden and the placeholder title is shown
            // instead.
            DisposeSubscribe();
            Go_Unlock.SetActive(false);
            Go_Opening.SetActive(false);
            Go_Open.SetActive(false);

            Txt_Title.gameObject.SetActive(true);
        }

        else
        {
            // Subscribe pushes the current state immediately, so the matching panel is drawn
            // during Init.
            DisposeSubscribe();
            subscribe.Add(ctrl.state.Subscribe(x =>
            {
                OnStateChange(x);
            }));
            Txt_Title.gameObject.SetActive(false);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The interaction is reported before the null check, so clicks on an empty tile are
        // reported too.
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(gameObject);
        if (ctrl == null)
        {
            return;
        }
        if (ctrl.state.Value == UGCChestState.Opened)
        {
            ctrl.Send_GetReward();
        }
        else
        {
            UGCChestBiz biz = new UGCChestBiz(ctrl);
            Singleton<UIWindowController>.Instance.OpenWindow("UGCChestWin", biz);
        }
    }
}
