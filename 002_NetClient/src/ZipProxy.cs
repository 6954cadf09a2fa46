/*
 * Extracts 7z archives with the lzma plugin into the directory of a destination path, either from
 * a file path or from bytes first written to a temporary file. Both methods treat result code 1 as
 * success, log any other code, report the outcome through the optional end callback and return it.
 */
using System;
using System.IO;
using UnityEngine;

public class ZipProxy
{
	public static readonly string UNITYFILE_EXT = ".unity3d";
	public static readonly string BANKFILE_EXT = ".bank";
	public static readonly string ZIPFILE_EXT = ".7z";
	public static readonly string ZIPTEMPFILE_FORMAT = "___{0}.ziptmp";
	public static bool unzip(string srcPath, string _dstPath, Action<float, long> processCallback, Action<bool> endCallback)
	{
		string dstDirectory = Path.GetDirectoryName(_dstPath);
		if (!dstDirectory.EndsWith("/"))
		{
			dstDirectory += "/";
		}
		if (srcPath.StartsWith("file://"))
		{
			srcPath = srcPath.Substring("file://".Length);
		}
		// Progress is reported only as 0 before and 1 after. An exception sets code -5, and a
		// directory that cannot be made leaves code 0; both count as failures.
		if (processCallback != null)
		{
			processCallback(0f, 1L);
		}
		int resultCode = 0;
		try
		{
			if (LocalSave.MakeSureDir(dstDirectory))
			{
				resultCode = lzma.doDecompress7zip(srcPath, dstDirectory, false, false, null, null);
			}
			if (processCallback != null)
			{
				processCallback(1f, 1L);
			}
		}
		catch (Exception e)
		{
			CatDebugger.LogError(e.Message);
			resultCode = -5;
		}
		if (resultCode == 1)
		{
			if (endCallback != null)
			{
				endCallback(true);
			}
			return true;
		}
		CatDebugger.LogError("lzma.doDecompress7zip: failed, by reason = " + resultCode);
		if (endCallback != null)
		{
			endCallback(false);
		}
		return false;
	}
	public static bool unzip2(byte[] input, string _dstPath, Action<float, long> processCallback, Action<bool> endCallback)
	{
		string directoryName = Path.GetDirectoryName(_dstPath);
		if (input == null)
		{
			return false;
		}
		string localPath = LocalSave.GetLocalPath();
		// The temporary name carries the input length: 5000 bytes gives ___5000.ziptmp under the
		// local save path.
		string tempFilePath = localPath + string.Format(ZIPTEMPFILE_FORMAT, input.Length);
		LocalSave.SaveFile(tempFilePath, input);
		if (!directoryName.EndsWith("/"))
		{
			directoryName += "/";
		}
		int resultCode = 0;
		try
		{
			if (LocalSave.MakeSureDir(directoryName))
			{
				// The third flag is set only for inputs over 12582912 bytes. The temporary file is
				// deleted right after the call returns, so it remains when the directory check
				// fails or the call throws.
				resultCode = lzma.doDecompress7zip(tempFilePath, directoryName, input.Length > 6291456 * 2, false, null, null);
				LocalSave.DeleteFile(tempFilePath);
			}
		}
		catch (Exception e)
		{
			CatDebugger.LogError(e.Message);
			resultCode = -5;
		}
		if (resultCode == 1)
		{
			if (endCallback != null)
			{
				endCallback(true);
			}
			return true;
		}
		CatDebugger.LogError("lzma.doDecompress7zip: failed, by reason = " + resultCode);
		if (endCallback != null)
		{
			endCallback(false);
		}
		return false;
	}
}
