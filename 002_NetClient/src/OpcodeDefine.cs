/// <summary>
/// Destination bytes named after the request that uses them; cast to byte for a ProtoSend.
/// </summary>
public enum OpcodeDefine : byte
{
    /// <summary>
    /// QueryCreateTime goes to the logic server ('z', 122), as CharacterMgr sends it.
    /// </summary>
    Res_QuerryCreateTime = NetClient.Proto.dest_z,
}
