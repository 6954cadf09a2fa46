// AUTO GENERATED, DO NOT MODIFY
namespace NetClient
{
/// <summary>
/// A single-flag message whose packed form is one byte, as Size counts it. Unpack returns false if
/// reading that byte raises EosException.
/// </summary>
public class FSFinishFightNotify : IProtoBody
{
    public bool _win;

    public FSFinishFightNotify()
    {
    }

    internal override int Size
    {
        get
        {
            int size = 0;
            size++;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteBool(_win);
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _win = ps.ReadBool();
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}
}
