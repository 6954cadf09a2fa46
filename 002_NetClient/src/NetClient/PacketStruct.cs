/*
 * Tracks one incoming packet in three stages: a 2-byte first header, then a second header whose
 * length is the sum of four size bytes, then a body of i_body_size bytes. The caller asks DealSize
 * how many bytes to gather and passes them to the matching SetRecv…Buffer, which copies that many
 * bytes and sets its flag. The bytes are not decoded here, so the caller must fill the b_*_size
 * fields after header 1 and i_body_size after header 2.
 */
using System;

namespace NetClient
{
    /// <summary>
    /// Protocol = 包头1 + 包头2 + 包体
    /// 包头1 = 包头2长度
    /// 包头2 = 包体长度大小 + CODE长度 + RECEIVE大小 + SID大小(根据具体每个协议依次添加，与协议的 Proto.Pack(TStream ts) 相互匹配)
    /// 包体 = Proto.Pack(TStream ts)
    ///
    ///网络处理底层用下面的缓冲来存放流
    ///当缓冲足够解析当前的包时进行解析
    ///解析之前需要先解析包头1，再根据包头2的长度足够再解析包头2，再根据包体的长度足够再解析包体（包头1提供大小，包头2提供大小）
    ///解析之前如果缓冲 <= 包头1+包头2+包体 的大小不解析协议
    ///
    /// </summary>
    public struct PacketStruct
    {
        /*包头1缓存数据设置时间*/
        public DateTime d_setHeader1Time;
        /*包头2缓存数据设置时间*/
        public DateTime d_setHeader2Time;
        /*包体缓存数据设置时间*/
        public DateTime d_setBodyTime;

        /// <summary>
        /// These flags are false in a default value, and each Set method sets its own flag only on
        /// success. Because this is a struct, calls made on a copy change only the copy's flags.
        /// </summary>
        private bool b_isHeader1Set;
        private bool b_isHeader2Set;
        private bool b_isBodySet;

        public byte[] a_recv_header1_buffer;
        public byte[] a_recv_header2_buffer;
        public byte[] a_recv_body_buffer;

        /*包体大小内存大小*/
        public byte b_body_size_size;
        /*CODE内存大小*/
        public byte b_code_size;
        /*RECEIVER内存大小*/
        public byte b_receiver_size;
        /*SID内存大小*/
        public byte b_sid_size;

        /*包类型*/
        public MessageType e_msgType;
        /*目的地服*/
        public byte b_dest;
        /*包体大小*/
        public uint i_body_size;
        /*CODE*/
        public uint i_code;
        /*RECEIVER*/
        public uint i_receiver;
        /*SID*/
        public uint i_sid;

        public bool IsHeader1Set
        {
            get { return b_isHeader1Set; }
        }

        public bool IsHeader2Set
        {
            get { return b_isHeader2Set; }
        }

        public bool IsBodySet
        {
            get { return b_isBodySet; }
        }

        /// <summary>
        /// Copies only the first 2 bytes and ignores any extra input. A null or shorter array makes
        /// Array.Copy throw; the error is logged and false is returned with the flag unset, though
        /// the timestamp and new buffer have already been assigned.
        /// </summary>
        public bool SetRecvHeader1Buffer(byte[] _recvData)
        {
            try
            {
                d_setHeader1Time = DateTime.Now;
                a_recv_header1_buffer = new byte[Header1Size];
                Array.Copy(_recvData, 0, a_recv_header1_buffer, 0, Header1Size);
            }
            catch (Exception e)
            {
                CatDebugger.LogError(string.Format("设置包头1缓冲错误 异常 {0} 堆栈 {1}", e.Message, e.StackTrace));
                return false;
            }
            b_isHeader1Set = true;
            return true;
        }

        public bool SetRecvHeader2Buffer(byte[] _recvData)
        {
            // Checked first because Header2Size throws until header 1 is set.
            if (!b_isHeader1Set) return false;
            try
            {
                d_setHeader2Time = DateTime.Now;
                // Example: size bytes 2, 2, 0 and 4 give an 8-byte second header.
                uint header2_size = Header2Size;
                a_recv_header2_buffer = new byte[header2_size];
                Array.Copy(_recvData, 0, a_recv_header2_buffer, 0, header2_size);
            }
            catch(Exception e)
            {
                CatDebugger.LogError(string.Format("设置包头2缓冲错误 异常 {0} 堆栈 {1}", e.Message, e.StackTrace));
                return false;
            }
            b_isHeader2Set = true;
            return true;
        }

        public bool SetRecvBodyBuffer(byte[] _recvData)
        {
            if (!b_isHeader2Set) return false;
            try
            {
                d_setBodyTime = DateTime.Now;
                // When i_body_size is 0 the buffer is empty, the copy succeeds and the body is
                // marked set.
                a_recv_body_buffer = new byte[i_body_size];
                Array.Copy(_recvData, 0, a_recv_body_buffer, 0, i_body_size);
            }
            catch (Exception e)
            {
                CatDebugger.LogError(string.Format("设置包体缓冲错误 异常 {0} 堆栈 {1}", e.Message, e.StackTrace));
                return false;
            }
            b_isBodySet = true;
            return true;
        }

        /// <summary>
        /// 获取下次解析量
        /// </summary>
        public uint DealSize
        {
            get {
                // Returns the length of the first unset stage, which is 2 for a fresh value. Once
                // all three stages are set it throws, so a new default value must take this one's
                // place.
                if(!b_isHeader1Set){
                    return Header1Size;
                }
                if(!b_isHeader2Set){
                    return Header2Size;
                }
                if(!b_isBodySet){
                    return i_body_size;
                }
                throw new Exception("Get DealSize when PacketStruct do not reset");
            }
        }

        /// <summary>
        /// 获取包头1大小
        /// </summary>
        public uint Header1Size
        {
            get {
                return 2;
            }
        }

        /// <summary>
        /// 获取包头2大小
        /// </summary>
        public uint Header2Size
        {
            get
            {
                if (!b_isHeader1Set) throw new Exception("Get Header2Size when isHeader1Set = false");
                // Each term is at most 255, so the uint sum is at most 1020.
                return b_body_size_size + (uint)b_code_size + b_receiver_size + b_sid_size;
            }
        }

        /// <summary>
        /// 获取包头大小
        /// </summary>
        public uint HeaderSize
        {
            get
            {
                if(!b_isHeader1Set) throw new Exception("Get HeaderSize when isHeader1Set = false");
                return Header1Size + Header2Size;
            }
        }

        /// <summary>
        /// 获取包体大小
        /// </summary>
        public uint BodySize
        {
            get
            {
                if (!b_isHeader1Set) throw new Exception("Get BodySize when isHeader1Set = false");
                if (!b_isHeader2Set) throw new Exception("Get BodySize when isHeader2Set = false");
                return i_body_size;
            }
        }

        /// <summary>
        /// 获取包大小
        /// </summary>
        public uint PacketSize
        {
            get
            {
                if (!b_isHeader1Set) throw new Exception("Get PacketSize when isHeader1Set = false");
                if (!b_isHeader2Set) throw new Exception("Get PacketSize when isHeader2Set = false");
                // Example: 2 + an 8-byte second header + a 100-byte body gives 110.
                return HeaderSize + i_body_size;
            }
        }
    }
}
