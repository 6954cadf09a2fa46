/// <summary>
/// Server entry stored as three strings; nothing here converts them.
/// </summary>
public struct ServerAddressData
{
    public string id;
    public string ip;
    public string po;
}
