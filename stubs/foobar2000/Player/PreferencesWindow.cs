// Stand-in for the foobar2000 player (a host program, not rebuilt here): its Preferences window,
// hosting the component's page as the player does.
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using foo_touchremote;

namespace foobar2000.Player
{
    /// <summary>
    /// Holds the page instance's memory with the page's handle slot at offset 24, gives the page
    /// a panel's window as its parent, and sends OK, Apply and Reset through the component's
    /// handlers. Apply is enabled while the page's state, asked again each time the page reports a
    /// change, holds a change.
    /// </summary>
    internal sealed unsafe class PreferencesWindow : Form
    {
        private readonly foobar.PreferencesPageInstance* m_instance;
        private readonly Button m_apply;
        private readonly IntPtr m_callback;

        public PreferencesWindow()
        {
            Text = "Preferences: Tools > TouchRemote";
            ClientSize = new Size(540, 512);
            m_instance = (foobar.PreferencesPageInstance*)Marshal.AllocHGlobal(sizeof(foobar.PreferencesPageInstance));
            for (int i = 0; i < sizeof(foobar.PreferencesPageInstance); i++)
            {
                ((byte*)m_instance)[i] = 0;
            }
            Panel host = new Panel { Location = new Point(5, 5), Size = new Size(530, 466) };
            Controls.Add(host);
            m_callback = PreferencesPageCallback.Create(UpdateApply);
            PreferencesPageDialog page = new PreferencesPageDialog(m_instance, host.Handle, (preferences_page_callback*)m_callback);
            Module1.SetPreferencesPageHandle(Module1.CreatePreferencesPageHandle(Slot), page);
            page.Dock = DockStyle.Fill;
            host.Controls.Add(page);
            AddButton("OK", 290, (s, e) => { Module1.ApplyPreferencesPage(m_instance); Close(); });
            m_apply = AddButton("Apply", 370, (s, e) => Module1.ApplyPreferencesPage(m_instance));
            AddButton("Reset", 450, (s, e) => Module1.ResetPreferencesPage(m_instance));
            UpdateApply();
        }

        private void UpdateApply()
        {
            m_apply.Enabled = (Module1.GetPreferencesPageState(m_instance) & 1) != 0;
        }

        private PreferencesPageRoot* Slot
        {
            get { return (PreferencesPageRoot*)((byte*)m_instance + 24); }
        }

        private Button AddButton(string text, int x, EventHandler click)
        {
            Button button = new Button { Text = text, Location = new Point(x, 478), Size = new Size(75, 27) };
            button.Click += click;
            Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Destroys the page before the window goes; the page lets go of its handle slot.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            Module1.GetPreferencesPageHandle(Slot).DestroyWindowHandle();
            PreferencesPageCallback.Free(m_callback);
            base.OnFormClosed(e);
            Marshal.FreeHGlobal((IntPtr)m_instance);
        }
    }
}
