/// <summary>
/// Services reached through the platform SDK bridge. The name is the first field of the
/// getSDKConfigInfo message ("YOUMI;_;_;...").
/// </summary>
public enum ThirdPlatformType
{
    YOUMI = 1,
}
