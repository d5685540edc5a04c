// Stand-in for the foobar2000 player (a host program, not rebuilt here): the services a component
// calls. Each keeps plain state that the stand-in player changes on its commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace foobar2000
{
    /// <summary>The player's profile folder: configuration and components live here.</summary>
    public static class Profile
    {
        private static string s_folder;

        public static string Folder
        {
            get
            {
                if (s_folder == null)
                {
                    s_folder = Environment.GetEnvironmentVariable("FOOBAR2000_PROFILE");
                    if (string.IsNullOrEmpty(s_folder))
                    {
                        s_folder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "foobar2000");
                    }
                }
                return s_folder;
            }
            set
            {
                s_folder = value;
                Config.Reload();
            }
        }
    }

    /// <summary>
    /// Configuration values, kept as name=value lines in a file in the profile folder and written on
    /// every change.
    /// </summary>
    public static class Config
    {
        private static Dictionary<string, string> s_values;

        public static string FilePath
        {
            get { return System.IO.Path.Combine(Profile.Folder, "configuration.cfg"); }
        }

        public static void Reload()
        {
            lock (typeof(Config))
            {
                s_values = null;
            }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int eq = line.IndexOf('=');
                            if (eq > 0)
                            {
                                s_values[line.Substring(0, eq)] = Unescape(line.Substring(eq + 1));
                            }
                        }
                    }
                }
                return s_values;
            }
        }

        public static string Get(string name, string defaultValue)
        {
            lock (typeof(Config))
            {
                string value;
                return Values.TryGetValue(name, out value) ? value : defaultValue;
            }
        }

        public static void Set(string name, string value)
        {
            lock (typeof(Config))
            {
                Values[name] = value;
                Directory.CreateDirectory(Profile.Folder);
                List<string> lines = new List<string>();
                foreach (KeyValuePair<string, string> pair in Values)
                {
                    lines.Add(pair.Key + "=" + pair.Value.Replace("\\", "\\\\").Replace("\n", "\\n"));
                }
                File.WriteAllLines(FilePath, lines);
            }
        }

        private static string Unescape(string text)
        {
            return text.Replace("\\\\", "\u0001").Replace("\\n", "\n").Replace("\u0001", "\\");
        }
    }

    /// <summary>The player's console: prints each line and keeps them.</summary>
    public static class PlayerConsole
    {
        public static readonly List<string> Lines = new List<string>();

        public static void Print(string text)
        {
            Write(text);
        }

        public static void Error(string text)
        {
            Write("ERROR: " + text);
        }

        private static void Write(string line)
        {
            lock (Lines)
            {
                Lines.Add(line);
                Console.Out.WriteLine("console: " + line);
            }
        }
    }

    /// <summary>
    /// The player's callback that its Preferences page reports state changes to: native memory
    /// holding a handle of the player's handler.
    /// </summary>
    public static class PreferencesPageCallback
    {
        public static IntPtr Create(Action stateChanged)
        {
            IntPtr callback = Marshal.AllocHGlobal(IntPtr.Size);
            Marshal.WriteIntPtr(callback, GCHandle.ToIntPtr(GCHandle.Alloc(stateChanged)));
            return callback;
        }

        public static void OnStateChanged(IntPtr callback)
        {
            ((Action)GCHandle.FromIntPtr(Marshal.ReadIntPtr(callback)).Target)();
        }

        public static void Free(IntPtr callback)
        {
            GCHandle.FromIntPtr(Marshal.ReadIntPtr(callback)).Free();
            Marshal.FreeHGlobal(callback);
        }
    }

    /// <summary>The items of the player's media library.</summary>
    public static class MediaLibrary
    {
        public static readonly List<MediaItem> Items = new List<MediaItem>();
    }

    public sealed class Playlist
    {
        public Playlist(string name)
        {
            Name = name;
            Items = new List<MediaItem>();
        }

        public string Name { get; set; }

        public List<MediaItem> Items { get; }

        /// <summary>Name of the component that holds a lock on this playlist, or null.</summary>
        public string LockOwner { get; set; }
    }

    /// <summary>The player's playlists, the active one and the playback order.</summary>
    public static class PlaylistManager
    {
        public static readonly string[] PlaybackOrderNames = { "Default", "Repeat (playlist)", "Repeat (track)", "Random", "Shuffle (tracks)", "Shuffle (albums)", "Shuffle (folders)" };

        public static readonly List<Playlist> Playlists = new List<Playlist>();

        /// <summary>Index of the active playlist, -1 for none.</summary>
        public static int ActivePlaylist { get; set; } = -1;

        public static int PlaybackOrder { get; set; }
    }

    /// <summary>Items queued to play next, in order.</summary>
    public static class PlaybackQueue
    {
        public static readonly List<MediaItem> Items = new List<MediaItem>();

        /// <summary>Raised after the queue changed, as the player tells its queue callbacks.</summary>
        public static event Action Changed;

        public static void Add(MediaItem item)
        {
            lock (Items)
            {
                Items.Add(item);
            }
            Changed?.Invoke();
        }
    }

    public static class Playback
    {
        public static bool IsPlaying { get; set; }
        public static bool IsPaused { get; set; }
        public static double Position { get; set; }

        /// <summary>Volume in dB, 0 the loudest.</summary>
        public static float Volume { get; set; }

        public static MediaItem NowPlaying { get; set; }
    }
}
