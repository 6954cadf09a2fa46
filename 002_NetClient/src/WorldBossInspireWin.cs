/*
 * Shows the world-boss inspire window, where the player buys a percentage boost with diamonds, one
 * purchase per click. OnInitGUI finds the child controls, loads the price list from the general
 * config and wires both buttons. OnPreOpen takes the window's biz and calls RefreshInfo, which
 * must run before the first click because it sets cost and the effect texts. A click checks the
 * purchase caps and the diamond balance, then sends the inspire request. On success the callback
 * raises the purchase count, plays an effect on both icons and refreshes the window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using NetClient;

/// <summary>
/// 鼓舞界面
/// </summary>
public class WorldBossInspireWin : UIBaseWindow
{
    private WorldBossBattleBiz biz;

    /// <summary>
    /// Diamond price of each purchase, indexed by how many inspires are already bought; it is read
    /// once, when the GUI is initialised.
    /// </summary>
    private List<int> inspireSpend;
    /// <summary>
    /// Price of the next purchase; only RefreshInfo sets it, so it stays zero until the window has
    /// opened once.
    /// </summary>
    private int cost;
    private Text txtCurEffect; //第一行，当前效果值
    private Text txtLastEffect; //最后一行，本次鼓舞后的效果值
    private GameObject goCurrent; //特效正方形图标
    private GameObject goAfter; //特效正方形图标

    private Text txtCost;
    private Button btnDo;
    private Button btnClose;

    protected override void OnInitGUI()
    {
        txtCurEffect = gameObject.GetChildControl<Text>("Go_WorldBossInspire/Go_Effect/Go_Effect/Go_Now/Txt_Effect");
        txtLastEffect = gameObject.GetChildControl<Text>("Go_WorldBossInspire/Go_Effect/Go_Effect/Go_After/Txt_Effect");
        goCurrent = transform.Find("Go_WorldBossInspire/Go_Effect/Go_Effect/Go_Now/Img_Icon").gameObject;
        goAfter = transform.Find("Go_WorldBossInspire/Go_Effect/Go_Effect/Go_After/Img_Icon").gameObject;

        txtCost = gameObject.GetChildControl<Text>("Go_WorldBossInspire/Btn_Cost/Go_Cost/Txt_Num");
        btnDo = gameObject.GetChildControl<Button>("Go_WorldBossInspire/Btn_Cost");
        btnClose = gameObject.GetChildControl<Button>("Go_WorldBossInspire/Btn_Close");
        
        //初始化数据
        inspireSpend = RefGeneral.GetListValue<int>("worldBossInspireCosts");

        //btn注册
        btnDo.onClick.AddListener(() =>
        {
            // Two caps are checked before the price: a fixed limit of 255 purchases, then the
            // length of the price list, so with five configured prices the sixth click is refused.
            if (biz.TotalCheerUpTimes >=255)
            {
                CatDebugger.Log("鼓舞次数大于255");
                GameMessage.TipsMessage(GameMessage.GetLang("worldBossInspireTimesLimit"),200f,1f);
                return;
            }

            if (biz.TotalCheerUpTimes >= inspireSpend.Count)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("worldBossInspireTimesLimit"), 200f, 1f);
                return;
            }
            // Uses the cost worked out by the last RefreshInfo, so the check matches the price
            // shown on the button.
            if (Singleton<CurrencyMgr>.Instance.DiamondCount.Value < cost)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("worldBossInspireNoDiamond"), 200f, 1f);
                return;
            }

            ProtoSender.Send_FSInspire(delegate(ProtoSend _protoSend, ProtoRecv _protoRecv)
            {
                if (_protoRecv.InCode == InCodes.OpOk)
                {
                    // On success the local count is raised by one rather than read again, and
                    // RefreshInfo then moves both effect lines and the price on by one step.
                    biz.TotalCheerUpTimes++;
                    Singleton<SFXPlay>.Instance.PlayUIEffect(goCurrent, "E_UI_TeamSkill_Blast", 1, true, WindowType.Flag, 0);
                    Singleton<SFXPlay>.Instance.PlayUIEffect(goAfter, "E_UI_TeamSkill_Blast", 1, true, WindowType.Flag, 0);

                    RefreshInfo();
                }
            });
        });

        //关闭
        btnClose.onClick.AddListener(() =>
        {
            Singleton<UIWindowController>.Instance.CloseWindow("WorldBossInspireWin",true);
        });
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // biz must be set here before any click, since the button handler and RefreshInfo both
        // read it.
        biz = this.windowBiz as WorldBossBattleBiz;
        RefreshInfo();
    }

    /// <summary>
    /// 刷新花费、次数、生命伤害值
    /// </summary>
    private void RefreshInfo()
    {
        //第一行，当前效果值
        txtCurEffect.text = string.Format("{0}%", biz.TotalCheerUpTimes*10);
        if (biz.TotalCheerUpTimes == 255)
        {
            txtLastEffect.text = string.Format("{0}%", biz.TotalCheerUpTimes * 10);
        }

        // Each inspire is worth 10%: with 3 purchases the first line reads 30% and this line reads
        // 40%.
        txtLastEffect.text = string.Format("{0}%", (biz.TotalCheerUpTimes + 1)*10);

        //次数为List<int>的最大值就保持不变
        if (biz.TotalCheerUpTimes + 1 >= inspireSpend.Count)
        {
            // The index is capped at the last price: with 4 prices and 3 purchases, 3+1 >= 4 picks
            // index 3, and below that the index equals the purchase count. The list must hold at
            // least one price.
            cost = inspireSpend[inspireSpend.Count - 1];
        }
        else
        {
            cost = inspireSpend[biz.TotalCheerUpTimes];
        }

        txtCost.text = cost.ToString();
    }
}
