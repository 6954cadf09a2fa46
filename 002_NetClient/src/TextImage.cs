using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry of an icon list (the unlock lists of the floating island upgrade): shows an icon by
/// its icon table key.
/// </summary>
public class TextImage : MonoBehaviour
{
    private Image image;

    private void Awake()
    {
        image = GetComponentInChildren<Image>(true);
    }

    public void SetImage(string _iconId)
    {
        if (image == null)
        {
            image = GetComponentInChildren<Image>(true);
        }
        RefIcon.SetSprite(image, _iconId);
    }
}
