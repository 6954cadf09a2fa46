/*
 * Sends a player id and a one-byte progress value as a fixed 2-byte protocol body, packed and
 * unpacked in that order.
 */
namespace NetClient
{
    public class FSLoadingProgressNotify : IProtoBody
    {
        public byte _player_id;
        public byte _progress;


        public FSLoadingProgressNotify()
        {
        }

        internal override int Size
        {
            get
            {
				var size = 0;
				size += 2;
				return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
			ps.WriteByte(_player_id);
			ps.WriteByte(_progress);
        }

        /// <summary>
        /// Returns false if the stream ends before both bytes are read, and _player_id may already
        /// be updated by then.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
            _player_id = ps.ReadByte();
            _progress = ps.ReadByte();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
}
