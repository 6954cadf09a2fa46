/*
 * An empty body with zero size: Pack writes nothing, and Unpack always succeeds without touching
 * the stream.
 */
namespace NetClient
{
	public class LeaveFightRoom : IProtoBody
    {

        public LeaveFightRoom()
        {
        }

        override internal int Size
        {
            get {
                return 0;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            return true;
        }
    };

}
