/*
 * Holds the two timing settings the CPPI-V3 dispatcher uses for one exchange, both in
 * milliseconds. Delay is a sleep after sending, before polling begins, and Timeout is the longest
 * silence tolerated while waiting for a reply. The defaults are a 200 ms timeout and no delay.
 */
namespace Bots.TestBench.Device.PelveLin.Model
{
    /// <summary>
    /// CPPI-V3规约调度策略
    /// </summary>
    public class CppiV3Policy : Interface.IPolicy
    {
        /// <summary>
        /// 超时时间(ms)
        /// </summary>
        public int Timeout { get { return this._timeout; } set { this._timeout = value; } }

        /// <summary>
        /// 延时间(ms)
        /// </summary>
        public int Delay { get { return this._delay; } set { this._delay = value; } }


        public CppiV3Policy() : this(200) { }

        private int _timeout = 200;
        private int _delay = 0;

        public CppiV3Policy(int timeoutMilliseconds)
        {
            Timeout = timeoutMilliseconds;
        }

        public CppiV3Policy(int timeoutMilliseconds, int delayMilliseconds)
        {
            Timeout = timeoutMilliseconds;
            Delay = delayMilliseconds;
        }
    }
}
