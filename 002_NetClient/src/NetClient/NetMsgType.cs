/*
 * Four network event categories; MsgType_None is zero, the enum's default value.
 */
namespace NetClient
{
	public enum NetMsgType
	{
		MsgType_None = 0,
		MsgType_Connected = 1,
		MsgType_Error = 2,
		MsgType_Proto = 3
	}
}
