/// <summary>
/// Reaction a hit asks for; giants turn any reaction above None into Hurt.
/// </summary>
public enum EHitEffect
{
	None = 0,
	Hurt = 1,
	KnockBack = 2,
	KnockDown = 3,
	KnockFly = 4,
	KnockJuggled = 5,
	BlackHole = 6,
	KnockDead = 7,
}
