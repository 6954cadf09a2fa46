/*
 * Maps language codes to voice names through a list stored in a ScriptableObject, loaded once from
 * Resources at "Config/VoiceConfig".
 */
using System.Collections.Generic;
using UnityEngine;

public class VoiceConfig : ScriptableObject
{
    static private VoiceConfig config;

    [System.Serializable]
    public struct LanguageVoice
    {
        public string language;
        public string voice;
    }

    [SerializeField]
    private List<LanguageVoice> languageVoices;
    
    static VoiceConfig() 
    {
        
    }
    
    public static VoiceConfig GetConfig()
    {
        if (config == null)
        {
            config =  Resources.Load("Config/VoiceConfig") as VoiceConfig;
        }

        return config;
    }

    /// <summary>
    /// Returns the lowercased voice of the first entry whose language matches the input ignoring
    /// case; with no match it returns the lowercased input, so "EN" gives "en".
    /// </summary>
    public static string GetVoice(string _language)
    {
        string lowLanguage = _language.ToLower();
        List<LanguageVoice> languageVoiceList = GetConfig().languageVoices;
        for (int i = 0; i < languageVoiceList.Count; i++)
        {
            LanguageVoice lv = languageVoiceList[i];
            if (lv.language.ToLower().Equals(_language.ToLower()))
            {
              lowLanguage = lv.voice.ToLower();
              break;
            }
        }
        return lowLanguage;
    }

   
 }
