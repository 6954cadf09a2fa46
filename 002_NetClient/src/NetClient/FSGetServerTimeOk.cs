// AUTO GENERATED, DO NOT MODIFY
namespace NetClient
{
/// <summary>
/// Carries one 32-bit server time value, so the packed body is 4 bytes.
/// </summary>
public class FSGetServerTimeOk : IProtoBody
{
    public uint _server_time;

    public FSGetServerTimeOk()
    {
    }

    internal override int Size
    {
        get
        {
            int size = 0;
            size += 4;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt32(_server_time);
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            // If this read raises EosException, Unpack reports false instead of letting the
            // exception escape.
            _server_time = ps.ReadUInt32();
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}
}
