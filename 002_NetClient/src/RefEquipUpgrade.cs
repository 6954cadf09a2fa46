/*
 * Config row for equipment star upgrades, one per star level and phase, filled from SQLite. It
 * holds the bonus coefficient, the success rates and the stones returned. RefEquip reads
 * Coefficient from it to add the star bonus.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefEquipUpgrade : CatConfigDataBase<RefEquipUpgrade> , IDirectSQLiteData
{
    [PrimaryKey]
    public int   ID;       //  理论上   ID =  StarLvl * 10 + PhaseID
    /// <summary>
    /// 强化等级
    /// </summary>
    public int StarLvl;
    /// <summary>
    /// 阶等级
    /// </summary>
    public int PhaseID;
    /// <summary>
    /// 系数
    /// </summary>
    public float Coefficient;
    /// <summary>
    /// 成长
    /// </summary>
    public float DegradeRate;                //0709升降级相关调整：成功率稀释的指数项
    /// <summary>
    /// 成功率
    /// </summary>
    public List<float> SuccessRate;
    /// <summary>
    /// 返还的强化石ID
    /// </summary>
    public List<int> returnStone;
    /// <summary>
    /// 返还的强化石数量
    /// </summary>
    public List<int> returnStoneNum;
   

	public RefEquipUpgrade()
	{

    }
    /// <summary>
    /// 星级系数相关
    /// </summary>
    public static RefEquipUpgrade GetRefData(int _starLv = 0, int _starPhase = 0)
    {
        RefEquipUpgrade _refData = null;
        // The key is star level * 10 + phase, so star 5 phase 2 gives 52. Phases must stay 0 to 9
        // to keep keys apart, and with both defaults the key is 0.
        int _id = _starLv * 10 + _starPhase;
        _refData = CatConfigDataBase<RefEquipUpgrade>.GetDataByKey(_id);
        // A missing key is logged and answered with a new default instance whose Coefficient is 0.
        if (_refData == null)
        {
            CatDebugger.LogError(string.Format("RefEquipUpgrade doesn't exist key: {0}", _id));
            _refData = new RefEquipUpgrade();
        }

        return _refData;
    }

    public void OnGetValue(IntPtr stmt)
    {
        ID = SQLite3.ColumnInt(stmt, 0);
        StarLvl = SQLite3.ColumnInt(stmt, 1);
        PhaseID = SQLite3.ColumnInt(stmt, 2);
        // Float columns are read as doubles and narrowed to float.
        Coefficient = (float)SQLite3.ColumnDouble(stmt, 3);
        DegradeRate = (float)SQLite3.ColumnDouble(stmt, 4);
        String2FloatList(ref SuccessRate, SQLite3.ColumnString(stmt, 5));
        String2IntList(ref returnStone, SQLite3.ColumnString(stmt, 6));
        String2IntList(ref returnStoneNum, SQLite3.ColumnString(stmt, 7));
    }
}
