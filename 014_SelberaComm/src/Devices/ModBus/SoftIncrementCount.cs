/*
 * Hands out consecutive long values under a SimpleHybirdLock, going back to the start value once
 * the count passes the maximum. Each GetCurrentValue call reads and advances the counter inside
 * one Enter/Leave pair. Dispose releases the lock only once.
 */
using System;


namespace Selbera.Comm.Devices.ModBus
{
    /// <summary>
    /// 软件自增的计数器，基于线程安全实现，到长度上限时，自动归零
    /// </summary>
    public sealed class SoftIncrementCount : IDisposable
    {
        #region Private Member

        SimpleHybirdLock hybirdLock;
        private long start = 0;
        private long current = 0;
        private long max = long.MaxValue; 

        #endregion

        /// <summary>
        /// 实例化一个自增信息的对象，需要指定最大的数据信息，超过这个值之后自动从起始值开始计算
        /// </summary>
        /// <param name="max">自动最大值</param>
        /// <param name="start">起始值</param>
        public SoftIncrementCount(long max, long start = 0)
        {
            this.start = start;
            this.max = max;
            this.current = start;
            hybirdLock = new SimpleHybirdLock();
        }

        /// <summary>
        /// 获取自增信息，到达最大值之后，自动从起始值开始
        /// </summary>
        /// <returns>返回的结果内容</returns>
        public long GetCurrentValue()
        {
            long result = 0;
            hybirdLock.Enter();

            // The value is returned before the increment, so max itself is handed out: max 3 and
            // start 1 give 1, 2, 3, 1, 2. If max is below start, every call returns start.
            result = current;
            current++;
            if (current > max)
            {
                current = start;
            }

            hybirdLock.Leave();
            return result;
        }

        /// <summary>
        /// 返回表示当前对象的字符串
        /// </summary>
        /// <returns>字符串信息</returns>
        public override string ToString()
        {
            // Shows the value the next GetCurrentValue call will return, read without taking the
            // lock.
            return string.Format("SoftIncrementCount[{0}]", current);
        }

        #region IDisposable Support
        private bool disposedValue = false; // 要检测冗余调用

        private void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    hybirdLock.Dispose();
                }
                disposedValue = true;
            }
        }

        /// <summary>
        /// 处置当前的类
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
