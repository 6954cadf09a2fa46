/*
 * Mutable holder for one network event, holding its NetMsgType, a received ProtoRecv or a
 * SocketException, and passed through NetMsgQueue.
 */
using System.Net.Sockets;
namespace NetClient
{
public class NetMsgItem
{
    private NetMsgType type;
    private ProtoRecv protoRecv;
    private SocketException error;

    public NetMsgType Type
    {
        get { return type; }
        set { type = value; }
    }
    public ProtoRecv ProtoRecv
    {
        get { return protoRecv; }
        set { protoRecv = value; }
    }
    public SocketException Error
    {
        get { return error; }
        set { error = value; }
    }
}
}
