using System.Collections.Generic;

/// <summary>
/// The sound bank files the asset list names: each "audio/..." entry with its version and where
/// it is loaded from, registered again whenever the asset list is merged. It also keeps whether
/// the resident banks (music, ui, ambience ...) are loaded; sounds of the stages wait for that.
/// </summary>
public class FMODManager
{
    // 音频资源的目录
    public const string AUDIO_DIR = "audio/";

    private static FMODManager instance;

    private Dictionary<string, int> bankVersions = new Dictionary<string, int>();
    private Dictionary<string, string> bankLoadPaths = new Dictionary<string, string>();
    private bool isLoadBankOK;

    public static FMODManager GetInstances()
    {
        if (instance == null)
        {
            instance = new FMODManager();
        }
        return instance;
    }

    /// <summary> The resident banks are loaded </summary>
    public bool IsLoadBankOK
    {
        get { return isLoadBankOK; }
    }

    public void setIsLoadBankOK(bool _isOk)
    {
        isLoadBankOK = _isOk;
    }

    /// <summary>
    /// Forgets every registered bank file (the asset list is being merged again).
    /// </summary>
    public void clearBankFileName()
    {
        bankVersions.Clear();
        bankLoadPaths.Clear();
    }

    /// <summary>
    /// Registers a bank file of the asset list by its asset path ("audio/ui.bank").
    /// </summary>
    public void SetBankFileName(string _path, int _version)
    {
        bankVersions[_path] = _version;
    }

    public void SetBankLoadPath(string _path, string _loadUrl)
    {
        bankLoadPaths[_path] = _loadUrl;
    }

    /// <summary>
    /// Whether the asset list has the bank (named as the sound code names it, "1001.bank" or
    /// "cn/1001.bank").
    /// </summary>
    public bool HasBankFile(string _bankName)
    {
        return bankVersions.ContainsKey(AUDIO_DIR + _bankName);
    }

    /// <summary>
    /// Where the bank is loaded from; its plain name when the asset list does not have it.
    /// </summary>
    public string GetBankLoadPath(string _bankName)
    {
        string loadPath;
        if (bankLoadPaths.TryGetValue(AUDIO_DIR + _bankName, out loadPath) && !string.IsNullOrEmpty(loadPath))
        {
            return loadPath;
        }
        return _bankName;
    }
}
