/*
 * Lazily loads and caches a ScriptableObject from Resources at "Config/PHPConfig" that holds three
 * sets of server settings: game id, platform id, URL and IP.
 */
using UnityEngine;

public class PHPConfig : ScriptableObject
{
    static private PHPConfig config;

    [System.Serializable]
    public struct PHPData
    {
        public int gameId;
        public int platformId;
        public string serverURL;
        public string serverIP;

        public PHPData(int _gameId, int _platformId, string _url, string _ip)
        {
            gameId   = _gameId;
            platformId = _platformId;
            serverURL = _url;
            serverIP = _ip;
        }
    }

    /// <summary>
    /// These initializers only supply defaults; values saved in the loaded asset replace them. The
    /// internal and test defaults are identical, while the external default differs in platform id,
    /// 8 instead of 30.
    /// </summary>
    public PHPData internalConfig = new PHPData(2, 30, "http://public.internal.example/Source/index", "http://203.0.113.10/Source/index");
    public PHPData externalConfig = new PHPData(2, 8, "http://public.external.example/Source/index", "http://203.0.113.10/Source/index");

    public PHPData testConfig = new PHPData(2, 30, "http://public.internal.example/Source/index", "http://203.0.113.10/Source/index");

    static PHPConfig()
    {
    }
    
    public static PHPConfig Get()
    {
        if (config == null)
        {
            config = Resources.Load("Config/PHPConfig") as PHPConfig;
        }
        return config;
    }
}
