public enum ActivityMissionType
{
}
