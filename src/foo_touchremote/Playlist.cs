using System;
using System.Collections.Generic;
using TouchRemote.Core.Library;
using TouchRemote.Interfaces;

namespace foo_touchremote
{
    /// <summary>
    /// One of the player's playlists. Its tracks are read from the player when first asked and
    /// kept until Invalidate.
    /// </summary>
    public class Playlist : SpecialPlaylistBase
    {
        private List<ITrack> m_tracks;

        public Playlist(IMediaLibrary library, int index, String name)
            : base(library, PlaylistType.Playlist, name)
        {
            Index = index;
        }

        /// <summary>
        /// The playlist's position in the player's list of playlists.
        /// </summary>
        public int Index { get; internal set; }

        public override IEnumerable<ITrack> Tracks
        {
            get
            {
                lock (this)
                {
                    if (m_tracks == null)
                    {
                        m_tracks = ManagedHost.Instance.GetTracks(foobar2000.PlaylistManager.Playlists[Index].Items);
                    }
                    return m_tracks;
                }
            }
        }

        internal void Invalidate()
        {
            lock (this)
            {
                m_tracks = null;
            }
        }
    }
}
