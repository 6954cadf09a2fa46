/// <summary>
/// 地表材质
/// The ground material of a walkable polygon (MaterialGraph); saved as a byte in the scene's
/// material data and counted into foot print keys (model * 100 + material), so the values are
/// fixed. Default is plain ground.
/// </summary>
public enum GroundMaterial
{
    Default = 0,    //普通地面
    Sandy = 1,      //沙地
}
