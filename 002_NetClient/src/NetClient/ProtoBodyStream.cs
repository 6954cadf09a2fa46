/*
 * Serializes and deserializes a message body as little-endian bytes over one growable array, using
 * a read cursor and a write cursor. The ref constructor takes over an existing array for reading,
 * with the write cursor at its end. The size constructor starts an empty array for writing. Writes
 * grow the array through ResizeIf and advance the write cursor, while reads throw EosException
 * when too few bytes remain and advance the read cursor. Values come back only in the order they
 * were written, so a reader must call the Read methods in the same sequence the writer used.
 */
using System;
using System.Text;

namespace NetClient
{
    /// <summary>
    /// オフセットをずらしながらBodyを読み込むストリーム
    /// </summary>
    public class ProtoBodyStream
    {
        /// <summary>
        /// Backing array shared by both cursors; after growth it can be longer than the written
        /// data.
        /// </summary>
        byte[] _buff;
        /// <summary>
        /// Index of the next byte to read; it only moves forward.
        /// </summary>
        int _read_idx;
        /// <summary>
        /// Count of written bytes and the next index to write; Size returns it.
        /// </summary>
        int _write_idx;

        /// <summary>
        /// 読み取り用
        /// </summary>
        /// <param name="buff"></param>
        public ProtoBodyStream( ref byte[] buff )
        {
            // Takes the caller's array without copying it, and through ref sets the caller's
            // variable to null so the array is reached only through this stream.
            _buff = buff;
            buff = null;
                       
            _read_idx = 0;
            // The whole array counts as written data, so Size equals the array length and the
            // multi-byte reads check their range against it.
            _write_idx = _buff.Length;
        }

        /// <summary>
        /// 書き込み用
        /// </summary>
        public ProtoBodyStream( int init_size )
        {
            // A zero init_size is allowed; the first write then allocates through ResizeIf.
            _buff = new byte[init_size];

            _read_idx = 0;
            _write_idx = 0;
        }

        /// <summary>
        /// バッファを取得します。
        /// </summary>
        public byte[] Buffer
        {
            get
            {
                // Returns the backing array itself, not a copy; after growth it can be longer than
                // Size with zero bytes past the data, so callers should use only Size bytes.
                return _buff;
            }
        }

        /// <summary>
        /// ストリームの終端まで到達したか判定します。
        /// </summary>
        public bool ReadEos
        {
            get
            {
                // Compares with the array length; for a stream built from an array this is the
                // same as Size.
                if ( _read_idx >= _buff.Length )
                    return true;
                return false;
            }
        }

        /// <summary>
        /// ZeroTerminatedのutf8文字列を取得します。
        /// </summary>
        /// <returns></returns>
        public string ReadUtf8StringZ()
        {
            if ( ReadEos )
                throw new EosException();

            // Scans from the read cursor for the zero terminator; for bytes 'A','B',0 at cursor 0,
            // length is 2, "AB" is returned and the cursor moves to 3, past the terminator.
            for ( int i = _read_idx; i < _buff.Length; ++i )
            {
                if ( _buff[i] == 0 )
                {
                    int length = i - _read_idx;
                    if ( length == 0 )
                    {
                        // An empty string still consumes its terminator byte.
                        ++_read_idx;
                        return string.Empty;
                    }
                    else
                    {
                        string str = Encoding.UTF8.GetString(_buff, _read_idx, length);
                        _read_idx = i + 1;
                        return str;
                    }
                }
            }

            // No terminator before the end of the array: throws, leaving the read cursor where it
            // was.
            throw new EosException();
        }

        /// <summary>
        /// ZeroTerminatedのutf8文字列を書き込みます。
        /// </summary>
        /// <param name="val"></param>
        public void WriteUtf8StringZ( string val )
        {
            // A null string is written as a lone zero byte, so it reads back as string.Empty.
            if ( val == null )
                val = string.Empty;

            // Counts UTF-8 bytes rather than characters, plus one for the terminator; writing "AB"
            // at Size 5 gives min_size 8, bytes at 5 and 6, the zero at 7 and the write cursor at
            // 8.
            int length = Encoding.UTF8.GetByteCount(val);
            int min_size = Size + length + 1;
            ResizeIf(min_size);

            Encoding.UTF8.GetBytes(val, 0, val.Length, _buff, _write_idx);
            _buff[_write_idx + length] = 0;

            _write_idx = min_size;
        }

        /// <summary>
        /// ストリームのバイト数を取得します。
        /// </summary>
        public int Size
        {
            get
            {
                return _write_idx;
            }
        }

        /// <summary>
        /// 必要なら、バッファの再構成を行います。
        /// </summary>
        /// <param name="min_size"></param>
        void ResizeIf( int min_size )
        {
            if ( min_size > _buff.Length )
            {
                // Allocates twice the required size so later writes can skip reallocating; a full
                // 4-byte array asked for 8 becomes 16 bytes, with the first 4 copied over.
                byte[] buf = new byte[min_size * 2];
                if( _write_idx > 0 )
                    Array.Copy(_buff, buf, _write_idx);
                _buff = buf;
            }
        }

        /// <summary>
        /// 符号なし1バイトの値を読み取ります。
        /// </summary>
        /// <returns></returns>
        public byte ReadByte()
        {
            if ( ReadEos )
                throw new EosException();

            // One byte is always left whenever ReadEos is false, so no further range check is
            // needed.
            return _buff[_read_idx++];
        }

        /// <summary>
        /// 符号なし1バイトの値を書き込みます。
        /// </summary>
        /// <param name="val"></param>
        public void WriteByte( byte val )
        {
            ResizeIf(Size + 1);
            _buff[_write_idx++] = val;
        }

        /// <summary>
        /// 符号あり1バイトの値を読み取ります。
        /// </summary>
        /// <returns></returns>
        public sbyte ReadSByte()
        {
            // The cast reinterprets the bits, so byte 0xFF reads as -1.
            return (sbyte)ReadByte();
        }

        /// <summary>
        /// 符号あり1バイトの値を書き込みます。
        /// </summary>
        /// <param name="val"></param>
        public void WriteSByte( sbyte val )
        {
            WriteByte((byte)val);
        }

        /// <summary>
        /// 符号なし2バイトの値を読み取ります。
        /// </summary>
        /// <returns></returns>
        public UInt16 ReadUInt16()
        {
            // Needs two unread bytes before Size; the low byte comes first, so bytes 0x34, 0x12
            // read as 0x1234.
            if ( _read_idx + 2 > Size )
                throw new EosException();

            UInt16 l = _buff[_read_idx++];
            UInt16 h = _buff[_read_idx++];
            return (UInt16)((h << 8) | l);
        }

        /// <summary>
        /// 符号あり2バイトの値を読み取ります。
        /// </summary>
        /// <returns></returns>
        public Int16 ReadInt16()
        {
            return (Int16)ReadUInt16();
        }

        /// <summary>
        /// 符号なし2バイトの値を書き込みます。
        /// </summary>
        /// <param name="val"></param>
        public void WriteUInt16( UInt16 val )
        {
            ResizeIf(Size + 2);
            // Low byte first, matching ReadUInt16: 0x1234 is stored as 0x34 then 0x12.
            _buff[_write_idx++] = (byte)val;
            _buff[_write_idx++] = (byte)(val >> 8);
        }

        /// <summary>
        /// 符号あり2バイトの値を書き込みます。
        /// </summary>
        /// <param name="val"></param>
        public void WriteInt16( Int16 val )
        {
            WriteUInt16((UInt16)val);
        }

        /// <summary>
        /// 符号なし4バイトの値を読み取ります。
        /// </summary>
        /// <returns></returns>
        public UInt32 ReadUInt32()
        {
            // Same order over four bytes: 0x78, 0x56, 0x34, 0x12 read as 0x12345678.
            if ( _read_idx + 4 > Size )
                throw new EosException();

            UInt32 l1 = _buff[_read_idx++];
            UInt32 l2 = _buff[_read_idx++];
            UInt32 h1 = _buff[_read_idx++];
            UInt32 h2 = _buff[_read_idx++];
            return (h2 << 24) | (h1 << 16) | (l2 << 8) | l1;
        }

        /// <summary>
        /// 符号あり4バイトの値を読み取ります。
        /// </summary>
        /// <returns></returns>
        public Int32 ReadInt32()
        {
            // The cast reinterprets the bits, so 0xFFFFFFFF reads as -1.
            return (Int32)ReadUInt32();
        }

        /// <summary>
        /// 符号なし4バイトの値を書き込みます。
        /// </summary>
        /// <param name="val"></param>
        public void WriteUInt32( UInt32 val )
        {
            ResizeIf(Size + 4);
            _buff[_write_idx++] = (byte)val;
            _buff[_write_idx++] = (byte)(val >> 8);
            _buff[_write_idx++] = (byte)(val >> 16);
            _buff[_write_idx++] = (byte)(val >> 24);
        }

        /// <summary>
        /// 符号あり4バイトの値を書き込みます。
        /// </summary>
        /// <param name="val"></param>
        public void WriteInt32( Int32 val )
        {
            WriteUInt32((UInt32)val);
        }

        /// <summary>
        /// 符号なし8バイトの値を読み取ります。
        /// </summary>
        /// <returns></returns>
        public UInt64 ReadUInt64()
        {
            if ( _read_idx + 8 > Size )
                throw new EosException();

            UInt64 l1 = _buff[_read_idx++];
            UInt64 l2 = _buff[_read_idx++];
            UInt64 l3 = _buff[_read_idx++];
            UInt64 l4 = _buff[_read_idx++];
            UInt64 h1 = _buff[_read_idx++];
            UInt64 h2 = _buff[_read_idx++];
            UInt64 h3 = _buff[_read_idx++];
            UInt64 h4 = _buff[_read_idx++];

            // Eight bytes, lowest first, each shifted by eight more bits than the byte before it.
            return (h4 << 56) | (h3 << 48) | (h2 << 40) | (h1 << 32) | (l4 << 24) | (l3 << 16) | (l2 << 8) | l1;
        }

        /// <summary>
        /// 符号あり8バイトの値を読み取ります。
        /// </summary>
        /// <returns></returns>
        public Int64 ReadInt64()
        {
            return (Int64)ReadUInt64();
        }

        /// <summary>
        /// 符号なし8バイトの値を書き込みます。
        /// </summary>
        /// <param name="val"></param>
        public void WriteUInt64( UInt64 val )
        {
            ResizeIf(Size + 8);
            _buff[_write_idx++] = (byte)(val);
            _buff[_write_idx++] = (byte)(val >> 8);
            _buff[_write_idx++] = (byte)(val >> 16);
            _buff[_write_idx++] = (byte)(val >> 24);
            _buff[_write_idx++] = (byte)(val >> 32);
            _buff[_write_idx++] = (byte)(val >> 40);
            _buff[_write_idx++] = (byte)(val >> 48);
            _buff[_write_idx++] = (byte)(val >> 56);
        }

        /// <summary>
        /// 符号あり8バイトの値を書き込みます。
        /// </summary>
        /// <param name="val"></param>
        public void WriteInt64( Int64 val )
        {
            WriteUInt64((UInt64)val);
        }

        /// <summary>
        /// floatの値を読み取ります。
        /// </summary>
        /// <returns></returns>
        public float ReadFloat()
        {
            if ( _read_idx + 4 > Size )
                throw new EosException();

            // BitConverter follows host byte order while the stream holds floats little-endian; on
            // a big-endian host the four bytes are reversed in place for conversion and then
            // reversed back, leaving the buffer as it was.
            if ( BitConverter.IsLittleEndian )
            {
                float f0 = BitConverter.ToSingle(_buff, _read_idx);
                _read_idx += 4;
                return f0;
            }
            else
            {
                Array.Reverse(_buff, _read_idx, 4);
                float f0 = BitConverter.ToSingle(_buff, _read_idx);
                Array.Reverse(_buff, _read_idx, 4);
                _read_idx += 4;
                return f0;
            }
        }

        /// <summary>
        /// floatの値を書き込みます。
        /// </summary>
        /// <param name="val"></param>
        public void WriteFloat( float val )
        {
            ResizeIf(Size + 4);

            // GetBytes gives host order, so big-endian hosts reverse it to keep the stored bytes
            // little-endian, as ReadFloat expects.
            byte[] b = BitConverter.GetBytes(val);
            if ( !BitConverter.IsLittleEndian )
                Array.Reverse(b); 

            Array.Copy(b, 0, _buff, _write_idx, 4);
            _write_idx += 4;
        }

        /// <summary>
        /// doubleの値を読み取ります。
        /// </summary>
        /// <returns></returns>
        public double ReadDouble()
        {
            if ( _read_idx + 8 > Size )
                throw new EosException();

            // Same handling as ReadFloat over eight bytes.
            if ( BitConverter.IsLittleEndian )
            {
                double d0 = BitConverter.ToDouble(_buff, _read_idx);
                _read_idx += 8;
                return d0;
            }
            else
            {
                Array.Reverse(_buff, _read_idx, 8);
                double d0 = BitConverter.ToDouble(_buff, _read_idx);
                Array.Reverse(_buff, _read_idx, 8);
                _read_idx += 8;
                return d0;
            }
        }

        /// <summary>
        /// doubleの値を書き込みます。
        /// </summary>
        /// <param name="val"></param>
        public void WriteDouble( double val )
        {
            ResizeIf(Size + 8);

            byte[] b = BitConverter.GetBytes(val);
            if ( !BitConverter.IsLittleEndian )
                Array.Reverse(b);

            Array.Copy(b, 0, _buff, _write_idx, 8);
            _write_idx += 8;
        }

        /// <summary>
        /// boolの値を読み取ります。
        /// </summary>
        /// <returns></returns>
        public bool ReadBool()
        {
            if ( ReadEos )
                throw new EosException();

            // Any nonzero byte reads as true, while WriteBool writes only 0 or 1.
            return _buff[_read_idx++] == 0 ? false : true;
        }

        /// <summary>
        /// boolの値を書き込みます。
        /// </summary>
        /// <param name="val"></param>
        public void WriteBool( bool val )
        {
            ResizeIf(Size + 1);
            _buff[_write_idx++] = (val == false) ? (byte)0 : (byte)1;
        }

        /// <summary>
        /// ストリームの内容をbyte配列で取得します。
        /// </summary>
        /// <returns></returns>
        public byte[] GetBytes()
        {
            // An empty stream yields null rather than an empty array; otherwise the result is a
            // copy trimmed to Size, without the spare capacity left by ResizeIf.
            if ( Size <= 0 )
                return null;
            byte[] buff = new byte[Size];
            Array.Copy(_buff, 0, buff, 0, Size);
            return buff;
        }

        /// <summary>
        /// 読み取りの終端を超えました。
        /// </summary>
        public class EosException : Exception
        {
            /// <summary>
            /// Thrown by reads when fewer bytes remain than the value needs.
            /// </summary>
            public EosException()
                : base("End of stream.") { }
        }
    } // ProtoBodyStream
}
