/*
 * Keeps a bounded first-in, first-out queue of items in a ConcurrentQueue. Write appends new items
 * and, if the total would pass BufferSize, first drops the oldest ones. The Read overloads copy
 * out either everything or the oldest count items and remove what they copied. Write, Read, Clear
 * and SetBufferSize share one lock, while Available and IsEmpty read the count without it.
 */
using System;
using System.Collections.Concurrent;

namespace Selbera.IO.CP2110HID
{
    public class DataBuffer<T>
    {
        public int BufferSize { get { return bufferSize; } private set { bufferSize = value; } }
        private ConcurrentQueue<T> ReceivedData = new ConcurrentQueue<T>();
        private int bufferSize = 4096;
        /// <summary>
        /// Static, so one lock object is shared by every DataBuffer of the same T rather than one
        /// per instance.
        /// </summary>
        private static object locker = new object();
        public DataBuffer(int bufferSize = 4096)
        {
            BufferSize = bufferSize;
        }

        public int Available
        {
            get
            {
                return ReceivedData.Count;
            }
        }
       

        public void Clear()
        {
            lock (locker)
            {
                T result;
                while (ReceivedData.TryDequeue(out result)) { }
            }
        }

        public void SetBufferSize(int size)
        {
            lock (locker)
            {
                BufferSize = size;
                // Writing an empty array reuses Write's trimming: with 4096 items queued and the
                // size set to 1024, the total of 4096 exceeds 1024, so the 3072 oldest items are
                // dropped.
                Write(new T[] { });
            }
        }

        public void Write(T[] newData)
        {
            lock (locker)
            {
                // newData must not be null, since its Length is read first. With bufferSize 4096,
                // 4000 queued plus 200 new gives 4200, so the 104 oldest are dequeued before the
                // 200 are appended, leaving 4096.
                int totalLength = newData.Length + ReceivedData.Count;
                if (totalLength > bufferSize)
                {
                    for (int i = 0; i < (totalLength - bufferSize); i++)
                    {
                        T result;
                        ReceivedData.TryDequeue(out result);
                    }
                }
                foreach (T b in newData)
                    ReceivedData.Enqueue(b);
            }
        }

        public int Read(out T[] data)
        {
            lock (locker)
            {
                data = null;
                if (ReceivedData.Count > 0)
                {
                    data = new T[ReceivedData.Count];
                    Array.Copy(ReceivedData.ToArray(), 0, data, 0, ReceivedData.Count);
                    // Clear takes the same lock again; a C# lock is reentrant on the same thread,
                    // so this call does not block.
                    Clear();
                    return data.Length;
                }
                return 0;
            }
        }

        public int Read(out T[] data, int count)
        {
            lock (locker)
            {
                data = null;
                int len = Math.Min(ReceivedData.Count, count);
                // A count of 0 or an empty queue returns 0 and leaves data null.
                if (len == 0) { return 0; }
                if (ReceivedData.Count > 0)
                {
                    data = new T[len];
                    Array.Copy(ReceivedData.ToArray(), 0, data, 0, len);
                    // Dequeues exactly len items, the same ones just copied: with 10 queued and
                    // count 4, the 4 oldest are returned and 6 remain.
                    int i = 0;
                    T result;
                    while (i++ < len && ReceivedData.TryDequeue(out result)) ;
                }
                return len;
            }
        }

        public bool IsEmpty()
        {
            return ReceivedData.Count == 0;
        }
    }
}
