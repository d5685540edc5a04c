// Native types of the module's C++ half. Managed code only handles them by pointer, so each is
// an opaque block whose size covers the offsets the code reads.
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Without a Size, an empty C# struct measures one byte. The Size attribute fixes sizeof for each
/// of these types, and with it the stride of pointer arithmetic over them, at the stated count.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ActivePlaybackOrder_set { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ActivePlaylist_get { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct AlbumArt_extract { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CurrentPosition_set { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CurrentVolume_set { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct JukeboxPlaylistTracks_count { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct JukeboxPlaylistTracks_enum { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct JukeboxPlaylist_vote { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct PlayControl_play { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct Play_impl { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct PlaybackSource_play { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct PlaybackSource_set { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct PlaylistTracks_count { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct PlaylistTracks_enum { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct Playlist_add_tracks { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct Playlist_clear { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct Playlist_create { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct Playlist_del_tracks { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct Playlist_delete { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct Playlist_move_track { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct Playlists_enum { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct TrackRating_set { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct WindowHandle { }

/// <summary>
/// The Windows EXCEPTION_POINTERS record holds two pointers, which makes 8 bytes when pointers are
/// 4 bytes wide.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct _EXCEPTION_POINTERS { }

/// <summary>
/// 16 bytes, the size of a Windows GUID: one 4-byte part, two 2-byte parts and 8 single bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct _GUID { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct _SECURITY_ATTRIBUTES { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct _s__ThrowInfo { }

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct NativeStringBuffer { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct advconfig_branch_factory { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct advconfig_string_factory { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct autoplaylist_client_v2 { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ba { }

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct bb { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct bi { }

[StructLayout(LayoutKind.Sequential, Size = 20)]
internal struct bit_array_bittable { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct bit_array_false { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct bit_array_one { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct bit_array_true { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct bj { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct bn { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct bo { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct bp { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct bq { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct br { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct LibraryCallback { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct bt { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct bu { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct bv { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct bw { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct bx { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct cf { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct cfg_string { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ci { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct cj { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ck { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct cl { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct cm { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct cn { }

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct cq { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct file_info { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct gj { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct go { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct TrackListRoot { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ObjectRoot { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct gt { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct gu { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct TrackRoot { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct PlaylistArrayRoot { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct MediaLibraryRoot { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ha { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct hd { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct he { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct hf { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct hg { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct hh { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct TrackArrayRoot { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct PlaylistRoot { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct StringRoot { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct hl { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct TrackEnumerableRoot { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct hy { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct BitmapRoot { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ie { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ig { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ih { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ii { }

/// <summary>
/// This is the 4-byte slot that foobar.PreferencesPageInstance holds at offset 24, so bytes 24 to
/// 27 of that 28-byte block belong to it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct PreferencesPageRoot { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct initquit { }

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct iy { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct jj { }

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct jk { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct jq { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct library_callback { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct main_thread_callback { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct main_thread_callback_manager { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct metadb_handle { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct order_helper { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct playable_location { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct playable_location_impl { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct playlist_lock { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct playlist_manager { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct preferences_page_callback { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct preferences_page_instance { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct service_factory_base { }

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct t_playback_queue_item { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct titleformat_compiler { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct uCallStackTracker { }

/// <summary>
/// The nested enums are types, not fields, so they add nothing to the 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct playback_control
{
    /// <summary>
    /// Values follow declaration order from 0: track_command_play is 1 and track_command_resume is
    /// 6. Inserting or reordering members shifts every value after the change.
    /// </summary>
    internal enum t_track_command { track_command_default, track_command_play, track_command_next, track_command_prev, track_command_settrack, track_command_rand, track_command_resume }
    internal enum t_display_level { display_level_none, display_level_basic, display_level_titles, display_level_all }
    /// <summary>
    /// stop_reason_user is 0 and stop_reason_shutting_down is 3, by declaration order.
    /// </summary>
    internal enum t_stop_reason { stop_reason_user, stop_reason_eof, stop_reason_starting_another, stop_reason_shutting_down }
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct playback_queue_callback
{
    /// <summary>
    /// changed_user_added is 0, changed_user_removed 1 and changed_playback_advance 2.
    /// </summary>
    internal enum t_change_origin { changed_user_added, changed_user_removed, changed_playback_advance }
}

/// <summary>
/// __uninitialized is 0, so a zeroed or default variable of this type reads as __uninitialized.
/// </summary>
internal enum __enative_startup_state { __uninitialized, __initializing, __initialized }

namespace pfc
{
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct ak { }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct am { }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct an { }

    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct ao { }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct ap { }

    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct aq { }

    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct ar { }

    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct aw { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct ax { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct ay { }

    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct bc { }

    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct bd { }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct be { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct bit_array { }

    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct bk { }

    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct bl { }

    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct bz { }

    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct ca { }

    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct cb { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct cc { }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct cg { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct co { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct counter { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct cr { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct cs { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct ct { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct gi { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct gl { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct gm { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct gn { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct gr { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct gs { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct hm { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct hn { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct ho { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct hp { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct hq { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct hv { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct hw { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct hx { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct ib { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct ic { }

    /// <summary>
    /// Size 4 covers iz alone. Its nested structs are separate types, not fields, so t_storage's 16
    /// bytes add nothing to it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct iz
    {
        [StructLayout(LayoutKind.Sequential, Size = 4)]
        internal struct ja { }

        [StructLayout(LayoutKind.Sequential, Size = 4)]
        internal struct jb { }

        [StructLayout(LayoutKind.Sequential, Size = 16)]
        internal struct t_storage { }
    }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct jd { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct je { }

    [StructLayout(LayoutKind.Sequential, Size = 44)]
    internal struct jf { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct jg { }

    /// <summary>
    /// The 1040 bytes are jy's own size; the nested jz is a type, not a field, and isn't counted in
    /// it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 1040)]
    internal struct jy
    {
        [StructLayout(LayoutKind.Sequential, Size = 4)]
        internal struct jz { }
    }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct ka
    {
        [StructLayout(LayoutKind.Sequential, Size = 4)]
        internal struct kb { }
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct refcounted_object_root { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct sort_callback { }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct sort_callback_stabilizer { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct string_base { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct string_filename { }

}

namespace foobar2000_io
{
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct abort_callback { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct abort_callback_dummy { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct exception_io { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct exception_io_data { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct stream_reader { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct stream_writer { }
}

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct exception { }
}

namespace a
{
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct o { }
}

namespace b
{
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct LanguageSupport { }

    internal static class Progress
    {
        /// <summary>
        /// Uninitialized is 0, so default(State) and a zeroed field both read as Uninitialized.
        /// </summary>
        internal enum State { Uninitialized, Started, Finished }
    }

    internal class ThisModule { }

    /// <summary>
    /// The two constructors mirror Exception's: a message alone, or a message plus the causing
    /// exception, which is then reachable as InnerException.
    /// </summary>
    internal class ModuleLoadException : Exception
    {
        public ModuleLoadException(string message) : base(message) { }
        public ModuleLoadException(string message, Exception innerException) : base(message, innerException) { }
    }

    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        /// <summary>
        /// Keeps two failures at once. innerException goes to the base and comes back as
        /// InnerException, while nestedException is kept in NestedException, and both share one
        /// message.
        /// </summary>
        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)
            : base(message, innerException)
        {
            NestedException = nestedException;
        }

        /// <summary>
        /// A get-only auto-property, assigned only in the constructor and fixed afterwards; it
        /// holds null if the caller passed null.
        /// </summary>
        public Exception NestedException { get; }
    }

    /// <summary>
    /// Runs the handlers added to it when the domain unloads or the process exits.
    /// </summary>
    internal class ModuleUninitializer
    {
        /// <summary>
        /// A single shared instance, created when the type is first initialised; handlers are added
        /// through it.
        /// </summary>
        internal static readonly ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

        internal void AddHandler(EventHandler handler)
        {
            // Each handler joins both events, so it runs on whichever is raised, and twice if both
            // are raised in one domain. Nothing here removes a handler once added.
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }
    }
}

namespace c
{
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct main_thread_callback_release_object { }
}

namespace f
{
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct foobar2000_client_impl { }
}

namespace g
{
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct enum_items_callback_retrieve_item { }

    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct enum_items_callback_find_item { }
}
