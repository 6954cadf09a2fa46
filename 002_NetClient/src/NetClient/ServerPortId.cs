namespace NetClient
{
    /// <summary>
    /// Destination bytes of the servers a session connects to; cast to byte for the dest list of
    /// a connection and for the dest of each request.
    /// </summary>
    public enum ServerPortId : byte
    {
        /// <summary>
        /// 'f' (102), the same byte as EncType.Raw and the 102 MeleeBattleBiz sends FSBuyRelive with.
        /// </summary>
        Port_FightServer = Proto.dest_f,
    }
}
