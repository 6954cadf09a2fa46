/*
 * Binds three chest slot components to the children named Go_UGCChest0 to Go_UGCChest2 and fills
 * them from a list of chest controls. Awake attaches or fetches each slot component, so it has to
 * run before Init.
 */
using System.Collections.Generic;
using UnityEngine;

public class UGCChestModulCtr : MonoBehaviour
{

    public UGCChestModulCtr()
    {

    }
    private GameObject Go_UGCChest1;
    private GameObject Go_UGCChest2;
    private Go_Chest_UGCChestWin[] ugcChestList = new Go_Chest_UGCChestWin[3];
    private void Awake()
    {
        for (int i = 0; i < ugcChestList.Length; i++)
        {
            ugcChestList[i] = UGUITool.AddMissingComponent<Go_Chest_UGCChestWin>(transform.Find(string.Format("Go_UGCChest{0}", i)).gameObject);
        }
    }
    public void Init(List<UGCChestControl> _list)
    {
        for (int i = 0; i < ugcChestList.Length; i++)
        {
            bool isFind = false;
            for (int j = 0; j < _list.Count; j++)
            {
                // A control's index is 1-based: index 1 fills slot 0 and index 3 fills slot 2;
                // indices outside 1 to 3 are never used.
                if (_list[j].index - 1 == i)
                {
                    ugcChestList[i].Init(_list[j]);
                    isFind = true;
                }
            }
            // A slot with no matching control gets Init(null); if two controls share an index,
            // both are passed to Init in list order.
            if (isFind == false)
            {
                ugcChestList[i].Init(null);
            }
        }
    }
}
