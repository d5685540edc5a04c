/*
 * Tests how Module1's playback, playlist and queue callbacks update ManagedHost, and which of them
 * raise SessionManager's two counters. The State and Database properties read the state and
 * database revisions. Tests compare these revisions with a value taken before each step, so only
 * the size of each increase matters.
 */
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using foobar2000;
using TouchRemote.Core;
using Xunit;

namespace foo_touchremote.Tests
{
    public unsafe class PlaybackTests
    {
        /// <summary>
        /// The state revision; it rises on playback changes that clients are shown.
        /// </summary>
        private static int State
        {
            get { return SessionManager.StateRevision; }
        }

        /// <summary>
        /// The database revision; it rises on playlist and queue changes.
        /// </summary>
        private static int Database
        {
            get { return SessionManager.DatabaseRevision; }
        }

        [Fact]
        public void PlaybackEventsSetTheStateAndOnlyNoticeableOnesRaiseItsRevision()
        {
            using (PlayerSession player = new PlayerSession(start: false))
            {
                NativeTrackHandle handle = Module1.HandleOf(PlayerSession.LibraryItem("/music/play.mp3"));
                player.Start();
                ManagedHost host = ManagedHost.Instance;
                int state = State;

                // A play command sets IsPlaying without raising the state revision.
                Module1.OnPlaybackCommand(null, playback_control.t_track_command.track_command_play, false);
                Assert.True(host.IsPlaying);
                Assert.Equal(state, State);

                Module1.OnPlaybackNewTrack(null, &handle);
                Assert.Same(player.Library.Tracks.Single(), host.CurrentTrack);
                Assert.Equal(++state, State);

                Module1.OnPlaybackSeek(null, 42.5);
                Assert.Equal(42.5, host.CurrentPosition);
                Assert.Equal(++state, State);

                // Periodic time updates move the position but leave the revision unchanged, unlike
                // the seek above.
                Module1.OnPlaybackTimeUpdated(null, 43.5);
                Assert.Equal(43.5, host.CurrentPosition);
                Assert.Equal(state, State);

                Module1.OnPlaybackPauseChanged(null, true);
                Assert.True(host.IsPaused);
                Assert.Equal(++state, State);

                Module1.OnPlaybackVolumeChanged(null, -6f);
                Assert.Equal(-6f, host.CurrentVolume);
                Assert.Equal(++state, State);

                Module1.OnPlaybackOrderChanged(null, 3);
                Assert.Equal(3u, host.CurrentPlaybackOrder);
                Assert.Equal(++state, State);

                // Each step from the new track onward, apart from the time update, raises the
                // revision by exactly one.
                Module1.OnPlaybackStop(null, playback_control.t_stop_reason.stop_reason_user);
                Assert.False(host.IsPlaying);
                Assert.Equal(++state, State);
            }
        }

        /// <summary>
        /// Adds a player playlist, then fires the added callback with its index, which is the last
        /// one. It passes the name as NUL-terminated UTF-8, along with the name's length.
        /// </summary>
        private static void AddPlaylist(string name)
        {
            PlaylistManager.Playlists.Add(new foobar2000.Playlist(name));
            fixed (byte* text = Encoding.UTF8.GetBytes(name + "\0"))
            {
                Module1.OnPlaylistAdded(null, (uint)PlaylistManager.Playlists.Count - 1, (sbyte*)text, (uint)name.Length);
            }
        }

        [Fact]
        public void PlaylistEventsKeepThePlaylistsInStep()
        {
            using (new PlayerSession())
            {
                ManagedHost host = ManagedHost.Instance;
                int database = Database;
                AddPlaylist("Default");
                AddPlaylist("Party");
                // Each added playlist raises the database revision by one.
                Assert.Equal(database + 2, Database);
                Assert.Equal(new[] { "Default", "Party" }, host.Playlists.Select(p => p.Name));
                Assert.Equal(0, host.Playlists[1].TrackCount);

                PlaylistManager.Playlists[1].Items.Add(PlayerSession.Item("/music/pl-a.mp3"));
                // The item arguments are null, so the track seen below comes from the player's own
                // playlist.
                Module1.OnPlaylistItemsAdded(null, 1, 0, null, null);
                Assert.Equal("pl-a", host.Playlists[1].Tracks.Single().Title);
                Assert.Equal(database + 3, Database);

                byte[] name = Encoding.UTF8.GetBytes("Fest\0");
                PlaylistManager.Playlists[1].Name = "Fest";
                fixed (byte* text = name)
                {
                    Module1.OnPlaylistRenamed(null, 1, (sbyte*)text, 4);
                }
                PlaylistManager.ActivePlaylist = 1;
                // uint.MaxValue is passed as the previous active index.
                Module1.OnActivePlaylistChanged(null, uint.MaxValue, 1);
                Assert.Equal("Fest", host.CurrentPlaylist.Name);

                PlaylistManager.Playlists.Reverse();
                // The player list is reversed first; the callback gets a null order and a count of
                // 2. The host then follows the player's order, and the track count moves with its
                // playlist.
                Module1.OnPlaylistsReordered(null, null, 2);
                Assert.Equal(new[] { "Fest", "Default" }, host.Playlists.Select(p => p.Name));
                Assert.Equal(1, host.Playlists[0].TrackCount);
                // Rename, activation and reorder together add two more database revisions after
                // the items change.
                Assert.Equal(database + 5, Database);
            }
        }

        [Fact]
        public void EventsOfTheComponentsOwnPlaylistsAreIgnored()
        {
            using (new PlayerSession())
            {
                AddPlaylist("Default");
                AddPlaylist("Remote");
                // A playlist locked under Module1.ComponentName counts as the component's own. Its
                // events change no revision, and it is left out of host.Playlists. A playlist
                // locked by another owner is still listed.
                PlaylistManager.Playlists[1].LockOwner = Module1.ComponentName;
                PlaylistManager.Playlists[0].LockOwner = "another component";
                int state = State, database = Database;

                PlaylistManager.Playlists[1].Items.Add(PlayerSession.Item("/music/pl-locked.mp3"));
                Module1.OnPlaylistItemsAdded(null, 1, 0, null, null);
                Module1.OnPlaylistItemsRemoved(null, 1, null, 1, 0);

                Assert.Equal(state, State);
                Assert.Equal(database, Database);
                Assert.Equal(new[] { "Default" }, ManagedHost.Instance.Playlists.Select(p => p.Name));
            }
        }

        [Fact]
        public void QueueChangesRaiseTheDatabaseRevision()
        {
            using (new PlayerSession())
            {
                int database = Database;
                // A user-added queue change raises the database revision by one.
                Module1.OnPlaybackQueueChanged(null, playback_queue_callback.t_change_origin.changed_user_added);
                Assert.Equal(database + 1, Database);
            }
        }

        [Fact]
        public void RevisionsCountEveryUpdateFromManyThreads()
        {
            // No PlayerSession is needed here. 4000 parallel calls must each be counted, so the
            // revisions have to rise atomically to reach +4000.
            int state = State, database = Database;
            Parallel.For(0, 4000, i =>
            {
                SessionManager.StateUpdated();
                SessionManager.DatabaseUpdated();
            });
            Assert.Equal(state + 4000, State);
            Assert.Equal(database + 4000, Database);
        }
    }
}
