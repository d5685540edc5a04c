/*
 * Hosts a WinForms settings control as a native child window inside the player's preferences page,
 * given a parent window handle, a page instance and a callback pointer. The constructor builds the
 * controls and calls LoadSettings while the callback is still null. Only then does it store the
 * page instance and callback, so loading fills controls without notifying the host. After that,
 * each control change handler ORs flags into State, and the State setter calls back to the host.
 * DestroyWindowHandle disposes the control, and OnHandleDestroyed then tells the host the page is
 * gone unless SetPageNull cleared the instance first.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using TouchRemote.Core.Pairing;

namespace foo_touchremote
{
    public unsafe partial class PreferencesPageDialog : UserControl
    {
        const int GWL_EXSTYLE = -20;
        const int WS_EX_CONTROLPARENT = 0x00010000;
        const int WS_CHILD = 0x40000000;
        const int WS_VISIBLE = 0x10000000;

        /// <summary>
        /// Bit flags kept in m_state: a change that needs a restart ORs in 1|2 = 3, and the State
        /// getter adds 8, giving 11.
        /// </summary>
        const int STATE_CHANGED = 1;
        const int STATE_NEEDS_RESTART = 2;
        const int STATE_RESETTABLE = 8;

        /// <summary>
        /// Native parent window; CreateParams uses it so the control's window is created directly
        /// as a child of the host's page.
        /// </summary>
        IntPtr m_parent;
        int m_state;
        preferences_page_callback* m_callback;
        /// <summary>
        /// Passed to foobar_preferences_page_destroyed when the handle is destroyed; SetPageNull
        /// clears it to suppress that call.
        /// </summary>
        foo_touchremote.foobar.PreferencesPageInstance *m_pageInstance;

        private System.Windows.Forms.TextBox displayName;
        private System.Windows.Forms.ListBox devicesList;
        private System.Windows.Forms.Button deleteAllDevicesButton;
        private System.Windows.Forms.Button deleteSelectedDeviceButton;
        private System.Windows.Forms.Button addNewDeviceButton;
        private System.Windows.Forms.TabPage generalPage;
        private System.Windows.Forms.TabPage customizationPage;
        private System.Windows.Forms.TextBox songTitleFormat;
        private System.Windows.Forms.ErrorProvider titleformattingError;
        private System.Windows.Forms.TextBox songGenreFormat;
        private System.Windows.Forms.TextBox songComposerFormat;
        private System.Windows.Forms.TextBox songAlbumFormat;
        private System.Windows.Forms.TextBox songAlbumArtistFormat;
        private System.Windows.Forms.TextBox songArtistFormat;
        private System.Windows.Forms.TextBox songRatingFormat;
        private System.Windows.Forms.CheckBox sortTracksCheckBox;
        private System.Windows.Forms.PictureBox generalPageLogo;
        private System.Windows.Forms.PictureBox customizationPageLogo;
        private System.Windows.Forms.CheckBox allowGuestLoginsCheckBox;
        private System.Windows.Forms.TabPage networkPage;
        private System.Windows.Forms.NumericUpDown portNumber;
        private System.Windows.Forms.CheckBox trafficCompressionCheckBox;
        private System.Windows.Forms.GroupBox djGroup;
        private System.Windows.Forms.CheckBox httpLoggingCheckBox;
        private System.Windows.Forms.CheckBox stopOnPauseCheckBox;
        private System.Windows.Forms.TabControl tabPages;
        private System.Windows.Forms.PictureBox networkPageLogo;
        private System.ComponentModel.IContainer components;

        public PreferencesPageDialog(foo_touchremote.foobar.PreferencesPageInstance *pageInstance, IntPtr parent, preferences_page_callback* callback)
        {
            // Stays false if InitializeComponent or LoadSettings throws, so the finally block
            // disposes the partly built control before the exception leaves the constructor.
            bool initialized = false;

            try
            {
                m_parent = parent;
                // Keeps the callback null during LoadSettings, so the State setter skips
                // OnPreferencesPageStateChanged until construction has finished.
                m_callback = null;

                InitializeComponent();

                // Only the general page logo is loaded from resources; the other two tabs reuse
                // that same image.
                customizationPageLogo.Image = generalPageLogo.Image;
                networkPageLogo.Image = generalPageLogo.Image;

                LoadSettings();

                m_pageInstance = pageInstance;
                m_callback = callback;
                // Runs once the tab control gets its window handle, when its extended style can be
                // changed.
                tabPages.HandleCreated += ControlHandleCreated;

                initialized = true;
            }
            finally
            {
                if (!initialized)
                    base.Dispose(true);
            }
}
        /// <summary>
        /// Adds WS_EX_CONTROLPARENT to the sender's existing extended style, so Win32 dialog
        /// navigation with Tab moves into the child controls on the tabs.
        /// </summary>
        void ControlHandleCreated(object sender, EventArgs e)
        {
            Control control = (Control)sender;

            if (control.IsHandleCreated)
            {
                // set styles
                int exStyle = Module1.GetWindowLongW((WindowHandle*)(void*)control.Handle, GWL_EXSTYLE) | WS_EX_CONTROLPARENT;
                Module1.SetWindowLongW((WindowHandle*)(void*)control.Handle, GWL_EXSTYLE, exStyle);
            }
        }

        /// <summary>
        /// Writes the default values into the controls; any control whose value actually changes
        /// raises its change handler, which marks State.
        /// </summary>
        public void Reset()
        {
            displayName.Text = Module1.PtrToUtf8String(foobar.STR_DEFAULT_DISPLAY_NAME);
            // NumericUpDown throws if the value falls outside its 1000 to 65535 range.
            portNumber.Value = Convert.ToDecimal(foobar.DEFAULT_PORT);
            httpLoggingCheckBox.Checked = foobar.DEFAULT_LOG_HTTP;

            // format
            songTitleFormat.Text = Module1.PtrToUtf8String(foobar.STRING_DEFAULT_SONG_TITLE_FORMAT);
            songAlbumFormat.Text = Module1.PtrToUtf8String(foobar.STRING_DEFAULT_SONG_ALBUM_FORMAT);
            songAlbumArtistFormat.Text = Module1.PtrToUtf8String(foobar.STRING_DEFAULT_SONG_ALBUM_ARTIST_FORMAT);
            songArtistFormat.Text = Module1.PtrToUtf8String(foobar.STRING_DEFAULT_SONG_ARTIST_FORMAT);
            songComposerFormat.Text = Module1.PtrToUtf8String(foobar.STRING_DEFAULT_SONG_COMPOSER_FORMAT);
            songGenreFormat.Text = Module1.PtrToUtf8String(foobar.STRING_DEFAULT_SONG_GENRE_FORMAT);
            songRatingFormat.Text = Module1.PtrToUtf8String(foobar.STRING_DEFAULT_SONG_RATING_FORMAT);
            trafficCompressionCheckBox.Checked = foobar.DEFAULT_COMPRESS_TRAFFIC;
            allowGuestLoginsCheckBox.Checked = foobar.DEFAULT_ALLOW_GUESTLOGINS;
            stopOnPauseCheckBox.Checked = foobar.DEFAULT_STOP_ON_PAUSE;
        }

        /// <summary>
        /// The getter always includes STATE_RESETTABLE, so Reset is always offered. The setter
        /// stores exactly the value it is given and tells the host's callback, once there is one.
        /// </summary>
        public int State 
        { 
            get {
                return m_state | STATE_RESETTABLE;
            }
            set {
                // Replaces m_state rather than ORing into it; handlers read State, which already
                // includes 8. For example, with m_state 0, a port change stores (0|8)|3 = 11.
                m_state = value;
                if (m_callback != null)
                    Module1.OnPreferencesPageStateChanged(m_callback);
            }
        }

        public void SetPageNull()
        {
            m_pageInstance = null;
        }

        /// <summary>
        /// Detaches from Parent first. The IsDisposed check means a second call only clears Parent
        /// again.
        /// </summary>
        public void DestroyWindowHandle()
        {
            this.Parent = null;

            if (!this.IsDisposed)
            {
                Module1.ReleaseCapture();
                this.Dispose(); // destroy the window handle
            }
        }

        /// <summary>
        /// base.Dispose runs in finally, so the control is still disposed even if disposing
        /// components throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (components != null)
                        components.Dispose();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
                base.Dispose(false);
        }

        /// <summary>
        /// WS_CHILD|WS_VISIBLE together with Parent = m_parent makes the window a visible child of
        /// the host window from the moment it is created.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get {
                CreateParams retval = base.CreateParams;

                retval.Style |= (WS_CHILD | WS_VISIBLE);
                retval.Parent = m_parent;

                return retval;
            }
        }
        
        /// <summary>
        /// The base class runs first, then the host is told, as long as SetPageNull has not cleared
        /// the page instance.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);

            if (m_pageInstance != null)
                foobar.foobar_preferences_page_destroyed(m_pageInstance);
         }

        #region Window Creation

        /// <summary>
        /// Builds the three tabs and wires the change handlers. AutoValidate.Disable stops the
        /// Validating handlers from running on focus changes. djGroup and sortTracksCheckBox are
        /// created hidden.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencesPageDialog));
            this.deleteAllDevicesButton = new System.Windows.Forms.Button();
            this.deleteSelectedDeviceButton = new System.Windows.Forms.Button();
            this.addNewDeviceButton = new System.Windows.Forms.Button();
            this.devicesList = new System.Windows.Forms.ListBox();
            this.displayName = new System.Windows.Forms.TextBox();
            this.songRatingFormat = new System.Windows.Forms.TextBox();
            this.songGenreFormat = new System.Windows.Forms.TextBox();
            this.songComposerFormat = new System.Windows.Forms.TextBox();
            this.songAlbumFormat = new System.Windows.Forms.TextBox();
            this.songAlbumArtistFormat = new System.Windows.Forms.TextBox();
            this.songArtistFormat = new System.Windows.Forms.TextBox();
            this.songTitleFormat = new System.Windows.Forms.TextBox();
            this.httpLoggingCheckBox = new System.Windows.Forms.CheckBox();
            this.tabPages = new System.Windows.Forms.TabControl();
            this.generalPage = new System.Windows.Forms.TabPage();
            this.djGroup = new System.Windows.Forms.GroupBox();
            this.allowGuestLoginsCheckBox = new System.Windows.Forms.CheckBox();
            this.generalPageLogo = new System.Windows.Forms.PictureBox();
            this.customizationPage = new System.Windows.Forms.TabPage();
            this.stopOnPauseCheckBox = new System.Windows.Forms.CheckBox();
            this.customizationPageLogo = new System.Windows.Forms.PictureBox();
            this.sortTracksCheckBox = new System.Windows.Forms.CheckBox();
            this.networkPage = new System.Windows.Forms.TabPage();
            this.trafficCompressionCheckBox = new System.Windows.Forms.CheckBox();
            this.portNumber = new System.Windows.Forms.NumericUpDown();
            this.networkPageLogo = new System.Windows.Forms.PictureBox();
            this.titleformattingError = new System.Windows.Forms.ErrorProvider(this.components);
            System.Windows.Forms.GroupBox devicesGroup;
            System.Windows.Forms.GroupBox displayNameGroup;
            System.Windows.Forms.GroupBox formatStringsGroup;
            System.Windows.Forms.Label label10;
            System.Windows.Forms.Label label9;
            System.Windows.Forms.Label label8;
            System.Windows.Forms.Label label7;
            System.Windows.Forms.Label label6;
            System.Windows.Forms.Label label5;
            System.Windows.Forms.Label label4;
            System.Windows.Forms.GroupBox debugGroup;
            System.Windows.Forms.Label label2;
            devicesGroup = new System.Windows.Forms.GroupBox();
            displayNameGroup = new System.Windows.Forms.GroupBox();
            formatStringsGroup = new System.Windows.Forms.GroupBox();
            label10 = new System.Windows.Forms.Label();
            label9 = new System.Windows.Forms.Label();
            label8 = new System.Windows.Forms.Label();
            label7 = new System.Windows.Forms.Label();
            label6 = new System.Windows.Forms.Label();
            label5 = new System.Windows.Forms.Label();
            label4 = new System.Windows.Forms.Label();
            debugGroup = new System.Windows.Forms.GroupBox();
            label2 = new System.Windows.Forms.Label();
            devicesGroup.SuspendLayout();
            displayNameGroup.SuspendLayout();
            formatStringsGroup.SuspendLayout();
            debugGroup.SuspendLayout();
            this.tabPages.SuspendLayout();
            this.generalPage.SuspendLayout();
            this.djGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.generalPageLogo)).BeginInit();
            this.customizationPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.customizationPageLogo)).BeginInit();
            this.networkPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.portNumber)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.networkPageLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.titleformattingError)).BeginInit();
            this.SuspendLayout();
            // 
            // devicesGroup
            // 
            devicesGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            devicesGroup.Controls.Add(this.deleteAllDevicesButton);
            devicesGroup.Controls.Add(this.deleteSelectedDeviceButton);
            devicesGroup.Controls.Add(this.addNewDeviceButton);
            devicesGroup.Controls.Add(this.devicesList);
            devicesGroup.Location = new System.Drawing.Point(6, 75);
            devicesGroup.Name = "devicesGroup";
            devicesGroup.Size = new System.Drawing.Size(510, 153);
            devicesGroup.TabIndex = 5;
            devicesGroup.TabStop = false;
            devicesGroup.Text = "Devices";
            // 
            // deleteAllDevicesButton
            // 
            this.deleteAllDevicesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.deleteAllDevicesButton.Location = new System.Drawing.Point(360, 120);
            this.deleteAllDevicesButton.Name = "deleteAllDevicesButton";
            this.deleteAllDevicesButton.Size = new System.Drawing.Size(144, 27);
            this.deleteAllDevicesButton.TabIndex = 3;
            this.deleteAllDevicesButton.Text = "Delete all devices";
            this.deleteAllDevicesButton.UseVisualStyleBackColor = true;
            this.deleteAllDevicesButton.Click += new System.EventHandler(this.deleteAllDevicesButton_Click);
            // 
            // deleteSelectedDeviceButton
            // 
            this.deleteSelectedDeviceButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.deleteSelectedDeviceButton.Location = new System.Drawing.Point(182, 120);
            this.deleteSelectedDeviceButton.Name = "deleteSelectedDeviceButton";
            this.deleteSelectedDeviceButton.Size = new System.Drawing.Size(144, 27);
            this.deleteSelectedDeviceButton.TabIndex = 2;
            this.deleteSelectedDeviceButton.Text = "Delete selected device";
            this.deleteSelectedDeviceButton.UseVisualStyleBackColor = true;
            this.deleteSelectedDeviceButton.Click += new System.EventHandler(this.deleteSelectedDeviceButton_Click);
            // 
            // addNewDeviceButton
            // 
            this.addNewDeviceButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.addNewDeviceButton.Location = new System.Drawing.Point(6, 120);
            this.addNewDeviceButton.Name = "addNewDeviceButton";
            this.addNewDeviceButton.Size = new System.Drawing.Size(144, 27);
            this.addNewDeviceButton.TabIndex = 1;
            this.addNewDeviceButton.Text = "Add a new device...";
            this.addNewDeviceButton.UseVisualStyleBackColor = true;
            this.addNewDeviceButton.Click += new System.EventHandler(this.addNewDeviceButton_Click);
            // 
            // devicesList
            // 
            this.devicesList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.devicesList.DisplayMember = "Name";
            this.devicesList.FormattingEnabled = true;
            this.devicesList.Location = new System.Drawing.Point(6, 19);
            this.devicesList.Name = "devicesList";
            this.devicesList.Size = new System.Drawing.Size(498, 95);
            this.devicesList.TabIndex = 0;
            this.devicesList.SelectedIndexChanged += new System.EventHandler(this.devicesList_SelectedIndexChanged);
            // 
            // displayNameGroup
            // 
            displayNameGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            displayNameGroup.Controls.Add(this.displayName);
            displayNameGroup.Location = new System.Drawing.Point(6, 6);
            displayNameGroup.Name = "displayNameGroup";
            displayNameGroup.Size = new System.Drawing.Size(510, 52);
            displayNameGroup.TabIndex = 9;
            displayNameGroup.TabStop = false;
            displayNameGroup.Text = "Display name";
            // 
            // displayName
            // 
            this.displayName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.displayName.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.displayName.Location = new System.Drawing.Point(6, 19);
            this.displayName.Name = "displayName";
            this.displayName.Size = new System.Drawing.Size(498, 23);
            this.displayName.TabIndex = 4;
            this.displayName.Text = "foobar 2000";
            this.displayName.TextChanged += new System.EventHandler(displayName_TextChanged);
            // 
            // formatStringsGroup
            // 
            formatStringsGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            formatStringsGroup.Controls.Add(label10);
            formatStringsGroup.Controls.Add(label9);
            formatStringsGroup.Controls.Add(label8);
            formatStringsGroup.Controls.Add(label7);
            formatStringsGroup.Controls.Add(label6);
            formatStringsGroup.Controls.Add(label5);
            formatStringsGroup.Controls.Add(label4);
            formatStringsGroup.Controls.Add(this.songRatingFormat);
            formatStringsGroup.Controls.Add(this.songGenreFormat);
            formatStringsGroup.Controls.Add(this.songComposerFormat);
            formatStringsGroup.Controls.Add(this.songAlbumFormat);
            formatStringsGroup.Controls.Add(this.songAlbumArtistFormat);
            formatStringsGroup.Controls.Add(this.songArtistFormat);
            formatStringsGroup.Controls.Add(this.songTitleFormat);
            formatStringsGroup.Location = new System.Drawing.Point(6, 6);
            formatStringsGroup.Name = "formatStringsGroup";
            formatStringsGroup.Size = new System.Drawing.Size(510, 207);
            formatStringsGroup.TabIndex = 0;
            formatStringsGroup.TabStop = false;
            formatStringsGroup.Text = "Format strings";
            // 
            // label10
            // 
            label10.Location = new System.Drawing.Point(10, 175);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(80, 20);
            label10.TabIndex = 9;
            label10.Text = "Rating:";
            label10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            label10.UseMnemonic = false;
            // 
            // label9
            // 
            label9.Location = new System.Drawing.Point(10, 149);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(80, 20);
            label9.TabIndex = 9;
            label9.Text = "Genre:";
            label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            label9.UseMnemonic = false;
            // 
            // label8
            // 
            label8.Location = new System.Drawing.Point(10, 123);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(80, 20);
            label8.TabIndex = 9;
            label8.Text = "Composer:";
            label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            label8.UseMnemonic = false;
            // 
            // label7
            // 
            label7.Location = new System.Drawing.Point(10, 97);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(80, 20);
            label7.TabIndex = 9;
            label7.Text = "Song Artist:";
            label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            label7.UseMnemonic = false;
            // 
            // label6
            // 
            label6.Location = new System.Drawing.Point(10, 71);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(80, 20);
            label6.TabIndex = 9;
            label6.Text = "Album Artist:";
            label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            label6.UseMnemonic = false;
            // 
            // label5
            // 
            label5.Location = new System.Drawing.Point(10, 45);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(80, 20);
            label5.TabIndex = 9;
            label5.Text = "Album:";
            label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            label5.UseMnemonic = false;
            // 
            // label4
            // 
            label4.Location = new System.Drawing.Point(10, 19);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(80, 20);
            label4.TabIndex = 8;
            label4.Text = "Title:";
            label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            label4.UseMnemonic = false;
            // 
            // songRatingFormat
            // 
            this.songRatingFormat.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.titleformattingError.SetIconAlignment(this.songRatingFormat, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
            this.songRatingFormat.Location = new System.Drawing.Point(96, 175);
            this.songRatingFormat.Name = "songRatingFormat";
            this.songRatingFormat.Size = new System.Drawing.Size(408, 20);
            this.songRatingFormat.TabIndex = 7;
            this.songRatingFormat.Text = "$if2(%rating%,0)";
            this.songRatingFormat.TextChanged += new System.EventHandler(this.TitleFormat_TextChanged);
            this.songRatingFormat.Validating += new System.ComponentModel.CancelEventHandler(this.TitleFormat_Validating);
            this.songRatingFormat.Validated += new System.EventHandler(this.TitleFormat_Validated);
            // 
            // songGenreFormat
            // 
            this.songGenreFormat.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.titleformattingError.SetIconAlignment(this.songGenreFormat, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
            this.songGenreFormat.Location = new System.Drawing.Point(96, 149);
            this.songGenreFormat.Name = "songGenreFormat";
            this.songGenreFormat.Size = new System.Drawing.Size(408, 20);
            this.songGenreFormat.TabIndex = 6;
            this.songGenreFormat.Text = "%genre%";
            this.songGenreFormat.TextChanged += new System.EventHandler(this.TitleFormat_TextChanged);
            this.songGenreFormat.Validating += new System.ComponentModel.CancelEventHandler(this.TitleFormat_Validating);
            this.songGenreFormat.Validated += new System.EventHandler(this.TitleFormat_Validated);
            // 
            // songComposerFormat
            // 
            this.songComposerFormat.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.titleformattingError.SetIconAlignment(this.songComposerFormat, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
            this.songComposerFormat.Location = new System.Drawing.Point(96, 123);
            this.songComposerFormat.Name = "songComposerFormat";
            this.songComposerFormat.Size = new System.Drawing.Size(408, 20);
            this.songComposerFormat.TabIndex = 5;
            this.songComposerFormat.Text = "%composer%";
            this.songComposerFormat.TextChanged += new System.EventHandler(this.TitleFormat_TextChanged);
            this.songComposerFormat.Validating += new System.ComponentModel.CancelEventHandler(this.TitleFormat_Validating);
            this.songComposerFormat.Validated += new System.EventHandler(this.TitleFormat_Validated);
            // 
            // songAlbumFormat
            // 
            this.songAlbumFormat.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.titleformattingError.SetIconAlignment(this.songAlbumFormat, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
            this.songAlbumFormat.Location = new System.Drawing.Point(96, 45);
            this.songAlbumFormat.Name = "songAlbumFormat";
            this.songAlbumFormat.Size = new System.Drawing.Size(408, 20);
            this.songAlbumFormat.TabIndex = 4;
            this.songAlbumFormat.Text = "%album%";
            this.songAlbumFormat.TextChanged += new System.EventHandler(this.TitleFormat_TextChanged);
            this.songAlbumFormat.Validating += new System.ComponentModel.CancelEventHandler(this.TitleFormat_Validating);
            this.songAlbumFormat.Validated += new System.EventHandler(this.TitleFormat_Validated);
            // 
            // songAlbumArtistFormat
            // 
            this.songAlbumArtistFormat.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.titleformattingError.SetIconAlignment(this.songAlbumArtistFormat, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
            this.songAlbumArtistFormat.Location = new System.Drawing.Point(96, 71);
            this.songAlbumArtistFormat.Name = "songAlbumArtistFormat";
            this.songAlbumArtistFormat.Size = new System.Drawing.Size(408, 20);
            this.songAlbumArtistFormat.TabIndex = 3;
            this.songAlbumArtistFormat.Text = "$if2(%album artist%,%artist%)";
            this.songAlbumArtistFormat.TextChanged += new System.EventHandler(this.TitleFormat_TextChanged);
            this.songAlbumArtistFormat.Validating += new System.ComponentModel.CancelEventHandler(this.TitleFormat_Validating);
            this.songAlbumArtistFormat.Validated += new System.EventHandler(this.TitleFormat_Validated);
            // 
            // songArtistFormat
            // 
            this.songArtistFormat.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.titleformattingError.SetIconAlignment(this.songArtistFormat, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
            this.songArtistFormat.Location = new System.Drawing.Point(96, 97);
            this.songArtistFormat.Name = "songArtistFormat";
            this.songArtistFormat.Size = new System.Drawing.Size(408, 20);
            this.songArtistFormat.TabIndex = 2;
            this.songArtistFormat.Text = "%artist%";
            this.songArtistFormat.TextChanged += new System.EventHandler(this.TitleFormat_TextChanged);
            this.songArtistFormat.Validating += new System.ComponentModel.CancelEventHandler(this.TitleFormat_Validating);
            this.songArtistFormat.Validated += new System.EventHandler(this.TitleFormat_Validated);
            // 
            // songTitleFormat
            // 
            this.songTitleFormat.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.titleformattingError.SetIconAlignment(this.songTitleFormat, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
            this.songTitleFormat.Location = new System.Drawing.Point(96, 19);
            this.songTitleFormat.Name = "songTitleFormat";
            this.songTitleFormat.Size = new System.Drawing.Size(408, 20);
            this.songTitleFormat.TabIndex = 1;
            this.songTitleFormat.Text = "%title%";
            this.songTitleFormat.TextChanged += new System.EventHandler(this.TitleFormat_TextChanged);
            this.songTitleFormat.Validating += new System.ComponentModel.CancelEventHandler(this.TitleFormat_Validating);
            this.songTitleFormat.Validated += new System.EventHandler(this.TitleFormat_Validated);
            // 
            // debugGroup
            // 
            debugGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            debugGroup.Controls.Add(this.httpLoggingCheckBox);
            debugGroup.Location = new System.Drawing.Point(6, 50);
            debugGroup.Name = "debugGroup";
            debugGroup.Size = new System.Drawing.Size(510, 43);
            debugGroup.TabIndex = 16;
            debugGroup.TabStop = false;
            debugGroup.Text = "Debug";
            // 
            // httpLoggingCheckBox
            // 
            this.httpLoggingCheckBox.AutoSize = true;
            this.httpLoggingCheckBox.Location = new System.Drawing.Point(6, 19);
            this.httpLoggingCheckBox.Name = "httpLoggingCheckBox";
            this.httpLoggingCheckBox.Size = new System.Drawing.Size(139, 17);
            this.httpLoggingCheckBox.TabIndex = 6;
            this.httpLoggingCheckBox.Text = "Log requests to console";
            this.httpLoggingCheckBox.UseVisualStyleBackColor = true;
            this.httpLoggingCheckBox.CheckedChanged += new System.EventHandler(this.httpLoggingCheckBox_CheckedChanged);
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(9, 15);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(29, 13);
            label2.TabIndex = 13;
            label2.Text = "Port:";
            // 
            // tabPages
            // 
            this.tabPages.Controls.Add(this.generalPage);
            this.tabPages.Controls.Add(this.customizationPage);
            this.tabPages.Controls.Add(this.networkPage);
            this.tabPages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPages.Location = new System.Drawing.Point(0, 0);
            this.tabPages.Name = "tabPages";
            this.tabPages.SelectedIndex = 0;
            this.tabPages.Size = new System.Drawing.Size(530, 466);
            this.tabPages.TabIndex = 8;
            // 
            // generalPage
            // 
            this.generalPage.Controls.Add(this.djGroup);
            this.generalPage.Controls.Add(displayNameGroup);
            this.generalPage.Controls.Add(this.generalPageLogo);
            this.generalPage.Controls.Add(devicesGroup);
            this.generalPage.Location = new System.Drawing.Point(4, 22);
            this.generalPage.Name = "generalPage";
            this.generalPage.Padding = new System.Windows.Forms.Padding(3);
            this.generalPage.Size = new System.Drawing.Size(522, 440);
            this.generalPage.TabIndex = 0;
            this.generalPage.Text = "General";
            this.generalPage.UseVisualStyleBackColor = true;
            // 
            // djGroup
            // 
            this.djGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.djGroup.Controls.Add(this.allowGuestLoginsCheckBox);
            this.djGroup.Location = new System.Drawing.Point(6, 244);
            this.djGroup.Name = "djGroup";
            this.djGroup.Size = new System.Drawing.Size(510, 104);
            this.djGroup.TabIndex = 12;
            this.djGroup.TabStop = false;
            this.djGroup.Text = "DJ";
            this.djGroup.Visible = false;
            // 
            // allowGuestLoginsCheckBox
            // 
            this.allowGuestLoginsCheckBox.AutoSize = true;
            this.allowGuestLoginsCheckBox.Location = new System.Drawing.Point(6, 19);
            this.allowGuestLoginsCheckBox.Name = "allowGuestLoginsCheckBox";
            this.allowGuestLoginsCheckBox.Size = new System.Drawing.Size(229, 17);
            this.allowGuestLoginsCheckBox.TabIndex = 11;
            this.allowGuestLoginsCheckBox.Text = "Allow guests to connect and request songs";
            this.allowGuestLoginsCheckBox.UseVisualStyleBackColor = true;
            this.allowGuestLoginsCheckBox.CheckedChanged += new System.EventHandler(this.allowGuestLoginsCheckBox_CheckedChanged);
            // 
            // generalPageLogo
            // 
            this.generalPageLogo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.generalPageLogo.Image = ((System.Drawing.Image)(resources.GetObject("generalPageLogo.Image")));
            this.generalPageLogo.Location = new System.Drawing.Point(291, 409);
            this.generalPageLogo.Name = "generalPageLogo";
            this.generalPageLogo.Size = new System.Drawing.Size(225, 25);
            this.generalPageLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.generalPageLogo.TabIndex = 8;
            this.generalPageLogo.TabStop = false;
            // 
            // customizationPage
            // 
            this.customizationPage.Controls.Add(this.stopOnPauseCheckBox);
            this.customizationPage.Controls.Add(this.customizationPageLogo);
            this.customizationPage.Controls.Add(this.sortTracksCheckBox);
            this.customizationPage.Controls.Add(formatStringsGroup);
            this.customizationPage.Location = new System.Drawing.Point(4, 22);
            this.customizationPage.Name = "customizationPage";
            this.customizationPage.Padding = new System.Windows.Forms.Padding(3);
            this.customizationPage.Size = new System.Drawing.Size(522, 440);
            this.customizationPage.TabIndex = 1;
            this.customizationPage.Text = "Customization";
            this.customizationPage.UseVisualStyleBackColor = true;
            // 
            // stopOnPauseCheckBox
            // 
            this.stopOnPauseCheckBox.AutoSize = true;
            this.stopOnPauseCheckBox.Location = new System.Drawing.Point(16, 242);
            this.stopOnPauseCheckBox.Name = "stopOnPauseCheckBox";
            this.stopOnPauseCheckBox.Size = new System.Drawing.Size(175, 17);
            this.stopOnPauseCheckBox.TabIndex = 10;
            this.stopOnPauseCheckBox.Text = "Stop playback instead of pause";
            this.stopOnPauseCheckBox.UseVisualStyleBackColor = true;
            this.stopOnPauseCheckBox.CheckedChanged += new System.EventHandler(this.stopOnPauseCheckBox_CheckedChanged);
            // 
            // customizationPageLogo
            // 
            this.customizationPageLogo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.customizationPageLogo.Location = new System.Drawing.Point(291, 409);
            this.customizationPageLogo.Name = "customizationPageLogo";
            this.customizationPageLogo.Size = new System.Drawing.Size(225, 25);
            this.customizationPageLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.customizationPageLogo.TabIndex = 9;
            this.customizationPageLogo.TabStop = false;
            // 
            // sortTracksCheckBox
            // 
            this.sortTracksCheckBox.AutoSize = true;
            this.sortTracksCheckBox.Location = new System.Drawing.Point(16, 219);
            this.sortTracksCheckBox.Name = "sortTracksCheckBox";
            this.sortTracksCheckBox.Size = new System.Drawing.Size(210, 17);
            this.sortTracksCheckBox.TabIndex = 1;
            this.sortTracksCheckBox.Text = "Sorts songs alphabetically in Tracks list";
            this.sortTracksCheckBox.UseVisualStyleBackColor = true;
            this.sortTracksCheckBox.Visible = false;
            // 
            // networkPage
            // 
            this.networkPage.Controls.Add(debugGroup);
            this.networkPage.Controls.Add(this.trafficCompressionCheckBox);
            this.networkPage.Controls.Add(this.portNumber);
            this.networkPage.Controls.Add(label2);
            this.networkPage.Controls.Add(this.networkPageLogo);
            this.networkPage.Location = new System.Drawing.Point(4, 22);
            this.networkPage.Name = "networkPage";
            this.networkPage.Padding = new System.Windows.Forms.Padding(3);
            this.networkPage.Size = new System.Drawing.Size(522, 440);
            this.networkPage.TabIndex = 2;
            this.networkPage.Text = "Network";
            this.networkPage.UseVisualStyleBackColor = true;
            // 
            // trafficCompressionCheckBox
            // 
            this.trafficCompressionCheckBox.AutoSize = true;
            this.trafficCompressionCheckBox.Location = new System.Drawing.Point(131, 14);
            this.trafficCompressionCheckBox.Name = "trafficCompressionCheckBox";
            this.trafficCompressionCheckBox.Size = new System.Drawing.Size(191, 17);
            this.trafficCompressionCheckBox.TabIndex = 15;
            this.trafficCompressionCheckBox.Text = "Enable network traffic compression";
            this.trafficCompressionCheckBox.UseVisualStyleBackColor = true;
            this.trafficCompressionCheckBox.CheckedChanged += new System.EventHandler(this.trafficCompressionCheckBox_CheckedChanged);
            // 
            // portNumber
            // 
            this.portNumber.Location = new System.Drawing.Point(44, 13);
            this.portNumber.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.portNumber.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.portNumber.Name = "portNumber";
            this.portNumber.Size = new System.Drawing.Size(66, 20);
            this.portNumber.TabIndex = 14;
            this.portNumber.Value = new decimal(new int[] {
            7000,
            0,
            0,
            0});
            this.portNumber.ValueChanged += new System.EventHandler(this.portNumber_ValueChanged);
            // 
            // networkPageLogo
            // 
            this.networkPageLogo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.networkPageLogo.Location = new System.Drawing.Point(291, 409);
            this.networkPageLogo.Name = "networkPageLogo";
            this.networkPageLogo.Size = new System.Drawing.Size(225, 25);
            this.networkPageLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.networkPageLogo.TabIndex = 10;
            this.networkPageLogo.TabStop = false;
            // 
            // titleformattingError
            // 
            this.titleformattingError.ContainerControl = this;
            // 
            // PreferencesPageDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.Controls.Add(this.tabPages);
            this.Name = "PreferencesPageDialog";
            this.Size = new System.Drawing.Size(530, 466);
            this.Load += new System.EventHandler(this.PreferencesPageDialog_Load);
            devicesGroup.ResumeLayout(false);
            displayNameGroup.ResumeLayout(false);
            displayNameGroup.PerformLayout();
            formatStringsGroup.ResumeLayout(false);
            formatStringsGroup.PerformLayout();
            debugGroup.ResumeLayout(false);
            debugGroup.PerformLayout();
            this.tabPages.ResumeLayout(false);
            this.generalPage.ResumeLayout(false);
            this.generalPage.PerformLayout();
            this.djGroup.ResumeLayout(false);
            this.djGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.generalPageLogo)).EndInit();
            this.customizationPage.ResumeLayout(false);
            this.customizationPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.customizationPageLogo)).EndInit();
            this.networkPage.ResumeLayout(false);
            this.networkPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.portNumber)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.networkPageLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.titleformattingError)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
#region Event handlers

        private void serviceName_TextChanged(object sender, EventArgs e)
        {
            State = State | (STATE_CHANGED | STATE_NEEDS_RESTART);
        }
        /// <summary>
        /// Port, display name, title formats and guest logins set both the changed and the
        /// needs-restart flags; HTTP logging, compression and stop-on-pause set only the changed
        /// flag.
        /// </summary>
        private void portNumber_ValueChanged(object sender, EventArgs e)
        {
            State = State | (STATE_CHANGED | STATE_NEEDS_RESTART);
        }
        private void displayName_TextChanged(object sender, EventArgs e)
        {
            State = State | (STATE_CHANGED | STATE_NEEDS_RESTART);
        }
        /// <summary>
        /// Rebuilds the list from PairedDevices.List. BeginUpdate/EndUpdate hold off repainting
        /// while items are added, and DisplayMember shows each device's Name.
        /// </summary>
        private void LoadDeviceList()
        {
            this.devicesList.BeginUpdate();
            this.devicesList.Items.Clear();

            foreach (PairedDevice device in PairedDevices.List)
            {
                this.devicesList.Items.Add(device);
            }
            this.devicesList.EndUpdate();
        }
        /// <summary>
        /// Delete selected needs a selection; delete all needs at least one item.
        /// </summary>
        private void UpdateDeviceState()
        {
            this.deleteSelectedDeviceButton.Enabled = this.devicesList.SelectedItem != null;
            this.deleteAllDevicesButton.Enabled = this.devicesList.Items.Count > 0;
        }

        private void devicesList_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateDeviceState();
        }

        /// <summary>
        /// A null argument, such as no selection, returns with no effect. The item is removed from
        /// the list only after PairedDevices.ForgetDevice succeeds; on an exception it is logged
        /// and the item stays.
        /// </summary>
        private void ForgetDevice(object obj)
        {
            PairedDevice device = (PairedDevice)obj;
            if (device == null) {
                return;
            }

            try {
                PairedDevices.ForgetDevice(device);
                this.devicesList.Items.Remove(device);
            } catch(Exception e) {
               Module1.Log(e.ToString());
            }
        }

        private void deleteSelectedDeviceButton_Click(object sender, EventArgs e)
        {
            ForgetDevice(devicesList.SelectedItem);
            UpdateDeviceState();
        }

        private void deleteAllDevicesButton_Click(object sender, EventArgs e)
        {
            // Snapshot of the items, because ForgetDevice removes entries from devicesList.Items
            // while the loop runs.
            object [] oldDevices = new object[devicesList.Items.Count];
            devicesList.Items.CopyTo(oldDevices, 0);
            for (int i = 0; i < oldDevices.Length; i++) {
                ForgetDevice(oldDevices[i]);
            }

            UpdateDeviceState();
        }

        private void addNewDeviceButton_Click(object sender, EventArgs e)
        {
            // The pairing dialog gets DatabaseId as 16 uppercase hex digits and runs modally; the
            // list is reloaded after it closes, whatever the dialog's result.
            using (PairingDialog dialog = new PairingDialog(ManagedHost.Instance.DatabaseId.ToString("X16")))
                dialog.ShowDialog();
            LoadDeviceList();
            UpdateDeviceState();
        }

        private void httpLoggingCheckBox_CheckedChanged(object sender, EventArgs e)
        {
             State = State | STATE_CHANGED;
        }

        private void TitleFormat_Validated(object sender, EventArgs e)
        {
        }

        private void TitleFormat_TextChanged(object sender, EventArgs e)
        {
            State = State | (STATE_CHANGED | STATE_NEEDS_RESTART);
        }

        private void trafficCompressionCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            State = State | STATE_CHANGED;
        }

        private void allowGuestLoginsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            State = State | (STATE_CHANGED | STATE_NEEDS_RESTART);
        }

        private void PreferencesPageDialog_Load(object sender, EventArgs e)
        {
            // Forces the General tab and its children to create their controls when the page
            // loads.
            generalPage.CreateControl();
        }
        private void stopOnPauseCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            State = State | STATE_CHANGED;
        }

        #endregion
    }
}
