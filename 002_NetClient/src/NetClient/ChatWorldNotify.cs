/*
 * Wraps a single ChatWorldInfo as a message body. Size, Pack and Unpack all pass straight through
 * to that nested record, so the wire form is exactly the nested record's own.
 */
namespace NetClient
{
	public class ChatWorldNotify : IProtoBody
    {
        public ChatWorldInfo _data = new ChatWorldInfo();
        
        public ChatWorldNotify()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                size += _data.Size;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            _data.Pack(ps);
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                if (!_data.Unpack(ps)) return false;
            }
            catch (ProtoBodyStream.EosException)
            {
                // An end-of-stream exception raised inside the nested read becomes a false result
                // here.
                return false;
            }

            return true;
        }
    }
}
