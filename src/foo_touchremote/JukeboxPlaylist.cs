/*
 * Models a jukebox playlist whose tracks come from a native enumeration on first read and are then
 * cached in m_tracks, with m_trackCount kept in step with the list. Invalidate clears the cache
 * and sets the count back to -1, so the next Tracks read enumerates again. Dispose(true) reaches
 * Invalidate through DisposeImpl. Vote passes a track to a native vote helper, and Extend
 * publishes the first track's Id under "ceJI".
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TouchRemote.Interfaces;
using TouchRemote.Core.Misc;
using TouchRemote.Core.Library;

namespace foo_touchremote
{
    public class JukeboxPlaylist : SpecialPlaylistBase, IJukeboxPlaylist, IDisposable
    {
        string m_name;
        /// <summary>
        /// -1 means no enumeration has been cached yet. Otherwise it holds the caller-supplied
        /// count or the size of the last enumerated list.
        /// </summary>
        int m_trackCount;
        IMediaLibrary m_library;
        List<ITrack> m_tracks;

        public JukeboxPlaylist(IMediaLibrary library, string name, int trackCount)
            : base(library, PlaylistType.Jukebox, name)
        {
            m_library = library;
            m_trackCount = trackCount;
            // The cache starts empty even when a count is given, so the first Tracks read always
            // enumerates.
            m_tracks = null;
        }

        public JukeboxPlaylist(IMediaLibrary library, string name)
            : base(library, PlaylistType.Jukebox, name)
        {
            m_library = library;
            m_trackCount = -1;
            m_tracks = null;
        }

        private void DisposeImpl()
        {
            Invalidate();
        }

        public override IEnumerable<ITrack> Tracks
        {
            get
            {
                // Reading the field once into a local means a concurrent Invalidate cannot change
                // which list this call returns.
                List<ITrack> tracks = m_tracks;
                if (tracks == null)
                {
                    unsafe
                    {
                        JukeboxPlaylistTracks_enum* t = (JukeboxPlaylistTracks_enum*)Module1.@new(24u);
                        // The 24-byte block is deleted in the finally only if initialization
                        // throws. On success it is handed to the enumeration and is not deleted
                        // here.
                        bool constructed = false;
                        JukeboxPlaylistTracks_enum* j;
                        try
                        {
                            j = (t != null) ? Module1.InitializeJukeboxPlaylistTracksEnum(t) : null;
                            constructed = true;
                        }
                        finally
                        {
                            if (!constructed)
                            {
                                Module1.delete(t);
                            }
                        }
                        // The result is cached along with its size. For example, 5 tracks sets
                        // m_trackCount to 5 until Invalidate resets it to -1.
                        tracks = Module1.EnumerateJukeboxPlaylistTracks(j, this, 0);
                        m_tracks = tracks;
                        m_trackCount = tracks.Count;
                    }
                }
                return tracks;
            }
        }

        public override void Extend(IDictionary<string, object> data)
        {
            if (TrackCount > 0)
            {
                // The cast holds because Tracks returns the cached List<ITrack>. The TrackCount
                // guard keeps index 0 from being read on an empty playlist.
                data["ceJI"] = ((IList<ITrack>)this.Tracks)[0].Id;
            }
        }
        
        public unsafe virtual void Vote(ITrack track)
        {
            if (track == null)
            {
                throw new System.ArgumentNullException("track");
            }
            // This uses the same allocate, initialize and delete-on-throw pattern as Tracks.
            JukeboxPlaylist_vote* t = (JukeboxPlaylist_vote*)Module1.@new(24u);
            bool constructed = false;
            JukeboxPlaylist_vote* h;
            try
            {
                h = (t != null) ? Module1.InitializeJukeboxPlaylistVote(t) : null;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Module1.delete(t);
                }
            }
            Module1.InvokeJukeboxPlaylistVote(h, this, track);
        }

        internal void Invalidate()
        {
            // Both fields are reset together under the lock, so a reader sees either the cached
            // state or the cleared one.
            lock(this)
            {
                m_tracks = null;
                m_trackCount = -1;
            }
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.I1)] bool disposing)
        {
            // A call with disposing false does nothing.
            if (disposing)
            {
                DisposeImpl();
            }
        }

        public sealed override void Dispose()
        {
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, call GC.SupressFinalize to
            // take this object off the finalization queue 
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }
    }
}
