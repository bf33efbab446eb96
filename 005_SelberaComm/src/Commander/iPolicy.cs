/*
 * Holds the settings for one request: the overall timeout, the idle gap allowed between received
 * chunks, the attempt count, and end-of-data marker characters. The defaults are 1000 ms, 50 ms,
 * one attempt and no marker. Only the values live here; applying them is up to the client.
 */
using System;

namespace Selbera.Comm.Commander
{
    [Serializable]
    public class iPolicy
    {
        private int _requestTimeOut = 1000;
        /// <summary>
        /// 请求超时时间（单位ms）
        /// 1、为0时无限等待直到接收到指示数据的结束为止（如接收数据结束标识）
        /// 2、大于0且接收指示指示数据的结束时，直接返回接收的数据，否则等待数据直到超时.
        /// </summary>
        public int RequestTimeOut
        {
            get
            {
                return _requestTimeOut;
            }
            set
            {
                _requestTimeOut = value;
            }
        }

        private int _receiveIdleTimeOut = 50;
        /// <summary>
        /// 接收数据之间的空闲超时时间（单位ms）
        /// </summary>
        public int ReceiveIdleTimeOut
        {
            get
            {
                return _receiveIdleTimeOut;
            }
            set
            {
                _receiveIdleTimeOut = value;
            }
        }

        private int _tryCount = 1;
        /// <summary>
        /// 重复尝试次数：指令发送后未获得预期的结果时，可设置重试的次数。
        /// </summary>
        public int TryCount
        {
            get
            {
                return _tryCount;
            }
            set
            {
                _tryCount = value;
            }
        }

        private char[] _eof = new char[0];
        /// <summary>
        /// 数据接收结束指示，用于结束数据的等待使用，如果未成功发送结束标识，
        /// 则当请求超时间
        /// 标识会累加到发送命令上。例如SCPI命令的接收结束标识使用“\n”，则向
        /// 设备发送的数据变成“命令\n”，即在原数据上追加结束标识。
        /// </summary>
        public char[] Eof
        {
            get
            {
                return _eof;
            }
            set
            {
                _eof = value;
            }
        }

        public iPolicy()
        {

        }

        /// <summary>
        /// retryCount is stored as TryCount unchanged, and eof is stored as given, so a null array
        /// is kept as null.
        /// </summary>
        public iPolicy(int requestTimeOut, int receiveIdleTimeOut, int retryCount, char[] eof)
        {
            _requestTimeOut = requestTimeOut;
            _receiveIdleTimeOut = receiveIdleTimeOut;
            _tryCount = retryCount;
            _eof = eof;
        }

        /// <summary>
        /// Uses an empty marker array, meaning no end-of-data marker.
        /// </summary>
        public iPolicy(int requestTimeOut, int receiveIdleTimeOut, int retryCount)
            : this(requestTimeOut, receiveIdleTimeOut, retryCount, new char[0])
        {

        }
    }
}
