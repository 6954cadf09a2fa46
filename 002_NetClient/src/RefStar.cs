/*
 * Defines two star-soul config tables. RefStarSoul rows carry per-piece base and extra attribute
 * lists, and RefStarSoulSkill rows carry the set bonuses for a suit. Both are filled column by
 * column in OnGetValue from SQLite rows and fetched by key through CatConfigDataBase.
 * RefStarSoulSkill also builds localized bonus text: GetTwoSuitEffectDes and GetFourSuitEffectDes
 * look up a set by id, then combine GameMessage language strings with the row's numbers. Lookups
 * that miss return null here rather than an empty instance, so callers must check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Object = System.Object;
using SQLite4Unity3d;


[NeedToExportSqlite]
public class RefStarSoul : CatConfigDataBase<RefStarSoul>, IDirectSQLiteData
{
    /// <summary>
	/// 主键
	/// </summary>
	[PrimaryKey]
	public int Id;

    public int SuitType;
    public int Situation;
    public int StarLevel;
    /// <summary>
    /// The lists start empty rather than null, so an instance not filled by OnGetValue still has
    /// usable empty lists.
    /// </summary>
    public List<ActorPropertyType> BaseAttributeType = new List<ActorPropertyType>();
    public List<float> BaseAttributeValue = new List<float>();

	/// <summary>
	/// 副属性类型
	/// </summary>
	public List<ActorPropertyType> RandomExtraAttributeType = new List<ActorPropertyType>();
	/// <summary>
	/// 副属性当前数值
	/// </summary>
    public List<float> ExtraAttributeValue = new List<float>();

    /// <summary>
    /// Logs a missing key and returns null, so callers must handle a null result.
    /// </summary>
    public static RefStarSoul GetRefData(int _id)
    {
        RefStarSoul mRefData = null;
        mRefData = GetDataByKey(_id);
        if (mRefData == null)
        {
            CatDebugger.LogError(string.Format("RefStarSoul doesn't exist key : {0}", _id));
        }

        return mRefData;
    }


    public void OnGetValue(IntPtr stmt)
    {
        Id = SQLite3.ColumnInt(stmt, 0);
        SuitType = SQLite3.ColumnInt(stmt, 1);
        Situation = SQLite3.ColumnInt(stmt, 2);
        StarLevel = SQLite3.ColumnInt(stmt, 3);

        // ActorPropertyType lists go through the typed String2List overload and value lists
        // through String2FloatList. Columns 4 to 7 must stay in this order in the table.
        String2List(ref BaseAttributeType, SQLite3.ColumnString(stmt, 4), typeof(ActorPropertyType));
        String2FloatList(ref BaseAttributeValue, SQLite3.ColumnString(stmt, 5));
        String2List(ref RandomExtraAttributeType, SQLite3.ColumnString(stmt, 6), typeof(ActorPropertyType));
        String2FloatList(ref ExtraAttributeValue, SQLite3.ColumnString(stmt, 7));
    }

}

/// <summary>
/// Set bonus definition for a star-soul suit, keyed by Id. TwoSuitsType and TwoSuitsValue feed
/// GetTwoSuitEffectDes, while FourSuitsDes, FourSuitsType and TriggerEffect feed
/// GetFourSuitEffectDes.
/// </summary>
[NeedToExportSqlite]
public class RefStarSoulSkill : CatConfigDataBase<RefStarSoulSkill>, IDirectSQLiteData
{
    /// <summary>
    /// 主键
    /// </summary>
    [PrimaryKey]
    public int Id;

    public List<ActorPropertyType> TwoSuitsType;
    public List<int> TwoSuitsValue;
    public string SuitIcon;
    public string SuitName;
    public string TwoSuitsDes;
    public string FourSuitsDes;
    public E_StarSoulEffect FourSuitsType;
    public List<float> TriggerEffect;

    /// <summary>
    /// Returns null on a missing key and logs nothing. Both description builders call this and test
    /// the result for null.
    /// </summary>
    public static RefStarSoulSkill GetRefData(int _id)
    {
        RefStarSoulSkill mRefData = null;

        mRefData = GetDataByKey(_id);

        return mRefData;
    }

    /// <summary>
    /// Collects every set Id in the order GetAll returns the rows.
    /// </summary>
    public static List<int> GetAllStarSoulSet()
    {
        List<int> res = new List<int>();
        RefStarSoulSkill[] all = GetAll();
        for (int i = 0; i < all.Length; i++)
        {
            res.Add(all[i].Id);
        }
        return res;
    }

    /// <summary>
    /// True exactly when GetDataByKey finds a row for the key.
    /// </summary>
    public static bool IsValidSet(int _id)
    {
        RefStarSoulSkill mRefData = null;

        mRefData = GetDataByKey(_id);
        if (mRefData == null)
        {
            return false;
        }

        return true;
    }

  public void OnGetValue(IntPtr stmt)
    {
       Id = SQLite3.ColumnInt(stmt, 0);
       String2List(ref TwoSuitsType, SQLite3.ColumnString(stmt, 1), typeof(ActorPropertyType));
       String2IntList(ref TwoSuitsValue, SQLite3.ColumnString(stmt, 2));
       SuitIcon = SQLite3.ColumnString(stmt, 3);
       SuitName = SQLite3.ColumnString(stmt, 4);
       TwoSuitsDes = SQLite3.ColumnString(stmt, 5);
       FourSuitsDes = SQLite3.ColumnString(stmt, 6);

       // FourSuitsType is parsed by enum name, ignoring case. A name that matches no
       // E_StarSoulEffect member makes Enum.Parse throw out of OnGetValue.
       FourSuitsType = (E_StarSoulEffect)Enum.Parse(typeof(E_StarSoulEffect), SQLite3.ColumnString(stmt, 7), true);
       String2FloatList(ref TriggerEffect, SQLite3.ColumnString(stmt, 8));
    }


    /// <summary>
    /// 获取两个词条的数值描述
    /// </summary>
  public  static string GetTwoSuitEffectDes(int _suitID)
  {
      RefStarSoulSkill suitData =  RefStarSoulSkill.GetRefData(_suitID);
      string des = string.Empty;

      // Id 0 is treated like a missing set, so a row keyed 0 yields empty text.
      if (suitData == null || suitData.Id == 0)
      {
          return des;
      }

      // TwoSuitsValue is read at the same index as TwoSuitsType, so the two columns are expected
      // to hold the same number of entries.
      for (int i=0; i<suitData.TwoSuitsType.Count; i++)
      {
          var type = suitData.TwoSuitsType[i];
          int value = suitData.TwoSuitsValue[i];
          if (i > 0)
          {
              des += "  ";
          }
		  // Types declared at or before DEF in ActorPropertyType put their localized name inside
		  // the PyxBreakBasic format string. Later types use the localized name alone.
		  if (type <= ActorPropertyType.DEF){
			  // The stored integer is scaled by 0.01 before the percent sign, so a stored 500
			  // prints as +5%.
			  des += GameMessage.GetLang("TwoSuits") + string.Format(GameMessage.GetLang("PyxBreakBasic"),GameMessage.GetLang(type.ToString() ))+ "+" + (value*0.01f).ToString() + "%";
		  }else{
			  des += GameMessage.GetLang("TwoSuits") + GameMessage.GetLang(type.ToString() )+ "+" + (value*0.01f).ToString() + "%";
		  }
          
      }

      return des;
  }


    /// <summary>
    /// 获取四个词条的数值描述
    /// </summary>
  public static string GetFourSuitEffectDes(int _suitID)
  {
      RefStarSoulSkill suitData = RefStarSoulSkill.GetRefData(_suitID);
      // The result always starts with the localized FourSuits label, even when the set is missing
      // or no case below matches.
      string des = GameMessage.GetLang("FourSuits");

      if (suitData == null || suitData.Id == 0)
      {
          return des;
      }
      //根据特殊词条类型拼接不同的带有数值的文字描述
      try
      {
          // Each case formats the localized template named by FourSuitsDes with chosen
          // TriggerEffect entries. Some entries are multiplied by 100 before display, so 0.25
          // shows as 25. Effect types with no case add nothing after the label.
          switch (suitData.FourSuitsType)
          {
              case E_StarSoulEffect.AtkTransformLife://一定概率将该武将造成伤害转化为生命值。
                  des += string.Format(GameMessage.GetLang(suitData.FourSuitsDes), suitData.TriggerEffect[1] * 100);
                  break;
              case E_StarSoulEffect.LoseLifeAddAttack://生命值越低，武将的伤害越高。
                  des += string.Format(GameMessage.GetLang(suitData.FourSuitsDes), suitData.TriggerEffect[0] * 100, suitData.TriggerEffect[1] * 100);
                  break;

              case E_StarSoulEffect.AtkAddAnger://出手时一定概率获得额外怒气点。
                  des += string.Format(GameMessage.GetLang(suitData.FourSuitsDes), suitData.TriggerEffect[0], suitData.TriggerEffect[1]);
                  break;
              case E_StarSoulEffect.UnderAtkAddAnger://受到伤害时一定概率获得额外怒气点。
                  des += string.Format(GameMessage.GetLang(suitData.FourSuitsDes), suitData.TriggerEffect[0], suitData.TriggerEffect[1]);
                  break;
              case E_StarSoulEffect.AddBuffTime://增加武将身上的增益BUFF
                  // TriggerEffect[1] is divided by 1000, so 2500 is shown as 2.5.
                  des += string.Format(GameMessage.GetLang(suitData.FourSuitsDes), suitData.TriggerEffect[1] / 1000f);
                  break;

              case E_StarSoulEffect.AtkCauseBleed://造成流血伤害
				  des += string.Format (GameMessage.GetLang (suitData.FourSuitsDes),suitData.TriggerEffect[0]);
				  break;
              case E_StarSoulEffect.AtkCausePoison://施加中毒伤害
				  des += string.Format (GameMessage.GetLang (suitData.FourSuitsDes),suitData.TriggerEffect[0]);
                  break;
              case E_StarSoulEffect.AtkReduceHurt://受到伤害时一定概率减免伤害
				  des += string.Format (GameMessage.GetLang (suitData.FourSuitsDes),suitData.TriggerEffect[1]*100);
				  break;
              case E_StarSoulEffect.AtkAddPassiveCureEffect://增加被动治疗效果
                  des += string.Format(GameMessage.GetLang(suitData.FourSuitsDes), suitData.TriggerEffect[1]*100);
                  break;
              case E_StarSoulEffect.CritDmgToDebuff://暴击伤害时一定几率使目标受到的最终伤害增加
                  des += string.Format(GameMessage.GetLang(suitData.FourSuitsDes), suitData.TriggerEffect[1]* 100);
                  break;
              case E_StarSoulEffect.LoseLifeAddCrit://生命值越低，暴击几率越高
                  des += string.Format(GameMessage.GetLang(suitData.FourSuitsDes), suitData.TriggerEffect[0] * 100, suitData.TriggerEffect[1] * 100);
                  break;
              case E_StarSoulEffect.AtkResetMoba://击中目标后增加目标技能的冷却时间
                  des += string.Format(GameMessage.GetLang(suitData.FourSuitsDes), suitData.TriggerEffect[0]);
                  break;
              case E_StarSoulEffect.AtkCauseDizzy://出手时一定概率使敌方目标眩晕
                  des += string.Format(GameMessage.GetLang(suitData.FourSuitsDes), suitData.TriggerEffect[0]);
                  break;
              case E_StarSoulEffect.AtkCauseArmDmgBonus://造成的伤害有一定概率增加目标受到的物理伤害
                  des += string.Format(GameMessage.GetLang(suitData.FourSuitsDes), suitData.TriggerEffect[1]);
                  break;
              case E_StarSoulEffect.AtkCauseFiring://对受到的伤害带火属性
                  des += string.Format(GameMessage.GetLang(suitData.FourSuitsDes), suitData.TriggerEffect[0]);
                  break;
              case E_StarSoulEffect.AtkCausePlague://对目标施加瘟疫
					des += string.Format (GameMessage.GetLang (suitData.FourSuitsDes),suitData.TriggerEffect[0]);
				  break;
              case E_StarSoulEffect.AtkAddCureEffect://增加治疗效果
                des += string.Format(GameMessage.GetLang(suitData.FourSuitsDes),suitData.TriggerEffect[1]*100);
                  break;
              case E_StarSoulEffect.AtkReboundHurt://攻击返还伤害
				  des += string.Format (GameMessage.GetLang (suitData.FourSuitsDes),suitData.TriggerEffect[0],suitData.TriggerEffect[1]*100);
				  break;
              case E_StarSoulEffect.AtkAddForHighLife:
				  // These two cases read index 2, so their TriggerEffect lists need at least three
				  // entries.
				  des += string.Format (GameMessage.GetLang (suitData.FourSuitsDes),suitData.TriggerEffect[1],suitData.TriggerEffect[2]*100);
				  break;
              case E_StarSoulEffect.AtkAddForLowLife://当生命值低于%d：攻击增加%d
				  des += string.Format (GameMessage.GetLang (suitData.FourSuitsDes),suitData.TriggerEffect[1],suitData.TriggerEffect[2]*100);
				  break;
              case E_StarSoulEffect.AbsorbLifePercentHurt:// 造成伤害的一定百分比转化为生命
                  // This effect's text is the localized template alone, with no numbers filled in.
                  des += GameMessage.GetLang(suitData.FourSuitsDes);
                  break;
          }
      }
      catch
      {
      }
      // Any exception in the switch is swallowed by the empty catch, such as an index past the end
      // of TriggerEffect, a null list or a template with more placeholders than arguments. Since
      // des is only appended after string.Format returns, the caller then gets just the label.
      return des;
  }
}
