/*
 * Runs the pairing dialog. A one-second timer keeps refreshing the list of remotes that service
 * discovery reports. The Pair button passes the picked remote, the typed PIN and the service name
 * to Pairing.Pair. A failure shows its message in red and leaves the dialog open; success sets
 * DialogResult to OK and closes it.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Windows.Forms;

namespace TouchRemote.Core.Pairing
{
    /// <summary>
    /// Lists the remotes asking to pair; the user picks one and types the PIN it shows. On
    /// success the device is stored and the dialog closes.
    /// </summary>
    public class PairingDialog : Form
    {
        private readonly String m_serviceName;
        private readonly ListBox m_remotes = new ListBox();
        private readonly TextBox m_pin = new TextBox();
        private readonly Label m_status = new Label();
        private readonly Timer m_timer = new Timer();

        /// <param name="serviceName">The player's database id as 16 hex digits.</param>
        public PairingDialog(String serviceName)
        {
            m_serviceName = serviceName;
            Text = "Add a new device";
            ClientSize = new Size(360, 250);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Controls.Add(new Label { Text = "Remotes asking to pair:", Location = new Point(10, 10), AutoSize = true });
            m_remotes.SetBounds(10, 30, 340, 110);
            Controls.Add(m_remotes);
            Controls.Add(new Label { Text = "PIN shown on the remote:", Location = new Point(10, 152), AutoSize = true });
            m_pin.SetBounds(180, 149, 60, 20);
            // This stops typing past four characters, but only Pairing.Pair checks that the
            // characters are digits.
            m_pin.MaxLength = 4;
            Controls.Add(m_pin);
            m_status.SetBounds(10, 178, 340, 32);
            m_status.ForeColor = Color.DarkRed;
            Controls.Add(m_status);
            Button pair = new Button { Text = "Pair", Bounds = new Rectangle(194, 215, 75, 27) };
            pair.Click += Pair_Click;
            Controls.Add(pair);
            Button cancel = new Button { Text = "Cancel", Bounds = new Rectangle(275, 215, 75, 27), DialogResult = DialogResult.Cancel };
            Controls.Add(cancel);
            AcceptButton = pair;
            CancelButton = cancel;
            m_timer.Interval = 1000;
            // The Windows Forms timer raises Tick on the UI thread, so RefreshRemotes may touch
            // the controls directly. Every tick browses the network again for as long as the
            // dialog is open.
            m_timer.Tick += (sender, e) => RefreshRemotes();
            m_timer.Start();
            // Fills the list right away instead of waiting a second for the first tick.
            RefreshRemotes();
        }

        /// <summary>
        /// Lists the remotes found now, keeping the one picked while it still asks.
        /// </summary>
        private void RefreshRemotes()
        {
            PairingRemote picked = (PairingRemote)m_remotes.SelectedItem;
            PairingRemote[] found = Pairing.Browse().ToArray();
            // Compares pair codes in order, so when the remotes found match the listed ones the
            // list is left untouched and the current selection stays.
            if (found.Select(r => r.PairCode).SequenceEqual(m_remotes.Items.Cast<PairingRemote>().Select(r => r.PairCode)))
            {
                return;
            }
            m_remotes.Items.Clear();
            m_remotes.Items.AddRange(found);
            // If nothing was picked before, or the picked remote is gone, no remote is selected.
            m_remotes.SelectedItem = found.FirstOrDefault(r => picked != null && r.PairCode == picked.PairCode);
        }

        private void Pair_Click(object sender, EventArgs e)
        {
            PairingRemote remote = (PairingRemote)m_remotes.SelectedItem;
            if (remote == null)
            {
                m_status.Text = "Pick the remote to pair with.";
                return;
            }
            try
            {
                Pairing.Pair(remote, m_pin.Text, m_serviceName);
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (PairingException ex)
            {
                m_status.Text = ex.Message;
            }
            catch (WebException ex)
            {
                // Any WebException other than a 404 ends up here, since Pairing.Pair turns a 404
                // into a PairingException. Exceptions of other types are not caught.
                m_status.Text = "The remote did not answer: " + ex.Message;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the timer needs disposing here, since base.Dispose disposes the controls
                // held in Controls.
                m_timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
