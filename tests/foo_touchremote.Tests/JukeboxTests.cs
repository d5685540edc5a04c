/*
 * Tests for the jukebox playlist. Voting puts library tracks on the player's playback queue in the
 * order the votes arrive. The jukebox's track list is a snapshot of that queue, read once and kept
 * until Invalidate is called. Extend writes the jukebox's and each queued track's values into a
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using foobar2000;
using TouchRemote.Interfaces;
using Xunit;

namespace foo_touchremote.Tests
{
    public class JukeboxTests
    {
        [Fact]
        public void VotesQueueTracksThatTheJukeboxLists()
        {
            // start: false lets the two library items exist before Start loads the library.
            using (PlayerSession player = new PlayerSession(start: false))
            {
                PlayerSession.LibraryItem("/music/jb-1.mp3");
                PlayerSession.LibraryItem("/music/jb-2.mp3");
                player.Start();
                ITrack[] tracks = player.Library.Tracks.OrderBy(t => t.Title).ToArray();
                JukeboxPlaylist jukebox = new JukeboxPlaylist(player.Library, "Jukebox");
                Dictionary<string, object> data = new Dictionary<string, object>();
                jukebox.Extend(data);
                // With nothing queued, Extend writes no keys at all.
                Assert.Empty(data);

                // Votes queue in vote order, not title order, so lib-2 is first in the queue.
                jukebox.Vote(tracks[1]);
                jukebox.Vote(tracks[0]);
                Assert.Equal(new[] { "/music/jb-2.mp3", "/music/jb-1.mp3" }, PlaybackQueue.Items.Select(i => i.Path));
                Assert.Throws<ArgumentNullException>(() => jukebox.Vote(null));

                // Invalidate is needed here: otherwise Tracks could return a snapshot taken before
                // the votes.
                jukebox.Invalidate();
                List<ITrack> queued = jukebox.Tracks.ToList();
                Assert.Equal(new[] { tracks[1].Id, tracks[0].Id }, queued.Select(t => t.Id));
                jukebox.Extend(data);
                // After the votes, the jukebox reports the id of the first queued track under this
                // key.
                Assert.Equal(tracks[1].Id, data["ceJI"]);
                ((JukeboxTrack)queued[0]).Extend(data);
                Assert.Equal(0, data["ceJV"]);
                Assert.Equal(true, data["ceJC"]);
            }
        }

        [Fact]
        public void TheQueueIsReadOnceUntilInvalidated()
        {
            using (PlayerSession player = new PlayerSession())
            {
                JukeboxPlaylist jukebox = new JukeboxPlaylist(player.Library, "Jukebox");
                PlaybackQueue.Add(PlayerSession.Item("/music/jb-q.mp3"));
                IEnumerable<ITrack> first = jukebox.Tracks;
                PlaybackQueue.Add(PlayerSession.Item("/music/jb-r.mp3"));

                Assert.Same(first, jukebox.Tracks);
                Assert.Equal(1, jukebox.TrackCount);
                jukebox.Invalidate();
                Assert.Equal(2, jukebox.TrackCount);
            }
        }
    }
}
