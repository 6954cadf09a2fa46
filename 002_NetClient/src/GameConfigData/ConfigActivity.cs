/*
 * Defines five row types for activity configuration tables stored in SQLite. Each class fills its
 * public fields in OnGetValue by reading a prepared statement's columns by position. Each has a
 * static GetRefData that looks a row up by primary key through the CatConfigDataBase base. The
 * classes differ when GetDataByKey returns null: the three open-service classes log an error and
 * return null, while the power-competition and type-description classes return a new blank
 * instance. RefActivityOpenService also builds display text by passing its requirement values into
 * localized formats chosen by task type.
 */
using System;
using System.Collections.Generic;
using GameConfigData;
using LitJson;
using SQLite4Unity3d;
using UnityEngine;

namespace GameConfigData
{
    [NeedToExportSqlite]
    public class RefActivityOpenService : CatConfigDataBase<RefActivityOpenService>, IDirectSQLiteData
    {
        [PrimaryKey] public int id;
        public int tab;
        public OpenServiceActivityTaskType activityType;
        /// <summary>
        /// The meaning of requireNum and requireId1 depends on activityType; GetTaskDes shows which
        /// of the two each task type uses.
        /// </summary>
        public int requireNum;
        public string activityName;
        public string activityDes;
        public int requireId1;
        /// <summary>
        /// Created here so String2IntList receives a non-null list by ref, unlike RewardIds below,
        /// which stays null until OnGetValue runs.
        /// </summary>
        public List<int> rewardId = new List<int>();
        public List<int> rewardNum = new List<int>();

        /// <summary>
        /// Logs and returns null when the key is missing, so callers must check for null before
        /// using the row.
        /// </summary>
        public static RefActivityOpenService GetRefData(int id)
        {
            var data = GetDataByKey(id, true);

            if (data == null)
            {
                Debug.LogError(string.Format("RefActivityOpenService doesn't exist key : {0}", id));
            }

            return data;
        }

        /// <summary>
        /// Treats activityDes as a localization key and picks its format arguments by task type.
        /// Types not listed, and ObtainPyx or EquipCompound with requireId1 outside 2 to 6, return
        /// an empty string.
        /// </summary>
        public string GetTaskDes()
        {
            string des = string.Empty;
            switch (activityType)
            {
                case OpenServiceActivityTaskType.EquipUp:
                case OpenServiceActivityTaskType.HeroBreak:
                case OpenServiceActivityTaskType.EquipRefine:
                case OpenServiceActivityTaskType.HeroRuneLevel:
                case OpenServiceActivityTaskType.BuildingLevel:
                case OpenServiceActivityTaskType.UgcCard:
                case OpenServiceActivityTaskType.UgcTrap:
                case OpenServiceActivityTaskType.EquipStarUp:
                case OpenServiceActivityTaskType.HeroStar:
                    // This group passes the count first and the target id second.
                    des = GameMessage.GetLang(activityDes, requireNum, requireId1);
                    break;
                case OpenServiceActivityTaskType.NormalLevelStar:
                case OpenServiceActivityTaskType.ToughLevel:
                case OpenServiceActivityTaskType.Power:
                case OpenServiceActivityTaskType.Trial:
                case OpenServiceActivityTaskType.Tower:
                case OpenServiceActivityTaskType.Boss:
                case OpenServiceActivityTaskType.StationHeroNum:
                case OpenServiceActivityTaskType.UgcPoint:
                case OpenServiceActivityTaskType.TeamLevel:
                    // This group uses only the count; requireId1 is ignored.
                    des = GameMessage.GetLang(activityDes, requireNum);
                    break;
                case  OpenServiceActivityTaskType.ArenaGrade:
                    // requireId1 builds a second key, so grade 3 becomes "Grading_3". That key is
                    // localized and passed as the only argument.
                    des = GameMessage.GetLang(activityDes, GameMessage.GetLang(string.Format("Grading_{0}",requireId1)));
                    break;
                case OpenServiceActivityTaskType.UniqueWeapon:
                    des = GameMessage.GetLang(activityDes, requireNum, requireId1);
                    break;
                case OpenServiceActivityTaskType.ObtainPyx:
                case OpenServiceActivityTaskType.EquipCompound:
                    // requireId1 selects a quality name. For example, with requireId1 = 4 and
                    // requireNum = 3, the call is GetLang(activityDes, 3,
                    // GetLang("PurpleQuality")).
                    if (requireId1 == 2)
                    {
                        des = GameMessage.GetLang(activityDes, requireNum, GameMessage.GetLang("GreenQuality"));
                    }
                    else if (requireId1 == 3)
                    {
                        des = GameMessage.GetLang(activityDes, requireNum, GameMessage.GetLang("BlueQuality"));
                    }
                    else if (requireId1 == 4)
                    {
                        des = GameMessage.GetLang(activityDes, requireNum, GameMessage.GetLang("PurpleQuality"));
                    }
                    else if (requireId1 == 5)
                    {
                        des = GameMessage.GetLang(activityDes, requireNum, GameMessage.GetLang("OrangeQuality"));
                    }
                    else if (requireId1 == 6)
                    {
                        des = GameMessage.GetLang(activityDes, requireNum, GameMessage.GetLang("RedQuality"));
                    }
                    break;
                case OpenServiceActivityTaskType.DuelWin:
                    // The prefix always has two zeros, so requireId1 = 1 gives "duelist_001".
                    des = GameMessage.GetLang(activityDes, GameMessage.GetLang( string.Format("duelist_00{0}",requireId1)));
                    break;
                case OpenServiceActivityTaskType.ArenaRank:
                case OpenServiceActivityTaskType.UgcCastleUp:
                    des = GameMessage.GetLang(activityDes,requireId1);
                    break;
                case OpenServiceActivityTaskType.Login01:
                case OpenServiceActivityTaskType.Login02:
                case OpenServiceActivityTaskType.Login03:
                case OpenServiceActivityTaskType.Login04:
                case OpenServiceActivityTaskType.Login05:
                case OpenServiceActivityTaskType.Login06:
                case OpenServiceActivityTaskType.Login07:
                    // Login tasks pass only requireId1 into the format.
                    des = GameMessage.GetLang(activityDes, requireId1);
                    break;
                default:
                    break;
            }
            return des;
        }

        /// <summary>
        /// Column order must match the table: id, tab, type name, requireNum, name, description,
        /// requireId1, reward ids, reward counts. Enum.Parse here is case-sensitive and throws
        /// ArgumentException if the stored type name has no matching member.
        /// </summary>
        public void OnGetValue(IntPtr stmt)
        {
            id = SQLite3.ColumnInt(stmt, 0);
            tab = SQLite3.ColumnInt(stmt, 1);
            activityType = (OpenServiceActivityTaskType)Enum.Parse(typeof(OpenServiceActivityTaskType), SQLite3.ColumnString(stmt, 2));
            requireNum = SQLite3.ColumnInt(stmt, 3);
            activityName = SQLite3.ColumnString(stmt, 4);
            activityDes = SQLite3.ColumnString(stmt, 5);
            requireId1 = SQLite3.ColumnInt(stmt, 6);
            String2IntList(ref rewardId, SQLite3.ColumnString(stmt, 7));
            String2IntList(ref rewardNum, SQLite3.ColumnString(stmt, 8));
        }
    }
    [NeedToExportSqlite]
    public class RefActivityOpenServiceName : CatConfigDataBase<RefActivityOpenServiceName>, IDirectSQLiteData
    {
        /// <summary>
        /// Keyed by tab rather than by an id column, so GetRefData expects a tab value.
        /// </summary>
        [PrimaryKey] public int tab;
        public string activityName;

        /// <summary>
        /// Logs through CatDebugger instead of Debug, but also returns null on a missing key.
        /// </summary>
        public static RefActivityOpenServiceName GetRefData(int _id)
        {
            var data = GetDataByKey(_id, true);

            if (data == null)
            {
                CatDebugger.LogError(string.Format("RefActivityOpenServiceName doesn't exist key : {0}" , _id));
            }
            return data;
        }

        public void OnGetValue(IntPtr stmt)
        {
            tab = SQLite3.ColumnInt(stmt, 0);
            activityName = SQLite3.ColumnString(stmt, 1);
        }
    }
    
    [NeedToExportSqlite]
    public class RefActivityOpenServiceSale : CatConfigDataBase<RefActivityOpenServiceSale>, IDirectSQLiteData
    {
        [PrimaryKey] 
        public int id;
        public List<int> activityItem = new List<int>();
        public List<int> itemNum = new List<int>();
        public int originalPrice;
        public int salePrice;
        public int limitBuyTime;

        /// <summary>
        /// Returns null after logging when no sale row has this id.
        /// </summary>
        public static RefActivityOpenServiceSale GetRefData(int id)
        {
            var data = GetDataByKey(id, true);

            if (data == null)
            {
                Debug.LogError(string.Format("RefActivityOpenServiceSale doesn't exist key : {0}", id));
            }

            return data;
        }

        /// <summary>
        /// Expects columns in the order id, item list, count list, original price, sale price,
        /// purchase limit.
        /// </summary>
        public void OnGetValue(IntPtr stmt)
        {
            id = SQLite3.ColumnInt(stmt, 0);
            String2IntList(ref activityItem, SQLite3.ColumnString(stmt, 1));
            String2IntList(ref itemNum, SQLite3.ColumnString(stmt, 2));
            originalPrice = SQLite3.ColumnInt(stmt, 3);
            salePrice = SQLite3.ColumnInt(stmt, 4);
            limitBuyTime = SQLite3.ColumnInt(stmt, 5);
        }
    }
    
    [NeedToExportSqlite]
    public class RefActivityPowerCompetition : CatConfigDataBase<RefActivityPowerCompetition>, IDirectSQLiteData
    {
        [PrimaryKey] public int Id;
        public int RankHighest;
        public int RankLowest;

        public List<int> RewardIds;
        public List<int> RewardNums;

        public int RequirePower;

        /// <summary>
        /// A missing key yields a fresh instance, with zero ints and null reward lists, instead of
        /// null.
        /// </summary>
        public static RefActivityPowerCompetition GetRefData(int _id)
        {
            var data = GetDataByKey(_id, true);

            if (data == null)
            {
                data = new RefActivityPowerCompetition();
            }
            return data;
        }

        /// <summary>
        /// Forwards to the base class count of loaded rows.
        /// </summary>
        public static int Count
        {
            get { return CatConfigDataBase<RefActivityPowerCompetition>.Count(); }
        }

        /// <summary>
        /// Expects columns in the order Id, RankHighest, RankLowest, reward id list, reward count
        /// list, RequirePower.
        /// </summary>
        public void OnGetValue(IntPtr stmt)
        {
            Id = SQLite3.ColumnInt(stmt, 0);
            RankHighest = SQLite3.ColumnInt(stmt, 1);
            RankLowest = SQLite3.ColumnInt(stmt, 2);
            String2IntList(ref RewardIds, SQLite3.ColumnString(stmt, 3));
            String2IntList(ref RewardNums, SQLite3.ColumnString(stmt, 4));
            RequirePower = SQLite3.ColumnInt(stmt, 5);
        }
    }

    [NeedToExportSqlite]
    public class RefActivityTypeDes : CatConfigDataBase<RefActivityTypeDes>, IDirectSQLiteData
    {
        [PrimaryKey]
        public int Id;
        public string Type;
        public string TypeDes;
        public ActivityMissionType Goto;

        /// <summary>
        /// A missing key yields a blank instance whose Goto is the enum's zero value and whose
        /// strings are null.
        /// </summary>
        public static RefActivityTypeDes GetRefData(int _id)
        {
            var data = GetDataByKey(_id, true);
            
            if (data == null)
            {
                data = new RefActivityTypeDes();
            }
            return data;
        }
        
        public void OnGetValue(IntPtr stmt)
        {
            Id = SQLite3.ColumnInt(stmt, 0);
            Type = SQLite3.ColumnString(stmt, 1);
            TypeDes = SQLite3.ColumnString(stmt, 2);
            // Unlike the open-service parse, this passes ignoreCase true, so a stored name matches
            // regardless of letter case; an unknown name still throws.
            Goto = (ActivityMissionType)Enum.Parse(typeof(ActivityMissionType), SQLite3.ColumnString(stmt, 3), true);
        }
    }
}
