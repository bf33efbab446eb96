/*
 * Runs one request/response exchange of the CPPI-V3 telegram protocol over an ICommClient. Execute
 * holds the client's Locker for the whole exchange, clears pending input and sends the request's
 * bytes. It then polls every 20 ms, feeding each received byte to CppiV3Telegram.Parse until a
 * telegram that is not invalid appears, or until no bytes have arrived for the policy's Timeout. A
 * closed client or wrong argument types produce an empty telegram marked invalid rather than null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bots.TestBench.Device.PelveLin.Model
{
    /// <summary>
    /// CPPI-V3规约调度器
    /// </summary>
    public class CppiV3Dispatcher : Interface.IDispatcher
    {
        public Interface.ICommClient Client { get { return this._client; } }

        public Interface.IPolicy DefaultPolicy { get { return this._defaultPolicy; } set { _defaultPolicy = value; } }

        private Interface.ICommClient _client = null;
        /// <summary>
        /// Used by the overloads that take no policy: 200 ms timeout and no delay.
        /// </summary>
        private Interface.IPolicy _defaultPolicy = new CppiV3Policy();

        public CppiV3Dispatcher(Interface.ICommClient client)
        {
            this._client = client;
        }

        public Interface.IResponse Execute(Interface.ICommand command)
        {
            return this.Execute(this.Client, command, this.DefaultPolicy);
        }

        public Interface.IResponse Execute(Interface.ICommand command, Interface.IPolicy policy)
        {
            return this.Execute(this.Client, command, policy);
        }

        public Interface.IResponse Execute(Interface.ICommClient client, Interface.ICommand command, Interface.IPolicy policy)
        {
            // Locking the client rather than this dispatcher stops exchanges from every dispatcher
            // sharing the client from interleaving their bytes.
            lock (client.Locker)
            {
                CppiV3Telegram cmd = (command as CppiV3Telegram);
                CppiV3Policy pol = (policy as CppiV3Policy);
                // Only CppiV3Telegram commands and CppiV3Policy policies are handled. Anything
                // else, or a closed client, returns an empty telegram with status InvalidTelegram
                // without touching the line.
                if (!client.IsOpen || cmd == null || pol == null)
                {
                    return new CppiV3Telegram();
                }

                List<byte> data = new List<byte>(128);

                // Clearing first keeps leftovers from an earlier exchange from being parsed as
                // this reply.
                client.DiscardInputBuffer();
                client.Send(cmd.Telegram);

                if (pol.Delay > 0)
                {
                    System.Threading.Thread.Sleep(pol.Delay);
                }

                CppiV3Telegram res = null;
                int startTick = Environment.TickCount;
                // Parse's results are fed back in, so each scan starts at begin + count. When a
                // header was found but the frame is incomplete, count is 0 and the same header is
                // retried once more bytes arrive. When no header was found, begin is the old end
                // of data, so only the new byte is scanned.
                int begin = 0;
                int count = 0;
                while (true)
                {
                    System.Threading.Thread.Sleep(20);
                    int remainCount = client.Available;
                    if (remainCount > 0)
                    {
                        // Bytes are pulled one at a time and the buffer is re-parsed after each
                        // one. Reading therefore stops exactly at the end of the first acceptable
                        // telegram, and any later bytes stay in the client.
                        while (client.Available > 0)
                        {
                            data.Add((byte)client.ReceiveByte());
                            res = CppiV3Telegram.Parse(data.ToArray(), begin + count, out begin, out count);
                            if (!res.IsInvalidTelegram())
                            {
                                break;
                            }
                        }
                        // Resetting the start tick whenever data arrives makes Timeout a limit on
                        // silence, not on the whole exchange. A device that keeps sending can hold
                        // the loop longer.
                        startTick = Environment.TickCount;
                    }
                    if (res != null && !res.IsInvalidTelegram())
                    {
                        break;
                    }
                    // Elapsed time since the request was sent or since the last batch of bytes
                    // arrived.
                    int diff = (Environment.TickCount - startTick);
                    if (diff < 0)
                    {
                        diff = diff + int.MaxValue - int.MinValue;
                    }
                    if (diff > pol.Timeout)
                    {
                        break;
                    }
                }

                // res may still hold the last rejected parse, so callers must check its status
                // instead of assuming success.
                return (res == null) ? new CppiV3Telegram() : res;
            }
        }
    }

}
