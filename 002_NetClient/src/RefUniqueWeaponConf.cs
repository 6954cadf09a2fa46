using System;
using System.Collections.Generic;
using SQLite4Unity3d;
/// <summary>
/// 
/// 文件：Assets/1.FoundationCode/260_Data/RefUniqueWeaponConf.cs
/// 类名：RefUniqueWeaponConf, 
/// 详细：csv数据共 21列 (从第0列至第20列)
/// 格式：[NeedToExportSqlite]
/// 数据库数据字段编号：
/// ID类名：refDataIndex
/// [0]:(用于内置数据库) int id 
/// [1]:(用于内置数据库) int heroId 
/// [2]:(用于内置数据库) int stage 
/// [3]:(用于内置数据库) List<ActorPropertyType> attributeList 
/// [4]:(用于内置数据库) int isPercent 
/// [5]:(用于内置数据库) int attrValue 
/// [6]:(用于内置数据库) int reallevel 
/// [7]:(用于内置数据库) int level 
/// [8]:(用于内置数据库) int quality 
/// [9]:(用于内置数据库) int costGold 
/// [10]:(用于内置数据库) List<int> costItemList 
/// [11]:(用于内置数据库) List<int> costItemNum 
/// [12]:(用于内置数据库) int levelReq 
/// [13]:(用于内置数据库) string uniWeaponIcon 
/// [14]:(用于内置数据库) string uniWeaponDes 
/// [15]:(用于内置数据库) float perGrowthRate 
/// [16]:(用于内置数据库) float conGrowthRate 
/// [17]:(用于内置数据库) string comboTypeKey 
/// [18]:(用于内置数据库) string comboIconKey 
/// [19]:(用于内置数据库) int comboDmgTotal 
/// [20]:(用于内置数据库) int comboDmgAdd 
/// </summary>
[NeedToExportSqlite]
public class RefUniqueWeaponConf : CatConfigDataBase<RefUniqueWeaponConf>, IDirectSQLiteData

{
	#region Ref Scheme Variables
    //! If you modify any code in this region, please export the sqlite again.
    [PrimaryKey]
    public int id;
    public int heroId;
    public int stage;
    public List<ActorPropertyType> attributeList;
    public int isPercent;
    public int attrValue;
    public int reallevel;
    public int level;
    public int quality;
    public int costGold;
    public List<int> costItemList;
    public List<int> costItemNum;
    public int levelReq;
    public string uniWeaponIcon;
    public string uniWeaponDes;
    public float perGrowthRate;
    public float conGrowthRate;
    public string comboTypeKey;
    public string comboIconKey;
    public int comboDmgTotal;
    public int comboDmgAdd;
    #endregion

    #region Methods.

    public static RefUniqueWeaponConf GetRefData(int _id)
    {
        RefUniqueWeaponConf data = null;
        data = GetDataByKey(_id);
        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefUniqueWeaponConf doesn't exist key : {0}", _id));
            data = new RefUniqueWeaponConf();
        }
        return data;
    }

    /// <summary>
    /// 根据英雄和等级查询星级
    /// </summary>
    /// <returns>The level to show quality.</returns>
    /// <param name="_heroID">_hero identifier.</param>
    /// <param name="_level">_level.</param>
    public static int GetLevelToShowQuality(int _heroID, int _level)
    {
        var wpnID = LevelGetQueWeaponID(_heroID, _level);
        var le = GetRefData(wpnID);
        return GetShowQuality(le.quality);
    }

    /// <summary>
    /// 获取服务器的品质转为详细UI板块显示的品质
    /// </summary>
    /// <returns>The show quality.</returns>
    /// <param name="_quality">_quality.</param>
    public static int GetShowQuality(int _quality)
    {
        int _showQulity = 0;
        switch ((ItemQualityState)_quality)
        {
            case ItemQualityState.Blue:
                _showQulity = 1;
                break;
            case ItemQualityState.Purple:
                _showQulity = 2;
                break;
            case ItemQualityState.Orange:
                _showQulity = 3;
                break;

        }
        return _showQulity;
    }
    /// <summary>
    ///  _id为英雄的ID.
    /// 根据英雄ID获取武器的数据Id
    /// </summary>
    /// <returns>The weapon identifier.</returns>
    /// <param name="_heroID">_id.</param>
    public static int HeroGetQueWeaponID(int _heroID)
    {
        return 9000 + _heroID;
    }

    /// <summary>
    /// 英雄ID和进阶等级得到武器的ID
    /// </summary>
    /// <returns>The weapon identifier.</returns>
    /// <param name="_heroID">英雄Id.</param>
    /// <param name="_level">进阶等级</param>
    public static int LevelGetQueWeaponID(int _heroID, int _level)
    {

        return _heroID * 100 + _level;
    }

    /// <summary>
    /// 英雄初始化级别为1，查询武器的ID
    /// </summary>
    /// <returns>The weapon identifier.</returns>
    /// <param name="_heroID">_hero identifier.</param>
    public static int LevelGetInitWeaponID(int _heroID)
    {
        return _heroID * 100;
    }

    /// <summary>
    /// 数据库类接口，禁止调用
    /// </summary>
    /// <param name="stmt"></param>
    public void OnGetValue(System.IntPtr stmt)
    {
        //! GetValue Do not Edit !//
        id = SQLite3.ColumnInt(stmt, 0);
        heroId = SQLite3.ColumnInt(stmt, 1);
        stage = SQLite3.ColumnInt(stmt, 2);
        String2List(ref attributeList, SQLite3.ColumnString(stmt, 3), typeof(ActorPropertyType));
        isPercent = SQLite3.ColumnInt(stmt, 4);
        attrValue = SQLite3.ColumnInt(stmt, 5);
        reallevel = SQLite3.ColumnInt(stmt, 6);
        level = SQLite3.ColumnInt(stmt, 7);
        quality = SQLite3.ColumnInt(stmt, 8);
        costGold = SQLite3.ColumnInt(stmt, 9);
        String2IntList(ref costItemList, SQLite3.ColumnString(stmt, 10));
        String2IntList(ref costItemNum, SQLite3.ColumnString(stmt, 11));
        levelReq = SQLite3.ColumnInt(stmt, 12);
        uniWeaponIcon = SQLite3.ColumnString(stmt, 13);
        uniWeaponDes = SQLite3.ColumnString(stmt, 14);
        perGrowthRate = (float)SQLite3.ColumnDouble(stmt, 15);
        conGrowthRate = (float)SQLite3.ColumnDouble(stmt, 16);
        comboTypeKey = SQLite3.ColumnString(stmt, 17);
        comboIconKey = SQLite3.ColumnString(stmt, 18);
        comboDmgTotal = SQLite3.ColumnInt(stmt, 19);
        comboDmgAdd = SQLite3.ColumnInt(stmt, 20);

        //! GetValue End !//
    }

    #endregion
}
