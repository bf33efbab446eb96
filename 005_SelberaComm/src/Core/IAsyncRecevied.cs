/*
 * Contract for clients that receive in the background. It covers the switch that turns this on,
 * the polling interval, the delimiter bytes and the maximum message size. Two events report the
 * data: one for each received chunk and one for each delimiter-split message.
 */
using System;
using System.Collections.Generic;
using Selbera.Comm.Core.Data;

namespace Selbera.Comm.Core
{
    public interface IAsyncRecevied
    {
        /// <summary>
        /// 是否启用异步接收。启用后AsyncDataReceived事件将激发
        /// </summary>        
        bool EnableAsyncRecevied { get; set; }
        /// <summary>
        /// 结束符列表，DelimiterDataReceived中返回的事件使用，同时ReceivedDelimiters触发会在
        /// AsyncDataReceived事件中返回被切分的数据
        /// </summary>        
        List<byte> Delimiters { get; set; }
        /// <summary>
        /// 在EnableAsyncRecevied为true时使用，异步读线程查询间隔时间（单位ms）
        /// </summary>
        int ReadLoopIntervalMs { get; set; }
        /// <summary>
        /// 最大查询队列大小，异步接收时，链路中的每条消息大小将不能超过本设置，否则超过的部分会
        /// 读取失败
        /// </summary>
        int MaxDelimiterQueueMsgSize { get; set; }
        /// <summary>
        /// EnableAsyncRecevied为true时将结束符设置为接收标识后被激活，事件的参数AsyncReceivedEventArgs.Data
        /// 中包含每一条消息，但是不包含结束符
        /// </summary>
        event EventHandler<AsyncReceivedEventArgs> DelimiterDataReceived;
        /// <summary>
        /// 启用异步接收后收到数据时激发，参数AsyncReceivedEventArgs.Data中包含当前周期接收的数据。
        /// 如果没有启用结束符EOM检测则不激活DelimiterDataReceived的事件。
        /// </summary>
        event EventHandler<AsyncReceivedEventArgs> AsycDataReceived;
    }
}
