/*
 * Gives the Text on this object one of the shared fonts held by the FontResource singleton, chosen
 * by the fontStyle set in the Inspector. The font is picked only once, in Awake, so changing
 * fontStyle later has no effect. NONE and any unlisted value fall back to the default font.
 */
using UnityEngine;

using UnityEngine.UI;

[DisallowMultipleComponent, RequireComponent(typeof(Text))]
public class FontChange : MonoBehaviour {

    public enum FontStyle
    {
        RETURN_ICON,
        NORMAL_ICON,
        MAINBODY,
        NONE,
    }

    public FontStyle fontStyle = FontStyle.NONE;
    Text m_text;
    private Text text
    {
        get
        {
            // Looks the component up once and caches it in m_text for later reads.
            return m_text ?? (m_text = UGUITool.AddMissingComponent<Text>(this));
        }
    }

    int languageIndex;

    void Awake()
    {
        Font ft = null;
        switch (fontStyle)
        {
            case FontStyle.RETURN_ICON:
                ft = Singleton<FontResource>.Instance.returnIcon;
                break;
            case FontStyle.NORMAL_ICON:
                ft = Singleton<FontResource>.Instance.normalIcon;
                break;
            case FontStyle.MAINBODY:
                ft = Singleton<FontResource>.Instance.mainBody;
                break;
            default:
                ft = Singleton<FontResource>.Instance.defautFont;
                break;
        }
        text.font = ft;
    }



}
