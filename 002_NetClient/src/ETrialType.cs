/// <summary>
/// Kind of trial; sent to the server as a byte, and RefTrial keys are type * 100 + level.
/// </summary>
public enum ETrialType
{
	physOnly = 1,
	magicOnly = 2,
	poison = 3,
	burning = 4,
	bleeding = 5,
	plague = 6,
}
