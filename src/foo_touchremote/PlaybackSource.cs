/*
 * Identifies a track by the file path and subsong of its media item, with value equality, ordering
 * and hashing that treat paths case-insensitively, so hashed collections and sorted lists agree.
 */
using System;
using TouchRemote.Interfaces;

namespace foo_touchremote
{
    /// <summary>
    /// Where a track plays from: the item's path and subsong. Sources are equal and ordered by
    /// path (ignoring case, as the player's file system does) and then subsong.
    /// </summary>
    public sealed class PlaybackSource : IPlaybackSource, IEquatable<IPlaybackSource>, IComparable<IPlaybackSource>
    {
        public PlaybackSource(String path, int subsong)
        {
            Path = path;
            Subsong = subsong;
        }

        public String Path { get; }

        public int Subsong { get; }

        internal static unsafe PlaybackSource FromHandle(NativeTrackHandle* handle)
        {
            foobar2000.MediaItem item = Module1.GetMediaItem(handle);
            // A handle with no media item yields null, which Track's constructor rejects as a null
            // location.
            return (item == null) ? null : new PlaybackSource(item.Path, item.Subsong);
        }

        public bool Equals(IPlaybackSource other)
        {
            PlaybackSource source = other as PlaybackSource;
            return source != null && Subsong == source.Subsong && StringComparer.OrdinalIgnoreCase.Equals(Path, source.Path);
        }

        public int CompareTo(IPlaybackSource other)
        {
            PlaybackSource source = other as PlaybackSource;
            // A null or foreign source sorts before this one.
            if (source == null)
            {
                return 1;
            }
            // For example, C:/A.flac subsong 2 against c:/a.FLAC subsong 1 gives a path result of
            // 0, so the subsongs decide and the result is positive.
            int result = StringComparer.OrdinalIgnoreCase.Compare(Path, source.Path);
            return (result != 0) ? result : Subsong.CompareTo(source.Subsong);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IPlaybackSource);
        }

        public override int GetHashCode()
        {
            // Uses the same case-insensitive comparer as Equals, so paths that differ only in case
            // hash alike.
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Path) ^ (Subsong * 397);
        }
    }
}
