/// <summary>
/// None is 0; the four attributes are 1 to 4.
/// </summary>
public enum PrimaryAttrType
{
	None = 0,
	Str = 1,    //力量Str
	Dex = 2,    //敏捷Dex
	Int = 3,    //智力Int
	Con = 4,    //耐力Con
}
