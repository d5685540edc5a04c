/*
 * Holds the component's setting names and default values, and reads and writes settings through
 * foobar2000.Config, turning every default into a string on the way. String defaults are
 * NUL-terminated UTF-8 buffers in unmanaged memory, built once when the class is first
 * initialised. GetSetting decodes them back with Module1.PtrToUtf8String, while other defaults and
 * all written values go through Convert.ToString. The native classes appear as fixed-size empty
 * structs that code only points at. foobar_preferences_page_destroyed reaches the dialog handle
 * slot that sits 24 bytes into a page instance.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace foo_touchremote
{
    /// <summary>
    /// The component's native classes and its settings' defaults. The classes are opaque blocks
    /// that managed code handles by pointer; the player calls their handlers in Module1.
    /// </summary>
    public static unsafe class foobar
    {
        /// <summary>
        /// An empty struct would measure one byte, so Size fixes sizeof and the pointer stride at
        /// four bytes. That matters wherever code steps or offsets through these blocks.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 4)]
        internal struct InitQuit { }

        [StructLayout(LayoutKind.Sequential, Size = 4)]
        internal struct PlayCallback { }

        [StructLayout(LayoutKind.Sequential, Size = 4)]
        internal struct PlaylistCallback { }

        [StructLayout(LayoutKind.Sequential, Size = 4)]
        internal struct QueueCallback { }

        [StructLayout(LayoutKind.Sequential, Size = 4)]
        internal struct PlaylistLock { }

        [StructLayout(LayoutKind.Sequential, Size = 4)]
        internal struct AutoPlaylistClient { }

        /// <summary>
        /// The player's page instance: a reference counter at offset 4 and the dialog's GCHandle
        /// at offset 24.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 28)]
        public struct PreferencesPageInstance { }

        internal static readonly sbyte* STR_DEFAULT_DISPLAY_NAME = Utf8("foobar 2000");
        internal const int DEFAULT_PORT = 7000;
        internal const bool DEFAULT_LOG_HTTP = false;
        internal const bool DEFAULT_COMPRESS_TRAFFIC = false;
        internal const bool DEFAULT_ALLOW_GUESTLOGINS = false;
        internal const bool DEFAULT_STOP_ON_PAUSE = false;
        internal static readonly sbyte* STRING_DEFAULT_SONG_TITLE_FORMAT = Utf8("%title%");
        internal static readonly sbyte* STRING_DEFAULT_SONG_ALBUM_FORMAT = Utf8("%album%");
        /// <summary>
        /// $if2 gives its first argument when that field exists and falls back to the second, so a
        /// track with no album artist shows its artist.
        /// </summary>
        internal static readonly sbyte* STRING_DEFAULT_SONG_ALBUM_ARTIST_FORMAT = Utf8("$if2(%album artist%,%artist%)");
        internal static readonly sbyte* STRING_DEFAULT_SONG_ARTIST_FORMAT = Utf8("%artist%");
        internal static readonly sbyte* STRING_DEFAULT_SONG_COMPOSER_FORMAT = Utf8("%composer%");
        internal static readonly sbyte* STRING_DEFAULT_SONG_GENRE_FORMAT = Utf8("%genre%");
        /// <summary>
        /// An unrated track formats as 0 rather than as an empty string.
        /// </summary>
        internal static readonly sbyte* STRING_DEFAULT_SONG_RATING_FORMAT = Utf8("$if2(%rating%,0)");

        /// <summary>
        /// Names of the settings in the player's configuration.
        /// </summary>
        internal const string CFG_DISPLAY_NAME = "foo_touchremote.display_name";
        internal const string CFG_PORT = "foo_touchremote.port";
        internal const string CFG_LOG_HTTP = "foo_touchremote.log_http";
        internal const string CFG_COMPRESS_TRAFFIC = "foo_touchremote.compress_traffic";
        internal const string CFG_ALLOW_GUESTLOGINS = "foo_touchremote.allow_guest_logins";
        internal const string CFG_STOP_ON_PAUSE = "foo_touchremote.stop_on_pause";
        internal const string CFG_SONG_TITLE_FORMAT = "foo_touchremote.song_title_format";
        internal const string CFG_SONG_ALBUM_FORMAT = "foo_touchremote.song_album_format";
        internal const string CFG_SONG_ALBUM_ARTIST_FORMAT = "foo_touchremote.song_album_artist_format";
        internal const string CFG_SONG_ARTIST_FORMAT = "foo_touchremote.song_artist_format";
        internal const string CFG_SONG_COMPOSER_FORMAT = "foo_touchremote.song_composer_format";
        internal const string CFG_SONG_GENRE_FORMAT = "foo_touchremote.song_genre_format";
        internal const string CFG_SONG_RATING_FORMAT = "foo_touchremote.song_rating_format";
        internal const string CFG_DATABASE_ID = "foo_touchremote.database_id";

        internal static string GetSetting(string name, sbyte* defaultValue)
        {
            // The native default is decoded afresh on each call before Config.Get sees it, so the
            // buffer itself is never handed on.
            return foobar2000.Config.Get(name, Module1.PtrToUtf8String(defaultValue));
        }

        internal static string GetSetting(string name, object defaultValue)
        {
            // Convert.ToString formats with the current culture: DEFAULT_PORT 7000 becomes "7000"
            // and DEFAULT_LOG_HTTP becomes "False". Whoever parses the stored text must accept
            // that form.
            return foobar2000.Config.Get(name, Convert.ToString(defaultValue));
        }

        internal static void SetSetting(string name, object value)
        {
            // Uses the same formatting as the object overload of GetSetting, so a stored value and
            // a default read back in one format.
            foobar2000.Config.Set(name, Convert.ToString(value));
        }

        /// <summary>
        /// Tells the player that the page's window is gone: the page instance lets go of the
        /// dialog's handle.
        /// </summary>
        internal static void foobar_preferences_page_destroyed(PreferencesPageInstance* instance)
        {
            // PreferencesPageInstance is 28 bytes long, so the 4-byte PreferencesPageRoot at
            // offset 24 fills bytes 24 to 27 and ends exactly at the block's end.
            Module1.FreePreferencesPageHandle((PreferencesPageRoot*)((byte*)instance + 24));
        }

        private static sbyte* Utf8(string text)
        {
            // The appended "\0" gives native readers their terminating zero byte; "%title%", for
            // example, becomes 7 bytes of text plus 1.
            byte[] bytes = Encoding.UTF8.GetBytes(text + "\0");
            // The garbage collector neither moves nor collects AllocHGlobal memory, so the pointer
            // kept in the static field stays valid for as long as the memory is not freed.
            IntPtr memory = Marshal.AllocHGlobal(bytes.Length);
            Marshal.Copy(bytes, 0, memory, bytes.Length);
            return (sbyte*)memory;
        }
    }
}
