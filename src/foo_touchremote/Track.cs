/*
 * Wraps one media item as an ITrack: the constructor checks its inputs, reads the tags once
 * through ReadInfo and keeps a private copy of the native handle, which Dispose or the finalizer
 * frees. Identity comes from the playback source: Equals, CompareTo and GetHashCode all defer to
 * it, and Id and PersistentId are looked up through the owning Library's IDProvider. Name
 * properties fall back to placeholder text when tags are missing. JukeboxTrack adds two entries to
 * a property dictionary through IPropertyExtender.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using TouchRemote.Interfaces;
using TouchRemote.Core.Library;

namespace foo_touchremote
{
    public partial class Track : ITrack, IArtworkSource, IDisposable
    {
        /// <summary>
        /// The playback source is checked last; a null from PlaybackSource.FromHandle in the
        /// chained constructor ends up here as an ArgumentNullException for location.
        /// </summary>
        public unsafe Track(IMediaLibrary library, NativeTrackHandle* ptr, IPlaybackSource location)
        {
            if (library == null)
            {
                throw new System.ArgumentNullException("library");
            }
            if (Module1.IsEmptyTrackHandle(ptr))
            {
                throw new System.ArgumentNullException("ptr");
            }
            if (location == null)
            {
                throw new System.ArgumentNullException("location");
            }
            // Both fields are set before Initialize, since ReadInfo casts m_library to Library to
            // register the album and artist.
            m_library = library;
            m_source = location;
            Initialize(ptr);
        }

        private void DisposeImpl()
        {
            DisposeUnmanaged();
        }

        /// <summary>
        /// A second call does nothing, because the handle is set to null once it is freed.
        /// </summary>
        unsafe private void DisposeUnmanaged()
        {
            if (p_native_handle != null)
            {
                // Which call hands the handle back depends on Module1.IsManagedHostActive; the
                // handle is disposed and deleted in both cases.
                if (Module1.IsManagedHostActive())
                {
                    Module1.ReleaseTrackHandle(p_native_handle);
                }
                else
                {
                    Module1.ForgetTrackHandle(p_native_handle);
                }
                Module1.DisposeNativeTrackHandle(p_native_handle);
                Module1.delete(p_native_handle);
                p_native_handle = null;
            }
        }

        #region ITrack Members
        /// <summary>
        /// Ids are handed out per playback source in the order they are first asked for, so the
        /// first track asked for gets 1 and a Track with an equal source reuses that number.
        /// </summary>
        public virtual int Id
        {
            get
            {
                return ((Library)m_library).Identifiers.GetId(this);
            }
        }
        /// <summary>
        /// Unlike Id, this value is computed from the path and subsong alone, so it does not depend
        /// on which tracks were seen first.
        /// </summary>
        public virtual long PersistentId
        {
            get
            {
                return ((Library)m_library).Identifiers.GetPersistentId(this);
            }
        }
        public virtual IPlaybackSource Source
        {
            get
            {
                return m_source;
            }
        }
        public virtual TimeSpan Duration
        {
            get
            {
                return m_duration;
            }
        }
        public virtual IArtist AlbumArtist
        {
            get
            {
                return m_albumArtist;
            }
        }
        public virtual IAlbum Album
        {
            get
            {
                return m_album;
            }
        }
        public virtual String Title
        {
            get
            {
                return m_title;
            }
        }
        /// <summary>
        /// Falls back from the artist tag to the album artist's name, then to the fixed text
        /// Unknown Artist; an empty tag counts as missing.
        /// </summary>
        public virtual String ArtistName
        {
            get
            {
                if (!string.IsNullOrEmpty(m_artist))
                {
                    return m_artist;
                }
                IArtist artist = m_albumArtist;
                if (artist != null)
                {
                    return artist.Name;
                }
                return "Unknown Artist";
            }
        }
        public virtual String AlbumArtistName
        {
            get
            {
                IArtist artist = m_albumArtist;
                if (artist != null)
                {
                    return artist.Name;
                }
                return "Unknown Artist";
            }
        }
        public virtual String AlbumName
        {
            get
            {
                IAlbum album = m_album;
                if (album != null)
                {
                    return album.Title;
                }
                return "Unknown Album";
            }
        }
        public virtual String GenreName
        {
            get
            {
                return m_genre;
            }
        }
        public virtual String ComposerName
        {
            get
            {
                return m_composer;
            }
        }
        public virtual int TrackNumber
        {
            get
            {
                return m_trackNumber;
            }
        }
        public virtual int DiscNumber
        {
            get
            {
                return m_discNumber;
            }
        }
        /// <summary>
        /// The same value for every track.
        /// </summary>
        public virtual byte Kind
        {
            get
            {
                return 1;
            }
        }
        public virtual Rating Rating
        {
            get
            {
                return m_rating;
            }
        }
        #endregion ITrack Members


        #region Object overrides
        public override bool Equals(object other)
        {
            // A non-ITrack argument becomes null, which is not equal.
            return Equals(other as ITrack);
        }

        [return: MarshalAs(UnmanagedType.I1)]
        public virtual bool Equals(ITrack other)
        {
            if (object.ReferenceEquals(other, null))
            {
                return false;
            }
            if (object.ReferenceEquals(other, this))
            {
                return true;
            }
            // Only Track instances can match; another ITrack implementation is never equal, even
            // with an equal source.
            Track otherTrack = other as Track;
            if (otherTrack == null)
            {
                return false;
            }
            // Equal sources make tracks equal, so an older and a newer Track for the same path and
            // subsong compare equal although they are different objects.
            return ((IEquatable<IPlaybackSource>)m_source).Equals(otherTrack.m_source);
        }

        public virtual int CompareTo(ITrack other)
        {
            if (object.ReferenceEquals(other, null))
            {
                return 1;
            }
            if (object.ReferenceEquals(other, this))
            {
                return 0;
            }
            Track otherTrack = other as Track;
            if (otherTrack == null)
            {
                // A non-Track ITrack sorts before this one, as null does.
                return 1;
            }
            return ((IComparable<IPlaybackSource>)m_source).CompareTo(otherTrack.m_source);
        }

        public override String ToString()
        {
            return string.Format("{0} - {1} - {2}", ArtistName, AlbumName, Title);
        }
        /// <summary>
        /// Hashes the source, matching Equals, so equal tracks land in the same hash bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return m_source.GetHashCode();
        }
        #endregion Object overrides

        unsafe private void Initialize(NativeTrackHandle* ptr)
        {
            // Formats are compiled before ReadInfo, which formats the item's tags with them.
            Module1.CompileTitleFormats();
            this.ReadInfo(ptr);
            NativeTrackHandle* copy = (NativeTrackHandle*)Module1.@new(4u);
            // A failed allocation leaves p_native_handle null, which DisposeUnmanaged then skips.
            p_native_handle = (copy != null)
                ? Module1.AssignNativeTrackHandle(copy, ptr)
                : null;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.I1)] bool disposing)
        {
            // Native memory is released on both paths: Dispose(true) through DisposeImpl, before
            // finalization is suppressed.
            if (disposing)
            {
                DisposeImpl();
            }
            else
            {
                DisposeUnmanaged();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, call GC.SupressFinalize to
            // take this object off the finalization queue 
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        /* private class members */
        unsafe private NativeTrackHandle* p_native_handle;
        /// <summary>
        /// Cast to Library by Id, PersistentId and ReadInfo, so it must be a Library despite its
        /// interface type.
        /// </summary>
        private IMediaLibrary m_library;
        private IPlaybackSource m_source;
        private TimeSpan m_duration;
        private Int32 m_trackNumber;
        private Int32 m_discNumber;
        private Rating m_rating;
        private IAlbum m_album;
        private IArtist m_albumArtist;
        private String m_title;
        private String m_artist;
        private String m_genre;
        private String m_composer;
    }

    /// <summary>
    /// A Track that also extends a property dictionary; construction is the same as Track's.
    /// </summary>
    public class JukeboxTrack : Track, IPropertyExtender
    {
        public unsafe JukeboxTrack(IMediaLibrary library, NativeTrackHandle* ptr, IPlaybackSource location)
            : base(library, ptr, location)
        {
        }

        public unsafe JukeboxTrack(IMediaLibrary library, NativeTrackHandle* ptr)
            : base(library, ptr)
        {
        }

       #region IPropertyExtender Members
        /// <summary>
        /// Writes its two keys on every call, replacing any values already in data under those
        /// keys.
        /// </summary>
        public virtual void Extend(IDictionary<string, object> data)
        {
			data["ceJV"] = 0;
            data["ceJC"] = true;
        }
        #endregion IPropertyExtender Members
    }
}
