/*
 * Lists six arena grades with their promotion quota text and marks the player's current grade.
 * OnInitGUI binds one RankItem per row, and AddSubscribe fills the rows from IAsyncArenaData and
 * the rank bonus table.
 */
using UnityEngine;
using UnityEngine.UI;

public struct RankItem
{
	public Text RankItemText;
	public Image Img_Selected;

	/// <summary>
	/// Looks up the row's Txt_Rank text and Img_Selected image under the given row object.
	/// </summary>
	public RankItem(GameObject _go)
	{
		RankItemText = UGUITool.GetChildControl<Text>(_go,"Txt_Rank");
		Img_Selected = UGUITool.GetChildControl<Image>(_go,"Img_Selected");
	}
}

public class AsyncRankupDescriptionWin:UIBaseWindow,IEscapeClickHandler
{
    #region UI define
    Text txtContent;

    RankItem[] RankItemArr=new RankItem[6];
    #endregion

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
		for (int i = 0; i < RankItemArr.Length; i++) {
			// Rows are found by index suffix, Go_RankItem0 to Go_RankItem5, matching the array
			// length of 6.
			RankItemArr [i] = new RankItem (this.transform.Find(string.Format("Go_RankupDes/Go_RankList/Go_RankItem{0}",i)).gameObject);
		}
        txtContent = UGUITool.GetChildControl<Text>(this.gameObject, "Go_RankupDes/Go_Description/Txt_Content");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

	protected override void AddSubscribe() {
		base.AddSubscribe();
		InitWinInfo();
	}

    #region IEscapeClickHandler 接口
    public bool OnEscapeClick()
    {
        if (this.windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().FullName, true);
            return true;
        }
        return false;
    }
    #endregion

    void InitWinInfo()
    {
        var asyncData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
        int serverGrade = asyncData.GetGrade();

        // Grades fill the rows in descending order, so row 0 shows grade 6 and row 5 shows grade
        // 1. Only the row whose grade equals the server grade shows its selection image; a grade
        // outside 1 to 6 marks no row.
        int gradeValue = 6;
        for (var index = 0; index < RankItemArr.Length; index++)
        {
            var data = RefAsyncArenaRankBonus.GetRefData(gradeValue);

            // The language entry is a format string that UpQuota fills in.
            RankItemArr[index].RankItemText.text = string.Format(GameMessage.GetLang(data.UpQuotaKey), data.UpQuota);
            RankItemArr[index].Img_Selected.gameObject.SetActive(gradeValue == serverGrade);
            gradeValue--;
        }

       
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }
}
