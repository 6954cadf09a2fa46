/*
 * Shows one formation without editing. After AddSubscribe resolves the biz, it writes the 1-based
 * formation title and fills four group slots from biz.martix. Escape closes the window directly
 * with no save step.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UGCEnemyCombatMartixWin : UIBaseWindow, IEscapeClickHandler
{
    private Text txtTile;

    private UGCMonsterGroupController[] monsterSet;

    private UGCEnemyCombatMartixBiz biz = null;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        this.txtTile = gameObject.GetChildControl<Text>("Go_UGCEnemyCard/Go_CardEdit/Txt_Name");

        // Four fixed slots, Go_CardItem0 to Go_CardItem3. Groups beyond the fourth are not
        // displayed.
        this.monsterSet = new UGCMonsterGroupController[4];

        for (int i = 0; i < this.monsterSet.Length; i++)
        {
            this.monsterSet[i] = gameObject.GetChildControl<UGCMonsterGroupController>("Go_UGCEnemyCard/Go_CardEdit/Go_CardList/Go_CardItem" + i);
        }

    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = this.windowBiz as UGCEnemyCombatMartixBiz;
        this.InitWindowInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    /// <summary>
    /// Slots past the formation's group count get default(UGCMonsterGroup). With three groups,
    /// slots 0-2 show them and slot 3 is reset.
    /// </summary>
    private void InitWindowInfo()
    {
        this.txtTile.text = GameMessage.GetLang("UgcDefensedeployTeam", biz.index + 1);

        for (int i = 0; i < monsterSet.Length; i++)
        {
            if (i < biz.martix.monsterGroupSet.Count)
            {
                monsterSet[i].DisplayMonsterGroup(biz.martix.monsterGroupSet[i]);
            }
            else
            {
                monsterSet[i].DisplayMonsterGroup(default(UGCMonsterGroup));
            }
        }

    }

    /// <summary>
    /// Consumes Escape only while the window is fully opened.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
            return true;
        }

        return false;
    }
}
