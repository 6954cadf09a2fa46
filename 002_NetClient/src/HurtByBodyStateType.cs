/// <summary>
/// Body state that makes a skill phase hit harder; 0 means none.
/// </summary>
public enum HurtByBodyStateType
{
	knockDown = 1,
	knockFly = 2,
}
