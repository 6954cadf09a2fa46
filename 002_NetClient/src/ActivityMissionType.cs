/// <summary>
/// Where an activity task's "go" button leads, named by text in RefActivityTypeDes (Goto column).
/// No C# code names a member: the names come with the activity table and are read by the Lua
/// activity screens.
/// </summary>
public enum ActivityMissionType
{
}
