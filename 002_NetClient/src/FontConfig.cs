/*
 * Loads a font-name asset from Resources at "Config/FontConfig" on first request and caches it in
 * a static field. ReleaseFontConfig clears the cache, so the next request loads it again. If
 * loading fails, null is returned and the load is retried on the next call. GetFonts picks one
 * Fonts set per language code.
 */
using UnityEngine;

public class FontConfig : ScriptableObject
{
    static private FontConfig fontConfig;

    [System.Serializable]
    public struct Fonts
    {
        public string ReturnIcon;
        public string NormalIcon;
        public string MainBody;
    }

    [SerializeField]
    public Fonts EN;
    public Fonts CH;
    public Fonts RU;
    public Fonts TW;
    public Fonts DE;
    public Fonts FR;
    public Fonts SPA;
    public Fonts BP;
    public Fonts KR;
    public Fonts TR;
    public Fonts EN_CYLEFEN;
    
    static FontConfig()
    {
        
    }
    
    public static FontConfig GetFontConfig()
    {
        if (fontConfig == null)
        {
            fontConfig = Resources.Load("Config/FontConfig") as FontConfig;
        }
        return fontConfig;
    }

    public static void ReleaseFontConfig()
    {
        fontConfig = null;
    }

    /// <summary>
    /// Codes match case-sensitively. A code outside the eleven known ones is replaced by
    /// Config.GetConfig().LanguageType; if that is unknown too, the method falls through to EN. A
    /// null code throws on the first Equals.
    /// </summary>
    public Fonts GetFonts(string _language)
    {
        if (!_language.Equals("EN") && !_language.Equals("CH") && !_language.Equals("RU") && !_language.Equals("TW") && !_language.Equals("DE") && !_language.Equals("FR")
             && !_language.Equals("SPA") && !_language.Equals("BP") && !_language.Equals("KR") && !_language.Equals("TR") && !_language.Equals("EN_CYLEFEN"))
        {
            _language = Config.GetConfig().LanguageType;
        }

        switch (_language)
        {
            case "EN":
                return EN;
            case "CH":
                return CH;
            case "RU":
                return RU;
            case "TW":
                return TW;
            case "DE":
                return DE;
            case "FR":
                return FR;
            case "SPA":
                return SPA;
            case "BP":
                return BP;
            case "KR":
                return KR;
            case "TR":
                return TR;
            case "EN_CYLEFEN":
                return EN_CYLEFEN;

        }
        return EN;
    }

}
