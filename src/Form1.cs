/*
 * Loads the current version, source URL and updater delay from config.ini beside the executable.
 * On a button click it shows an UpdateDialog, deletes any leftover Temp folder and awaits
 * UpdHelper's check, passing the dialog in so the check can report to it. When that check returns
 * true, the form starts Temp/Updater/Updater.exe with this program's folder and the delay as
 * arguments, then exits the application; otherwise the dialog stays open with its progress bar
 * hidden. The constructor must read the INI file before building UpdHelper, because the helper
 * receives ver and url as they are at that moment.
 */
using ini;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace TempUpd
{
    public partial class Form1 : Form
    {
        private const float DesignDpi = 96f;

        private UpdHelper updateHelper;
        private UpdateDialog updateDialog;

        /// <summary>
        /// Resolved against the application's base directory rather than the working directory, so
        /// the file is found however the program is started.
        /// </summary>
        string iniPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.ini");
        string ver = "";
        string url = "";
        int updateDelay = 3; // Default 3 seconds

        public Form1()
        {
            InitializeComponent();

            // Disable WinForms' form-Scale() DPI mechanism; drive font + Scale manually.
            this.AutoScaleMode = AutoScaleMode.None;
            // Scaling waits for Load so that it runs once, just before the form is first shown,
            // and never in the designer.
            this.Load += NormalizeDpi;

            this.Font = new System.Drawing.Font("Segoe UI", 9f);
            readINIFile();
            updateHelper = new UpdHelper(ver, url);
        }

        private void NormalizeDpi(object sender, EventArgs e)
        {
            if (this.DesignMode) return;
            using var graphics = this.CreateGraphics();
            float actual = graphics.DpiX;
            // Uses a 0.1 tolerance, so at 96 DPI nothing changes. At 144 DPI, factor = 144 / 96 =
            // 1.5, and every control's position and size grow by half. Only the horizontal DPI is
            // read, and it is applied to both axes.
            if (Math.Abs(actual - DesignDpi) > 0.1f)
            {
                float factor = actual / DesignDpi;
                this.Scale(new System.Drawing.SizeF(factor, factor));
            }
        }

        private void readINIFile()
        {
            ini.iniFiles ini = new ini.iniFiles(iniPath);
            ver = ini.ReadString("config", "CurrentVer");
            url = ini.ReadString("config", "URL");

            // Read update delay with default fallback
            var delayStr = ini.ReadString("config", "UpdateDelay");
            // A missing, empty or non-numeric value keeps the default of 3. Any string that parses
            // as an integer replaces it, zero included, so "10" gives a delay of 10.
            if (!string.IsNullOrEmpty(delayStr) && int.TryParse(delayStr, out int delay))
            {
                updateDelay = delay;
            }
        }

        /// <summary>
        /// async void because it is an event handler; the await resumes on the UI thread, so the
        /// dialog calls that follow it run there.
        /// </summary>
        private async void btnUpgCheck_Click(object sender, EventArgs e)
        {
            // Create and show the update dialog
            updateDialog = new UpdateDialog();
            updateDialog.Show(this);

            updateDialog.SetStatus("Preparing...");
            updateDialog.AppendMessage("Starting update check");

            // Remove old Temp folder
            string tempPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temp");
            // Clearing Temp first removes files left by an earlier run before the check starts. If
            // deletion fails, a warning is shown and logged, and the check still goes ahead.
            if (Directory.Exists(tempPath))
            {
                try
                {
                    updateDialog.AppendMessage("Removing old Temp folder...");
                    Directory.Delete(tempPath, true);
                    updateDialog.AppendMessage("Temp folder removed successfully");
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Failed to remove Temp folder: " + ex.Message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    updateDialog.AppendMessage($"Warning: Failed to remove Temp folder - {ex.Message}");
                }
            }

            updateDialog.SetStatus("Checking for updates...");

            bool updateAvailable = await updateHelper.CheckForUpdatesAsync(updateDialog);

            if (updateAvailable)
            {
                LaunchUpdaterAndExit();
            }
            else
            {
                updateDialog.SetStatus("Update check complete");
                updateDialog.SetProgressVisible(false);
            }
        }

        private void LaunchUpdaterAndExit()
        {
            try
            {
                string tempPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temp");
                string updaterFolder = Path.Combine(tempPath, "Updater");
                string updaterPath = Path.Combine(updaterFolder, "Updater.exe");

                // If the updater is missing, the error is shown and logged, and the application
                // keeps running instead of exiting.
                if (!File.Exists(updaterPath))
                {
                    MessageBox.Show("Updater.exe not found. This should not happen - update process failed.",
                        "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    updateDialog?.AppendMessage("ERROR: Updater.exe not found in Temp/Updater folder");
                    return;
                }

                updateDialog?.SetStatus("Launching updater...");
                updateDialog?.AppendMessage($"Starting Updater.exe with {updateDelay} second delay");

                // Trailing separators are trimmed because a backslash right before the closing
                // quote would escape that quote when the command line is parsed. With a base
                // directory of C:\App\ the arguments become "C:\App" 3.
                string currentExeDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
                Process.Start(new ProcessStartInfo
                {
                    FileName = updaterPath,
                    Arguments = $"\"{currentExeDir}\" {updateDelay}",
                    WorkingDirectory = updaterFolder,
                    UseShellExecute = false
                });

                // Wait a moment for log to be written, then exit
                System.Threading.Thread.Sleep(1000);
                Application.Exit();
            }
            catch (Exception ex)
            {
                // Any exception raised while building the paths or starting the process ends up
                // here, and the application is left running.
                MessageBox.Show("Failed to launch updater: " + ex.Message,
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                updateDialog?.AppendMessage($"ERROR: Failed to launch updater - {ex.Message}");
            }
        }
    }
}
