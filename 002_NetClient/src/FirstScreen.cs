/*
 * Shows a loading overlay from a Resources prefab on the loading canvas and removes it only after
 * it has been up for more than a set time. Opening creates at most one instance, and the
 * component's Awake records the start tick count. Closing then waits until durationMS has passed
 * since that tick and destroys the overlay.
 */
using UnityEngine;
using System;

public class FirstScreen : MonoBehaviour
{
	//開く時間
	private const int durationMS = 1000;

	//First Screen
	static GameObject firstScreen = null;

	//開いた時のTickCount
	static int openTickcount;

	// Use this for initialization
	void Awake()
	{
		openTickcount = Environment.TickCount;
	}

	void Start()
	{

	}

	//First Screenを開く
	public static void OpenFirstScreen()
	{

		//もし開いてなかったら
		if(firstScreen == null)
		{
			//インスタンス作成
			GameObject firstPrefab = Resources.Load("Prefab/FirstScreen") as GameObject;

			firstScreen = GameObject.Instantiate(firstPrefab);
			//コンポーネント
			UGUITool.AddMissingComponent<FirstScreen>(firstScreen);
			firstScreen.transform.SetParent (UIRootOverLay.Instance.loadingCanvas.transform);
			firstScreen.transform.localPosition = new Vector3(0,0,0);
			firstScreen.transform.localScale = new Vector3 (1, 1, 1);

			// Moving it last among its siblings makes it draw above the rest of the loading
			// canvas.
			firstScreen.transform.SetAsLastSibling ();

		}

	}

	//First Screenを閉じる
	public static void CloseFirestScreen()
	{
		//開いていたら
		if(firstScreen != null)
		{
			// This loop spins on the calling thread until more than 1000 ms have passed since
			// Awake. For example, closing 300 ms after opening blocks for about 700 ms.
			while(true)
			{

				//今のTickCount-openTickcount = 現在開いてからの時間
				int currentDuration = Environment.TickCount - openTickcount;

				//もし、現在の時間 > durationMSだったら、抜け出す
				if(currentDuration > durationMS)
					break;
			}

			//削除
			GameObject.Destroy(firstScreen);
			// Clearing the static reference lets a later OpenFirstScreen create a new instance.
			firstScreen = null;

		}
	}
}
