/*
 * Shows one row of a scrolling duelist reward list: title name and icon, required score, and the
 * coin and diamond rewards of one entry, plus a dimmed background while the entry is not yet
 * reached. InitData stores the owning scroll rect and the entry, then fills the row. When the list
 * recycles the row to its other end, the row asks the scroll rect for the neighbouring entry by
 * its current score and redraws.
 */
using UnityEngine;
using UnityEngine.UI;

public class DuelistRewardItem : InfiniteItem
{
    //控件
    private Text txtTitleName;
    private Image imgTitleIcon;
    private Text txtScore;
    private Text txtDuelistCoinReward;
    private Text txtDiamondReward;

    //计分板未激活图片
    private GameObject selectedGo;

    private DuelistRewardScrollRect dRscrollRect;
    DuelistRewardData data;



    /// <summary>
    /// Caches the child controls by path; Refresh relies on them, so Awake must run first.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        txtTitleName = UGUITool.GetChildControl<Text>(gameObject, "Txt_Name");
        imgTitleIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_Title");
        txtScore = UGUITool.GetChildControl<Text>(gameObject, "Go_ScoreRequired/Txt_Num");
        txtDuelistCoinReward = UGUITool.GetChildControl<Text>(gameObject, "Go_Reward/Txt_Num0");
        txtDiamondReward = UGUITool.GetChildControl<Text>(gameObject, "Go_Reward/Txt_Num1");

        selectedGo = gameObject.transform.FindChild("Go_Bg_Unactivated").gameObject;
    }

    public void InitData(DuelistRewardScrollRect _scrollRect, DuelistRewardData _data)
    {
        dRscrollRect = _scrollRect;

        data = _data;
        Refresh();
    }

    protected void Refresh()
    {
        // A null entry hides the whole row rather than filling its controls.
        if (data == null)
        {
            gameObject.SetActive(false);
            return;
        }


        // The unactivated background shows only while the entry has not been reached.
        if (data.HadBeenReached == true)
        {
            selectedGo.SetActive(false);
        }
        else
        {
            selectedGo.SetActive(true);
        }

        txtTitleName.text = RefLanguage.GetLanguage(data.RefData.TitleName).Content;
        RefIcon.SetSprite(imgTitleIcon, data.RefData.TitleIcon);
        // Resizes the image to match the newly set icon.
        imgTitleIcon.SetNativeSize();
        txtScore.text = data.RefData.Score.ToString();
        txtDuelistCoinReward.text = data.RefData.DuelistCoinReward.ToString();
        txtDiamondReward.text = data.RefData.DiamondReward.ToString();
    }


    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        // The current entry's score is the key for finding its neighbour; a row moved from first
        // to last takes the next entry.
        data = dRscrollRect.GetNextData(data.RefData.Score);
        Refresh();
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        // Mirror of DoFirstToLast: a row moved from last to first takes the previous entry.
        data = dRscrollRect.GetPreviouData(data.RefData.Score);
        Refresh();
    }
}

//数据
public class DuelistRewardData
{
    public RefDuelistTitle RefData;
    public bool HadBeenReached;
}
