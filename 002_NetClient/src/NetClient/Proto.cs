using System.Threading;

namespace NetClient
{
    public class Proto
    {
        /// <summary>
        /// The dest_* values are single ASCII bytes, carried as the packet's destination byte.
        /// </summary>
        public const byte dest_defaule = 0;
        public const byte dest_z = (byte)'z';	//zone 压缩消息情况下发往源区服,外加空包
        public const byte dest_m = (byte)'m';	//mgr 压缩消息情况下发往web管理服
        public const byte dest_f = (byte)'f';	//friend comp	【不用】		充值压缩消息情况下发往好友中心

        /// <summary>
        /// Shared by all threads and advanced through Interlocked.
        /// </summary>
        private static long l_globalSid = 0;	//全局SID

        public const byte b_header1_size = 2;
        /// <summary>
        /// This equals 1024 * 1024 bytes.
        /// </summary>
        public const int i_max_body_size = 1048576; //1024*1024

        /*内部已解析出来，避免每次解析*/
        protected uint ui_code;
        protected uint ui_receiver;
        protected uint ui_sid;
        protected MessageType e_msgType = MessageType.Request;
        protected byte b_dest;

        /*内部为解析，调用的时候再解析*/
        protected byte[] a_protoBodyBuff;
        protected IProtoBody p_protoBody;

        /// <summary>
        /// The receiver argument is ignored and ui_receiver always starts at 0 here.
        /// </summary>
        protected Proto(uint code, uint receiver, uint sid, MessageType msgType, byte dest, IProtoBody protoBody, byte[] protoBodyBuff)
        {
            ui_code = code;
            // The receiver is not set on construction.
            ui_receiver = 0; /*构造的时候用不到*/
            ui_sid = sid;
            e_msgType = msgType;
            b_dest = dest;
            p_protoBody = protoBody;
            a_protoBodyBuff = protoBodyBuff;
        }

        /// <summary>
        /// Sequence numbers start at 1. The long counter is truncated to 32 bits, so it wraps after
        /// 2^32 calls.
        /// </summary>
        protected static uint CreateSid()
        {
            // Use the value returned by the atomic increment so each caller gets its own number.
            return (uint)Interlocked.Increment(ref l_globalSid);
        }

        /// <summary>
        /// 获取协议号
        /// </summary>
        public uint Code
        {
            get { return ui_code; }
        }

        /// <summary>
        /// 获取接收方
        /// </summary>
        public uint Receiver
        {
            get { return ui_receiver; }
        }

        /// <summary>
        /// 获取协议序列号
        /// </summary>
        public uint Sid
        {
            get { return ui_sid; }
        }

        /// <summary>
        /// 获取协议类型
        /// </summary>
        public MessageType MsgType
        {
            get { return e_msgType; }
        }

        /// <summary>
        /// 获取目的地服
        /// </summary>
        public byte Dest
        {
            get { return b_dest; }
        }

        /// <summary>
        /// 获取协议体缓冲
        /// </summary>
        public byte[] ProtoBodyBuff
        {
            // The raw body bytes. These may be unparsed until a caller unpacks them.
            get {
                return a_protoBodyBuff;
            }
        }

        /// <summary>
        /// 获取协议体
        /// </summary>
        public IProtoBody ProtoBody
        {
            get { return p_protoBody;} 
        }

        /// <summary>
        /// 判断是否是通知消息
        /// </summary>
        /// <returns></returns>
        public bool IsNotifyMsg
        {
            get { return e_msgType == MessageType.Notify; }
        }

        /// <summary>
        /// 判断是否是请求消息
        /// </summary>
        /// <returns></returns>
        public bool IsReqMsg
        {
            get { return e_msgType == MessageType.Request; }
        }

        /// <summary>
        /// 判断是否是响应消息
        /// </summary>
        /// <returns></returns>
        public bool IsRespMsg
        {
            get { return e_msgType == MessageType.Response; }
        }

        /// <summary>
        /// The base returns null. Subclasses may override this to describe themselves.
        /// </summary>
        public virtual string Info()
        {
            return null;
        }
    }
}
