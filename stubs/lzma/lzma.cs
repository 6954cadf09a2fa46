// Stand-in for the native 7zip/lzma plugin's lzma class (the plugin is not in the project):
// doDecompress7zip unpacks a .7z archive into a folder, handed on to the served SharpCompress.
// Returns 1 on success, as the plugin does; any other value is a failure (the callers, ZipProxy and
// DownloadAssetBundleMgr, check for 1 only): -1 the archive file cannot be opened, -2 it is not a 7z
// archive or is damaged, -3 an output file cannot be written, -4 the requested entry is not in the
// archive. largeFiles only chose the plugin's memory strategy and changes nothing here.
using System;
using System.IO;
using SharpCompress.Archives.SevenZip;
using SharpCompress.Readers;

public class lzma
{
    /// <param name="filePath">the .7z file</param>
    /// <param name="exctractionPath">the folder to unpack into</param>
    /// <param name="largeFiles">ignored (the plugin's memory strategy)</param>
    /// <param name="fullPaths">true keeps the archive's folders; false puts every file straight into exctractionPath</param>
    /// <param name="entry">only this entry (its path in the archive), or null for all</param>
    /// <param name="progress">when given, progress[0] counts the files written</param>
    public static int doDecompress7zip(string filePath, string exctractionPath, bool largeFiles = false, bool fullPaths = false, string entry = null, int[] progress = null)
    {
        if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath)) return -1;
        try
        {
            using (File.OpenRead(filePath)) { }
        }
        catch (Exception)
        {
            return -1;
        }
        SevenZipArchive archive;
        try
        {
            archive = SevenZipArchive.Open(filePath);
        }
        catch (Exception)
        {
            return -2;
        }
        using (archive)
        {
            bool found = entry == null;
            try
            {
                using (IReader reader = archive.ExtractAllEntries())
                {
                    while (reader.MoveToNextEntry())
                    {
                        string name = reader.Entry.Key.Replace('\\', '/');
                        if (entry != null && name != entry.Replace('\\', '/')) continue;
                        string target = Path.Combine(exctractionPath, fullPaths ? name : Path.GetFileName(name));
                        try
                        {
                            if (reader.Entry.IsDirectory)
                            {
                                if (fullPaths) Directory.CreateDirectory(target);
                                continue;
                            }
                            string dir = Path.GetDirectoryName(target);
                            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                            using (FileStream output = File.Create(target))
                            {
                                reader.WriteEntryTo(output);
                            }
                        }
                        catch (IOException)
                        {
                            return -3;
                        }
                        catch (UnauthorizedAccessException)
                        {
                            return -3;
                        }
                        found = true;
                        if (progress != null && progress.Length > 0) progress[0]++;
                    }
                }
            }
            catch (Exception)
            {
                return -2;
            }
            return found ? 1 : -4;
        }
    }
}
