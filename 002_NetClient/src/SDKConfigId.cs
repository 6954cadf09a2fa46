/// <summary>
/// Command numbers of the platform SDK's config messages (the first field before ";_;_;").
/// </summary>
public enum SDKConfigId
{
    /// <summary>
    /// Copy the bundles packed in the APK to the local folder; the SDK answers through
    /// ThirdPlatformManager.copyAssetsFileFinish / copyAssetsFileFailed.
    /// </summary>
    CopyApkFile = 6,
}
