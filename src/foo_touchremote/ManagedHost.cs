/*
 * A single shared instance caches one Track per media item revision, one Playlist wrapper per
 * player playlist position, and the last reported playback values. GetUpdatedTrack reuses a cached
 * Track until the item's revision changes, and GetTrack and GetTracks feed MediaItems into it.
 * Playlist changes arrive by index and run under m_lock, and the current playlist is found lazily
 * from the player's active index. OnStart has to run before tracks are requested, since new Tracks
 * and Playlists take m_library.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using foobar2000;
using TouchRemote.Interfaces;

namespace foo_touchremote
{
    /// <summary>
    /// The component's managed side while the player runs: the library, the player's playlists
    /// and playback state as remotes see them. OnStart builds them from the player and OnQuit
    /// lets them go; Module1's handlers keep them in step in between.
    /// </summary>
    public sealed class ManagedHost
    {
        /// <summary>
        /// Created with the class, so every caller of Instance shares this one object across
        /// OnStart and OnQuit.
        /// </summary>
        private static readonly ManagedHost s_instance = new ManagedHost();

        private readonly object m_lock = new object();
        /// <summary>
        /// Keyed by the media item's Id; the value pairs the item's Revision at the time the Track
        /// was made with that Track, so a later revision shows that the cached Track is stale.
        /// </summary>
        private readonly Dictionary<int, KeyValuePair<int, Track>> m_tracks = new Dictionary<int, KeyValuePair<int, Track>>();
        private readonly List<Playlist> m_playlists = new List<Playlist>();
        private Library m_library;
        private ITrack m_currentTrack;
        private Playlist m_currentPlaylist;
        private bool m_currentPlaylistValid;

        public static ManagedHost Instance
        {
            get { return s_instance; }
        }

        public Library MediaLibrary
        {
            get { return m_library; }
        }

        public long DatabaseId { get; private set; }

        public bool IsPlaying { get; private set; }

        public bool IsPaused { get; private set; }

        public double CurrentPosition { get; private set; }

        public float CurrentVolume { get; private set; }

        public uint CurrentPlaybackOrder { get; private set; }

        public ITrack CurrentTrack
        {
            get { return m_currentTrack; }
        }

        /// <summary>
        /// The player's playlists, less those the component leaves out.
        /// </summary>
        public IList<Playlist> Playlists
        {
            get
            {
                lock (m_lock)
                {
                    // FindAll returns a new list, so callers get a snapshot they can enumerate or
                    // change without holding m_lock.
                    return m_playlists.FindAll(p => !Module1.IsIgnoredPlaylist((uint)p.Index));
                }
            }
        }

        /// <summary>
        /// The player's active playlist, looked up again after SetCurrentPlaylistInvalid.
        /// </summary>
        public Playlist CurrentPlaylist
        {
            get
            {
                lock (m_lock)
                {
                    if (!m_currentPlaylistValid)
                    {
                        int active = PlaylistManager.ActivePlaylist;
                        // An active index outside the cached list, such as a negative one, gives
                        // null rather than throwing.
                        m_currentPlaylist = (active >= 0 && active < m_playlists.Count) ? m_playlists[active] : null;
                        m_currentPlaylistValid = true;
                    }
                    return m_currentPlaylist;
                }
            }
        }

        internal unsafe void OnStart()
        {
            // DatabaseId comes first; everything after it needs m_library, because the playlists
            // and the NowPlaying track are built with it.
            DatabaseId = LoadDatabaseId();
            m_library = new Library();
            using (m_library.BeginWrite())
            {
                foreach (MediaItem item in foobar2000.MediaLibrary.Items)
                {
                    NativeTrackHandle handle = Module1.HandleOf(item);
                    m_library.AddTrack(&handle);
                }
            }
            InvalidateAllPlaylists();
            SetCurrentState(Playback.IsPlaying, Playback.IsPaused);
            SetCurrentPosition(Playback.Position);
            SetCurrentVolume(Playback.Volume);
            SetCurrentPlaybackOrder((uint)PlaylistManager.PlaybackOrder);
            if (Playback.NowPlaying != null)
            {
                SetCurrentTrack(GetTrack(Playback.NowPlaying));
            }
        }

        internal void OnQuit()
        {
            lock (m_lock)
            {
                // Each cached Track releases its native handle here before the cache is cleared.
                foreach (KeyValuePair<int, Track> entry in m_tracks.Values)
                {
                    entry.Value.Dispose();
                }
                m_tracks.Clear();
                m_playlists.Clear();
                m_currentPlaylist = null;
                m_currentPlaylistValid = false;
                m_currentTrack = null;
                m_library = null;
            }
        }

        /// <summary>
        /// The random id of the player's database, made on the first start and kept in the
        /// player's configuration.
        /// </summary>
        private static long LoadDatabaseId()
        {
            long id;
            // The id is stored as 16 hex digits, and HexNumber parsing reads them back as two's
            // complement, so FFFFFFFFFFFFFFFF returns -1; a missing or unparsable value falls
            // through to making a new id.
            if (long.TryParse(Config.Get(foobar.CFG_DATABASE_ID, null), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out id))
            {
                return id;
            }
            byte[] bytes = new byte[8];
            using (System.Security.Cryptography.RandomNumberGenerator random = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                // Eight random bytes become the 64-bit id, so any long value, negative ones
                // included, can come out.
                random.GetBytes(bytes);
            }
            id = BitConverter.ToInt64(bytes, 0);
            foobar.SetSetting(foobar.CFG_DATABASE_ID, id.ToString("X16"));
            return id;
        }

        /// <summary>
        /// The track of the item: the same instance while the item's tags are unchanged, a new
        /// one once they changed.
        /// </summary>
        internal unsafe ITrack GetUpdatedTrack(NativeTrackHandle* handle)
        {
            MediaItem item = Module1.GetMediaItem(handle);
            lock (m_lock)
            {
                KeyValuePair<int, Track> entry;
                // Reused only when both the item Id and its Revision match: a cached pair (4,
                // track) for item 17 is returned while item 17 reports revision 4, and is replaced
                // once it reports 5.
                if (m_tracks.TryGetValue(item.Id, out entry) && entry.Key == item.Revision)
                {
                    return entry.Value;
                }
                // A new Track reads the tags afresh and takes the entry's place in the cache.
                Track track = new Track(m_library, handle);
                m_tracks[item.Id] = new KeyValuePair<int, Track>(item.Revision, track);
                return track;
            }
        }

        internal unsafe ITrack GetTrack(MediaItem item)
        {
            NativeTrackHandle handle = Module1.HandleOf(item);
            // The handle is a local, so its address is only valid during this call; Track makes
            // its own copy of the handle in Initialize.
            return GetUpdatedTrack(&handle);
        }

        internal List<ITrack> GetTracks(IEnumerable<MediaItem> items)
        {
            List<ITrack> tracks = new List<ITrack>();
            foreach (MediaItem item in items)
            {
                tracks.Add(GetTrack(item));
            }
            return tracks;
        }

        internal void SetCurrentTrack(ITrack track)
        {
            m_currentTrack = track;
        }

        internal void SetCurrentState(bool playing, bool paused)
        {
            IsPlaying = playing;
            IsPaused = paused;
        }

        internal void SetCurrentPosition(double position)
        {
            CurrentPosition = position;
        }

        internal void SetCurrentVolume(float volume)
        {
            CurrentVolume = volume;
        }

        internal void SetCurrentPlaybackOrder(uint order)
        {
            CurrentPlaybackOrder = order;
        }

        internal void AddPlaylist(uint index, String name)
        {
            lock (m_lock)
            {
                // Indexes beyond the end are clamped: with 3 playlists, index 5 inserts at 3,
                // while index 1 inserts at 1 and the loop renumbers the old entries 1 and 2 to 2
                // and 3.
                int at = Math.Min((int)index, m_playlists.Count);
                m_playlists.Insert(at, new Playlist(m_library, at, name));
                for (int i = at + 1; i < m_playlists.Count; i++)
                {
                    m_playlists[i].Index = i;
                }
                // Indexes have shifted, so the cached current playlist may now be the wrong
                // object.
                m_currentPlaylistValid = false;
            }
        }

        internal void RenamePlaylist(uint index, String name)
        {
            lock (m_lock)
            {
                if (index < m_playlists.Count)
                {
                    m_playlists[(int)index].Name = name;
                }
            }
        }

        internal void InvalidatePlaylist(uint index)
        {
            lock (m_lock)
            {
                if (index < m_playlists.Count)
                {
                    // Drops the playlist's cached tracks, so its next Tracks read fetches them
                    // from the player.
                    m_playlists[(int)index].Invalidate();
                }
            }
        }

        /// <summary>
        /// Builds the playlists anew from the player's.
        /// </summary>
        internal void InvalidateAllPlaylists()
        {
            lock (m_lock)
            {
                // New Playlist objects replace the old ones, so every cached track list is dropped
                // and each index matches the player's position from 0.
                m_playlists.Clear();
                for (int i = 0; i < PlaylistManager.Playlists.Count; i++)
                {
                    m_playlists.Add(new Playlist(m_library, i, PlaylistManager.Playlists[i].Name));
                }
                m_currentPlaylistValid = false;
            }
        }

        internal void SetCurrentPlaylistInvalid()
        {
            lock (m_lock)
            {
                m_currentPlaylistValid = false;
            }
        }
    }
}
