/*
 * Debug panel for local storage and asset bundle loading. It writes and reads Test.txt under
 * LocalSave's path, shows the streaming-assets and data paths, and loads txt.unity3d from
 * streaming assets in one of two ways: as a plain WWW, or through the versioned cache. Each WWW is
 * kept in a static dictionary keyed by file name, so a later load of the same name skips the
 * download and only reopens the bundle. ClearWWW unloads the bundles and empties both
 * dictionaries, so the next load fetches the file again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using UnityEngine;

public class DebugFile : MonoBehaviour
{
	public static bool isOpen = false;

	private string toWrite = string.Empty;

	private string readed = string.Empty;

	/// <summary>
	/// cacheWWW holds loads made through LoadFromCacheOrDownload, and fileWWW holds plain WWW
	/// loads. Both are static, so they outlive this component.
	/// </summary>
	public static Dictionary<string, WWW> cacheWWW = new Dictionary<string, WWW>();

	public static Dictionary<string, WWW> fileWWW = new Dictionary<string, WWW>();

	public void OnGUI()
	{
		if (!DebugFile.isOpen)
		{
			return;
		}
		this.Show_Open();
	}

	private void Show_Open()
	{
		int left = Screen.width - 150;
		int top = 10;
		int width = 100;
		int height = 40 * Screen.height / 640;
		if (GUI.Button(new Rect(left, top, width, height), "Close"))
		{
			DebugFile.isOpen = false;
		}
		top += height;
		top += height;
		GUI.Label(new Rect(left, top, width, height), "LocalPath");
		top += height;
		// Label width grows with path length at 5 pixels per character plus 100, and the label is
		// right-aligned; a 40-character path gets 300 pixels.
		int pathWidth = 5 * LocalSave.GetLocalPath().Length + width;
		GUI.Label(new Rect(Screen.width - pathWidth, top, pathWidth, height), LocalSave.GetLocalPath());
		top += height;
		GUI.Label(new Rect(left - 200, top, width, height), "toWrite");
		this.toWrite = GUI.TextField(new Rect(left - 100, top, width, height), this.toWrite);
		if (GUI.Button(new Rect(left, top, width, height), "Save"))
		{
			LocalSave.SaveFile(LocalSave.GetLocalPath() + "Test.txt", Encoding.Default.GetBytes(this.toWrite));
		}
		top += height;
		GUI.Label(new Rect(left, top, width, height), "readed::");
		top += height;
		GUI.Label(new Rect(left - 200, top, width, height), this.readed);
		if (GUI.Button(new Rect(left, top, width, height), "Read"))
		{
			string text = string.Empty;
			text = LocalSave.readFile(LocalSave.GetLocalPath() + "Test.txt");
			this.readed = text;
		}
		top += height;
		GUI.Label(new Rect(left, top, width, height), "streamingAssetsPath");
		top += height;
		GUI.Label(new Rect(left - 200, top, 350f, height), Application.streamingAssetsPath);
		top += height;
		GUI.Label(new Rect(left, top, width, height), "dataPath");
		top += height;
		GUI.Label(new Rect(left - 200, top, 350f, height), Application.dataPath);
		top += height;
		if (GUI.Button(new Rect(left, top, width, height), "Load File"))
		{
			base.StartCoroutine(this.loadFile("txt.unity3d"));
		}
		top += height;
		if (GUI.Button(new Rect(left, top, width, height), "Load FromCatch"))
		{
			base.StartCoroutine(this.loadFromCatch("txt.unity3d"));
		}
		top += height;
		if (GUI.Button(new Rect(left, top, width, height), "ClearWWW"))
		{
			this.ClearWWW(DebugFile.fileWWW);
			this.ClearWWW(DebugFile.cacheWWW);
		}
	}

	private void ClearWWW(Dictionary<string, WWW> wwws)
	{
		using (Dictionary<string, WWW>.ValueCollection.Enumerator enumerator = wwws.Values.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				WWW current = enumerator.Current;
				if (!(current.assetBundle == null))
				{
					// Unload(false) releases the bundle but keeps any assets already loaded from
					// it in memory.
					current.assetBundle.Unload(false);
				}
			}
		}
		wwws.Clear();
	}

	[DebuggerHidden]
	private IEnumerator loadFromCatch(string name)
	{
		WWW www = null;
		if (!DebugFile.cacheWWW.TryGetValue(name, out www))
		{
			float downloadStart = Time.time;
			CatDebugger.Log(TimeUtil.GetNowTimeString());
			string url = "file://" + Path.Combine(Application.streamingAssetsPath, name);
			CatDebugger.Log(url);
			// Version 2 is the cache key. The same URL with the same version is served from the
			// cache instead of being read again.
			www = WWW.LoadFromCacheOrDownload(url, 2);
			yield return www;
			while (!www.isDone)
			{
				yield return null;
			}
			if (www.error != null)
			{
				CatDebugger.LogError("WWW download had an error:" + www.error);
			}
			// The WWW is stored even when error is set, so a later call with this name reuses it
			// rather than loading again.
			DebugFile.cacheWWW.Add(name, www);
			CatDebugger.Log("cost : " + (Time.time - downloadStart));
		}
		float loadStart = Time.time;
		AssetBundle bundle = www.assetBundle;
		// Logs the number of assets in the bundle through the error channel.
		CatDebugger.LogError(bundle.LoadAll().Length);
		CatDebugger.Log("cost : " + (Time.time - loadStart));
	}

	private static void saveFile(string name, byte[] content)
	{
		string text = Path.Combine(Application.streamingAssetsPath, name);
		File.WriteAllBytes(text, content);
	}

	[DebuggerHidden]
	private IEnumerator loadFile(string name)
	{
		WWW www = null;
		if (!DebugFile.fileWWW.TryGetValue(name, out www))
		{
			string url = "file://" + Path.Combine(Application.streamingAssetsPath, name);
			CatDebugger.Log(url);
			float downloadStart = Time.time;
			www = new WWW(url);
			yield return www;
			if (www.error != null)
			{
				CatDebugger.LogError("WWW download had an error:" + www.error);
			}
			DebugFile.fileWWW.Add(name, www);
			// Copies the downloaded bytes into streaming assets as bkp.unity3d and logs their
			// CRC16.
			DebugFile.saveFile("bkp.unity3d", www.bytes);
			CatDebugger.Log("crc : " + CRC.CRC16Str(www.bytes));
			CatDebugger.Log("cost : " + (Time.time - downloadStart));
		}
		float loadStart = Time.time;
		AssetBundle bundle = www.assetBundle;
		CatDebugger.LogError(bundle.LoadAll().Length);
		CatDebugger.Log("cost : " + (Time.time - loadStart));
	}
}
