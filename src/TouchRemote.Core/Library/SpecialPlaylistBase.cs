/*
 * Supplies library playlists beyond the player's own. The abstract base hands each instance a
 * process-unique Id, derives a PersistentId from that Id and the type, and counts tracks through
 * Tracks, which subclasses compute. The kind playlists keep the library's tracks whose Kind byte
 * matches theirs. Artist and Album only carry a name or title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TouchRemote.Interfaces;

namespace TouchRemote.Core.Library
{
    /// <summary>
    /// A playlist the library shows besides the player's own: its tracks are worked out from the
    /// library by the subclass.
    /// </summary>
    public abstract class SpecialPlaylistBase : IPlaylist, IPropertyExtender, IDisposable
    {
        /// <summary>
        /// Shared by all instances. Interlocked.Increment makes the first id 101 and keeps ids
        /// unique even when playlists are built on several threads at once.
        /// </summary>
        private static int s_lastId = 100;
        private readonly int m_id;
        private readonly PlaylistType m_type;
        private String m_name;

        protected SpecialPlaylistBase(IMediaLibrary library, PlaylistType type, String name)
        {
            Library = library;
            m_type = type;
            m_name = name;
            m_id = Interlocked.Increment(ref s_lastId);
        }

        public IMediaLibrary Library { get; }

        public virtual int Id
        {
            get { return m_id; }
        }

        public virtual long PersistentId
        {
            // Puts the type in the high 32 bits and the id in the low 32. The (uint) cast stops a
            // negative id from sign-extending over the type bits. For example, type 3 with id 101
            // gives 0x0000000300000065.
            get { return ((long)m_type << 32) | (uint)m_id; }
        }

        public virtual String Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public virtual PlaylistType Type
        {
            get { return m_type; }
        }

        public virtual int TrackCount
        {
            // Evaluates Tracks afresh on every read, so a kind playlist filters the whole library
            // each time.
            get { return Tracks.Count(); }
        }

        public abstract IEnumerable<ITrack> Tracks { get; }

        public virtual void Extend(IDictionary<String, object> data)
        {
        }

        public virtual void Dispose()
        {
        }
    }

    /// <summary>
    /// The library's tracks of one media kind.
    /// </summary>
    public abstract class KindPlaylist : SpecialPlaylistBase
    {
        private readonly byte m_kind;

        protected KindPlaylist(IMediaLibrary library, PlaylistType type, String name, byte kind)
            : base(library, type, name)
        {
            m_kind = kind;
        }

        public override IEnumerable<ITrack> Tracks
        {
            // ToList takes a snapshot, so later library changes do not reach a list that was
            // already returned.
            get { return Library.Tracks.Where(t => t.Kind == m_kind).ToList(); }
        }
    }

    public class MusicPlaylist : KindPlaylist
    {
        public MusicPlaylist(IMediaLibrary library, String name)
            : base(library, PlaylistType.Music, name, 1)
        {
        }
    }

    public class MoviesPlaylist : KindPlaylist
    {
        public MoviesPlaylist(IMediaLibrary library, String name)
            : base(library, PlaylistType.Movies, name, 2)
        {
        }
    }

    public class Artist : IArtist
    {
        public Artist(IMediaLibrary library, String name)
        {
            Name = name;
        }

        public String Name { get; }
    }

    public class Album : IAlbum
    {
        public Album(IMediaLibrary library, IArtist artist, String title)
        {
            Title = title;
        }

        public String Title { get; }
    }
}
