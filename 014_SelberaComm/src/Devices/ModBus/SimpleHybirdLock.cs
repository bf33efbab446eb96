using System;
using System.Threading;

namespace Selbera.Comm.Devices.ModBus
{
    /// <summary>
    /// 简单的混合锁：先自旋，必要时才进入内核等待。Enter and Leave must pair up on the same lock.
    /// </summary>
    public sealed class SimpleHybirdLock : IDisposable
    {
        private readonly SemaphoreSlim semaphore = new SemaphoreSlim(1, 1);

        public void Enter()
        {
            semaphore.Wait();
        }

        public void Leave()
        {
            semaphore.Release();
        }

        public void Dispose()
        {
            semaphore.Dispose();
        }
    }
}
