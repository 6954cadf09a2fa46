/*
 * Carries one outcome from SocketClient to its callbacks: Error holds a SocketException whose code
 * is SocketError.Success on success, and Data holds copied bytes only for receive events, since
 * connect, send and error events never set it.
 */
using System.Net.Sockets;

namespace NetClient {
    
    /// <summary>
    /// Socket事件参数
    /// </summary>
    internal class SocketEventArgs {
        
        /// <summary>
        /// 异常信息
        /// </summary>
        private SocketException e_error;

        /// <summary>
        /// 数据
        /// </summary>
        private byte[] b_data;

        public SocketEventArgs() {
        }

        public SocketException Error {
            get { return e_error; }
            set { e_error = value; }
        }
        
        /// <summary>
        /// 数据
        /// </summary>
        public byte[] Data {
            get { return b_data; }
            set { b_data = value; }
        }

    }
}
