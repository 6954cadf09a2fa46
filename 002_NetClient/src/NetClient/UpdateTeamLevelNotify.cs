/*
 * Carries a 16-bit level followed by a 32-bit experience value as a message body. Pack writes the
 * level then the experience value, Unpack reads them in that order, and Size gives 2 + 4 = 6
 * bytes.
 */
namespace NetClient
{
    public class UpdateTeamLevelNotify : IProtoBody
    {
        public ushort _level;
        public uint _exp;

        public UpdateTeamLevelNotify()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                size += 6; // (_level,_exp)
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_level);
            ps.WriteUInt32(_exp);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _level = ps.ReadUInt16();
                _exp = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                // If the stream ends after the level, _level keeps its new value although false is
                // returned.
                return false;
            }
            return true;
        }
    }
}
