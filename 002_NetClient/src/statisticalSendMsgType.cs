/// <summary>
/// Event numbers of the platform SDK's statistics messages (the first field of
/// statisticalInterface's message).
/// </summary>
public enum statisticalSendMsgType
{
    /// <summary>
    /// The team level changed.
    /// </summary>
    PaSetRoleLevelInfo = 3,
    /// <summary>
    /// The first recharge succeeded.
    /// </summary>
    PaSetRoleRequestFirstRechargeInfo = 4,
}
