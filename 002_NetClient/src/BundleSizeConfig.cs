/*
 * Get loads the asset at Resources path Config/BundleSizeConfig once and caches it; a failed load
 * leaves null, so the next Get retries.
 */
using UnityEngine;

    public class BundleSizeConfig : ScriptableObject
    {
        private static BundleSizeConfig config;

        public static BundleSizeConfig Get()
        {
            if (config == null)
                config = Resources.Load("Config/BundleSizeConfig") as BundleSizeConfig;
            return config;
        }

        /// <summary>
        /// 单位：MB
        /// </summary>
        [Tooltip("单位：MB")]
        public int decompressABSpace = 2000;
    }
