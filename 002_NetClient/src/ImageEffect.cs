/*
 * Switches an Image between its own material and shared gray or flash materials. Each of those is
 * created once, on first use, and stored in static fields for every instance. Turning an effect on
 * saves the current material in backUpMaterial, and turning it off restores that saved material.
 * BeginGray/EndGray and SetGray share the isGray flag, so either one can undo the other.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ImageEffect : MonoBehaviour
{
    static Material grayMat;
    static Material flashMat;

    private Material backUpMaterial;

    private Image m_Image;
    private Image image
    {
        get
        {
            // Looks up the Image on first access and reuses it afterwards.
            return m_Image ?? (m_Image = GetComponent<Image>());
        }
    }

    private bool isGray;
    private bool isFlash;

    /// <summary>
    /// 对图标做灰度处理
    /// </summary>
    public void BeginGray()
    {
        // Repeated calls are ignored so that the backup is not replaced by the gray material
        // itself.
        if (!isGray)
        {
            if (grayMat == null)
            {
                grayMat = UGUITool.GUIGrayMaterialCopy();
            }
            backUpMaterial = image.material;
            image.material = grayMat;
            isGray = true;
        }
    }

    /// <summary>
    /// 取消对图标的灰度处理
    /// </summary>
    public void EndGray()
    {
        if (isGray)
        {
            image.material = backUpMaterial;
            isGray = false;
        }
    }

    public void SetFlash(bool _flash)
    {
        // Materials are swapped only when the state changes, so repeated calls keep the saved
        // material intact.
        if(_flash != isFlash)
        {
            if (_flash)
            {
                if (flashMat == null)
                {
                    flashMat = UGUITool.GUIFlashMaterialCopy();
                }
                backUpMaterial = image.material;
                image.material = flashMat;
            }
            else
            {
                image.material = backUpMaterial;
            }
            isFlash = _flash;
        }
    }
    
    public void SetGray (bool _value)
    {
        if (isGray != _value)
        {
            if (grayMat == null)
            {
                grayMat = UGUITool.GUIGrayMaterialCopy();
            }
            if (_value)
            {
                backUpMaterial = image.material;
                image.material = grayMat;
            }
            else
            {
                image.material = backUpMaterial;
            }
            // Recording the state after the swap lets the next call with the same value do
            // nothing.
            isGray = _value;
        }
    }

    //设置图标图片
    public void SetIcon(string _spriteKey)
    {
        // Sprite lookup by key is handled by RefIcon.
        RefIcon.SetSprite(image, _spriteKey);
    }
}
