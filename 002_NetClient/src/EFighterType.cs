/// <summary>
/// Side of a fighter. Group ids of the battle managers are cast straight to it, so Attacker is
/// group 1 and Defencer group 2; Player and Enemy are the sides of an online battle.
/// </summary>
public enum EFighterType
{
	None = 0,
	Attacker = 1,
	Defencer = 2,
	Thirder = 3,
	Player = 4,
	Enemy = 5,
}
