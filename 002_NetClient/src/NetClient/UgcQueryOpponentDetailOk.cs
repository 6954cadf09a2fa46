/*
 * Holds one string, _defender_form, written with WriteUtf8StringZ. Size counts its UTF-8 bytes
 * plus one byte, and Unpack reads the string back or returns false at end of stream.
 */
using System;

namespace NetClient
{
    public class UgcQueryOpponentDetailOk : IProtoBody
    {
        public String _defender_form;

        public UgcQueryOpponentDetailOk()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                // A null string adds no bytes here, so Size is 1 for null and 1 plus the byte
                // count otherwise. For example, "abc" gives 4.
                if (_defender_form != null)
                {
                    size += System.Text.Encoding.UTF8.GetByteCount(_defender_form);
                }
                size++;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUtf8StringZ(_defender_form);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _defender_form = ps.ReadUtf8StringZ();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
}
