/*
 * Shows one star soul: Init stores an item id, then DrawStarSoul looks it up in the item and star
 * soul tables, sets the icon, picks a frame sprite by star level and rotates the frame by slot.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class StarSoulBehavior : MonoBehaviour
{
    [SerializeField]
    private Image m_Icon;
    [SerializeField]
    private Image m_Frame;
    private int m_ItemId;

    public Image icon
    {
        get { return m_Icon; }
    }
    public Image frame
    {
        get { return m_Frame; }
    }
    public int itemId
    {
        get { return m_ItemId; }
        set { m_ItemId = value; }
    }


    public void Init(int _itemId)
    {
        itemId = _itemId;
        DrawStarSoul();
    }

    private void DrawStarSoul()
    {
        try
        {
            RefUniformItem starSoulItem = RefUniformItem.GetRefdata(itemId);
            RefStarSoul refStarSoul = RefStarSoul.GetRefData(itemId);
            RefIcon.SetSprite(icon, starSoulItem.Icon);
            RefIcon.SetSprite(frame, Constant.starSoulFrameKeySet[refStarSoul.StarLevel]);
            // Each slot step adds -60 degrees: Situation 1 gives 0, Situation 3 gives -120.
            frame.transform.localEulerAngles = new Vector3(0, 0, (refStarSoul.Situation - 1) * -60);
        }
        catch (System.Exception _e)
        {
            // Any lookup failure is logged and swallowed, so the images keep their previous
            // sprites.
            CatDebugger.Log(_e);
        }
    }

}
