/*
 * Shows one buff's icon: Init looks up the buff's reference data, stores its id and sets the
 * sprite; Reycle passes this control back to HeadUpBuffCtrlMgr.
 */
using UnityEngine;

public class HeadUpBuffCtrl : MonoBehaviour 
{
    private UnityEngine.UI.Image imgIcon;

    public int BuffId { get; private set; }
    public void Init(int _buffId)
    {
        RefBuffInfo refBuff = RefBuffInfo.GetRefData(_buffId);

        BuffId = refBuff.Id;

        RefIcon.SetSprite(imgIcon, refBuff.IconId);   
    }
    
    public void Reycle()
    {
        HeadUpBuffCtrlMgr.ReycleHeadUpBuffCtrl(this);
    }

    #region Initialize

    void Awake()
    {
        // Runs before Init, which needs an Image on this object.
        imgIcon = GetComponent<UnityEngine.UI.Image>();
    }
    #endregion
}
