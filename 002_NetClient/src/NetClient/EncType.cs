namespace NetClient
{
    /// <summary>
    /// The destination byte of a request (ProtoSend's dest). A packet carries it in bits 2-7 of its
    /// second header byte as dest - 0x40, and each connection accepts only the dests it was opened
    /// with: the logic session takes RSA and None, the fight session takes Raw.
    /// </summary>
    public static class EncType
    {
        /// <summary>
        /// 'z' (122): the zone (logic) server; nearly every logic request, and the dest the models
        /// write out as 122.
        /// </summary>
        public const byte RSA = Proto.dest_z;
        /// <summary>
        /// 'm' (109): the manager side of the logic connection; the role-name request goes here
        /// (NoviceChargenWin sends the same request with 109).
        /// </summary>
        public const byte None = Proto.dest_m;
        /// <summary>
        /// 'f' (102): the fight server, the only dest the fight session accepts.
        /// </summary>
        public const byte Raw = Proto.dest_f;
    }
}
