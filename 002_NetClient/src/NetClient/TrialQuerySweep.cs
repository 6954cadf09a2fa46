/*
 * Carries a trial id and a times count, packed as a ushort followed by one byte and read back in
 * the same order. Unpack returns false instead of throwing when the stream raises EosException.
 */
namespace NetClient
{
    public class TrialQuerySweep : IProtoBody
    {
        public ushort _trial_id;
        
        public byte _times;
        
        public TrialQuerySweep()
        {
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                // 3 bytes, 2 for _trial_id plus 1 for _times. No field varies in length.
                return size + 3;
            }
        }
        
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(this._trial_id);
            ps.WriteByte(this._times);
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            bool result;
            try
            {
                this._trial_id = ps.ReadUInt16();
                this._times = ps.ReadByte();
            }
            catch (ProtoBodyStream.EosException)
            {
                result = false;
                return result;
            }
            result = true;
            return result;
        }
    }
}
