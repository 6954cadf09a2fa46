/*
 * Fills one opponent row in the rob target list and turns its two buttons into rob requests. Init
 * copies a RobPlayerListModel into the row's icon and texts. It also stores the opponent's hero ID
 * and index and the shared RobBiz, and wires the button listeners. Each click handler goes through
 * Rob, which checks vigor and passes the request to RobBiz. ClearListeners removes the wiring when
 * the owning window closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class RobPlayerItem : MonoBehaviour
{
    Image icon;
    Text levelText;
    Text nameText;
    Text battleValue;
    Text probabilityText;
    Button robFiveBtn;//抢5次
    Button robBtn;//抢1次
    /// <summary>
    /// The same RobBiz is given to every row, so its isRobing flag blocks clicks on all rows at
    /// once.
    /// </summary>
    RobBiz winBiz;
    int playerId;
    int playerIndex;
    void Awake()
    {
        icon = UGUITool.GetChildControl<Image>(gameObject, "Go_TeamIcon/Img_TeamIconMask/Img_TeamIcon");
        levelText = UGUITool.GetChildControl<Text>(gameObject, "Go_TeamIcon/Img_TeamLevelFrame/Txt_TeamLevel");
        nameText = UGUITool.GetChildControl<Text>(gameObject, "Go_PlayeInfo/Txt_Name");
        probabilityText = UGUITool.GetChildControl<Text>(gameObject, "Txt_Probability");

        battleValue = UGUITool.GetChildControl<Text>(gameObject, "Go_TeamPower/Txt_Num");
        robFiveBtn = UGUITool.GetChildControl<Button>(gameObject, "Btn_Rob5");
        robBtn = UGUITool.GetChildControl<Button>(gameObject, "Btn_Rob");
    }

    public void Init(RobBiz biz, RobPlayerListModel model, int myBattle, bool isReplace)
    {
        RefIcon.SetSprite(icon, model.GetIcon);
        levelText.text = model.GetLevel.ToString();
        nameText.text = model.GetName.ToString();
        SetBattleValue(model.GetBattleValue, myBattle);
        probabilityText.text = model.GetProbability();

        // The five-times button is shown only for robot opponents.
        if (model.GetIsRobot)
        {
            robFiveBtn.gameObject.SetActive(true);
        }
        else
        {
            robFiveBtn.gameObject.SetActive(false);
        }

        // Listeners are added only on a first fill. When the list is refilled after a replace, the
        // rows still hold their listeners, and adding them again would fire each click twice.
        if (!isReplace)
        {
            robFiveBtn.onClick.AddListener(OnRobFiveBtnClick);
            robBtn.onClick.AddListener(OnRobBtnClick);
        }
        playerId = model.GetHeroID;
        playerIndex = model.GetIndex;
        winBiz = biz;
    }

    /// <summary>
    /// Colours the opponent's combat power against the player's own: 1500 against 1200 shows red,
    /// 900 against 1200 shows green, and equal values show white.
    /// </summary>
    void SetBattleValue(int otherBattle ,int myBattle)
    {
        battleValue.text = otherBattle.ToString();

        if (otherBattle > myBattle)
        {
            battleValue.color = Constant.CatColorRed;
        }
        else if (otherBattle < myBattle)
        {
            battleValue.color = Constant.CatColorGreen;
        }
        else
        {
            battleValue.color = Constant.CatColorWhite;
        }
    }

    /// <summary>
    /// Sends the request through Rob(false), so RepeatRobReq is used. It is ignored while a rob is
    /// already running.
    /// </summary>
    void OnRobFiveBtnClick()
    {
        if (winBiz.isRobing)
        {
            return;
        }
        // Both buttons are passed to IgnoreRaycast with the same 0.5 argument, whichever one was
        // pressed.
        UGUITool.IgnoreRaycast(robFiveBtn.gameObject, 0.5f);
        UGUITool.IgnoreRaycast(robBtn.gameObject, 0.5f);
        Rob(false);
    }
    void OnRobBtnClick()
    {
        if (winBiz.isRobing)
        {
            return;
        }
        UGUITool.IgnoreRaycast(robBtn.gameObject, 0.5f);
        UGUITool.IgnoreRaycast(robFiveBtn.gameObject, 0.5f);
        Rob(true);
    }
    /// <summary>
    /// 强夺
    /// </summary>
    void Rob(bool isQuick)
    {
        // The cost comes from the RobCostEnery config key, or 0 if absent. Holding 8 vigor against
        // a cost of 10 goes to the currency-lack handling instead.
        int needEnergy = RefGeneral.GetIntValue("RobCostEnery", 0);
        if (Singleton<CurrencyMgr>.Instance.Vigor.Value >= needEnergy)
        {
            // Set before the request so both click handlers on every row return early from now on;
            // nothing here sets it back.
            winBiz.isRobing = true;
            // The compose item and the fragment index are looked up from the selection already
            // stored in RobBiz.
            RobComposeItemModel comModel = winBiz.GetRobFragmentModelWithItemId(winBiz.selCurrentID);
            int fragIndex = comModel.GetIndexWithFragmentId(winBiz.selCurrentFragmentID);
            if (isQuick)
            {               
                winBiz.QuickRobReq(playerId, comModel.GetComposeID, fragIndex, winBiz.selCurrentFragmentID,playerIndex);
            }
            else
            {                
                winBiz.RepeatRobReq(playerId, comModel.GetComposeID, fragIndex, winBiz.selCurrentFragmentID);
            }
        }
        else
        {
            Singleton<ItemManager>.Instance.ProcessCurrencyLack(ItemType.Vigour);
        }
    }

    /// <summary>
    /// 移除监听器
    /// </summary>
    public void ClearListeners()
    {
        robFiveBtn.onClick.RemoveAllListeners();
        robBtn.onClick.RemoveAllListeners();
    }
}
