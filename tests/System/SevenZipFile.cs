/*
 * Writes a 7z archive holding one LZMA-coded file. Write first compresses _data into memory, then
 * builds the end header, which points at that packed stream and gives its size, the coder and its
 * properties, the unpacked size, the file's CRC and its name. It then writes the signature, a
 * start header locating the end header, the packed bytes and the end header. Number encodes 7z's
 * variable-length integers, and Crc is the CRC-32 used for the file, the end header and the start
 * header.
 */
using System;
using System.IO;
using System.Text;
using SharpCompress.Compressors.LZMA;

namespace Tests.SystemArea
{
    // A .7z archive of one file, LZMA-coded (SharpCompress has no 7z writer): the signature
    // header, the packed stream, then the header naming the coder, its properties and sizes.
    public static class SevenZipFile
    {
        public static void Write(string _path, string _name, byte[] _data)
        {
            MemoryStream packed = new MemoryStream();
            byte[] properties;
            // The LZMA stream is disposed before packed is read, so that its final bytes are in
            // the buffer.
            using (LzmaStream lzma = new LzmaStream(new LzmaEncoderProperties(), false, packed))
            {
                lzma.Write(_data, 0, _data.Length);
                properties = lzma.Properties;
            }
            byte[] body = packed.ToArray();

            MemoryStream h = new MemoryStream();
            h.WriteByte(0x01);                                      // Header
            h.WriteByte(0x04);                                      // MainStreamsInfo
            h.WriteByte(0x06); Number(h, 0); Number(h, 1);          // PackInfo: at 0, one stream
            // Pack sizes: the one stream's byte length, then the end marker.
            h.WriteByte(0x09); Number(h, (ulong)body.Length); h.WriteByte(0x00);
            h.WriteByte(0x07); h.WriteByte(0x0B); Number(h, 1); h.WriteByte(0x00);   // one folder
            Number(h, 1); h.WriteByte(0x23); h.Write(new byte[] { 3, 1, 1 }, 0, 3);  // one coder: LZMA
            Number(h, (ulong)properties.Length); h.Write(properties, 0, properties.Length);
            h.WriteByte(0x0C); Number(h, (ulong)_data.Length);     // unpacked size
            h.WriteByte(0x00);
            h.WriteByte(0x08); h.WriteByte(0x0A); h.WriteByte(0x01);  // SubStreamsInfo: the file's CRC
            h.Write(BitConverter.GetBytes(Crc(_data)), 0, 4);
            h.WriteByte(0x00);
            h.WriteByte(0x00);
            h.WriteByte(0x05); Number(h, 1);                        // FilesInfo: one file
            byte[] name = Encoding.Unicode.GetBytes(_name + "\0");
            // The names size counts the external flag byte plus the UTF-16 name with its
            // terminator; a name "ab" gives 6 bytes, so 7.
            h.WriteByte(0x11); Number(h, (ulong)name.Length + 1); h.WriteByte(0x00); h.Write(name, 0, name.Length);
            h.WriteByte(0x00); h.WriteByte(0x00);
            byte[] header = h.ToArray();

            MemoryStream start = new MemoryStream();
            BinaryWriter sw = new BinaryWriter(start);
            // Start header: the end header's offset after the start header, which is the packed
            // length because the end header follows the packed bytes; then its size and CRC, 20
            // bytes in all.
            sw.Write((ulong)body.Length);
            sw.Write((ulong)header.Length);
            sw.Write(Crc(header));
            using (BinaryWriter w = new BinaryWriter(File.Create(_path)))
            {
                w.Write(new byte[] { (byte)'7', (byte)'z', 0xBC, 0xAF, 0x27, 0x1C, 0, 4 });
                // The start header's CRC goes right after the signature and covers those 20 bytes.
                w.Write(Crc(start.ToArray()));
                w.Write(start.ToArray());
                w.Write(body);
                w.Write(header);
            }
        }

        // 7z's variable-length number: the first byte's high bits tell how many bytes follow.
        private static void Number(Stream _s, ulong _v)
        {
            int extra = 0;
            // extra is the smallest count whose 7·(extra+1) value bits hold _v; 300 needs extra =
            // 1 because 300 ≥ 128 but 300 < 16384.
            while (extra < 8 && _v >= 1UL << (7 * (extra + 1)))
            {
                extra++;
            }
            // Sets extra high bits of the first byte: for 300, (byte)(0xFF00 >> 1) is 0x80, and
            // ORing in 300 >> 8 = 1 gives 0x81.
            byte first = (byte)(0xFF00 >> extra);
            if (extra < 8)
            {
                first |= (byte)(_v >> (8 * extra));
            }
            _s.WriteByte(first);
            // The low bytes follow, least significant first; for 300 that is 0x2C, so the result
            // is 0x81 0x2C, while values below 128 take one plain byte.
            for (int i = 0; i < extra; i++)
            {
                _s.WriteByte((byte)(_v >> (8 * i)));
            }
        }

        private static uint Crc(byte[] _data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in _data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    // The reflected CRC-32 with polynomial 0xEDB88320, bit by bit, started at all
                    // ones and inverted at the end.
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return ~crc;
        }
    }
}
