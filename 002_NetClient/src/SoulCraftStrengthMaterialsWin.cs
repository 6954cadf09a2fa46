/*
 * Builds the list of materials a player can pick to strengthen the equip that ItemManager
 * currently shows. Each time subscriptions are added, it turns every exp stone unit in the
 * backpack into one entry and adds backpack items from the quality-filtered query, leaving out the
 * shown equip itself. It then drops entries already held in ItemManager's selected list. If
 * nothing remains, it shows a tip and closes; otherwise it fills the scroll view. Confirm appends
 * the temporary picks to the shared selection and broadcasts SendPyxUpmaterialId.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SoulCraftStrengthMaterialsWin : UIBaseWindow, IEscapeClickHandler
{
    private Button Btn_Confirm;
    private PyxMaterialsScrollView pyxMaterialsScrollView;
    private int[] pyxExpStoneID = { 36, 37, 38, 39 };

    [HideInInspector]
    public List<int> tempSelectedPyxUpMaterialList = new List<int>();
    private List<SoulCraftStrengthMaterial> materialIdList = new List<SoulCraftStrengthMaterial>();

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        pyxMaterialsScrollView = UGUITool.GetChildControl<PyxMaterialsScrollView>(gameObject, "Go_Win/Go_ScrollRect");
        Btn_Confirm = UGUITool.GetChildControl<Button>(gameObject, "Go_Win/Btn_Confirm");
    }


    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }


    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Confirm.onClick.RemoveAllListeners();
    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        Btn_Confirm.onClick.AddListener(Btn_Confirm_OnClick);
        // Both lists live on the window instance, so they are cleared here to keep entries from an
        // earlier opening from piling up.
        tempSelectedPyxUpMaterialList.Clear();
        materialIdList.Clear();
        #region 封印精华
        // Walks the array backwards, so entries for stone 39 come first and stone 36 last; one
        // entry is added per unit owned.
        for (int i = pyxExpStoneID.Length - 1; i >= 0; i--)
        {
            for (int j = 0; j < Singleton<ItemManager>.Instance.GetItemNum(pyxExpStoneID[i]); j++)
            {
                materialIdList.Add(new SoulCraftStrengthMaterial(pyxExpStoneID[i] * 10 + 1, this));
            }
        }
        #endregion
        #region 器魂
        List<HeroEquip> pyx12ListFromBackpack = Singleton<ItemManager>.Instance.GetPyx1AndPyx2ListFromBackpack(Singleton<ItemManager>.Instance.CurShowEquip.Value.Item.UniformRefdata.Quality);

        for (int i = 0; i < pyx12ListFromBackpack.Count; i++)
        {
            if (Singleton<ItemManager>.Instance.CurShowEquip.Value.InstanceId != pyx12ListFromBackpack[i].InstanceId)
            {
                materialIdList.Add(new SoulCraftStrengthMaterial(pyx12ListFromBackpack[i].InstanceId * 10 + 2, this));
            }
        }
        #endregion

        // Each selected ID removes only one matching entry. With three units of stone 36 and one
        // 361 already selected, two 361 entries remain.
        for (int i = 0; i < Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.Count; i++)
        {
            for (int j = 0; j < materialIdList.Count; j++)
            {
                if (Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList[i] == materialIdList[j].ID)
                {
                    // Removing inside the inner loop is only fine because the break right after
                    // ends that loop.
                    materialIdList.Remove(materialIdList[j]);
                    break;
                }
            }
        }
        if (materialIdList.Count == 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PyxUpGradeItemLack"), 200, 1);
            Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftStrengthMaterialsWin", true);
            return;
        }
        pyxMaterialsScrollView.RefreshItem(materialIdList);
    }


    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftStrengthMaterialsWin", true);
            return true;
        }
        return false;
    }
    private void Btn_Confirm_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftStrengthMaterialsWin", true);
        // The picks are added to the existing shared list rather than replacing it.
        Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.AddRange(tempSelectedPyxUpMaterialList);
        WinMsg.SendMsg(WinMsgType.SendPyxUpmaterialId);
    }
}
public class SoulCraftStrengthMaterial
{
    /// <summary>
    /// An encoded value: the source ID times ten plus 1 for a stone or 2 for an item.
    /// </summary>
    public int ID;
    public bool IsSelected;
    public SoulCraftStrengthMaterialsWin parent;
    public SoulCraftStrengthMaterial(int _id, SoulCraftStrengthMaterialsWin _parent)
    {
        ID = _id;
        parent = _parent;
    }
}
