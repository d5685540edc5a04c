using System.Threading;

namespace TouchRemote.Core
{
    /// <summary>
    /// Keeps the revisions that remote sessions poll: the playback state's and the database's.
    /// Each update raises its revision by one, safely from any thread.
    /// </summary>
    public static class SessionManager
    {
        private static int s_stateRevision = 1;
        private static int s_databaseRevision = 1;

        public static int StateRevision
        {
            get { return Volatile.Read(ref s_stateRevision); }
        }

        public static int DatabaseRevision
        {
            get { return Volatile.Read(ref s_databaseRevision); }
        }

        public static void StateUpdated()
        {
            Interlocked.Increment(ref s_stateRevision);
        }

        public static void DatabaseUpdated()
        {
            Interlocked.Increment(ref s_databaseRevision);
        }
    }
}
