/// <summary>
/// 装备功能的功能开启表id
/// The function open ids of the equipment features (values shared with FunctionOpenType).
/// </summary>
public enum FucntionID
{
    Refine = 25,        //精炼
    EquipGlyph = 26,    //纹章
    equipUpStar = 46,   //升星
    PyxBreak = 48,      //阵盘突破
}
