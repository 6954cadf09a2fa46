/// <summary>
/// Checksums for comparing downloaded bytes.
/// </summary>
public static class CRC
{
    /// <summary>
    /// CRC-16 (polynomial 0x8005 reflected, start 0), as four hex digits; "123456789" gives
    /// "BB3D".
    /// </summary>
    public static string CRC16Str(byte[] _data)
    {
        ushort crc = 0;
        if (_data != null)
        {
            for (int i = 0; i < _data.Length; i++)
            {
                crc ^= _data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }
        }
        return crc.ToString("X4");
    }
}
