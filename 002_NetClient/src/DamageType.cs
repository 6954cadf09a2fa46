/// <summary>
/// What a skill phase or dot deals: physical, magic, both, healing, or super-armour damage.
/// </summary>
public enum DamageType
{
	PhysDmg = 1,
	MagicDmg = 2,
	Both = 3,
	Cure = 4,
	SuperAmmor = 5,
}
