using System.Collections.Generic;
using UnityEngine;
using FMOD.Studio;
using FMODUnity;

/// <summary>
/// 音效库管理
/// The sound banks the stages need (actors' banks, heroes' voice banks) and the music. A stage
/// loads the banks its actors name; they are unloaded together when the stage goes (the resident
/// banks - music, ui, ambience ... - are loaded by the game at start and stay). A hero's voice bank
/// is the hero's bank in the folder of the voice language (for example "cn/1001.bank"); when the
/// asset list has no such bank for the chosen language, the server language's is taken.
/// Music is played by event path, written "event path@@parameter@@value" when the event takes a
/// parameter; playing a music event stops the others unless asked not to.
/// </summary>
public class FMODBankManager
{
    // 音乐总线
    public const string MUSIC_BUS = "bus:/music";

    // 胜利动画音效库
    public const string VICTORY_BANK = "victoryanimat.bank";

    // 事件路径与参数的分隔符
    private static readonly string[] PATH_SEPARATOR = new string[] { "@@" };

    private static FMODBankManager instance;

    // 由关卡加载的音效库(加载路径)
    private List<string> loadedBanks = new List<string>();

    // 正在播放的音乐(事件路径)
    private Dictionary<string, EventInstance> musicDict = new Dictionary<string, EventInstance>();

    // 由本类创建、仍在使用的事件
    private List<EventInstance> eventList = new List<EventInstance>();

    // 最后播放的音乐
    // Kept for StopMusic(false).
    private string lastMusic;
    private float lastMusicParameter = -1f;
    private bool musicClosed;

    public static FMODBankManager GetInstances()
    {
        if (instance == null)
        {
            instance = new FMODBankManager();
        }
        return instance;
    }

    #region 音效库

    /// <summary>
    /// Loads a bank once; it stays until the stage unloads its banks. _loadSamples loads the
    /// bank's sample data now instead of on first play.
    /// </summary>
    public void LoadBank(string _bankName, bool _loadSamples = false)
    {
        if (string.IsNullOrEmpty(_bankName))
        {
            return;
        }
        string loadPath = FMODManager.GetInstances().GetBankLoadPath(_bankName);
        if (loadedBanks.Contains(loadPath))
        {
            return;
        }
        RuntimeManager.LoadBank(loadPath, _loadSamples);
        loadedBanks.Add(loadPath);
    }

    /// <summary>
    /// A hero's bank and its voice bank: the voice of _voice (the chosen language), or of
    /// _fallbackVoice (the server language) when the asset list has only that one.
    /// </summary>
    public void LoadHeroBank(string _bankName, string _voice, string _fallbackVoice)
    {
        LoadBank(_bankName, true);
        LoadBank(GetVoiceBankName(_bankName, _voice, _fallbackVoice), true);
    }

    /// <summary>
    /// The victory animation's voice bank of the new language (the language switch loads it
    /// again).
    /// </summary>
    public void LoadVictoryBank(string _voice, string _fallbackVoice)
    {
        LoadBank(GetVoiceBankName(VICTORY_BANK, _voice, _fallbackVoice), true);
    }

    /// <summary>
    /// The language changes: the voice banks of the old language are unloaded (the new one's are
    /// loaded as they are needed). Nothing goes when the voice stays the same.
    /// </summary>
    public void ClearMultilLanguageBank(string _previousVoice, string _newVoice)
    {
        if (string.IsNullOrEmpty(_previousVoice) || _previousVoice == _newVoice)
        {
            return;
        }
        string prefix = _previousVoice + "/";
        for (int i = loadedBanks.Count - 1; i >= 0; i--)
        {
            if (loadedBanks[i].StartsWith(prefix) || loadedBanks[i].Contains("/" + prefix))
            {
                RuntimeManager.UnloadBank(loadedBanks[i]);
                loadedBanks.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Unloads one bank, or with _all every bank the stages loaded. With _stopEvents the sounds
    /// this manager started are stopped first (a stage closing).
    /// </summary>
    public void UnLoadBank(string _bankName, bool _all, bool _stopEvents)
    {
        if (_stopEvents)
        {
            StopAllEvents();
        }
        if (_all)
        {
            for (int i = 0; i < loadedBanks.Count; i++)
            {
                RuntimeManager.UnloadBank(loadedBanks[i]);
            }
            loadedBanks.Clear();
            return;
        }
        string loadPath = FMODManager.GetInstances().GetBankLoadPath(_bankName);
        if (loadedBanks.Remove(loadPath))
        {
            RuntimeManager.UnloadBank(loadPath);
        }
    }

    private static string GetVoiceBankName(string _bankName, string _voice, string _fallbackVoice)
    {
        string bank = StringUtil.StringBuild(_voice, "/", _bankName);
        if (!FMODManager.GetInstances().HasBankFile(bank) && !string.IsNullOrEmpty(_fallbackVoice))
        {
            string fallback = StringUtil.StringBuild(_fallbackVoice, "/", _bankName);
            if (FMODManager.GetInstances().HasBankFile(fallback))
            {
                return fallback;
            }
        }
        return bank;
    }

    #endregion

    #region 音乐

    /// <summary>
    /// Plays a music event ("path", "path@@parameter" or "path@@parameter@@value"). A parameter
    /// value of 0 or more given here wins over the one written in the path. With _stopAll the other
    /// music stops. Playing the music that already plays only sets its parameter.
    /// </summary>
    public void PlayBank(string _musicPath, bool _stopAll = true, float _parameterValue = -1f)
    {
        if (string.IsNullOrEmpty(_musicPath))
        {
            return;
        }
        lastMusic = _musicPath;
        lastMusicParameter = _parameterValue;
        if (musicClosed)
        {
            return;
        }

        string[] parts = _musicPath.Split(PATH_SEPARATOR, System.StringSplitOptions.None);
        string eventPath = parts[0];
        if (_stopAll)
        {
            StopMusicExcept(eventPath);
        }

        EventInstance music;
        if (!musicDict.TryGetValue(eventPath, out music))
        {
            music = RuntimeManager.CreateInstance(eventPath);
            musicDict[eventPath] = music;
            eventList.Add(music);
            music.start();
        }

        if (parts.Length > 1 && !string.IsNullOrEmpty(parts[1]))
        {
            float value = _parameterValue;
            float inlineValue;
            if (value < 0f && parts.Length > 2 && float.TryParse(parts[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out inlineValue))
            {
                value = inlineValue;
            }
            if (value >= 0f)
            {
                music.setParameterValue(parts[1], value);
            }
        }
    }

    /// <summary>
    /// Stops one music event (its path may carry a parameter), or with _stopAll every one.
    /// </summary>
    public void StopBank(string _musicPath, bool _stopAll)
    {
        if (_stopAll)
        {
            StopMusicExcept(null);
            return;
        }
        if (string.IsNullOrEmpty(_musicPath))
        {
            return;
        }
        string eventPath = _musicPath.Split(PATH_SEPARATOR, System.StringSplitOptions.None)[0];
        EventInstance music;
        if (musicDict.TryGetValue(eventPath, out music))
        {
            StopEvent(music);
            musicDict.Remove(eventPath);
        }
    }

    /// <summary>
    /// Closes the music (true): it stops and later music does not play; opening it again (false)
    /// plays the last music asked for.
    /// </summary>
    public void StopMusic(bool _close)
    {
        musicClosed = _close;
        if (_close)
        {
            StopMusicExcept(null);
        }
        else if (!string.IsNullOrEmpty(lastMusic))
        {
            PlayBank(lastMusic, true, lastMusicParameter);
        }
    }

    public void SetFaderLevel(float _volume)
    {
        RuntimeManager.GetBus(MUSIC_BUS).setFaderLevel(_volume);
    }

    public float GetFaderLevel()
    {
        float volume;
        RuntimeManager.GetBus(MUSIC_BUS).getFaderLevel(out volume);
        return volume;
    }

    private void StopMusicExcept(string _eventPath)
    {
        List<string> stopList = new List<string>();
        foreach (KeyValuePair<string, EventInstance> item in musicDict)
        {
            if (item.Key != _eventPath)
            {
                StopEvent(item.Value);
                stopList.Add(item.Key);
            }
        }
        for (int i = 0; i < stopList.Count; i++)
        {
            musicDict.Remove(stopList[i]);
        }
    }

    #endregion

    #region 事件

    /// <summary>
    /// A new instance of the event, for the caller to place and start.
    /// </summary>
    public EventInstance GetBankEventInstance(string _eventPath)
    {
        if (string.IsNullOrEmpty(_eventPath))
        {
            return null;
        }
        EventInstance instance = RuntimeManager.CreateInstance(_eventPath);
        eventList.Add(instance);
        return instance;
    }

    /// <summary>
    /// A sound played once at a place; an empty path plays nothing.
    /// </summary>
    public void PlayOneShot(string _eventPath, Vector3 _position)
    {
        if (string.IsNullOrEmpty(_eventPath))
        {
            return;
        }
        RuntimeManager.PlayOneShot(_eventPath, _position);
    }

    private void StopAllEvents()
    {
        for (int i = 0; i < eventList.Count; i++)
        {
            StopEvent(eventList[i]);
        }
        eventList.Clear();
        musicDict.Clear();
    }

    private void StopEvent(EventInstance _event)
    {
        if (_event == null)
        {
            return;
        }
        _event.stop(STOP_MODE.ALLOWFADEOUT);
        _event.release();
        eventList.Remove(_event);
    }

    #endregion
}
