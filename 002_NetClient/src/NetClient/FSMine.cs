/*
 * Identifies a mine by its skill instance id, its index within that skill and its mine id, packed
 * as a fixed 9-byte body.
 */
namespace NetClient
{
    public class FSMine : IProtoBody
    {
        public uint _skill_inst_id;
        public byte _idx; // 技能内颗粒id
        public uint _mine_id;


        public FSMine()
        {
        }

        internal override int Size
        {
            get
            {
				var size = 0;
				// 9 = 4-byte skill instance id + 1-byte index + 4-byte mine id.
				size += 9;
				return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
			ps.WriteUInt32(_skill_inst_id);
			ps.WriteByte(_idx);
			ps.WriteUInt32(_mine_id);
        }

        /// <summary>
        /// Reads in Pack's order and returns false if the stream ends early.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
            _skill_inst_id = ps.ReadUInt32();
            _idx = ps.ReadByte();
            _mine_id = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
}
