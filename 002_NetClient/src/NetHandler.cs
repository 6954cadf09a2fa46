/// <summary>
/// Whether the fight's protocol handling is on. NetBattleMgr turns it on when the fight scene has
/// loaded, before the loading callback runs.
/// </summary>
public static class NetHandler
{
    private static bool b_receiveProtoHandlerEnabled = false;

    public static bool IsReceiveProtoHandlerEnabled
    {
        get { return b_receiveProtoHandlerEnabled; }
    }

    public static void EnableReceiveProtoHandler()
    {
        b_receiveProtoHandlerEnabled = true;
    }
}
