/*
 * Three message kinds with fixed integer values: notify, request and response.
 */
namespace NetClient
{
	public enum MessageType
	{
		Notify = 0,
		Request = 1,
		Response = 2,
	}
}
