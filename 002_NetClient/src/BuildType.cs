/// <summary>
/// 阵营编辑里的建筑类型
/// Named by text in RefPositionForUGC.
/// </summary>
public enum BuildType
{
    HQ,         //大本营
    barrack,    //兵营
    trap,       //陷阱
}
