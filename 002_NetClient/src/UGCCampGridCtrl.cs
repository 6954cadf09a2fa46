/*
 * Shows or hides the assigned grid object, doing nothing when none is set.
 */
using UnityEngine;

public class UGCCampGridCtrl : MonoBehaviour {

    public GameObject grid;

	public UGCCampGridCtrl() {}

    public void ShowGrid(bool _show)
    {
        if (grid != null)
        {
            grid.SetActive(_show);
        }
    }
}
