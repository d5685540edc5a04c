/*
 * Moves the preferences page's settings between its controls and the player's configuration:
 * LoadSettings fills the controls with stored values or defaults, Apply writes them back, and the
 * title-format boxes are checked as they lose focus. Both ends keep the page's State bits in step
 * with whether there are unsaved edits.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace foo_touchremote
{
    public unsafe partial class PreferencesPageDialog
    {
        /// <summary>
        /// Fills every control from the stored settings, then the devices list and the buttons'
        /// state. Loading is not an edit, so the page starts unchanged.
        /// </summary>
        private void LoadSettings()
        {
            displayName.Text = foobar.GetSetting(foobar.CFG_DISPLAY_NAME, foobar.STR_DEFAULT_DISPLAY_NAME);
            // Convert turns the stored value into the decimal that NumericUpDown.Value needs, and
            // ToBoolean below does the same for the check boxes.
            portNumber.Value = Convert.ToDecimal(foobar.GetSetting(foobar.CFG_PORT, foobar.DEFAULT_PORT));
            httpLoggingCheckBox.Checked = Convert.ToBoolean(foobar.GetSetting(foobar.CFG_LOG_HTTP, foobar.DEFAULT_LOG_HTTP));
            songTitleFormat.Text = foobar.GetSetting(foobar.CFG_SONG_TITLE_FORMAT, foobar.STRING_DEFAULT_SONG_TITLE_FORMAT);
            songAlbumFormat.Text = foobar.GetSetting(foobar.CFG_SONG_ALBUM_FORMAT, foobar.STRING_DEFAULT_SONG_ALBUM_FORMAT);
            songAlbumArtistFormat.Text = foobar.GetSetting(foobar.CFG_SONG_ALBUM_ARTIST_FORMAT, foobar.STRING_DEFAULT_SONG_ALBUM_ARTIST_FORMAT);
            songArtistFormat.Text = foobar.GetSetting(foobar.CFG_SONG_ARTIST_FORMAT, foobar.STRING_DEFAULT_SONG_ARTIST_FORMAT);
            songComposerFormat.Text = foobar.GetSetting(foobar.CFG_SONG_COMPOSER_FORMAT, foobar.STRING_DEFAULT_SONG_COMPOSER_FORMAT);
            songGenreFormat.Text = foobar.GetSetting(foobar.CFG_SONG_GENRE_FORMAT, foobar.STRING_DEFAULT_SONG_GENRE_FORMAT);
            songRatingFormat.Text = foobar.GetSetting(foobar.CFG_SONG_RATING_FORMAT, foobar.STRING_DEFAULT_SONG_RATING_FORMAT);
            trafficCompressionCheckBox.Checked = Convert.ToBoolean(foobar.GetSetting(foobar.CFG_COMPRESS_TRAFFIC, foobar.DEFAULT_COMPRESS_TRAFFIC));
            allowGuestLoginsCheckBox.Checked = Convert.ToBoolean(foobar.GetSetting(foobar.CFG_ALLOW_GUESTLOGINS, foobar.DEFAULT_ALLOW_GUESTLOGINS));
            stopOnPauseCheckBox.Checked = Convert.ToBoolean(foobar.GetSetting(foobar.CFG_STOP_ON_PAUSE, foobar.DEFAULT_STOP_ON_PAUSE));
            LoadDeviceList();
            UpdateDeviceState();
            // Cleared last, after every control has been set, so that nothing set above leaves the
            // page marked as changed.
            State = 0;
        }

        /// <summary>
        /// Saves every control to the player's configuration and clears the changed state.
        /// </summary>
        public void Apply()
        {
            foobar.SetSetting(foobar.CFG_DISPLAY_NAME, displayName.Text);
            // NumericUpDown holds a decimal; the cast drops any fraction, so 8080.0 is stored as
            // the int 8080.
            foobar.SetSetting(foobar.CFG_PORT, (int)portNumber.Value);
            foobar.SetSetting(foobar.CFG_LOG_HTTP, httpLoggingCheckBox.Checked);
            foobar.SetSetting(foobar.CFG_SONG_TITLE_FORMAT, songTitleFormat.Text);
            foobar.SetSetting(foobar.CFG_SONG_ALBUM_FORMAT, songAlbumFormat.Text);
            foobar.SetSetting(foobar.CFG_SONG_ALBUM_ARTIST_FORMAT, songAlbumArtistFormat.Text);
            foobar.SetSetting(foobar.CFG_SONG_ARTIST_FORMAT, songArtistFormat.Text);
            foobar.SetSetting(foobar.CFG_SONG_COMPOSER_FORMAT, songComposerFormat.Text);
            foobar.SetSetting(foobar.CFG_SONG_GENRE_FORMAT, songGenreFormat.Text);
            foobar.SetSetting(foobar.CFG_SONG_RATING_FORMAT, songRatingFormat.Text);
            foobar.SetSetting(foobar.CFG_COMPRESS_TRAFFIC, trafficCompressionCheckBox.Checked);
            foobar.SetSetting(foobar.CFG_ALLOW_GUESTLOGINS, allowGuestLoginsCheckBox.Checked);
            foobar.SetSetting(foobar.CFG_STOP_ON_PAUSE, stopOnPauseCheckBox.Checked);
            // Only the STATE_CHANGED bit is cleared and any other bits of m_state are kept, so a
            // state of STATE_CHANGED plus another flag keeps just that flag.
            State = m_state & ~STATE_CHANGED;
        }

        /// <summary>
        /// Compiles the box's format through the player's title formatting: a bad one shows the
        /// reason beside the box, a good one clears it.
        /// </summary>
        private void TitleFormat_Validating(object sender, CancelEventArgs e)
        {
            Control box = (Control)sender;
            foobar2000.TitleFormat script;
            string error;
            // Only the error text is used; the compiled script is discarded.
            foobar2000.TitleFormat.TryCompile(box.Text, out script, out error);
            // A null error means the format compiled, and the empty string then clears the
            // provider's mark. e.Cancel is not set, so focus can leave a box even when its format
            // is bad.
            titleformattingError.SetError(box, error ?? "");
        }
    }
}
