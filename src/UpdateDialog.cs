/*
 * A fixed-size progress window that other code drives through a status label, a progress bar
 * hidden by default, and a timestamped message log the user cannot edit. Each public update method
 * first checks InvokeRequired. When called from a non-UI thread, it re-invokes itself
 * synchronously on the UI thread, so callers may report from background work. Like Form1, it turns
 * off automatic scaling and scales itself once on Load, relative to 96 DPI.
 */
using System;
using System.Windows.Forms;

namespace TempUpd
{
    public partial class UpdateDialog : Form
    {
        private const float DesignDpi = 96f;

        public UpdateDialog()
        {
            InitializeComponent();

            // Disable WinForms' form-Scale() DPI mechanism; drive font + Scale manually.
            this.AutoScaleMode = AutoScaleMode.None;
            this.Load += NormalizeDpi;

            this.Font = new System.Drawing.Font("Segoe UI", 9f);
        }

        private void NormalizeDpi(object sender, EventArgs e)
        {
            if (this.DesignMode) return;
            using var graphics = this.CreateGraphics();
            float actual = graphics.DpiX;
            // Same rule as in Form1: at 120 DPI the factor is 1.25, while a DPI within 0.1 of 96
            // leaves the layout unchanged.
            if (Math.Abs(actual - DesignDpi) > 0.1f)
            {
                float factor = actual / DesignDpi;
                this.Scale(new System.Drawing.SizeF(factor, factor));
            }
        }

        public void AppendMessage(string message)
        {
            if (InvokeRequired)
            {
                // Invoke blocks the caller until the UI thread has appended the line, so messages
                // from one thread keep their call order.
                Invoke(new Action(() => AppendMessage(message)));
                return;
            }

            // Add timestamp
            string timestamp = DateTime.Now.ToString("HH:mm:ss");
            // Local time on a 24-hour clock, so a message logged at 2:05:09 pm reads [14:05:09]
            // Starting update check.
            string fullMessage = $"[{timestamp}] {message}";

            // Append to the textbox - use AppendText to avoid clearing it
            if (txtMessages.Text.Length > 0)
            {
                // The separator goes before every message except the first, so the log never
                // begins or ends with a blank line.
                txtMessages.AppendText(Environment.NewLine);
            }
            txtMessages.AppendText(fullMessage);

            // Explicitly scroll to caret to ensure visibility
            txtMessages.SelectionStart = txtMessages.Text.Length;
            txtMessages.ScrollToCaret();
        }

        /// <summary>
        /// Only percentage moves the bar. A value above 100 is clamped, so 130 shows as 100, which
        /// is the bar's default Maximum.
        /// </summary>
        public void UpdateProgress(int percentage, long downloadedBytes, long totalBytes)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => UpdateProgress(percentage, downloadedBytes, totalBytes)));
                return;
            }

            // Always use determinate progress (no marquee)
            progressBar.Style = ProgressBarStyle.Blocks;

            // Cap percentage at 100
            progressBar.Value = Math.Min(percentage, 100);
        }

        public void SetStatus(string status)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => SetStatus(status)));
                return;
            }

            labelStatus.Text = status;
        }

        /// <summary>
        /// Form1 calls this with false once a check finds no update.
        /// </summary>
        public void SetProgressVisible(bool visible)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => SetProgressVisible(visible)));
                return;
            }

            progressBar.Visible = visible;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Lets the user select, copy and scroll through the log while blocking every other key.
        /// Suppressing the key press stops both the typed character and the text box's own handling
        /// of the key.
        /// </summary>
        private void txtMessages_KeyDown(object sender, KeyEventArgs e)
        {
            // Allow Ctrl+A (select all) and Ctrl+C (copy)
            if (e.Control && (e.KeyCode == Keys.A || e.KeyCode == Keys.C))
            {
                return; // Allow the key
            }

            // Allow navigation keys
            if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right ||
                e.KeyCode == Keys.Up || e.KeyCode == Keys.Down ||
                e.KeyCode == Keys.Home || e.KeyCode == Keys.End ||
                e.KeyCode == Keys.PageUp || e.KeyCode == Keys.PageDown)
            {
                return; // Allow navigation
            }

            // Suppress all other key presses (typing, editing)
            e.SuppressKeyPress = true;
        }
    }
}
