/*
 * Carries nine one-byte values for a score, camp-switch and overtime update as a fixed-length
 * protocol body. Pack writes the fields in declaration order, and Unpack reads them back in that
 * same order. The two method bodies and the Size constant must therefore change together.
 */
namespace NetClient
{
    public class FSGvGUpdateInfoNotify : IProtoBody
    {
        public byte _red_score;
        public byte _blue_score;
        public byte _score_max;
        public byte _owner_camp;
        public byte _switching_camp;
        public byte _switching_step;
        public byte _switching_step_max;
        public byte _overtime;
        public byte _overtime_max;


        public FSGvGUpdateInfoNotify()
        {
        }

        internal override int Size
        {
            get
            {
				var size = 0;
				// Nine fields of one byte each give a fixed body length of 9, so adding or
				// widening a field means raising this number.
				size += 9;
				return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
			ps.WriteByte(_red_score);
			ps.WriteByte(_blue_score);
			ps.WriteByte(_score_max);
			ps.WriteByte(_owner_camp);
			ps.WriteByte(_switching_camp);
			ps.WriteByte(_switching_step);
			ps.WriteByte(_switching_step_max);
			ps.WriteByte(_overtime);
			ps.WriteByte(_overtime_max);
        }

        /// <summary>
        /// Returns false if the stream ends early, and any fields read before that point keep their
        /// new values.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
            _red_score = ps.ReadByte();
            _blue_score = ps.ReadByte();
            _score_max = ps.ReadByte();
            _owner_camp = ps.ReadByte();
            _switching_camp = ps.ReadByte();
            _switching_step = ps.ReadByte();
            _switching_step_max = ps.ReadByte();
            _overtime = ps.ReadByte();
            _overtime_max = ps.ReadByte();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
}
