/*
 * Declares the contracts a player component fills in for the remote-control core: tracks,
 * playlists, albums, artists and the library, plus the playlist kinds and star ratings they
 * report.
 */
using System;
using System.Collections.Generic;

namespace TouchRemote.Interfaces
{
    public enum PlaylistType
    {
        All,
        Music,
        Movies,
        Jukebox,
        Playlist
    }

    /// <summary>
    /// Ordinal values run from 0 for None to 5 for FiveStars, so a star count casts straight to a
    /// member; Track clamps its parsed rating to 0–5 before the cast.
    /// </summary>
    public enum Rating
    {
        None,
        OneStar,
        TwoStars,
        ThreeStars,
        FourStars,
        FiveStars
    }

    /// <summary>
    /// Where a track is played from; implementations compare and order by value.
    /// </summary>
    public interface IPlaybackSource
    {
    }

    public interface IArtworkSource
    {
    }

    /// <summary>
    /// Implementations add or overwrite entries in the given dictionary; JukeboxTrack, for one,
    /// sets two keys on every call.
    /// </summary>
    public interface IPropertyExtender
    {
        void Extend(IDictionary<String, object> data);
    }

    public interface IArtist
    {
        String Name { get; }
    }

    public interface IAlbum
    {
        String Title { get; }
    }

    public interface ITrack
    {
        int Id { get; }
        long PersistentId { get; }
        IPlaybackSource Source { get; }
        TimeSpan Duration { get; }
        IArtist AlbumArtist { get; }
        IAlbum Album { get; }
        String Title { get; }
        String ArtistName { get; }
        String AlbumArtistName { get; }
        String AlbumName { get; }
        String GenreName { get; }
        String ComposerName { get; }
        int TrackNumber { get; }
        int DiscNumber { get; }
        byte Kind { get; }
        Rating Rating { get; }
    }

    public interface IPlaylist
    {
        int Id { get; }
        long PersistentId { get; }
        String Name { get; set; }
        PlaylistType Type { get; }
        int TrackCount { get; }
        IEnumerable<ITrack> Tracks { get; }
    }

    public interface IJukeboxPlaylist : IPlaylist
    {
        void Vote(ITrack track);
    }

    /// <summary>
    /// A library is itself a playlist and a property extender, and exposes its subsets, such as
    /// Music and Jukebox, as further playlists.
    /// </summary>
    public interface IMediaLibrary : IPlaylist, IPropertyExtender
    {
        IEnumerable<IAlbum> Albums { get; }
        IEnumerable<IArtist> Artists { get; }
        IPlaylist Music { get; }
        IPlaylist Podcasts { get; }
        IPlaylist Videos { get; }
        IPlaylist AudioBooks { get; }
        IPlaylist Jukebox { get; }
    }
}
