/*
 * Holds a ReaderWriterLockSlim for the length of a using block. The constructor enters the read or
 * the write lock, and Dispose exits the same kind, as chosen by m_write.
 */
using System;
using System.Threading;

namespace TouchRemote.Core.Misc
{
    /// <summary>
    /// Holds the read or write lock of a ReaderWriterLockSlim until disposed.
    /// </summary>
    public sealed class ReadWriteLock : IDisposable
    {
        private readonly ReaderWriterLockSlim m_lock;
        private readonly bool m_write;

        public ReadWriteLock(ReaderWriterLockSlim lockObject, bool write)
        {
            m_lock = lockObject;
            m_write = write;
            if (write)
            {
                m_lock.EnterWriteLock();
            }
            else
            {
                m_lock.EnterReadLock();
            }
        }

        /// <summary>
        /// Call this once, on the thread that built the object. Otherwise ReaderWriterLockSlim
        /// throws SynchronizationLockException, because that thread no longer holds the lock.
        /// </summary>
        public void Dispose()
        {
            if (m_write)
            {
                m_lock.ExitWriteLock();
            }
            else
            {
                m_lock.ExitReadLock();
            }
        }
    }
}
