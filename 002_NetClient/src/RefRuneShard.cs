/*
 * Config row keyed by ItemID. A missing key is logged and answered with an empty instance instead
 * of null.
 */
using UnityEngine;

public class RefRuneShard : CatConfigDataBase<RefRuneShard>
{
	[PrimaryKey]
	public int ItemID;

	public static RefRuneShard GetRefData(int _id)
	{
		RefRuneShard tempData = null;
        tempData = CatConfigDataBase<RefRuneShard>.GetDataByKey(_id);

        if (tempData == null)
        {
            CatDebugger.LogError(string.Format("RuneShard doesn't exist key : {0}", _id));
            tempData = new RefRuneShard();
        }

		return tempData;
	}
}
