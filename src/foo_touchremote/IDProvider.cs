using System;
using System.Collections.Generic;
using System.Text;
using TouchRemote.Interfaces;

namespace foo_touchremote
{
    /// <summary>
    /// Gives each track a small id, kept while the component runs, and a 64-bit persistent id
    /// worked out from its playback source, the same on every run.
    /// </summary>
    internal sealed class IDProvider
    {
        private readonly Library m_library;
        private readonly Dictionary<IPlaybackSource, int> m_ids = new Dictionary<IPlaybackSource, int>();

        public IDProvider(Library library)
        {
            m_library = library;
        }

        public int GetId(ITrack track)
        {
            lock (m_ids)
            {
                int id;
                if (!m_ids.TryGetValue(track.Source, out id))
                {
                    id = m_ids.Count + 1;
                    m_ids[track.Source] = id;
                }
                return id;
            }
        }

        /// <summary>
        /// FNV-1a over the source's text, with the path in upper case so that it agrees with the
        /// source's equality.
        /// </summary>
        public long GetPersistentId(ITrack track)
        {
            PlaybackSource source = (PlaybackSource)track.Source;
            ulong hash = 14695981039346656037UL;
            foreach (byte b in Encoding.UTF8.GetBytes(source.Path.ToUpperInvariant() + "|" + source.Subsong))
            {
                hash = (hash ^ b) * 1099511628211UL;
            }
            return (long)hash;
        }
    }
}
