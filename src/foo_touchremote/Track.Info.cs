using System;
using foobar2000;
using TouchRemote.Interfaces;

namespace foo_touchremote
{
    public partial class Track
    {
        /// <summary>
        /// The playback source is made from the item's path and subsong.
        /// </summary>
        public unsafe Track(IMediaLibrary library, NativeTrackHandle* ptr)
            : this(library, ptr, PlaybackSource.FromHandle(ptr))
        {
        }

        ~Track()
        {
            Dispose(false);
        }

        /// <summary>
        /// Reads the tags through the format strings of the settings; album artist and album are
        /// registered with the library so that tracks share them.
        /// </summary>
        unsafe private void ReadInfo(NativeTrackHandle* ptr)
        {
            MediaItem item = Module1.GetMediaItem(ptr);
            m_title = Module1.songTitleFormat.FormatIfFound(item);
            m_artist = Module1.songArtistFormat.FormatIfFound(item);
            m_genre = Module1.songGenreFormat.FormatIfFound(item);
            m_composer = Module1.songComposerFormat.FormatIfFound(item);
            ((Library)m_library).RegisterAlbumAndArtist(Module1.songAlbumArtistFormat.FormatIfFound(item), Module1.songAlbumFormat.FormatIfFound(item), ref m_albumArtist, ref m_album);
            m_rating = (Rating)Math.Max(0, Math.Min(5, LeadingNumber(Module1.songRatingFormat.FormatIfFound(item))));
            string number;
            m_trackNumber = item.Tags.TryGetValue("tracknumber", out number) ? LeadingNumber(number) : 0;
            m_discNumber = item.Tags.TryGetValue("discnumber", out number) ? LeadingNumber(number) : 0;
            m_duration = TimeSpan.FromSeconds(item.Length);
        }

        /// <summary>
        /// The digits a text starts with, so "3/12" gives 3; 0 when there are none.
        /// </summary>
        private static int LeadingNumber(String text)
        {
            int value = 0;
            for (int i = 0; i < text.Length && char.IsDigit(text[i]) && value < 100000; i++)
            {
                value = value * 10 + (text[i] - '0');
            }
            return value;
        }
    }
}
