/*
 * Shared fixture for every test class. It clears the player's static library, playlists, active
 * playlist, playback order, queue, playback flags and console. It also sends Start and Dispose to
 * the component's managed init and quit callbacks. Since all this state is static, the assembly
 * attribute below turns off parallel test runs.
 */
using System;
using System.IO;
using foobar2000;
using foo_touchremote;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace foo_touchremote.Tests
{
    /// <summary>
    /// A fresh player, with a profile folder of its own, that starts the component as the player
    /// does and quits it on Dispose.
    /// </summary>
    public sealed unsafe class PlayerSession : IDisposable
    {
        public PlayerSession(bool start = true)
        {
            // A new GUID-named folder per session keeps saved settings and ids from leaking
            // between tests; Dispose deletes it.
            Profile.Folder = Path.Combine(Path.GetTempPath(), "fb2k-test-" + Guid.NewGuid().ToString("N"));
            MediaLibrary.Items.Clear();
            PlaylistManager.Playlists.Clear();
            PlaylistManager.ActivePlaylist = -1;
            PlaylistManager.PlaybackOrder = 0;
            PlaybackQueue.Items.Clear();
            Playback.IsPlaying = Playback.IsPaused = false;
            Playback.NowPlaying = null;
            PlayerConsole.Lines.Clear();
            // Resets Module1.songTitleFormat so no value from an earlier test carries into this
            // one.
            Module1.songTitleFormat = null;
            // start: false lets a test add library items or settings before the component starts.
            if (start)
            {
                Start();
            }
        }

        public void Start()
        {
            Module1.OnManagedInit(null);
        }

        /// <summary>
        /// Tags are name/value pairs. A trailing name without a value is ignored, because the loop
        /// needs i + 1 &lt; tags.Length.
        /// </summary>
        public static MediaItem Item(string path, params string[] tags)
        {
            MediaItem item = MediaItem.Get(path, 0);
            // Cleared first so only the given pairs are set on the item.
            item.Tags.Clear();
            for (int i = 0; i + 1 < tags.Length; i += 2)
            {
                item.SetTag(tags[i], tags[i + 1]);
            }
            return item;
        }

        /// <summary>
        /// Also adds the item to the player's library, where Start or the library-added callback
        /// finds it.
        /// </summary>
        public static MediaItem LibraryItem(string path, params string[] tags)
        {
            MediaItem item = Item(path, tags);
            MediaLibrary.Items.Add(item);
            return item;
        }

        public Library Library
        {
            get { return ManagedHost.Instance.MediaLibrary; }
        }

        public void Dispose()
        {
            // Quits the component before deleting the profile folder it used.
            Module1.OnManagedQuit(null);
            if (Directory.Exists(Profile.Folder))
            {
                Directory.Delete(Profile.Folder, true);
            }
        }
    }
}
