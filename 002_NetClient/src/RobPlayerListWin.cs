/*
 * Runs the window that lists rob targets, shows current vigor, and lets the player swap in new
 * opponents on a cooldown. OnInitGUI gives each child of Go_TargetList a RobPlayerItem.
 * AddSubscribe takes the RobBiz and follows vigor. OnAfterOpen wires the replace button and
 * listens to RobBiz.ComposeOkEvent, whose opponent list fills the rows. OnAfterClose removes all
 * of this, so a reopened window does not stack listeners, and Update counts the replace cooldown
 * down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NetClient;

public class RobPlayerListWin : UIBaseWindow, IEscapeClickHandler
{
    Button replaceBtn;
    Text currentEnergyText;
    Text costEnergyText;
    Text changeCDText;
    ImageEffect replaceBtnEffect;

    RobBiz winBiz;
    /// <summary>
    /// True from a replace click until the next opponent list is applied; it tells the rows not to
    /// add their button listeners again.
    /// </summary>
    bool isReplace;
    List<RobPlayerItem> listGo = new List<RobPlayerItem>();
    /// <summary>
    /// Seconds left on the replace cooldown. A value at or below 0, including -1, means the button
    /// can be used.
    /// </summary>
    float changeTime = -1;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        GameObject openPlayerObj = transform.Find("Go_RobTargetSelecte").gameObject;
        GameObject costObj = openPlayerObj.transform.Find("Go_Cost").gameObject;

        currentEnergyText = UGUITool.GetChildControl<Text>(costObj, "Go_Current/Txt_Num");
        costEnergyText = UGUITool.GetChildControl<Text>(costObj, "Go_Cost/Txt_Num");
        costEnergyText.text = RefGeneral.GetIntValue("RobCostEnery", 0).ToString();

        replaceBtn = UGUITool.GetChildControl<Button>(openPlayerObj, "Btn_Change");
       
        GameObject bgObject = replaceBtn.transform.Find("Img_Btn").gameObject;
        replaceBtnEffect = UGUITool.AddMissingComponent<ImageEffect>(bgObject);
        changeCDText = UGUITool.GetChildControl<Text>(replaceBtn.gameObject, "Go_Text/Txt_Times");
        Transform grid = openPlayerObj.transform.Find("Go_TargetList");
        // Rows are added in child order, and InitPlayerData matches list entries to them in this
        // same order.
        for (int i = 0; i < grid.childCount; i++)
        {
            GameObject go = grid.GetChild(i).gameObject;
            RobPlayerItem it = UGUITool.AddMissingComponent<RobPlayerItem>(go);
            listGo.Add(it);
        }
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        isReplace = false;
        replaceBtn.onClick.AddListener(OnReplaceBtnClick);
        // Relies on winBiz having been set in AddSubscribe.
        winBiz.ComposeOkEvent += ComposeOkEvent;
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        winBiz = windowBiz as RobBiz;
        subscribe.Add(Singleton<CurrencyMgr>.Instance.Vigor.Subscribe(x => OnEnergytChange(x)));
    }
    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        for (int i = 0; i < listGo.Count; i++)
        {
            RobPlayerItem item = listGo[i];
            item.ClearListeners();
        }
        replaceBtn.onClick.RemoveAllListeners();
        winBiz.ComposeOkEvent -= ComposeOkEvent;
    }

    void OnEnergytChange(int energy)
    {
        currentEnergyText.text = energy.ToString();
    }

    void InitPlayerData(List<RobPlayerListModel> list)
    {
        // Row i takes list[i], so the list needs at least as many entries as there are rows. Extra
        // entries are not shown.
        for (int i = 0; i < listGo.Count; i++)
        {
            RobPlayerItem item = listGo[i];
            item.Init(winBiz, list[i], Singleton<CharacterMgr>.Instance.CombatPower.Value, isReplace);
        }
        // Cleared after one refill so that later fills count as first fills again.
        if (isReplace)
        {
            isReplace = false;
        }
    }

    void ComposeOkEvent(object _object, InCodes code)
    {
        switch (code)
        {
            case InCodes.ShardOpponentListOk:
                InitPlayerData((List<RobPlayerListModel>)_object);
                break;
            default:
                break;
        }  
    }

    void OnReplaceBtnClick()
    {
        // While the cooldown runs, only a tip with the RobRefreshCD text is shown and no request
        // is sent.
        if (changeTime > 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("RobRefreshCD"), 200);            
        }
        else
        {
            isReplace = true;
            winBiz.ChangePlayerOrOpenPlayerWin(true);
            setVisiable(true);
        }
    }

    void setVisiable(bool isVisiable)
    {
        if (isVisiable)
        {
            // The check on the text's active state stops a second call from restarting a running
            // timer. If RobListRefreshCD is 0 or absent, the next Update ends the cooldown at
            // once.
            if (!changeCDText.gameObject.activeSelf)
            {
                changeCDText.gameObject.SetActive(true);
                replaceBtnEffect.BeginGray();
                float refreshCD = RefGeneral.GetFloatValue("RobListRefreshCD", 0f);
                changeTime = refreshCD;
            }
        }
        else
        {
            if (changeCDText.gameObject.activeSelf)
            {
                changeCDText.gameObject.SetActive(false);
                replaceBtnEffect.EndGray();
                changeTime = -1;
            }
        }      
    }

    public bool OnEscapeClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("RobPlayerListWin",true);
        return true;
    }

    protected override void Update()
    {
        base.Update();
        // At or below zero this calls setVisiable(false) every frame, which does nothing once the
        // text is hidden.
        if (changeTime <= 0)
        {
            setVisiable(false);
            return;
        }
        changeTime -= Time.deltaTime;
        // The remaining time is truncated, so 4.7 seconds shows 4 and the last second shows 0.
        changeCDText.text = ((int)changeTime).ToString();
    }

}
