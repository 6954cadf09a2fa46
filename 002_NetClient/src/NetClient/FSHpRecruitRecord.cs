/*
 * Pairs a hero instance id with an HP amount as a fixed 6-byte protocol body, and serves as the
 * element type of FSHpRecruitNotify.
 */
namespace NetClient
{
    public class FSHpRecruitRecord : IProtoBody
    {
        public ushort _hero_inst_id;
        public uint _hp_add;


        public FSHpRecruitRecord()
        {
        }

        internal override int Size
        {
            get
            {
				var size = 0;
				// 6 is the 2-byte _hero_inst_id plus the 4-byte _hp_add.
				size += 6;
				return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
			ps.WriteUInt16(_hero_inst_id);
			ps.WriteUInt32(_hp_add);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
            _hero_inst_id = ps.ReadUInt16();
            _hp_add = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
}
