// Stand-in for the foobar2000 player (a host program, not rebuilt here). It loads the component
// from its components folder and starts it as the player does, then turns each typed command
// into the player event it stands for, calls the component's handler for it and prints what the
// component now holds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using foo_touchremote;
using TouchRemote.Core;
using TouchRemote.Interfaces;

namespace foobar2000.Player
{
    internal static unsafe class Program
    {
        private const string Help = @"commands:
  help                               this list
  quit                               quit the player
  lib                                the component's library
  lib add <path> [name=value ...]    add an item to the media library (length=<seconds>)
  lib change <path> name=value ...   change an item's tags (an empty value removes one)
  lib remove <path>                  remove an item from the media library
  play <path>                        play an item
  pause                              pause or resume
  seek <seconds>                     seek
  time <seconds>                     a playback time tick
  volume <dB>                        set the volume (0 the loudest)
  stop                               stop playback
  order <index>                      set the playback order
  state                              the component's playback state, playlists and revisions
  pl new <name>                      add a playlist
  pl rename <index> <name>           rename a playlist (a locked one refuses)
  pl remove <index>                  remove a playlist
  pl move <from> <to>                move a playlist
  pl activate <index>                make a playlist active
  pl add <index> <path> [<path> ...] add items to a playlist (a locked one refuses)
  pl lock <index>                    lock a playlist as the component's own (it is left out)
  queue <path>                       add an item to the playback queue
  jukebox                            the playback queue as the component's jukebox sees it
  vote <track id>                    vote a library track into the jukebox
  prefs                              open the Preferences
A path may end in #<n> for subsong n; quote words that hold spaces.";

        private static string ComponentPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "components", "foo_touchremote", "foo_touchremote.dll"); }
        }

        [STAThread]
        private static int Main(string[] args)
        {
            AppDomain.CurrentDomain.AssemblyResolve += ResolveComponent;
            Start();
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                List<string> words = Split(line);
                if (words.Count == 0 || words[0].StartsWith("#"))
                {
                    continue;
                }
                if (words[0] == "quit")
                {
                    break;
                }
                try
                {
                    Run(words);
                }
                catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is IndexOutOfRangeException || ex is InvalidOperationException)
                {
                    Console.WriteLine("error: " + ex.Message + " (type help for the commands)");
                }
            }
            Quit();
            return 0;
        }

        /// <summary>
        /// The component loads from its folder; what it needs beside it, its own resolve finds.
        /// </summary>
        private static Assembly ResolveComponent(object sender, ResolveEventArgs e)
        {
            return new AssemblyName(e.Name).Name == "foo_touchremote" ? Assembly.LoadFile(ComponentPath) : null;
        }

        /// <summary>
        /// As the player loads a component: its managed event handlers, the client's services,
        /// the queue callback, then the init handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Start()
        {
            Console.WriteLine("foobar2000 stand-in, profile " + Profile.Folder + ", component " + ComponentPath);
            Module1.RegisterManagedEventHandlers();
            Module1.SetManagedFlag(null, true);
            PlaybackQueue.Changed += OnQueueChanged;
            Module1.OnManagedInit(null);
            Console.WriteLine("started; type help for the commands");
        }

        private static void OnQueueChanged()
        {
            Module1.OnPlaybackQueueChanged(null, playback_queue_callback.t_change_origin.changed_user_added);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Quit()
        {
            Module1.OnManagedQuit(null);
            Module1.SetManagedFlag(null, false);
            Console.WriteLine("quit");
        }

        private static void Run(List<string> w)
        {
            switch (w[0])
            {
                case "help":
                    Console.WriteLine(Help);
                    return;
                case "lib":
                    if (w.Count > 1)
                    {
                        Library(w);
                    }
                    PrintLibrary();
                    return;
                case "play":
                    MediaItem item = Item(w[1]);
                    Playback.NowPlaying = item;
                    Playback.IsPlaying = true;
                    Playback.IsPaused = false;
                    Playback.Position = 0;
                    Module1.OnPlaybackCommand(null, playback_control.t_track_command.track_command_play, false);
                    NativeTrackHandle handle = Module1.HandleOf(item);
                    Module1.OnPlaybackNewTrack(null, &handle);
                    break;
                case "pause":
                    Playback.IsPaused = !Playback.IsPaused;
                    Module1.OnPlaybackPauseChanged(null, Playback.IsPaused);
                    break;
                case "seek":
                    Playback.Position = Number(w[1]);
                    Module1.OnPlaybackSeek(null, Playback.Position);
                    break;
                case "time":
                    Playback.Position = Number(w[1]);
                    Module1.OnPlaybackTimeUpdated(null, Playback.Position);
                    break;
                case "volume":
                    Playback.Volume = (float)Number(w[1]);
                    Module1.OnPlaybackVolumeChanged(null, Playback.Volume);
                    break;
                case "stop":
                    Playback.IsPlaying = false;
                    Playback.IsPaused = false;
                    Playback.NowPlaying = null;
                    Module1.OnPlaybackStop(null, playback_control.t_stop_reason.stop_reason_user);
                    break;
                case "order":
                    PlaylistManager.PlaybackOrder = Index(w[1], PlaylistManager.PlaybackOrderNames.Length);
                    Module1.OnPlaybackOrderChanged(null, (uint)PlaylistManager.PlaybackOrder);
                    break;
                case "state":
                    break;
                case "pl":
                    Playlists(w);
                    break;
                case "queue":
                    PlaybackQueue.Add(Item(w[1]));
                    break;
                case "jukebox":
                case "vote":
                    Jukebox(w);
                    return;
                case "prefs":
                    System.Windows.Forms.Application.Run(new PreferencesWindow());
                    return;
                default:
                    throw new FormatException("unknown command " + w[0]);
            }
            PrintState();
        }

        private static void Library(List<string> w)
        {
            MediaItem item = Item(w[2]);
            for (int i = 3; i < w.Count; i++)
            {
                int eq = w[i].IndexOf('=');
                if (eq <= 0)
                {
                    throw new FormatException("expected name=value: " + w[i]);
                }
                string name = w[i].Substring(0, eq);
                string value = w[i].Substring(eq + 1);
                if (name == "length")
                {
                    item.SetLength(Number(value));
                }
                else
                {
                    item.SetTag(name, value);
                }
            }
            NativeTrackHandle handle = Module1.HandleOf(item);
            switch (w[1])
            {
                case "add":
                    if (!MediaLibrary.Items.Contains(item))
                    {
                        MediaLibrary.Items.Add(item);
                    }
                    Module1.OnLibraryItemsAdded(null, &handle, 1);
                    break;
                case "change":
                    Module1.OnLibraryItemsModified(null, &handle, 1);
                    break;
                case "remove":
                    MediaLibrary.Items.Remove(item);
                    Module1.OnLibraryItemsRemoved(null, &handle, 1);
                    break;
                default:
                    throw new FormatException("unknown command lib " + w[1]);
            }
        }

        private static void Playlists(List<string> w)
        {
            List<foobar2000.Playlist> playlists = PlaylistManager.Playlists;
            switch (w[1])
            {
                case "new":
                    playlists.Add(new foobar2000.Playlist(w[2]));
                    fixed (byte* name = Utf8(w[2]))
                    {
                        Module1.OnPlaylistAdded(null, (uint)playlists.Count - 1, (sbyte*)name, (uint)Encoding.UTF8.GetByteCount(w[2]));
                    }
                    break;
                case "rename":
                    int index = Index(w[2], playlists.Count);
                    uint length = (uint)Encoding.UTF8.GetByteCount(w[3]);
                    fixed (byte* name = Utf8(w[3]))
                    {
                        if (Locked(playlists[index], RenameFlag) && !Module1.TryRenamePlaylist(null, (sbyte*)name, length))
                        {
                            throw Refused(index);
                        }
                        playlists[index].Name = w[3];
                        Module1.OnPlaylistRenamed(null, (uint)index, (sbyte*)name, length);
                    }
                    break;
                case "remove":
                    index = Index(w[2], playlists.Count);
                    playlists.RemoveAt(index);
                    if (PlaylistManager.ActivePlaylist >= index)
                    {
                        PlaylistManager.ActivePlaylist--;
                    }
                    Module1.OnPlaylistSelectionPreview(null, null, (uint)playlists.Count + 1, (uint)playlists.Count);
                    Module1.OnAllPlaylistItemsRemoved(null, null, (uint)playlists.Count + 1, (uint)playlists.Count);
                    break;
                case "move":
                    index = Index(w[2], playlists.Count);
                    int to = Index(w[3], playlists.Count);
                    foobar2000.Playlist moved = playlists[index];
                    foobar2000.Playlist active = PlaylistManager.ActivePlaylist >= 0 ? playlists[PlaylistManager.ActivePlaylist] : null;
                    playlists.RemoveAt(index);
                    playlists.Insert(to, moved);
                    PlaylistManager.ActivePlaylist = playlists.IndexOf(active);
                    // The order sent is always 0 to count-1, whatever the move; for example, "pl
                    // move 0 2" over three playlists still sends {0,1,2}. foobar2000's reorder
                    // callback receives the permutation instead, listing for each new position the
                    // old index of the playlist now there.
                    uint[] order = Enumerable.Range(0, playlists.Count).Select(i => (uint)i).ToArray();
                    fixed (uint* p = order)
                    {
                        Module1.OnPlaylistsReordered(null, p, (uint)order.Length);
                    }
                    break;
                case "activate":
                    index = Index(w[2], playlists.Count);
                    int old = PlaylistManager.ActivePlaylist;
                    PlaylistManager.ActivePlaylist = index;
                    Module1.OnActivePlaylistChanged(null, (uint)old, (uint)index);
                    break;
                case "add":
                    index = Index(w[2], playlists.Count);
                    int start = playlists[index].Items.Count;
                    // Only the start index reaches the lock. foobar2000 also hands a playlist lock
                    // the tracks being added and their selection, which this stub passes as null.
                    if (Locked(playlists[index], AddItemsFlag) && !Module1.TryAddPlaylistItems(null, (uint)start, null, null))
                    {
                        throw Refused(index);
                    }
                    for (int i = 3; i < w.Count; i++)
                    {
                        playlists[index].Items.Add(Item(w[i]));
                    }
                    // Sends null where foobar2000's items-added callback passes the added tracks
                    // and their selection mask, so the handler learns only the playlist and the
                    // first new index.
                    Module1.OnPlaylistItemsAdded(null, (uint)index, (uint)start, null, null);
                    break;
                case "lock":
                    index = Index(w[2], playlists.Count);
                    playlists[index].LockOwner = Module1.ComponentName;
                    Module1.OnPlaylistLockStateChanged(null, (uint)index, true);
                    break;
                default:
                    throw new FormatException("unknown command pl " + w[1]);
            }
        }

        /// <summary>The playlist lock's flag bits for adding items and for renaming.</summary>
        private const uint AddItemsFlag = 1, RenameFlag = 16;

        /// <summary>
        /// As the player asks before an edit: whether the component holds the playlist's lock and
        /// the lock's flags name the edit, so that the lock must allow it.
        /// </summary>
        private static bool Locked(foobar2000.Playlist playlist, uint flag)
        {
            return playlist.LockOwner == Module1.ComponentName && (Module1.GetPlaylistLockFlags(null) & flag) != 0;
        }

        private static InvalidOperationException Refused(int index)
        {
            return new InvalidOperationException("playlist " + index + " is locked: its lock refuses the edit");
        }

        /// <summary>
        /// The component's jukebox over its library: a vote, then the queue it lists.
        /// </summary>
        private static void Jukebox(List<string> w)
        {
            JukeboxPlaylist jukebox = new JukeboxPlaylist(ManagedHost.Instance.MediaLibrary, "Jukebox");
            if (w[0] == "vote")
            {
                int id = Index(w[1], int.MaxValue);
                ITrack track = ManagedHost.Instance.MediaLibrary.Tracks.FirstOrDefault(t => t.Id == id);
                if (track == null)
                {
                    throw new ArgumentException("no library track has id " + id);
                }
                jukebox.Vote(track);
            }
            foreach (ITrack track in jukebox.Tracks)
            {
                Console.WriteLine("queued {0}: {1}", track.Id, track);
            }
            Dictionary<string, object> data = new Dictionary<string, object>();
            jukebox.Extend(data);
            Console.WriteLine("jukebox: {0} tracks{1}", jukebox.TrackCount, data.ContainsKey("ceJI") ? ", ceJI=" + data["ceJI"] : "");
            jukebox.Dispose();
        }

        private static void PrintState()
        {
            ManagedHost host = ManagedHost.Instance;
            Console.WriteLine("playback: {0}{1} position={2} volume={3} order={4} track={5}",
                host.IsPlaying ? "playing" : "stopped", host.IsPaused ? " paused" : "",
                host.CurrentPosition.ToString(CultureInfo.InvariantCulture), host.CurrentVolume.ToString(CultureInfo.InvariantCulture),
                PlaylistManager.PlaybackOrderNames[host.CurrentPlaybackOrder], host.CurrentTrack == null ? "none" : host.CurrentTrack.ToString());
            foreach (foo_touchremote.Playlist playlist in host.Playlists)
            {
                Console.WriteLine("playlist {0}: {1} ({2} tracks){3}", playlist.Index, playlist.Name, playlist.TrackCount,
                    playlist == host.CurrentPlaylist ? " active" : "");
            }
            Console.WriteLine("revisions: state {0}, database {1}", SessionManager.StateRevision, SessionManager.DatabaseRevision);
        }

        private static void PrintLibrary()
        {
            List<ITrack> tracks = ManagedHost.Instance.MediaLibrary.Tracks.OrderBy(t => t.Id).ToList();
            foreach (ITrack track in tracks)
            {
                Console.WriteLine("track {0}: {1}", track.Id, track);
            }
            Console.WriteLine("tracks: {0}", tracks.Count);
            Console.WriteLine("artists: {0}", string.Join(", ", tracks.Select(t => t.AlbumArtist).Where(a => a != null).Distinct().Select(a => a.Name)));
            Console.WriteLine("albums: {0}", string.Join(", ", tracks.Select(t => t.Album).Where(a => a != null).Distinct().Select(a => a.Title)));
            Console.WriteLine("revisions: state {0}, database {1}", SessionManager.StateRevision, SessionManager.DatabaseRevision);
        }

        /// <summary>The item at a path, with an optional #subsong at its end.</summary>
        private static MediaItem Item(string path)
        {
            int hash = path.LastIndexOf('#');
            int subsong;
            if (hash > 0 && int.TryParse(path.Substring(hash + 1), NumberStyles.None, CultureInfo.InvariantCulture, out subsong))
            {
                return MediaItem.Get(path.Substring(0, hash), subsong);
            }
            return MediaItem.Get(path, 0);
        }

        private static double Number(string text)
        {
            return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private static int Index(string text, int count)
        {
            int index = int.Parse(text, NumberStyles.None, CultureInfo.InvariantCulture);
            if (index >= count)
            {
                throw new ArgumentException(text + " is out of range");
            }
            return index;
        }

        private static byte[] Utf8(string text)
        {
            return Encoding.UTF8.GetBytes(text + "\0");
        }

        /// <summary>Words split at spaces; double quotes keep spaces in a word.</summary>
        private static List<string> Split(string line)
        {
            List<string> words = new List<string>();
            StringBuilder word = null;
            bool quoted = false;
            foreach (char c in line)
            {
                if (c == '"')
                {
                    quoted = !quoted;
                    word = word ?? new StringBuilder();
                }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (word != null)
                    {
                        words.Add(word.ToString());
                    }
                    word = null;
                }
                else
                {
                    (word = word ?? new StringBuilder()).Append(c);
                }
            }
            if (word != null)
            {
                words.Add(word.ToString());
            }
            return words;
        }
    }
}
