/// <summary>
/// Two parent choices; Model, with value 0, is the default.
/// </summary>
public enum ShootBoneParentType
{
	Model = 0,    //子弹出发者的底层GameObject
	Effect,    //子弹出发者的特效根节点，自由朝向（很少有人用这个）
}
