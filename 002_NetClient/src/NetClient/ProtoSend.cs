/*
 * Builds an outgoing message from a code, message type, destination and either an IProtoBody or a
 * raw body array, with a sid from CreateSid and a receiver of 0, and turns it into one wire frame
 * in Pack. The frame is a format byte and a flag byte, then the body size, code, receiver and sid,
 * each written little-endian in 0, 1, 2 or 4 bytes as its value needs, then the body. The body
 * comes from packing the IProtoBody into a ProtoBodyStream, or else from copying the raw array. A
 * resend flag and a resend counter stay with the message for code that sends it again.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    /// <summary>
    /// 送信プロトコルオブジェクト
    /// </summary>
    public class ProtoSend : Proto
    {
        /// <summary>
        /// リビルド送信したかのフラグ
        /// </summary>
        private bool b_rebuildSend;
        /// <summary>
        /// 何回か送信したカウント
        /// </summary>
        private int i_rebuildSendCount;

        /// <summary>
        /// 通常模型
        /// </summary>
        /// <param name="code"></param>
        /// <param name="msgType"></param>
        /// <param name="dest"></param>
        /// <param name="protoBody"></param>
        public ProtoSend(OutCodes code, MessageType msgType, byte dest, IProtoBody protoBody, bool rebuildSend = true)
            : base((uint)code, 0, CreateSid(), msgType, dest, protoBody, null)
        {
            // The raw-array constructor never assigns this field, so those messages report
            // RebuildSend as false.
            b_rebuildSend = rebuildSend;
        }

        /// <summary>
        /// 再送信するかフラグ(バックグラウンドにアプリがいった時に呼ぶ処理の場合は、送信しない。)
        /// </summary>
        public ProtoSend(OutCodes code, MessageType msgType, byte dest, byte[] protoBodyBuff)
            : base((uint)code, 0, CreateSid(), msgType, dest, null, protoBodyBuff)
        {
        }

        /// <summary>
        /// 発信プロトコルコード
        /// </summary>
        public OutCodes OutCode { get { return (OutCodes)Code; } }
        /// <summary>
        /// 再送信するかどうかのフラグ
        /// </summary>
        public bool RebuildSend { get { return b_rebuildSend; } }
        /// <summary>
        /// 送ったかどうかのカウント
        /// </summary>
        public void AddResendCount() { i_rebuildSendCount++; }
        /// <summary>
        /// 送ったかどうかのカウント
        /// </summary>
        public int RebuildSendCount { get { return i_rebuildSendCount; } }

        /// <summary>
        /// 渡されたプロトコルオブジェクトの情報をバイナリ化します。
        /// </summary>
        /// <returns></returns>
        public byte[] Pack()
        {
            // Format byte: bits 7-6 give the width of the body size, 5-4 the code, 3-2 the
            // receiver and 1-0 the sid, where 0 means absent, 1 one byte, 2 two and 3 four; a
            // 300-byte body, code 5, receiver 0 and sid 70000 give 0x93.
            byte byIdFmt = 0;
            // At most four fields of four bytes each, hence capacity 16.
            List<byte> byteHeaderList = new List<byte>(16);

            // プロトコルボディサイズ
            int nBodySize = (ProtoBody != null) ? p_protoBody.Size : (a_protoBodyBuff != null ? a_protoBodyBuff.Length : 0);
            // A zero body size writes no size field and leaves bits 7-6 at 0.
            if (nBodySize > 0)
            {
                // Picks the smallest width that fits: up to 255 one byte, up to 65535 two bytes,
                // above that four; 300 becomes the two bytes 0x2C, 0x01.
                if (nBodySize > 255)
                {
                    if (nBodySize > 65535)
                    {
                        byIdFmt |= (0x3 << 6);                         // 4バイトサイズ
                        byte[] uint2byte;
                        uint2byte = BitConverter.GetBytes(Convert.ToUInt32(nBodySize));
                        // BitConverter follows host byte order, so big-endian hosts reverse the
                        // bytes to keep every header field little-endian, as ProtoBodyStream
                        // stores its values.
                        if (!BitConverter.IsLittleEndian) { Array.Reverse(uint2byte); }
                        Append(byteHeaderList, uint2byte);
                    }
                    else
                    {
                        byIdFmt |= 0x2 << 6;                   // 2バイトサイズ
                        byte[] ushort2byte;
                        ushort2byte = BitConverter.GetBytes(Convert.ToUInt16(nBodySize));
                        if (!BitConverter.IsLittleEndian) { Array.Reverse(ushort2byte); }
                        Append(byteHeaderList, ushort2byte);
                    }
                }
                else
                {
                    byIdFmt |= 0x1 << 6;                   // 1バイトサイズ
                    byteHeaderList.Add(Convert.ToByte(nBodySize));
                }
            }

            // プロトコルコード
            if (ui_code > 0)
            {
                // The code, receiver and sid repeat the size rule with their own two format bits;
                // a zero value writes nothing and leaves its bits at 0.
                if (ui_code > 255)
                {
                    if (ui_code > 65535)
                    {
                        byIdFmt |= (0x3 << 4);                         // 4バイトデータ
                        byte[] uint2byte;
                        uint2byte = BitConverter.GetBytes(Convert.ToUInt32(ui_code));
                        if (!BitConverter.IsLittleEndian) { Array.Reverse(uint2byte); }
                        Append(byteHeaderList, uint2byte);
                    }
                    else
                    {
                        byIdFmt |= 0x2 << 4;                   // 2バイトデータ
                        byte[] ushort2byte;
                        ushort2byte = BitConverter.GetBytes(Convert.ToUInt16(ui_code));
                        if (!BitConverter.IsLittleEndian) { Array.Reverse(ushort2byte); }
                        Append(byteHeaderList, ushort2byte);
                    }
                }
                else
                {
                    byIdFmt |= 0x1 << 4;                   // 1バイトデータ
                    byteHeaderList.Add(Convert.ToByte(ui_code));
                }
            }

            // メッセージ受取対象ユーザID
            if (ui_receiver > 0)
            {
                if (ui_receiver > 255)
                {
                    if (ui_receiver > 65535)
                    {
                        byIdFmt |= (0x3 << 2);                         // 4バイトデータ
                        byte[] uint2byte;
                        uint2byte = BitConverter.GetBytes(Convert.ToUInt32(ui_receiver));
                        if (!BitConverter.IsLittleEndian) { Array.Reverse(uint2byte); }
                        Append(byteHeaderList, uint2byte);
                    }
                    else
                    {
                        byIdFmt |= 0x2 << 2;                   // 2バイトデータ
                        byte[] ushort2byte;
                        ushort2byte = BitConverter.GetBytes(Convert.ToUInt16(ui_receiver));
                        if (!BitConverter.IsLittleEndian) { Array.Reverse(ushort2byte); }
                        Append(byteHeaderList, ushort2byte);
                    }
                }
                else
                {
                    byIdFmt |= 0x1 << 2;                   // 1バイトデータ
                    byteHeaderList.Add(Convert.ToByte(ui_receiver));
                }
            }

            // プロトコルID
            if (ui_sid > 0)
            {
                if (ui_sid > 255)
                {
                    if (ui_sid > 65535)
                    {
                        byIdFmt |= 0x3;                         // 4バイトデータ
                        byte[] uint2byte;
                        uint2byte = BitConverter.GetBytes(Convert.ToUInt32(ui_sid));
                        if (!BitConverter.IsLittleEndian) { Array.Reverse(uint2byte); }
                        Append(byteHeaderList, uint2byte);
                    }
                    else
                    {
                        byIdFmt |= 0x2;                   // 2バイトデータ
                        byte[] ushort2byte;
                        ushort2byte = BitConverter.GetBytes(Convert.ToUInt16(ui_sid));
                        if (!BitConverter.IsLittleEndian) { Array.Reverse(ushort2byte); }
                        Append(byteHeaderList, ushort2byte);
                    }
                }
                else
                {
                    byIdFmt |= 0x1;                   // 1バイトデータ
                    byteHeaderList.Add(Convert.ToByte(ui_sid));
                }
            }
            byte byFlag = 0;  // メッセージフォーマット上位から 2bit Not Used, 2bit Dest, 2bit MessageType, 2bit ReplyNum
            // The destination is reduced by 0x40 and placed in bits 3-2; a dest of 0x41 gives
            // 0x04, and a Request type then makes the flag byte 0x06.
            if (b_dest > 0) { byFlag = (byte)((b_dest - 0x40) << 2); }

            // A zero message type and Request both set the low two bits to 2, and Response sets 3;
            // any other value is logged and Pack returns null instead of a frame.
            if (e_msgType == 0)
            {
                byFlag |= 0x2;
            }
            else if (e_msgType == MessageType.Request)
            {
                byFlag |= 0x2;
            }
            else if (e_msgType == MessageType.Response)
            {
                byFlag |= 0x3;
            }
            else
            {
                CatDebugger.LogError(string.Format("NetworkPacket.Pack() msgType err : {0}", e_msgType));
                return null;
            }

            // 書き込みバッファ
            byte[] writeBuff = new byte[2 + byteHeaderList.Count + nBodySize];
            // The frame is 2 bytes plus the header bytes plus the body; the earlier example has 7
            // header bytes, so with its 300-byte body the frame is 309 bytes.
            writeBuff[0] = byIdFmt;
            writeBuff[1] = byFlag;
            // ヘッダーバイト情報
            Array.Copy(byteHeaderList.ToArray(), 0, writeBuff, 2, byteHeaderList.Count);
            // ボディバイト情報
            if (p_protoBody != null)
            {
                // The stream starts at exactly nBodySize bytes and only nBodySize bytes are
                // copied, so the body's Size must match what its Pack writes: extra bytes are
                // dropped and missing ones stay zero.
                ProtoBodyStream bs = new ProtoBodyStream(nBodySize);
                p_protoBody.Pack(bs);
                Array.Copy(bs.Buffer, 0, writeBuff, 2 + byteHeaderList.Count, nBodySize);
            }
            else if (a_protoBodyBuff != null)
            {
                // Here nBodySize is the raw array's full length, so the whole array is copied.
                Array.Copy(a_protoBodyBuff, 0, writeBuff, 2 + byteHeaderList.Count, nBodySize);
            }

            return writeBuff;
        }

        /// <summary>
        /// バイト列結合メソッド
        /// </summary>
        /// <param name="byteList"></param>
        /// <param name="bytes"></param>
        private void Append(List<byte> byteList, byte[] bytes)
        {
            // Adds the bytes in array order, keeping their little-endian order in the header.
            for (int i = 0; i < bytes.Length; i++)
            {
                byteList.Add(bytes[i]);
            }
        }
        /// <summary>
        /// Infoをログに記載します。
        /// </summary>
        public override string Info()
        {
            // A message with neither a body object nor raw bytes gets a short line without
            // receiver, type and destination; the other two cases produce the same full line.
            if (p_protoBody == null)
            {
                if(a_protoBodyBuff == null)
                {
                    return string.Format("<color=red>C -> S: protoBody is null - code:{0} - sid:{1}</color>", (OutCodes)Code, Sid);
                }
                return string.Format("<color=red>C -> S: code:{0} - sid:{1} - receiver:{2} - msgType:{3} - dest:{4}</color>", (OutCodes)Code, Sid, Receiver, e_msgType, b_dest);
            }
            return string.Format("<color=red>C -> S: code:{0} - sid:{1} - receiver:{2} - msgType:{3} - dest:{4}</color>", (OutCodes)Code, Sid, Receiver, e_msgType, b_dest);
        }
    }//ProtoSend
}//NetClient
