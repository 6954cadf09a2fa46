/// <summary>
/// PhysDmg is 0 and is the default value.
/// </summary>
public enum SkillDmgType
{
	PhysDmg = 0,        //vsPhysDef
	MagicDmg = 1,        //vsMagicDef
	Cure = 2,        //无防御力影响
	Both = 3,        //同时收到物理伤害和魔法伤害的防御区脸相关词条影响
}
