/*
 * Tests the preferences page, hosted in a WinForms window the way the player hosts it. Applying
 * settings persists them, so a new page shows them after Config.Reload. Reset fills the controls
 * with their defaults. Edits set bits in the page state, and the host callback reports each
 * change: any edit sets 1, and the genre format edit also sets 2, which the logging checkbox does
 * not. A malformed title format is flagged through the page's private ErrorProvider.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using foobar2000;
using Xunit;

namespace foo_touchremote.Tests
{
    public unsafe class PreferencesTests
    {
        /// <summary>
        /// The page as the player hosts it: page instance memory with the handle slot at offset
        /// 24, a window's panel as the parent, a callback that asks the page's state on each change,
        /// destroyed on Dispose.
        /// </summary>
        private sealed class HostedPage : IDisposable
        {
            public readonly foobar.PreferencesPageInstance* Instance;
            public readonly PreferencesPageDialog Page;
            public int Reported;
            private readonly IntPtr m_callback;
            private readonly Form m_window = new Form();

            public HostedPage()
            {
                // 28 bytes reach past offset 24, so the handle slot lies inside the block.
                Instance = (foobar.PreferencesPageInstance*)Marshal.AllocHGlobal(28);
                Panel host = new Panel();
                m_window.Controls.Add(host);
                // The callback copies the page state into Reported each time the page signals a
                // change. Tests compare it with State.
                m_callback = PreferencesPageCallback.Create(() => Reported = State);
                Page = new PreferencesPageDialog(Instance, host.Handle, (preferences_page_callback*)m_callback);
                // Registers the page against the slot, so the Module1 calls that take Instance can
                // find it.
                Module1.SetPreferencesPageHandle(Module1.CreatePreferencesPageHandle((PreferencesPageRoot*)((byte*)Instance + 24)), Page);
                host.Controls.Add(Page);
                m_window.Show();
            }

            public int State
            {
                get { return (int)Module1.GetPreferencesPageState(Instance); }
            }

            public T Find<T>(string name) where T : Control
            {
                // Searches nested controls by name. Indexing [0] throws if no control has that
                // name.
                return (T)Page.Controls.Find(name, true)[0];
            }

            public void Dispose()
            {
                // Must come before FreeHGlobal: the lookup reads the slot inside Instance's
                // memory.
                Module1.GetPreferencesPageHandle((PreferencesPageRoot*)((byte*)Instance + 24)).DestroyWindowHandle();
                m_window.Dispose();
                PreferencesPageCallback.Free(m_callback);
                Marshal.FreeHGlobal((IntPtr)Instance);
            }
        }

        [Fact]
        public void AppliedSettingsShowOnTheNextPageAndAfterARestart()
        {
            using (new PlayerSession(start: false))
            {
                using (HostedPage page = new HostedPage())
                {
                    page.Find<TextBox>("displayName").Text = "Living room";
                    page.Find<NumericUpDown>("portNumber").Value = 7100;
                    page.Find<TextBox>("songTitleFormat").Text = "[%tracknumber%. ]%title%";
                    page.Find<CheckBox>("stopOnPauseCheckBox").Checked = true;
                    Module1.ApplyPreferencesPage(page.Instance);
                    // Applying clears bit 1 of the state.
                    Assert.Equal(0, page.State & 1);
                }
                // Rereads the saved settings, so the second page shows only what the apply step
                // stored.
                Config.Reload();
                using (HostedPage page = new HostedPage())
                {
                    Assert.Equal("Living room", page.Find<TextBox>("displayName").Text);
                    Assert.Equal(7100, page.Find<NumericUpDown>("portNumber").Value);
                    Assert.Equal("[%tracknumber%. ]%title%", page.Find<TextBox>("songTitleFormat").Text);
                    Assert.True(page.Find<CheckBox>("stopOnPauseCheckBox").Checked);
                    // A freshly shown page with no edits reports 8.
                    Assert.Equal(8, page.State);

                    Module1.ResetPreferencesPage(page.Instance);
                    Assert.Equal("foobar 2000", page.Find<TextBox>("displayName").Text);
                    Assert.Equal(7000, page.Find<NumericUpDown>("portNumber").Value);
                    Assert.Equal("%title%", page.Find<TextBox>("songTitleFormat").Text);
                    Assert.Equal("$if2(%album artist%,%artist%)", page.Find<TextBox>("songAlbumArtistFormat").Text);
                    Assert.False(page.Find<CheckBox>("stopOnPauseCheckBox").Checked);
                }
            }
        }

        [Fact]
        public void EditsMarkThePageChangedAndSomeNeedARestart()
        {
            using (new PlayerSession(start: false))
            using (HostedPage page = new HostedPage())
            {
                page.Find<CheckBox>("httpLoggingCheckBox").Checked = true;
                Assert.Equal(8 | 1, page.State);
                // Reported equals State after each edit, so the callback fired on every change.
                Assert.Equal(8 | 1, page.Reported);
                page.Find<TextBox>("songGenreFormat").Text = "%style%";
                Assert.Equal(8 | 2 | 1, page.State);
                Assert.Equal(8 | 2 | 1, page.Reported);
            }
        }

        [Fact]
        public void ABadFormatIsFlaggedWithItsReason()
        {
            using (new PlayerSession(start: false))
            using (HostedPage page = new HostedPage())
            {
                // The ErrorProvider is a private field, so reflection reads it.
                ErrorProvider errors = (ErrorProvider)typeof(PreferencesPageDialog)
                    .GetField("titleformattingError", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page.Page);
                TextBox box = page.Find<TextBox>("songArtistFormat");

                box.Text = "$if2(%artist%";
                // ValidateChildren runs the box's validation. The unbalanced parenthesis gives an
                // error that mentions $if2, and the corrected text clears it to "".
                page.Page.ValidateChildren();
                Assert.Contains("$if2", errors.GetError(box));

                box.Text = "$if2(%artist%,%composer%)";
                page.Page.ValidateChildren();
                Assert.Equal("", errors.GetError(box));
            }
        }
    }
}
