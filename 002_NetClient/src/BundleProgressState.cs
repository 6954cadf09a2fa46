/// <summary>
/// Where the asset-bundle update stands (DownloadAssetBundleMgr.ProgressState).
/// </summary>
public enum BundleProgressState
{
    none = 0,
    /// <summary>
    /// Checking versions and space before anything is fetched.
    /// </summary>
    prepare = 1,
    /// <summary>
    /// Downloading the packed bundles.
    /// </summary>
    downloadCompress = 2,
    /// <summary>
    /// Unpacking the downloaded or shipped bundles.
    /// </summary>
    decompress = 3,
}
