using System;

namespace NetClient
{
    /// <summary>
    /// 受信プロトコルオブジェクト
    /// </summary>
    public class ProtoRecv : Proto
    {
        /// <summary>
        /// 実際に受け取った時間
        /// </summary>
        private DateTime dtRealRecv;
        /// <summary>
        /// リクエストtime
        /// </summary>
        private DateTime dtRequest;
        /// <summary>
        /// リスポンスtime
        /// </summary>
        private DateTime dtResponse;

        /// <summary>
        /// レシーブプロトデータ
        /// </summary>
        /// <param name="code"></param>
        /// <param name="receiver"></param>
        /// <param name="sid"></param>
        /// <param name="msgType"></param>
        /// <param name="dest"></param>
        /// <param name="protoBodyBuff"></param>
        /// <param name="_realRecvTime"></param>
        public ProtoRecv( uint code, uint receiver, uint sid, MessageType msgType, byte dest, byte[] protoBodyBuff, DateTime _realRecvTime )
            : base(code, receiver, sid, msgType, dest, null, protoBodyBuff)
        {
            // The arrival time is stored when the message is built. Request and response times are
            // set separately through their properties.
            RealRecvTime = _realRecvTime;
        }

        /// <summary>
        /// 受信プロトコルコード
        /// </summary>
        public InCodes InCode { get { return (InCodes)Code; } }

        /// <summary>
        /// リアル受取り時間
        /// </summary>
        public DateTime RealRecvTime { get { return dtRealRecv; } set { dtRealRecv = value; } }
        /// <summary>
        /// リクエスト時間
        /// </summary>
        public DateTime RequestTime { get { return dtRequest; } set { dtRequest = value; } }
        /// <summary>
        /// リスポンス時間
        /// </summary>
        public DateTime ResponseTime { get { return dtResponse; } set { dtResponse = value; } }
        /// <summary>
        /// ネットワークでかかった時間(リアルタイム - リクエストしたタイミング)
        /// </summary>
        public int NetWorkInterval { get { return (RealRecvTime > RequestTime) ? (int)(RealRecvTime - RequestTime).TotalMilliseconds : 0; } }
        /// <summary>
        /// 解凍を含めたネットワークでかかった時間(リスポンス - リクエストしたタイミング)
        /// </summary>
        public int NetWorkIntervalWithUnpack { get { return (ResponseTime > RequestTime) ? (int)(ResponseTime - RequestTime).TotalMilliseconds : 0; } }

        /// <summary>
        /// ボディーの中身を解凍します。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="protoBody"></param>
        /// <returns></returns>
        public bool UnPack<T>( T protoBody )
           where T : IProtoBody
        {
            // This returns false once the buffer has been handed to a stream. The ProtoBodyStream
            // constructor nulls a_protoBodyBuff through its ref parameter, so only the first
            // UnPack or GetProtoBodyStream call gets the body.
            if ( a_protoBodyBuff == null )
                return false;

            ProtoBodyStream bs = new ProtoBodyStream(ref a_protoBodyBuff);
            protoBody.Unpack(bs);
            // The body is stored only after Unpack returns. If it throws EosException, p_protoBody
            // stays as it was.
            p_protoBody = protoBody;
            return true;
        }

        /// <summary>
        /// ボディのストリームを取得します。
        /// 
        /// ※外部利用はしないこと。
        /// </summary>
        /// <returns></returns>
        public ProtoBodyStream GetProtoBodyStream()
        {
            // This consumes the body buffer just as UnPack does. Afterwards a_protoBodyBuff is
            // null and UnPack returns false.
            return new ProtoBodyStream(ref a_protoBodyBuff);
        }
        /// <summary>
        /// Infoをログに記載します。
        /// </summary>
        public override string Info()
        {
            // A null p_protoBody means the body has not been unpacked yet, so the log line marks
            // this case.
            if (p_protoBody == null)
            {
                return string.Format("Proto.Info ProtoBody Do Not UnPack <color=red>S -> C: code:{0} - sid:{1}</color> - receiver:{2} - msgType:{3} - dest:{4}", (InCodes)Code, Sid, Receiver, e_msgType, b_dest);
            }
            return string.Format("<color=red>S -> C: code:{0} - sid:{1}</color> - receiver:{2} - msgType:{3} - dest:{4}", (InCodes)Code, Sid, Receiver, e_msgType, b_dest);
        }
    }//ProtoRecv

}//NetClient
