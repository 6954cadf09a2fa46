using System;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Local settings and files. Settings live in PlayerPrefs and are saved at once, so a crash does
/// not lose them; bools are stored as the ints 1 and 0. Files live under GetLocalPath(), the
/// writable data folder (downloaded bundles, version lists, the server marker files).
/// </summary>
public static class LocalSave
{
    #region Settings

    public static bool HasKey(string _key)
    {
        return PlayerPrefs.HasKey(_key);
    }

    public static void DeleteKey(string _key)
    {
        PlayerPrefs.DeleteKey(_key);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// A key never set reads as _default; any stored value other than 0 reads as true.
    /// </summary>
    public static bool GetBool(string _key, bool _default = false)
    {
        if (!PlayerPrefs.HasKey(_key))
        {
            return _default;
        }
        return PlayerPrefs.GetInt(_key) != 0;
    }

    public static void SetBool(string _key, bool _value)
    {
        PlayerPrefs.SetInt(_key, _value ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static int GetInt(string _key, int _default = 0)
    {
        return PlayerPrefs.GetInt(_key, _default);
    }

    public static void SetInt(string _key, int _value)
    {
        PlayerPrefs.SetInt(_key, _value);
        PlayerPrefs.Save();
    }

    public static float GetFloat(string _key, float _default = 0f)
    {
        return PlayerPrefs.GetFloat(_key, _default);
    }

    public static void SetFloat(string _key, float _value)
    {
        PlayerPrefs.SetFloat(_key, _value);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// A key never set reads as an empty string.
    /// </summary>
    public static string GetString(string _key)
    {
        return PlayerPrefs.GetString(_key, string.Empty);
    }

    public static void SetString(string _key, string _value)
    {
        PlayerPrefs.SetString(_key, _value);
        PlayerPrefs.Save();
    }

    #endregion

    #region Files

    /// <summary>
    /// The writable data folder, ending in '/', so a relative path is simply appended:
    /// GetLocalPath() + "assetversion.txt".
    /// </summary>
    public static string GetLocalPath()
    {
        string path = Application.persistentDataPath.Replace('\\', '/');
        if (!path.EndsWith("/"))
        {
            path += "/";
        }
        return path;
    }

    /// <summary>
    /// Creates the folder and its parents when missing. False when it cannot be made.
    /// </summary>
    public static bool MakeSureDir(string _dir)
    {
        if (string.IsNullOrEmpty(_dir))
        {
            return false;
        }
        try
        {
            if (!Directory.Exists(_dir))
            {
                Directory.CreateDirectory(_dir);
            }
            return true;
        }
        catch (Exception e)
        {
            CatDebugger.LogError("LocalSave.MakeSureDir " + _dir + " : " + e.Message);
            return false;
        }
    }

    /// <summary>
    /// Writes the whole file, replacing an existing one and creating its folder. False when the
    /// write fails.
    /// </summary>
    public static bool SaveFile(string _path, byte[] _bytes)
    {
        try
        {
            string dir = Path.GetDirectoryName(_path);
            if (!string.IsNullOrEmpty(dir) && !MakeSureDir(dir))
            {
                return false;
            }
            File.WriteAllBytes(_path, _bytes ?? new byte[0]);
            return true;
        }
        catch (Exception e)
        {
            CatDebugger.LogError("LocalSave.SaveFile " + _path + " : " + e.Message);
            return false;
        }
    }

    /// <summary>
    /// Deleting a file that is not there is not an error.
    /// </summary>
    public static void DeleteFile(string _path)
    {
        try
        {
            if (File.Exists(_path))
            {
                File.Delete(_path);
            }
        }
        catch (Exception e)
        {
            CatDebugger.LogError("LocalSave.DeleteFile " + _path + " : " + e.Message);
        }
    }

    /// <summary>
    /// _fileName is relative to the data folder: ExistFile("test.server").
    /// </summary>
    public static bool ExistFile(string _fileName)
    {
        return File.Exists(GetLocalPath() + _fileName);
    }

    /// <summary>
    /// The file's text (UTF-8), or null when it is missing or cannot be read.
    /// </summary>
    public static string readFile(string _path)
    {
        try
        {
            if (string.IsNullOrEmpty(_path) || !File.Exists(_path))
            {
                return null;
            }
            return File.ReadAllText(_path, Encoding.UTF8);
        }
        catch (Exception e)
        {
            CatDebugger.LogError("LocalSave.readFile " + _path + " : " + e.Message);
            return null;
        }
    }

    /// <summary>
    /// Reads through WWW and waits for it, so URLs work as well as paths: file://, the package's
    /// jar:file://...!/assets/..., http. A plain path is read as file://. Null when the read fails.
    /// </summary>
    public static string readFileByWWW(string _url)
    {
        if (string.IsNullOrEmpty(_url))
        {
            return null;
        }
        string url = _url.Contains("://") ? _url : "file://" + _url;
        WWW www = new WWW(url);
        while (!www.isDone)
        {
            System.Threading.Thread.Sleep(1);
        }
        if (!string.IsNullOrEmpty(www.error))
        {
            CatDebugger.LogWarning("LocalSave.readFileByWWW " + _url + " : " + www.error);
            return null;
        }
        return www.text;
    }

    #endregion
}
