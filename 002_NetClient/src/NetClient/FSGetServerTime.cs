// AUTO GENERATED, DO NOT MODIFY
namespace NetClient
{
/// <summary>
/// An empty message body: nothing is written or read, Size reports zero, and Unpack returns true.
/// </summary>
public class FSGetServerTime : IProtoBody
{

    public FSGetServerTime()
    {
    }

    internal override int Size
    {
        get
        {
            return 0;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        return true;
    }
}
}
