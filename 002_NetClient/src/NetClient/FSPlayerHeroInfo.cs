/*
 * Gives a hero's x/z position, rotation, hero id and leader flag as a fixed 15-byte protocol body,
 * written and read in that order.
 */
namespace NetClient
{
    public class FSPlayerHeroInfo : IProtoBody
    {
        public float _x;
        public float _z;
        public float _rot;
        public ushort _hero_id;
        public bool _is_leader;


        public FSPlayerHeroInfo()
        {
        }

        internal override int Size
        {
            get
            {
				var size = 0;
				// 15 = three 4-byte floats + 2-byte hero id + one byte for the bool.
				size += 15;
				return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
			ps.WriteFloat(_x);
			ps.WriteFloat(_z);
			ps.WriteFloat(_rot);
			ps.WriteUInt16(_hero_id);
			ps.WriteBool(_is_leader);
        }

        /// <summary>
        /// Returns false when the stream ends before all five fields are read.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
            _x = ps.ReadFloat();
            _z = ps.ReadFloat();
            _rot = ps.ReadFloat();
            _hero_id = ps.ReadUInt16();
            _is_leader = ps.ReadBool();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
}
