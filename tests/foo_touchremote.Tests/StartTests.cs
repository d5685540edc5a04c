/*
 * Tests the component's start and quit path, how it resolves missing assemblies, and how it
 * handles a bad log format. Each runs in a PlayerSession that is not started, so the test controls
 * when Start happens.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using foobar2000;
using Xunit;

namespace foo_touchremote.Tests
{
    public unsafe class StartTests
    {
        [Fact]
        public void StartLoadsThePlayersLibraryAndQuitLetsItGo()
        {
            using (PlayerSession player = new PlayerSession(start: false))
            {
                PlayerSession.LibraryItem("/music/start-a.mp3", "title", "A");
                PlayerSession.LibraryItem("/music/start-b.mp3", "title", "B");
                player.Start();

                Assert.Equal(new[] { "A", "B" }, player.Library.Tracks.Select(t => t.Title).OrderBy(t => t));
                // One track is kept to check its native handle after quit.
                Track track = (Track)player.Library.Tracks.First();
                Module1.OnManagedQuit(null);
                Assert.Null(ManagedHost.Instance.MediaLibrary);
                // After quit the library is gone and the track's private native handle pointer is
                // null. The field is a pointer, so it is read by reflection and Pointer.Unbox.
                Assert.True(Pointer.Unbox(typeof(Track).GetField("p_native_handle", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(track)) == null);
            }
        }

        [Fact]
        public void AssemblyResolveLoadsFromTheComponentsFolder()
        {
            using (new PlayerSession(start: false))
            {
                // Resolution looks in the folder of Module1's own assembly.
                Assembly found = Module1.OnAssemblyResolve(null, new ResolveEventArgs("TouchRemote.Core, Version=1.0.0.0"));
                Assert.Equal(Path.GetDirectoryName(typeof(Module1).Assembly.Location), Path.GetDirectoryName(found.Location));

                // A resources request returns null and logs nothing.
                Assert.Null(Module1.OnAssemblyResolve(null, new ResolveEventArgs("foo_touchremote.resources, Culture=de")));
                Assert.Empty(PlayerConsole.Lines);

                // Any other assembly that cannot be found returns null and writes two console
                // lines.
                Assert.Null(Module1.OnAssemblyResolve(null, new ResolveEventArgs("Missing.Dependency")));
                Assert.Equal(new[] { "Missing.Dependency.dll not found", "ERROR: foobar may now crash :(" }, PlayerConsole.Lines);
            }
        }

        [Fact]
        public void MalformedLogFormatIsLoggedAsAnError()
        {
            using (new PlayerSession(start: false))
            {
                // "{1}" has no argument. The FormatException is logged as an ERROR line instead of
                // being thrown.
                Module1.LogFormatted("{0} and {1}", "one");
                Assert.StartsWith("ERROR: System.FormatException", PlayerConsole.Lines.Single());
            }
        }
    }
}
