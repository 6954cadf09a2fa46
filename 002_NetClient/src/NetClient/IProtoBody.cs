/*
 * Base for message bodies; Size must equal the byte count Pack writes.
 */
namespace NetClient
{
    public abstract class IProtoBody
    {
        internal abstract int Size { get; }
        internal abstract void Pack(ProtoBodyStream ps);	//打包
        internal abstract bool Unpack(ProtoBodyStream ps);	//解包
    }
}
