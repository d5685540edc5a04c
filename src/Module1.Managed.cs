using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using foobar2000;
using foo_touchremote;

/// <summary>
/// Native-half members that the component's jobs reach, working with the player's services. A
/// NativeTrackHandle slot holds the player's item id; 0 is no item.
/// </summary>
internal partial class Module1
{
	/// <summary>
	/// The name this component's playlist locks carry.
	/// </summary>
	internal const string ComponentName = "foo_touchremote";

	private unsafe static sbyte* modulePath;

	internal static TitleFormat songTitleFormat;
	internal static TitleFormat songArtistFormat;
	internal static TitleFormat songAlbumFormat;
	internal static TitleFormat songAlbumArtistFormat;
	internal static TitleFormat songGenreFormat;
	internal static TitleFormat songComposerFormat;
	internal static TitleFormat songRatingFormat;

	internal static void LogMessage(string message)
	{
		PlayerConsole.Print(message);
	}

	internal static void LogError(string message)
	{
		PlayerConsole.Error(message);
	}

	internal static void Log(string message)
	{
		PlayerConsole.Print(message);
	}

	/// <summary>
	/// The component's own file path as NUL-terminated UTF-8, made once.
	/// </summary>
	internal unsafe static sbyte* GetModulePath()
	{
		if (modulePath == null)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(typeof(Module1).Assembly.Location + "\0");
			IntPtr memory = Marshal.AllocHGlobal(bytes.Length);
			Marshal.Copy(bytes, 0, memory, bytes.Length);
			modulePath = (sbyte*)memory;
		}
		return modulePath;
	}

	internal unsafe static MediaItem GetMediaItem(NativeTrackHandle* e)
	{
		return MediaItem.FromId(*(int*)e);
	}

	internal unsafe static NativeTrackHandle HandleOf(MediaItem item)
	{
		NativeTrackHandle handle;
		*(int*)&handle = item.Id;
		return handle;
	}

	/// <summary>
	/// True when there is no handle or it holds no item.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsEmptyTrackHandle(NativeTrackHandle* e)
	{
		return e == null || *(int*)e == 0;
	}

	internal unsafe static NativeTrackHandle* AssignNativeTrackHandle(NativeTrackHandle* e, NativeTrackHandle* n)
	{
		*(int*)e = *(int*)n;
		return e;
	}

	internal unsafe static void DisposeNativeTrackHandle(NativeTrackHandle* e)
	{
		*(int*)e = 0;
	}

	/// <summary>
	/// Releases a track's copy of its handle through the player while it runs.
	/// </summary>
	internal unsafe static void ReleaseTrackHandle(NativeTrackHandle* e)
	{
		DisposeNativeTrackHandle(e);
	}

	/// <summary>
	/// Once the player is gone there is no one to release to: the copy only forgets the item.
	/// </summary>
	internal unsafe static void ForgetTrackHandle(NativeTrackHandle* e)
	{
		ClearNativeTrackHandle(e);
	}

	/// <summary>
	/// Compiles the format strings of the settings that Track.ReadInfo reads through, once; a
	/// stored format that doesn't compile falls back to its default.
	/// </summary>
	internal unsafe static void CompileTitleFormats()
	{
		if (songTitleFormat != null)
		{
			return;
		}
		songArtistFormat = CompileSetting(foobar.CFG_SONG_ARTIST_FORMAT, foobar.STRING_DEFAULT_SONG_ARTIST_FORMAT);
		songAlbumFormat = CompileSetting(foobar.CFG_SONG_ALBUM_FORMAT, foobar.STRING_DEFAULT_SONG_ALBUM_FORMAT);
		songAlbumArtistFormat = CompileSetting(foobar.CFG_SONG_ALBUM_ARTIST_FORMAT, foobar.STRING_DEFAULT_SONG_ALBUM_ARTIST_FORMAT);
		songGenreFormat = CompileSetting(foobar.CFG_SONG_GENRE_FORMAT, foobar.STRING_DEFAULT_SONG_GENRE_FORMAT);
		songComposerFormat = CompileSetting(foobar.CFG_SONG_COMPOSER_FORMAT, foobar.STRING_DEFAULT_SONG_COMPOSER_FORMAT);
		songRatingFormat = CompileSetting(foobar.CFG_SONG_RATING_FORMAT, foobar.STRING_DEFAULT_SONG_RATING_FORMAT);
		songTitleFormat = CompileSetting(foobar.CFG_SONG_TITLE_FORMAT, foobar.STRING_DEFAULT_SONG_TITLE_FORMAT);
	}

	private unsafe static TitleFormat CompileSetting(string name, sbyte* defaultValue)
	{
		TitleFormat script;
		string error;
		if (!TitleFormat.TryCompile(foobar.GetSetting(name, defaultValue), out script, out error))
		{
			LogError(name + ": " + error);
			TitleFormat.TryCompile(PtrToUtf8String(defaultValue), out script, out error);
		}
		return script;
	}

	/// <summary>
	/// The playlists this component locks as its own are left out of what remotes see.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsIgnoredPlaylist(uint p_playlist)
	{
		return p_playlist < PlaylistManager.Playlists.Count && PlaylistManager.Playlists[(int)p_playlist].LockOwner == ComponentName;
	}

	/// <summary>
	/// Sets up the jukebox's track enumerator in its 24 bytes: it reads the queue from the first
	/// entry.
	/// </summary>
	internal unsafe static JukeboxPlaylistTracks_enum* InitializeJukeboxPlaylistTracksEnum(JukeboxPlaylistTracks_enum* e)
	{
		ClearFunctor(e);
		return e;
	}

	/// <summary>
	/// The player's playback queue from entry `start`, in order, as the jukebox's tracks; the
	/// enumerator's memory is freed after.
	/// </summary>
	internal unsafe static List<TouchRemote.Interfaces.ITrack> EnumerateJukeboxPlaylistTracks(JukeboxPlaylistTracks_enum* e, JukeboxPlaylist playlist, int start)
	{
		List<TouchRemote.Interfaces.ITrack> tracks = new List<TouchRemote.Interfaces.ITrack>();
		try
		{
			MediaItem[] queue;
			lock (PlaybackQueue.Items)
			{
				queue = PlaybackQueue.Items.ToArray();
			}
			for (int i = start; i < queue.Length; i++)
			{
				NativeTrackHandle handle = HandleOf(queue[i]);
				tracks.Add(new JukeboxTrack(playlist.Library, &handle));
			}
		}
		finally
		{
			delete(e);
		}
		return tracks;
	}

	internal unsafe static JukeboxPlaylist_vote* InitializeJukeboxPlaylistVote(JukeboxPlaylist_vote* e)
	{
		ClearFunctor(e);
		return e;
	}

	/// <summary>
	/// Queues the track's item at the end of the player's playback queue; the vote's memory is
	/// freed after.
	/// </summary>
	internal unsafe static void InvokeJukeboxPlaylistVote(JukeboxPlaylist_vote* e, JukeboxPlaylist playlist, TouchRemote.Interfaces.ITrack track)
	{
		try
		{
			PlaybackSource source = (PlaybackSource)track.Source;
			PlaybackQueue.Add(MediaItem.Get(source.Path, source.Subsong));
		}
		finally
		{
			delete(e);
		}
	}

	/// <summary>
	/// Tells the player that its Preferences page's state changed; the player then asks the page
	/// for its state.
	/// </summary>
	internal unsafe static void OnPreferencesPageStateChanged(preferences_page_callback* e)
	{
		PreferencesPageCallback.OnStateChanged((IntPtr)e);
	}

	private unsafe static void ClearFunctor(void* e)
	{
		for (int i = 0; i < 24; i++)
		{
			((byte*)e)[i] = 0;
		}
	}
}
