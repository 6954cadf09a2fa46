using System.IO;

/// <summary>
/// Unpacks a downloaded .7z bundle archive next to where it is loaded from (ZipProxy).
/// </summary>
public class DecompressAssetBundle : Singleton<DecompressAssetBundle>
{
    /// <summary>
    /// Unpacks _srcPath into the folder of _loadUrl; with _deleteSource the archive is removed
    /// once it is unpacked. False when unpacking failed (the archive is kept then).
    /// </summary>
    public bool ProcessDecompress(string _srcPath, string _loadUrl, bool _deleteSource)
    {
        bool ok = ZipProxy.unzip(_srcPath, _loadUrl, null, null);
        if (!ok)
        {
            CatDebugger.LogError("DecompressAssetBundle 解压失败 : " + _srcPath);
            return false;
        }
        if (_deleteSource)
        {
            string path = _srcPath.StartsWith("file://") ? _srcPath.Substring("file://".Length) : _srcPath;
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
        return true;
    }
}
