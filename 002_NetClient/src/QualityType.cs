/// <summary>
/// Values rise from White at 1 to Red at 6, so higher means rarer; 0 has no named member.
/// </summary>
public enum QualityType
{
	White = 1,    //白
	Green = 2,    //绿
	Blue = 3,    //蓝
	Purple = 4,    //紫
	Orange = 5,    //橙
	Red = 6,    //红
}
