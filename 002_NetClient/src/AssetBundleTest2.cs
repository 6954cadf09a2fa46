/*
 * At start, calls CloseUncompressWinsow, then pre-creates the ServerSelectedWin window.
 */
using UnityEngine;

public class AssetBundleTest2 : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Singleton<UIWindowController>.Instance.CloseUncompressWinsow();
        Singleton<UIWindowController>.Instance.PreCreateWins("ServerSelectedWin");
	}
	
}
