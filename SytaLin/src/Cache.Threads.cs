using System;
using System.Collections;
using System.Threading;

namespace SytaLin
{
    public partial class Cache
    {
        private Thread m_debugOutputThread = null;
        private ArrayList m_mailThreads = new ArrayList();

        /// <summary>
        /// Waits, after Dispose, for the cache's threads to see the flag and end; a thread that is
        /// still waiting (a history group before its save time, a mail sender) is aborted.
        /// </summary>
        public void JoinThreads()
        {
            ArrayList threads = new ArrayList();
            lock (thisLock)
            {
                threads.AddRange(m_UpdateThreads);
                m_UpdateThreads.Clear();
                m_subscriptions.Clear();
            }
            threads.AddRange(m_UpdateHisThreads);
            threads.AddRange(m_mailThreads);
            if (m_debugOutputThread != null) threads.Add(m_debugOutputThread);
            foreach (Thread thread in threads)
            {
                if (thread != Thread.CurrentThread && !thread.Join(2000)) thread.Abort();
            }
        }
    }
}
