/*
 * Trap config rows keyed by trapId, plus static indexes built lazily. The first query by class, or
 * for all classes, walks every row once into a class, then level, then row dictionary.
 * GetAllTrapType also caches a list with the level 1 row of each class. Both caches are built only
 * while null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RefTrapForUGC : CatConfigDataBase<RefTrapForUGC>
{
	[PrimaryKey]
	public int trapId;

	public string trapIcon;

	public UGCTrapType trapType;

	public string trapName;

	public string trapDesc;

	public int trapClass;

	public int trapLvl;

    public int HQLvlLimit;

	public List<int> costId;

	public List<int> costNum;

	public int actorID;

	public int trapCount;

	public int setNum;
	
	public string attackEffectName;

	private static Dictionary<int, Dictionary<int, RefTrapForUGC>> mTrapTypeDict;

	private static List<RefTrapForUGC> mAllTrapTypeList;

	public static RefTrapForUGC GetRefData(int _id)
	{
		RefTrapForUGC tempData = null;
		tempData = CatConfigDataBase<RefTrapForUGC>.GetDataByKey(_id);

		if(tempData == null)
		{
			CatDebugger.LogError(string.Format("RefTrapForUGC doesn't exist key : {0}", _id));
			tempData = new RefTrapForUGC();
		}
		
		return tempData;
	}

	public static RefTrapForUGC GetRefTrapForUGCByType(int trapClass, int trapLevel = 1)
	{
		if(null == mTrapTypeDict)
		{
			BuildTrapDict();
		}

		// Unlike GetRefData, a missing class or level is logged and returns null. A class set up
		// with levels 1 and 2 returns null for level 5.
		if (!mTrapTypeDict.ContainsKey(trapClass) || !mTrapTypeDict[trapClass].ContainsKey(trapLevel))
		{
			CatDebugger.LogError(string.Format("RefTrapForUGC 没有配置 trapClass = {0}, trapLvl = {1}", trapClass, trapLevel));
			return null;
		}
		return mTrapTypeDict[trapClass][trapLevel];
	}

	public static List<RefTrapForUGC> GetAllTrapType()
	{
		if (null != mAllTrapTypeList)
		{
			return mAllTrapTypeList;
		}
		mAllTrapTypeList = new List<RefTrapForUGC> ();
		if(null == mTrapTypeDict)
		{
			BuildTrapDict();
		}
		foreach (var item in mTrapTypeDict)
		{
			// A class that has no level 1 row adds a null entry to the cached list.
			mAllTrapTypeList.Add(GetRefTrapForUGCByType(item.Key, 1));
		}
		return mAllTrapTypeList;
	}

	private static void BuildTrapDict()
	{
		mTrapTypeDict = new Dictionary<int, Dictionary<int, RefTrapForUGC>>();
		IEnumerator<RefTrapForUGC> iter = GetEnumerator();
		while (iter.MoveNext())
		{
			RefTrapForUGC trap = iter.Current;
			int traptype = trap.trapClass;
			if (!mTrapTypeDict.ContainsKey(traptype))
			{
				mTrapTypeDict.Add(traptype, new Dictionary<int, RefTrapForUGC>());
			}

			int traplevel = trap.trapLvl;
			// When two rows share a class and level, the first one read is kept and each later one
			// is logged.
			if (!mTrapTypeDict[traptype].ContainsKey(traplevel))
			{
				mTrapTypeDict[traptype].Add(traplevel, trap);
			}
			else
			{
				CatDebugger.LogError(string.Format("RefTrapForUGC 配置了两条trapClass = {0}, trapLevel = {1}的信息", traptype, traplevel));
			}
		}
	}

	/// <summary>
	/// Hides the inherited GetEnumerator with a typed enumerator over every loaded row.
	/// </summary>
	public static new IEnumerator<RefTrapForUGC> GetEnumerator()
	{
		return CatConfigDataBase<RefTrapForUGC>.GetEnumeratorT();
	}
}
