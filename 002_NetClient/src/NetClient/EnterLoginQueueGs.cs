/*
 * Request and reply bodies for a login queue. The request sends one 32-bit id, and the reply
 * returns two 32-bit values, a total and a position. Both have fixed sizes, 4 and 8 bytes, and
 * read their fields in the order they are written.
 */
using NetClient;

namespace NetClient
{
    public class EnterLoginQueue : IProtoBody
    {

        public uint _sg_id;

        public EnterLoginQueue()
        {

        }


        internal override int Size
        {
            get
            {
                int size = 0;

                size += 4;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_sg_id);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _sg_id = ps.ReadUInt32();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }


    public class EnterLoginQueueOk : IProtoBody
    {

        public uint _total_players;
        public uint _pos;

        public EnterLoginQueueOk()
        {

        }


        internal override int Size
        {
            get
            {
                int size = 0;

                size += 8;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_total_players);
            ps.WriteUInt32(_pos);
        }

        /// <summary>
        /// Reads _total_players before _pos, matching Pack. Both are 32 bits, so swapping the order
        /// on either side would swap the two numbers without any error.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _total_players = ps.ReadUInt32();
                _pos = ps.ReadUInt32();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }
}
