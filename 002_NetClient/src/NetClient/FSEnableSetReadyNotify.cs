// AUTO GENERATED, DO NOT MODIFY
namespace NetClient
{
/// <summary>
/// A message with no fields: Size is zero, Pack writes nothing, and Unpack succeeds without reading
/// any bytes.
/// </summary>
public class FSEnableSetReadyNotify : IProtoBody
{

    public FSEnableSetReadyNotify()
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
