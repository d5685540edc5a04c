/*
 * Keeps an in-memory media library: one track per playback source, a case-insensitive registry of
 * artists with their albums, and fixed Music and Movies playlists, while the jukebox stays null.
 * AddTrack turns a native handle into a track through ManagedHost and stores it only if it is a
 * different instance. If the replaced track was the host's current track, the host is pointed at
 * the new one. BeginRead and BeginWrite wrap one shared ReaderWriterLockSlim. Of the dictionary
 * operations here, only RemoveTrackCore takes that lock itself.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using TouchRemote.Core.Library;
using TouchRemote.Core.Misc;
using TouchRemote.Interfaces;

namespace foo_touchremote
{
    public class Library : IMediaLibrary, IPropertyExtender
    {
        /// <summary>
        /// The lock is created with NoRecursion, so a thread already holding it must not request it
        /// again.
        /// </summary>
        private ReaderWriterLockSlim m_lockObject;
        /// <summary>
        /// Entries are keyed by playback source. A later AddTrack for the same source replaces the
        /// earlier track.
        /// </summary>
        private Dictionary<IPlaybackSource, ITrack> m_tracks;
        /// <summary>
        /// Artist names are compared ignoring case under the invariant culture, so "Abba" and
        /// "ABBA" share one entry.
        /// </summary>
        private Dictionary<String, AAEntry> m_artists;
        private IPlaylist m_musicPlaylist;
        private IPlaylist m_moviesPlaylist;
        private IPlaylist m_tvShowsPlaylist;
        private IPlaylist m_jukeboxPlaylist;
        private IDProvider m_idProvider;

        public Library()
        {
            m_tracks = new Dictionary<IPlaybackSource, ITrack>();
            m_artists = new Dictionary<String, AAEntry>(StringComparer.InvariantCultureIgnoreCase);
            m_musicPlaylist = new MusicPlaylist(this, "Music");
            m_moviesPlaylist = new MoviesPlaylist(this, "Movies");
            m_jukeboxPlaylist = null;
            m_idProvider = new IDProvider(this);
            m_lockObject = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
        }

        #region IMediaLibrary Members
        public virtual int Id
        {
            get
            {
                // The Id is a constant 100, and it also serves as the hash code.
                return 100;
            }
        }
        public virtual long PersistentId
        {
            get
            {
                return ManagedHost.Instance.DatabaseId;
            }
        }
        public virtual void Extend(IDictionary<String, object> data)
        {
            data["abpl"] = true;
        }
        public virtual IEnumerable<ITrack> Tracks
        {
            get
            {
                // This returns the live Values collection, not a copy. Enumerating it while
                // AddTrack or RemoveTrackCore changes the dictionary makes Dictionary throw
                // InvalidOperationException.
                return m_tracks.Values;
            }
        }
        public virtual IEnumerable<IAlbum> Albums
        {
            get
            {
                return null;
            }
        }
        public virtual IEnumerable<IArtist> Artists
        {
            get
            {
                return null;
            }
        }
        public virtual String Name
        {
            get
            {
                return "_MediaLibrary_";
            }
            // The setter ignores the value, so Name stays "_MediaLibrary_".
            set
            {
            }
        }
        public virtual PlaylistType Type
        {
            get
            {
                return PlaylistType.All;
            }
        }
        public virtual int TrackCount
        {
            get
            {
                return m_tracks.Count;
            }
        }
        public virtual IPlaylist Music
        {
            get
            {
                return m_musicPlaylist;
            }
        }
        public virtual IPlaylist Podcasts
        {
            get
            {
                return null;
            }
        }
        public virtual IPlaylist Videos
        {
            get
            {
                return m_moviesPlaylist;
            }
        }
        public virtual IPlaylist AudioBooks
        {
            get
            {
                return null;
            }
        }
        public virtual IPlaylist Jukebox
        {
            get
            {
                return m_jukeboxPlaylist;
            }
        }
        #endregion IMediaLibrary Members


        #region Object overrides
        public override bool Equals(object other)
        {
            // A non-IPlaylist argument becomes null, which is not equal.
            return Equals(other as IPlaylist);
        }

        [return: MarshalAs(UnmanagedType.I1)]
        public virtual bool Equals(IPlaylist other)
        {
            // Equality is by reference only, and a null argument gives false.
            if (object.ReferenceEquals(other, null))
            {
                return false;
            }
            return object.ReferenceEquals(other, this);
        }

        public override String ToString()
        {
            return this.Name;
        }
        public override int GetHashCode()
        {
            // A constant hash agrees with reference equality, because equal objects always share
            // Id 100.
            return Id;
        }
        #endregion Object overrides

        /// <summary>
        /// Each call wraps the shared lock in a new object (false for read, true for write) meant
        /// to be disposed by a using block, as RemoveTrackCore does.
        /// </summary>
        public virtual IDisposable BeginRead()
        {
            return new ReadWriteLock(m_lockObject, false);
        }
        public virtual IDisposable BeginWrite()
        {
            return new ReadWriteLock(m_lockObject, true);
        }

        internal IDProvider Identifiers
        {
            get
            {
                return m_idProvider;
            }
        }

        unsafe internal void AddTrack(NativeTrackHandle* handle)
        {
            // Empty handles return before any call to the host.
            if (Module1.IsEmptyTrackHandle(handle))
            {
                return;
            }
            ITrack track = null;
            try
            {
                track = ManagedHost.Instance.GetUpdatedTrack(handle);
                ITrack old = null;
                if (!m_tracks.TryGetValue(track.Source, out old))
                {
                    old = null;
                }
                // If the host returns the instance already stored, nothing changes and the current
                // track is left alone.
                if (!object.ReferenceEquals(track, old))
                {
                    m_tracks[track.Source] = track;
                    // This keeps the host's CurrentTrack from still pointing at the replaced
                    // object after a track for the same source is swapped in.
                    if (!object.ReferenceEquals(old, null) && ManagedHost.Instance.CurrentTrack == old)
                    {
                        ManagedHost.Instance.SetCurrentTrack(track);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged as text, so one bad track doesn't stop
                // the others from being added.
                Module1.LogError(ex.ToString());
            }
        }

        internal ITrack GetTrackCore(IPlaybackSource key)
        {
            ITrack track = null;
            if (key == null)
            {
                // A null key is rejected before the lookup, because Dictionary throws
                // ArgumentNullException for null keys.
                return null;
            }
            if (m_tracks.TryGetValue(key, out track))
            {
                return track;
            }
            return null;
        }

        internal void RemoveTrackCore(IPlaybackSource key)
        {
            if (key != null)
            {
                // Removal happens under the write lock. Null keys are ignored without taking it.
                using (IDisposable disposable = BeginWrite())
                {
                    m_tracks.Remove(key);
                }
            }
        }

        internal void RegisterAlbumAndArtist(String artistName, String albumName, ref IArtist artist, ref IAlbum album)
        {
            AAEntry entry = null;
            IAlbum alb = null;
            // Both outputs are cleared first. An empty artist name leaves both null, and an empty
            // album name yields only the artist.
            artist = null;
            album = null;
            if (string.IsNullOrEmpty(artistName))
            {
                return;
            }
            if (!m_artists.TryGetValue(artistName, out entry))
            {
                // The first sighting of a name creates the Artist. Later calls with any casing
                // reuse the same object.
                entry = new AAEntry(new Artist(this, artistName));
                m_artists[artistName] = entry;
            }
            artist = entry.Artist;
            if (string.IsNullOrEmpty(albumName))
            {
                return;
            }
            // Albums are kept per artist, so the same album name under two artists gives two Album
            // objects.
            if (!entry.Albums.TryGetValue(albumName, out alb))
            {
                alb = new Album(this, entry.Artist, albumName);
                entry.Albums[albumName] = alb;
            }
            album = alb;
        }

        /// <summary>
        /// Pairs one artist with a case-insensitive dictionary of that artist's albums by name.
        /// </summary>
        private class AAEntry
        {
            private IArtist m_artist;
            private Dictionary<String, IAlbum> m_albums;

            public AAEntry(IArtist artist)
            {
                m_artist = artist;
                m_albums = new Dictionary<String, IAlbum>(StringComparer.InvariantCultureIgnoreCase);
            }

            public IArtist Artist
            {
                get
                {
                    return m_artist;
                }
            }

            public Dictionary<String, IAlbum> Albums
            {
                get
                {
                    return m_albums;
                }
            }
        }
    }
}
