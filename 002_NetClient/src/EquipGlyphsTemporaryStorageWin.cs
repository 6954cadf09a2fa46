/*
 * Fills the temporary storage slots from the shown equipment's EquipGlyphsTemp list when the
 * window subscribes.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipGlyphsTemporaryStorageWin : UIBaseWindow
{
    public EquipGlyphsTemporarySlot[] TempLsit = new EquipGlyphsTemporarySlot[3];
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
    }
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        InitInfo();
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }
    private void InitInfo()
    {
        HeroEquip equip = Singleton<ItemManager>.Instance.CurShowEquip.Value;
        for (int i = 0; i < equip.EquipGlyphsTemp.Count; i++)
        {
            // Entry i goes to slot i, so the list must not hold more entries than TempLsit has
            // slots (3 by default).
            TempLsit[i].InitInfo(equip.EquipGlyphsTemp[i]);
        }
    }
}
