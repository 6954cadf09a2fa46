/*
 * Defines a request and a reply that each carry one JSON text as a single UTF-8 string. Both types
 * share the same layout: Size is the encoded byte count plus one, Pack writes the string, and
 * Unpack reads it back, returning false if the stream ends first.
 */
using System;
using System.Text;

namespace NetClient
{
	public class JsonQuery : IProtoBody
    {
		public String _json;

        public JsonQuery()
        {
        }

        override internal int Size
        {
            get {
                int size = 0;
                if (_json != null) {
                    size += Encoding.UTF8.GetByteCount(_json);
                }
                // A null _json costs only this byte, and "{}" gives 3.
                size += 1;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            ps.WriteUtf8StringZ(_json);
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                _json = ps.ReadUtf8StringZ();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };

	public class JsonQueryOk : IProtoBody
    {
		public String _json;

        public JsonQueryOk()
        {
        }

        override internal int Size
        {
            get {
                int size = 0;
                if (_json != null) {
                    size += Encoding.UTF8.GetByteCount(_json);
                }
                // Same rule as the request: for {"a":1} (7 bytes), Size is 8.
                size += 1;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            ps.WriteUtf8StringZ(_json);
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                _json = ps.ReadUtf8StringZ();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };

}
