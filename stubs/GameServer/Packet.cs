// Stand-in for the game's logic server: the wire format of the client's connection, as
// ProtoSend.Pack writes it and ProtoControler.OnRecvHeader1/2 and OnRecvBody read it.
//   header 1 (2 bytes): byte 0 holds four 2-bit width codes (0, 1, 2 or 4 bytes; code 3 is 4
//     bytes) for body size, code, receiver and sid, from the top bits down; byte 1 is
//     ((dest - 0x40) << 2) | message type (1 notify, 2 request, 3 response), dest 0 leaving the
//     dest bits 0.
//   header 2: the present fields, little-endian, in that order; then the body (at most 1 MiB).
// Each packet is XORed with the connection's key from key index 0 (ProtoControler.Send; the
// receive side walks the same index through header 1, header 2 and body).
using System;
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
    public class Packet
    {
        public const int WireNotify = 1;
        public const int WireRequest = 2;
        public const int WireResponse = 3;
        public const int MaxBody = 1024 * 1024;

        public uint Code;
        public uint Receiver;
        public uint Sid;
        public int WireType;
        public byte Dest;
        public byte[] Body = new byte[0];

        private static int WidthCode(uint _v)
        {
            return _v == 0 ? 0 : _v <= 255 ? 1 : _v <= 65535 ? 2 : 3;
        }

        private static int Width(int _code)
        {
            return _code == 3 ? 4 : _code;
        }

        /// <summary>The packet's bytes, not yet XORed.</summary>
        public byte[] Encode()
        {
            uint[] fields = { (uint)Body.Length, Code, Receiver, Sid };
            List<byte> bytes = new List<byte>(16 + Body.Length);
            byte fmt = 0;
            for (int i = 0; i < 4; i++)
            {
                fmt |= (byte)(WidthCode(fields[i]) << (6 - 2 * i));
            }
            bytes.Add(fmt);
            byte flag = (byte)WireType;
            if (Dest > 0)
            {
                flag |= (byte)((Dest - 0x40) << 2);
            }
            bytes.Add(flag);
            for (int i = 0; i < 4; i++)
            {
                int width = Width(WidthCode(fields[i]));
                for (int b = 0; b < width; b++)
                {
                    bytes.Add((byte)(fields[i] >> (8 * b)));
                }
            }
            bytes.AddRange(Body);
            return bytes.ToArray();
        }

        /// <summary>XORs _count bytes from _offset with _key, the key index starting at _keyPos.</summary>
        public static void Xor(byte[] _buf, int _offset, int _count, byte[] _key, int _keyPos)
        {
            if (_key == null || _key.Length == 0)
            {
                return;
            }
            for (int i = 0; i < _count; i++)
            {
                _buf[_offset + i] ^= _key[(_keyPos + i) % _key.Length];
            }
        }

        /// <summary>
        /// Reads one packet, deciphering it with _key. Returns null when the stream ends before a
        /// packet starts; throws on a malformed packet or an end inside one.
        /// </summary>
        public static Packet Read(Stream _stream, byte[] _key)
        {
            int pos = 0;
            byte[] h1 = ReadExact(_stream, 2, true);
            if (h1 == null)
            {
                return null;
            }
            Xor(h1, 0, 2, _key, pos);
            pos += 2;

            uint[] fields = new uint[4];
            for (int i = 0; i < 4; i++)
            {
                int width = Width((h1[0] >> (6 - 2 * i)) & 3);
                if (width == 0)
                {
                    continue;
                }
                byte[] f = ReadExact(_stream, width, false);
                Xor(f, 0, width, _key, pos);
                pos += width;
                for (int b = 0; b < width; b++)
                {
                    fields[i] |= (uint)f[b] << (8 * b);
                }
            }
            if (fields[0] > MaxBody)
            {
                throw new InvalidDataException("body too long: " + fields[0]);
            }
            byte[] body = ReadExact(_stream, (int)fields[0], false);
            Xor(body, 0, body.Length, _key, pos);

            int destBits = h1[1] >> 2;
            int wire = h1[1] & 3;
            if (wire == 0)
            {
                throw new InvalidDataException("message type 0");
            }
            return new Packet
            {
                Body = body,
                Code = fields[1],
                Receiver = fields[2],
                Sid = fields[3],
                WireType = wire,
                Dest = destBits == 0 ? (byte)0 : (byte)(destBits + 0x40),
            };
        }

        private static byte[] ReadExact(Stream _stream, int _n, bool _mayEnd)
        {
            byte[] buf = new byte[_n];
            int got = 0;
            while (got < _n)
            {
                int r = _stream.Read(buf, got, _n - got);
                if (r <= 0)
                {
                    if (_mayEnd && got == 0)
                    {
                        return null;
                    }
                    throw new EndOfStreamException();
                }
                got += r;
            }
            return buf;
        }
    }
}
