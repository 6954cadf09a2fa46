/*
 * One area-reward row. Init stores the id, looks up its AreaRewardData, fills the degree and
 * reward texts and hooks the receive button, which only shows a "coming soon" tip.
 */
using UnityEngine;
using UnityEngine.UI;

public class AreaRewardSelect : MonoBehaviour
{
    private Button btn_receive;
    private Text Txt_Degree;
    private Text Txt_Reward;

    /// <summary>
    /// Stays -1 until Init assigns an id.
    /// </summary>
    public int RewardID=-1;
    private string rewardName = "幻化羽翼";


    // Use this for initialization
    void Awake ()
    {
        btn_receive= UGUITool.GetChildControl<Button>(this.gameObject, "Btn_receive");
        Txt_Degree = UGUITool.GetChildControl<Text>(this.gameObject, "Txt_Degree");
        Txt_Reward = UGUITool.GetChildControl<Text>(this.gameObject, "Txt_Reward");
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="_rewardID"></param>
    public void Init(int _rewardID)
    {
        RewardID = _rewardID;

        AreaRewardData data = AreaRewardData.GetRefData(_rewardID);
        // If there is no data for the id, the texts and button are left untouched, but RewardID is
        // still stored.
        if (data != null)
        {
            Txt_Degree.text = string.Format("11/{0}",data.NeedDegreeOfCompletion);
            Txt_Reward.text = string.Format("{0}*{1}",this.rewardName,data.count);
            btn_receive.onClick.AddListener(btn_receive_OnClick);
        }
    }

    private void btn_receive_OnClick()
    {
        GameMessage.TipsMessage(GameMessage.GetLang("CoomingSoon"));
    }

}
