/*
 * Parses a dot-separated defender code into a version, a map id, exactly twelve card ids and a
 * list of placed units. Segments from the fourth on each hold ';'-separated entries of three
 * comma-separated integers, read into mZ, mX and mId. Each failed check logs and returns at once,
 * so fields and list entries parsed before the failure remain set.
 */
using System.Collections.Generic;

/// <summary>
/// 防守者构建信息
/// </summary>
public class DefenderForm
{
    public int mVersion = 0;
    public int mMapId = 0;
    public int[] mCardArr = new int[12];
    public List<ServerMapUnitData> mServerMapUnitDataList = new List<ServerMapUnitData>();

    public DefenderForm(string formCode)
    {
        string[] segments = formCode.Split('.');
        if (!int.TryParse(segments[0], out mVersion))
        {
            CatDebugger.LogError("Version字段解析错误");
            return;
        }

        if (segments.Length < 2 || !int.TryParse(segments[1], out mMapId))
        {
            CatDebugger.LogError("MapId 解析错误");
            return;
        }

        // A code with only a version and a map id yields an empty array here and fails the count
        // of 12.
        string[] cardIdArr = segments.Length > 2 ? segments[2].Split(',') : new string[0];
        if (cardIdArr.Length != 12)
        {
            CatDebugger.LogError("卡牌数量 != " + 12);
            return;
        }
        int cardId;
        for (int i = 0; i < cardIdArr.Length; i++)
        {
            if (!int.TryParse(cardIdArr[i], out cardId))
            {
                CatDebugger.LogError(string.Format("解析第 {0} 张卡牌数据错误", i));
                return;
            }
            mCardArr[i] = cardId;
        }
        
        //放置数据
        //Type 0-陷阱 1-建筑 2-英雄
        //test: "C.1.2.3.4.5.6.7.8.9.10.11.12./0,3,72;0,2,36;"
        string heroAndTripString;
        // Several placement segments are accepted. Empty segments and empty entries, such as the
        // one after a trailing ';', are skipped.
        for (int j = 3; j < segments.Length; j++)
        {
            heroAndTripString = segments[j];
            if (string.IsNullOrEmpty(heroAndTripString)) continue;

            string[] heroAndTripArr = heroAndTripString.Split(';');
            for (int i = 0; i < heroAndTripArr.Length; i++)
            {
                string heroAndTrip = heroAndTripArr[i];
                if (string.IsNullOrEmpty(heroAndTrip)) continue;
                string[] heroAndTripAtts = heroAndTrip.Split(',');

                ServerMapUnitData data = default(ServerMapUnitData);
                // The entry "0,3,72" sets mZ = 0, mX = 3 and mId = 72; any attributes beyond the
                // third are ignored.
                if (!int.TryParse(heroAndTripAtts[0], out data.mZ))
                {
                    CatDebugger.LogError(string.Format("解析陷阱、英雄驻扎数据错误 j = {0}, index = {1}", i, 0));
                    return;
                }

                if (heroAndTripAtts.Length < 2 || !int.TryParse(heroAndTripAtts[1], out data.mX))
                {
                    CatDebugger.LogError(string.Format("解析陷阱、英雄驻扎数据错误 j = {0}, index = {1}", i, 1));
                    return;
                }

                if (heroAndTripAtts.Length < 3 || !int.TryParse(heroAndTripAtts[2], out data.mId))
                {
                    CatDebugger.LogError(string.Format("解析陷阱、英雄驻扎数据错误 j = {0}, index = {1}", i, 2));
                    return;
                }

                mServerMapUnitDataList.Add(data);
            }
        }
    }
}
