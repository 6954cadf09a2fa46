/// <summary>
/// phyAtk is 0 and is the default value.
/// </summary>
public enum ShieldLifeBase
{
	phyAtk = 0,        //基于物理攻击
	magAtk = 1,        //基于魔法攻击
	phyDef = 2,        //基于物理防御
	magDef = 3,        //基于魔法防御
	hpMax = 4,        //基于hp上限
}
