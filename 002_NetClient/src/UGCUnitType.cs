/// <summary>
/// 自建单位类型
/// The unit types of RefUGCUnit's footprint rows; the code names none of its members.
/// </summary>
public enum UGCUnitType
{
}
