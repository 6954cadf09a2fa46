/*
 * Shows a player avatar and level: the icon id is looked up as an actor record, and its head icon
 * becomes the image sprite.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayerHead : MonoBehaviour
{
    [SerializeField]
    private Image m_Icon;

    [SerializeField]
    private Text m_Level;

    public Image icon => m_Icon;

    public Text level => m_Level;

    public void Display(int _iconId, int _level)
    {
        // Failures are logged, not thrown. A failed lookup leaves the level text unchanged.
        try
        {
            RefActor refData = RefActor.GetRefData(_iconId);
            RefIcon.SetSprite(icon, refData.HeadIcon);
            level.text = _level.ToString();
        }
        catch (Exception ex)
        {
            CatDebugger.Log(ex);
        }
    }
}
