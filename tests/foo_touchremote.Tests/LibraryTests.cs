/*
 * Tests for the managed library. They cover how Module1's native library and playback callbacks
 * add, replace and remove tracks, and how tags are read through the title format settings. They
 * also check that artists and albums are shared by name, how Track equality and ordering follow
 * the playback source, and how running and persistent ids behave across sessions. The callbacks
 * take native handles by pointer, so the class is unsafe and handles live on the stack.
 */
using System;
using System.Linq;
using foobar2000;
using TouchRemote.Interfaces;
using Xunit;

namespace foo_touchremote.Tests
{
    public unsafe class LibraryTests
    {
        /// <summary>
        /// Turns a player MediaItem into the native handle that the Module1 callbacks and the Track
        /// constructor take.
        /// </summary>
        private static NativeTrackHandle Handle(MediaItem item)
        {
            return Module1.HandleOf(item);
        }

        [Fact]
        public void ChangedTagsReplaceTheTrackAndMoveTheCurrentTrack()
        {
            using (PlayerSession player = new PlayerSession())
            {
                MediaItem item = PlayerSession.LibraryItem("/music/lib-a.mp3", "title", "One");
                NativeTrackHandle handle = Handle(item);
                // The handle's address serves as a one-element array, with 1 as its count.
                Module1.OnLibraryItemsAdded(null, &handle, 1);
                ITrack first = player.Library.Tracks.Single();
                // Makes this track current, so the check after the tag change can show that
                // CurrentTrack follows the replacement.
                Module1.OnPlaybackNewTrack(null, &handle);

                // A modified callback with unchanged tags keeps the very same Track object.
                Module1.OnLibraryItemsModified(null, &handle, 1);
                Assert.Same(first, player.Library.Tracks.Single());

                item.SetTag("title", "Uno");
                // After a real tag change the library holds a new Track object. It keeps the old
                // Id, and CurrentTrack now points to it.
                Module1.OnLibraryItemsModified(null, &handle, 1);
                ITrack second = player.Library.Tracks.Single();
                Assert.NotSame(first, second);
                Assert.Equal("Uno", second.Title);
                Assert.Same(second, ManagedHost.Instance.CurrentTrack);
                Assert.Equal(first.Id, second.Id);

                Module1.OnLibraryItemsRemoved(null, &handle, 1);
                Assert.Empty(player.Library.Tracks);
            }
        }

        [Fact]
        public void EmptyHandlesAreSkippedAndAFailingTrackDoesNotStopTheRest()
        {
            using (PlayerSession player = new PlayerSession())
            {
                // Three int slots stand in the place of NativeTrackHandle values, then are cast to
                // the handle pointer. A handle of 0 is skipped. int.MaxValue names no item and
                // fails with a NullReferenceException, which is logged as a single ERROR console
                // line. The third handle is still added.
                int* handles = stackalloc int[3];
                handles[0] = 0;
                handles[1] = int.MaxValue;
                handles[2] = PlayerSession.LibraryItem("/music/lib-ok.mp3").Id;
                Module1.OnLibraryItemsAdded(null, (NativeTrackHandle*)handles, 3);

                Assert.Equal("lib-ok", player.Library.Tracks.Single().Title);
                Assert.StartsWith("ERROR: System.NullReferenceException", PlayerConsole.Lines.Single());
            }
        }

        [Fact]
        public void ArtistsAndAlbumsAreSharedByName()
        {
            using (PlayerSession player = new PlayerSession())
            {
                IArtist artist = null, other = null, third = null;
                IAlbum album = null, same = null, elsewhere = null;
                // Both ref arguments are filled in by the call.
                player.Library.RegisterAlbumAndArtist("The Band", "First", ref artist, ref album);
                // Lookup ignores case and returns the existing objects, and the first spelling is
                // kept as the name.
                player.Library.RegisterAlbumAndArtist("the band", "FIRST", ref other, ref same);
                Assert.Same(artist, other);
                Assert.Same(album, same);
                Assert.Equal("The Band", other.Name);

                // The same album title under another artist gives a different album, so albums are
                // told apart by artist as well as title.
                player.Library.RegisterAlbumAndArtist("Others", "First", ref third, ref elsewhere);
                Assert.NotSame(album, elsewhere);

                // An empty album title leaves the album null but still resolves the artist. An
                // empty artist name leaves both null.
                player.Library.RegisterAlbumAndArtist("The Band", "", ref other, ref same);
                Assert.Same(artist, other);
                Assert.Null(same);
                player.Library.RegisterAlbumAndArtist("", "First", ref other, ref same);
                Assert.Null(other);
                Assert.Null(same);
            }
        }

        [Fact]
        public void TracksReadTheirTagsThroughTheFormatSettings()
        {
            using (PlayerSession player = new PlayerSession(start: false))
            {
                // The format is set before Start, so the loaded track's Title is read through
                // $upper and becomes SONG. The other fields come straight from their tags: "3/12"
                // gives track 3, "4" gives FourStars, and a length of 61.5 gives 61.5 seconds.
                Config.Set(foobar.CFG_SONG_TITLE_FORMAT, "$upper(%title%)");
                MediaItem item = PlayerSession.LibraryItem("/music/lib-tags.mp3", "title", "Song", "artist", "Singer", "album artist", "Band",
                    "album", "Record", "genre", "Pop", "composer", "Writer", "rating", "4", "tracknumber", "3/12", "discnumber", "2");
                item.SetLength(61.5);
                player.Start();

                ITrack track = player.Library.Tracks.Single();
                Assert.Equal("SONG", track.Title);
                Assert.Equal("Singer", track.ArtistName);
                Assert.Equal("Band", track.AlbumArtistName);
                Assert.Equal("Record", track.AlbumName);
                Assert.Equal("Pop", track.GenreName);
                Assert.Equal("Writer", track.ComposerName);
                Assert.Equal(Rating.FourStars, track.Rating);
                Assert.Equal(3, track.TrackNumber);
                Assert.Equal(2, track.DiscNumber);
                Assert.Equal(TimeSpan.FromSeconds(61.5), track.Duration);
            }
        }

        [Fact]
        public void NamesFallBackToTheAlbumArtistThenToPlaceholders()
        {
            using (PlayerSession player = new PlayerSession(start: false))
            {
                // With no tags, the title falls back to the file name without its extension, and
                // artist and album use the placeholders.
                PlayerSession.LibraryItem("/music/lib-bare.mp3");
                // With only an album artist set, ToString uses it in place of the missing artist.
                PlayerSession.LibraryItem("/music/lib-band.mp3", "title", "Tune", "album artist", "Band");
                player.Start();

                ITrack[] tracks = player.Library.Tracks.OrderBy(t => t.Title).ToArray();
                Assert.Equal("Unknown Artist - Unknown Album - lib-bare", tracks[0].ToString());
                Assert.Equal("Band - Unknown Album - Tune", tracks[1].ToString());
            }
        }

        [Fact]
        public void TracksAreEqualAndOrderedByPlaybackSource()
        {
            using (PlayerSession player = new PlayerSession())
            {
                // Two handles whose paths differ after lib-, so the expected order is A before b.
                NativeTrackHandle a = Handle(PlayerSession.Item("/music/lib-A.mp3"));
                NativeTrackHandle b = Handle(PlayerSession.Item("/music/lib-b.mp3"));
                Track first = new Track(player.Library, &a);
                Track again = new Track(player.Library, &a);
                Track later = new Track(player.Library, &b);

                Assert.True(first.Equals(again));
                Assert.Equal(first.GetHashCode(), again.GetHashCode());
                Assert.False(first.Equals(later));
                Assert.True(first.CompareTo(later) < 0);
                Assert.True(later.CompareTo(first) > 0);
                // Any track compares greater than null.
                Assert.Equal(1, first.CompareTo(null));
                // Source equality ignores case in the path but includes the subsong index: the
                // same path with index 1 is not equal.
                Assert.Equal(new PlaybackSource("/MUSIC/LIB-A.MP3", 0), first.Source);
                Assert.NotEqual(new PlaybackSource("/music/lib-A.mp3", 1), first.Source);
                // A null second constructor argument is rejected with ArgumentNullException.
                Assert.Throws<ArgumentNullException>(() => new Track(player.Library, null, first.Source));
            }
        }

        [Fact]
        public void IdsAreSmallWhileRunningAndPersistentIdsLastAcrossRuns()
        {
            // Declared outside both sessions so the value can outlive the first one.
            long persistent;
            using (PlayerSession player = new PlayerSession(start: false))
            {
                PlayerSession.LibraryItem("/music/lib-id1.mp3");
                PlayerSession.LibraryItem("/music/lib-id2.mp3");
                player.Start();
                ITrack track = player.Library.Tracks.First(t => t.Title == "lib-id2");
                // Ids while running are small sequential numbers, here 1 and 2 for two tracks.
                Assert.Equal(new[] { 1, 2 }, player.Library.Tracks.Select(t => t.Id).OrderBy(i => i));
                persistent = track.PersistentId;
            }
            // The new session has a fresh profile folder, and the first one's folder was deleted.
            // The same path still yields the same PersistentId.
            using (PlayerSession player = new PlayerSession(start: false))
            {
                PlayerSession.LibraryItem("/music/lib-id2.mp3");
                player.Start();
                Assert.Equal(persistent, player.Library.Tracks.Single().PersistentId);
            }
        }
    }
}
