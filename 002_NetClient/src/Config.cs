/*
 * Stores build and release settings for a platform: platform and region names, default language,
 * version, app identity, signing keystore details and jumper URLs. GetConfig() loads
 * Resources/Config/Config once and caches it. GetConfig(type) loads the per-platform asset under
 * Assets/SDKConfig by path on each call. Copy transfers every field from one asset to another.
 */
using System.Collections.Generic;
using UnityEngine;

    public class Config : ScriptableObject
    {
        /// <summary>
        /// 第三方平台的名字
        /// </summary>
        public string thirdPlatform;

        public string releaseRegion;

        /// <summary>
        /// 默认语言
        /// </summary>
        public string LanguageType = "EN";

        /// <summary>
        /// 发布版本
        /// </summary>
        public string version = "0.1.7";
        public int AndroidVersionCode = 170;


        public string gameName;
        public string bundleId;

        public string logoPath;
        public string plugnPath;

        /// <summary>
        /// 秘钥库（keystore）的绝对路径
        /// </summary>
        public string keystorePath;
        public string keystorePassword;
        public string keystoreAlias;
        public string keystoreAliasPassword;

        public string formalJumperURL = string.Empty;
        public string testJumperURL = string.Empty;
        public string songShenJumperURL = string.Empty;

        /// <summary>
        /// Cache keyed by asset name; only the key Config is used, and a failed load is cached as
        /// null.
        /// </summary>
        static Dictionary<string, Config> configs = new Dictionary<string, Config>();

        public static Config GetConfig()
        {
            string configName = "Config";
            Config config = null;
            if (!configs.TryGetValue(configName, out config))
            {
                config = Resources.Load("Config/" + configName) as Config;
                configs.Add(configName, config);
            }
            return config;
        }

        public static Config GetConfig(ThirdPlatformAccessType _type)
        {
            // The asset name is the enum member's name, e.g. a member Foo maps to
            // Assets/SDKConfig/Foo.asset.
            string assetPath = "Assets/SDKConfig/" + _type.ToString() + ".asset";
            Config config = Resources.LoadAssetAtPath<Config>(assetPath);
            return config;
        }

        /// <summary>
        /// Overwrites every field of _to with the value from _form, including the keystore
        /// settings; both arguments must be non-null. A field added to the class needs a line here,
        /// or it will not be copied.
        /// </summary>
        public static void Copy(Config _form, Config _to)
        {
            _to.thirdPlatform = _form.thirdPlatform;
            _to.releaseRegion = _form.releaseRegion;
            _to.LanguageType = _form.LanguageType;
            _to.version = _form.version;
            _to.AndroidVersionCode = _form.AndroidVersionCode;
            _to.formalJumperURL = _form.formalJumperURL;
            _to.testJumperURL = _form.testJumperURL;
            _to.songShenJumperURL = _form.songShenJumperURL;
            _to.gameName = _form.gameName;
            _to.bundleId = _form.bundleId;
            _to.logoPath = _form.logoPath;
            _to.plugnPath= _form.plugnPath;
            _to.keystorePath = _form.keystorePath;
            _to.keystorePassword = _form.keystorePassword;
            _to.keystoreAlias = _form.keystoreAlias;
            _to.keystoreAliasPassword = _form.keystoreAliasPassword;
        }
    }
