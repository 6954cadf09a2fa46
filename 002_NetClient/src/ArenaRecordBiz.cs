/*
 * Keeps the arena record list read from the arena data interface when the object is built.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Collections.Generic;

public class ArenaRecordBiz : CatBizBase 
{
	IAsyncArenaData mIAsyncArenaData;
	public List<ArenaRecordData> mArenaRecordList = new List<ArenaRecordData>();

	public ArenaRecordBiz(IAsyncArenaData iAsyncArenaData)
	{
		mIAsyncArenaData = iAsyncArenaData;
		// Read once here: nothing in this class refreshes the list afterwards.
		mArenaRecordList = mIAsyncArenaData.GetArenaRecord();
	}

	protected override void OnDispose ()
	{
		base.OnDispose ();
	}
}
