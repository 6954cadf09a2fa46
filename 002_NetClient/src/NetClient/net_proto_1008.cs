/*
 * Sends a hero id with _mode and _times bytes as a four-byte request, and receives a reply whose
 * only field, _temp_attr, is a UTF-8 string. Each Unpack reads in the order its Pack writes and
 * returns false on EosException.
 */
using System;
using System.Text;

namespace NetClient
{
	public class HeroTrainRefresh : IProtoBody
    {
		public UInt16 _hero_id;
		public byte _mode; //0-建议 1-可选
		public byte _times; // (_mode==0) ? 1 : 刷新次数


        public HeroTrainRefresh()
        {
        }

        override internal int Size
        {
            get {
                int size = 0;
                // 2 for the hero id, then one byte each for _mode and _times.
                size += 4;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_hero_id);
            ps.WriteByte(_mode);
            // Written as given, and no check against _mode happens here.
            ps.WriteByte(_times);
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                _hero_id = ps.ReadUInt16();
                _mode = ps.ReadByte();
                _times = ps.ReadByte();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };

    public class HeroTrainRefreshOk : IProtoBody
    {
        public String _temp_attr;

        public HeroTrainRefreshOk()
        {
        }

        override internal int Size
        {
            get {
                int size = 0;
                if (_temp_attr != null) {
                    size += Encoding.UTF8.GetByteCount(_temp_attr);
                }
                // A null _temp_attr sizes to 1, and a 10-byte attribute string sizes to 11.
                size += 1;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            ps.WriteUtf8StringZ(_temp_attr);
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                _temp_attr = ps.ReadUtf8StringZ();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };

}
