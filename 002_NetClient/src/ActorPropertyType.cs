/// <summary>
/// Combat stats and the other property kinds. The numbers are the property ids of the tables and
/// the slots of ActorPropertiesInfo (below 67) and of RefActor.propertiesCache: 22 to 47 are read
/// back by index. The basic stats end before 20, where the boundary names DEF, Defense,
/// RecoverHpEffect and Common3BreakRate sit; from Crit (22) on the values are percentages.
/// ControlResistance closes the reduction run and shares SuperArmorDmgReduction's value.
/// </summary>
public enum ActorPropertyType
{
	ControlResistance = 47, // end of the reduction run castle mode rescales; declared first so value 47 reads back as SuperArmorDmgReduction
	None = 0, // no property
	Hp = 1,
	Mp = 2,
	MaxMp = 3,
	MonstetLevel = 4,
	SuperArmor = 5, // current super armour; RefActor caches its base under 5 and 20
	Strength = 6,
	Dexterity = 7,
	Intelligence = 8,
	Constitution = 9,
	StrengthGrowth = 10,
	IntelligenceGrowth = 11,
	ConstitutionGrowth = 12,
	BodyChage = 13,
	MaxSuperArmor = 14, // RefActor also caches the base super armour under 20, which no loop reads
	MaxHp = 15,
	PhysAtk = 16,
	MagicAtk = 17,
	PhysDef = 18,
	MagicDef = 19,
	DEF = 20, // boundary between the basic stats and the rest: compared against, never stored
	Defense = 20,
	RecoverHpEffect = 20,
	Common3BreakRate = 20,
	MovementSpeed = 21, // last flat stat: suit and star values up to here are read as ten-thousandths of the basic value
	Crit = 22, // 22..53: stored in hundredths of a percent
	CritDmg = 23,
	PhysDefIgnore = 24,
	MagicDefIgnore = 25,
	AtkSpeedBounus = 26,
	MovementSpeedBounus = 27,
	CoolDown = 28,
	NormalAtkDmgBounus = 29,
	SkillDmgBounus = 30,
	PhysDmgBounus = 31,
	MagicDmgBounus = 32,
	SuperArmorDmgBounus = 33,
	TeamSkillEnergeBounus = 34,
	NormalAtkLeech = 35,
	SkillLeech = 36,
	AngerBounus = 37,
	CritResist = 38,
	CritDmgResist = 39,
	HPRegen = 40,
	CureBounus = 41,
	DmgRefelect = 42,
	NormalAtkDmgReduction = 43,
	SkillDmgReduction = 44,
	PhysDmgReduction = 45,
	MagicDmgReduction = 46,
	SuperArmorDmgReduction = 47,
	HpMaxPer = 48, // percent of the basic MaxHp
	PhyAtkPer = 49,
	MagAtkPer = 50,
	PhyDefPer = 51,
	MagDefPer = 52,
	CureFix = 55,
	PoisonReduce = 56,
	BurnReduce = 57,
	BleedReduce = 58,
	PlagueReduce = 59,
	atk = 60, // 60..65: stats of the castle-mode buildings
	atkInterval = 61,
	menzoku = 62,
	menzokuInterval = 63,
	magic = 64,
	speed = 65,
	StaggerResist = 100, // 100..106: resist flags, kept as bools by ActorPropertiesInfo, not in the value array
	KnockBackResist = 101,
	KnockDownResist = 102,
	KnockFlyResist = 103,
	KnockJuggledResist = 104,
	BlackHoleResist = 105,
	AllUnderControl = 106,
	Invincible = 110, // buff effect types
	AttactType = 201, // 201..204: the RefProperties categories (attack, defence, control, special skill)
	DeffenceType = 202,
	Controlled = 203,
	SpecialSkill = 204,
	NULL = -1, // no property set on a talent level
}
