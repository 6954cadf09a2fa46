/*
 * Window that lists heroes as selectable head icons, five per row, and forwards a chosen icon to
 * its business object. Rows are rebuilt each time the window opens and handed to the scroll view.
 * The close button listener is added on open and removed before close.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TeamIconChangeWin : UIBaseWindow, IEscapeClickHandler
{
    TeamIconChangeBiz biz;
    TeamIconChangeScrollRect teamIconChangeScrollRect;
    Button Btn_Close;
    List<int> HeroList = new List<int>();

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        teamIconChangeScrollRect = UGUITool.GetChildControl<TeamIconChangeScrollRect>(gameObject, "Go_TeamIconChange/Go_ScrollRect");
        Btn_Close = UGUITool.GetChildControl<Button>(gameObject, "Go_TeamIconChange/Btn_Close");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        List<int> heroList = HeroModule.BizHero.SortOriginalHeroList();

        // Iterates backwards so that RemoveAt does not skip the element after each removed one.
        // Hero ids missing from GeneralDefine.HeroListShow are dropped.
        for (int i = heroList.Count - 1; i >= 0; i-- )
        {
            if (!GeneralDefine.HeroListShow.Contains(heroList[i]))
            {
                heroList.RemoveAt(i);
            }
        }

        // Example: 12 heroes give 3 rows. The last row holds 2 ids, and its other three entries
        // keep the default 0.
        int totalLineCount = Mathf.CeilToInt(heroList.Count / 5f);

        List<TeamIconGroupData> dataList = new List<TeamIconGroupData>();
        for (int i = 0; i < totalLineCount; i++ )
        {
            TeamIconGroupData data = new TeamIconGroupData();
            data.heroIconIdArray = new int[5];
            for(int j = 0; j < 5; j ++)
            {
                if(i * 5 + j < heroList.Count)
                {
                    data.heroIconIdArray[j] = heroList[i * 5 + j];
                }
            }
            dataList.Add(data);
        }
        teamIconChangeScrollRect.RefreshContent(dataList, this);

        Btn_Close.onClick.AddListener(On_Btn_Close);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        Btn_Close.onClick.RemoveAllListeners();
    }

    protected override void AddSubscribe()
    {
        // The business object is created here, so SendSetPlayerRoleHeadIcon depends on
        // AddSubscribe having run first.
        biz = new TeamIconChangeBiz();
    }
    
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("TeamIconChangeWin");
            return true;
        }
        return false;
    }
    public void SendSetPlayerRoleHeadIcon(int _iconId)
    {
        biz.SetPlayerRoleHeadIcon(_iconId);
    }

    void On_Btn_Close()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("TeamIconChangeWin");
    }
}
