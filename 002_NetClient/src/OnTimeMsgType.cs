/// <summary>
/// Time units numbered 1 through 4, from Second up to Day.
/// </summary>
public enum OnTimeMsgType { Second = 1, Minute, Hour, Day }
