using UnityEngine;

/// <summary>
/// The fonts of the interface language (names from FontConfig, fonts from LocalAssetMgr): icon
/// fonts for return and normal buttons, the main body font, and the default font, which is the
/// main body font of the package's own language (Config.LanguageType). InitFont runs after each
/// language load; a font that fails to load falls back to the default font.
/// </summary>
public class FontResource : Singleton<FontResource>
{
    public Font returnIcon;
    public Font normalIcon;
    public Font mainBody;
    public Font defautFont;

    private string loadedLanguage;

    public void InitFont()
    {
        string language = LanguageSelectedWin.currentLanguageType;
        if (language == loadedLanguage && mainBody != null)
        {
            return;
        }
        FontConfig config = FontConfig.GetFontConfig();
        if (config == null)
        {
            CatDebugger.LogError("FontConfig is missing, fonts stay as they are");
            return;
        }
        Config packageConfig = Config.GetConfig();
        string packageLanguage = packageConfig != null ? packageConfig.LanguageType : language;
        defautFont = LoadFont(config.GetFonts(packageLanguage).MainBody, null);

        FontConfig.Fonts fonts = config.GetFonts(language);
        returnIcon = LoadFont(fonts.ReturnIcon, defautFont);
        normalIcon = LoadFont(fonts.NormalIcon, defautFont);
        mainBody = LoadFont(fonts.MainBody, defautFont);
        loadedLanguage = language;
    }

    private static Font LoadFont(string _fontName, Font _fallback)
    {
        if (string.IsNullOrEmpty(_fontName))
        {
            return _fallback;
        }
        Font font = Singleton<LocalAssetMgr>.Instance.Load_Font(_fontName);
        if (font == null)
        {
            CatDebugger.LogWarning("Font " + _fontName + " could not be loaded");
            return _fallback;
        }
        return font;
    }
}
