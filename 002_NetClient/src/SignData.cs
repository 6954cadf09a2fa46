/*
 * Plain data holders for sign-in rewards: a day's item and number lists with its date, month-card
 * tiers, and one card's remaining days.
 */
using System;
using System.Collections.Generic;

public class DayInfo
{
    public int day;
    public List<RefUniformItem> itemList;
    public List<int> numList;
    public DateTime date;
}

public enum MonthCardType
{
    None,
    Ordinary,
    Senior
}

public class MonthCard
{
    public int monthCardId;
    public int leftDayNum;
    /// <summary>
    /// 是否需要抽出今天的奖励
    /// </summary>
    public bool isGetDayReward;
}
