/*
 * Drives the update path end to end against a loopback HttpListener that serves files from a
 * scratch folder, which Publish fills with version.txt and update.zip. Tests either click Form1's
 * check button under a swapped config.ini or call UpdHelper directly. Every form is built and read
 * on one shared background UI thread through OnUi, while the test thread polls until the dialog
 * settles. Dispose stops the listener and deletes both the scratch folder and Temp after each
 * test.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace TempUpd.Tests
{
    /// <summary>
    /// Runs the update check against an update folder served on 127.0.0.1. The tests share the
    /// Temp folder beside the program, so they stay in one class and run one at a time.
    /// </summary>
    public class UpdateTests : IDisposable
    {
        private readonly string tempPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temp");
        private readonly string serverDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly HttpListener listener = new HttpListener();
        private readonly string url;

        public UpdateTests()
        {
            // Port 0 lets the OS pick a free port, which is read and then released so HttpListener
            // can bind the same number.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            Directory.CreateDirectory(serverDir);
            listener.Prefixes.Add(url);
            listener.Start();
            // The serving loop is not awaited; it runs until the listener closes.
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // Closing the listener makes this throw, which ends the loop.
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                // The request path maps straight onto serverDir, so /version.txt serves
                // serverDir/version.txt.
                string file = Path.Combine(serverDir, context.Request.Url.AbsolutePath.TrimStart('/'));
                if (File.Exists(file))
                {
                    byte[] body = File.ReadAllBytes(file);
                    // Sending a length gives UpdHelper a nonzero totalBytes; for a 1000-byte zip
                    // the last chunk gives 1000 * 100 / 1000 = 100 percent, which the download
                    // test checks.
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                else
                {
                    // A 404 makes GetStringAsync or EnsureSuccessStatusCode throw inside
                    // UpdHelper.
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
            Directory.Delete(serverDir, true);
            if (Directory.Exists(tempPath))
            {
                // Temp is also the folder UpdHelper unpacks into, so it is removed to keep the
                // next test's checks on it meaningful.
                Directory.Delete(tempPath, true);
            }
        }

        private void Publish(string version)
        {
            File.WriteAllText(Path.Combine(serverDir, "version.txt"), version);
            string package = Path.Combine(serverDir, "package");
            Directory.CreateDirectory(Path.Combine(package, "Updater"));
            // The stand-in updater copies the package's other files into the program's folder.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Updater.exe"), Path.Combine(package, "Updater", "Updater.exe"));
            File.WriteAllText(Path.Combine(package, "updated.txt"), version);
            // The zip holds the package's contents at its root, so unpacking into Temp gives
            // Temp/Updater/Updater.exe and Temp/updated.txt.
            ZipFile.CreateFromDirectory(package, Path.Combine(serverDir, "update.zip"));
        }

        // Mono's WindowsFormsSynchronizationContext posts to the thread that built the first
        // control, so every form here is built on one UI thread that keeps pumping messages.
        private static readonly Control ui = StartUiThread();

        private static Control StartUiThread()
        {
            // The caller blocks until the control's handle exists, so Invoke works on the returned
            // control at once.
            var ready = new ManualResetEventSlim();
            var control = new Control[1];
            var thread = new Thread(() =>
            {
                control[0] = new Control();
                control[0].CreateControl();
                ready.Set();
                // Application.Exit, as Form1 calls it, ends the loop; start it again.
                while (true)
                {
                    Application.Run();
                }
            });
            // Background keeps the endless loop from holding the test process open; STA is the
            // apartment WinForms needs.
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.Wait();
            return control[0];
        }

        private static T OnUi<T>(Func<T> work)
        {
            // Invoke runs the work on the UI thread and blocks until it returns its result as
            // object.
            return (T)ui.Invoke(work);
        }

        private static string Find(Form form, string name)
        {
            // Searches child controls too and reads the first match's Text on the UI thread.
            return OnUi(() => form.Controls.Find(name, true)[0].Text);
        }

        private UpdateDialog Click(string config)
        {
            string iniPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.ini");
            // The real config.ini is restored as soon as OnUi returns, whether or not the click
            // throws.
            string savedIni = File.ReadAllText(iniPath);
            File.WriteAllText(iniPath, config);
            try
            {
                return OnUi(() =>
                {
                    var form = new Form1();
                    form.Show();
                    ((Button)form.Controls.Find("btnUpgCheck", true)[0]).PerformClick();
                    // Single fails unless exactly one UpdateDialog is open after the click.
                    return Application.OpenForms.OfType<UpdateDialog>().Single();
                });
            }
            finally
            {
                File.WriteAllText(iniPath, savedIni);
            }
        }

        [Fact]
        public void Click_RemovesOldTemp_AndReportsTheProgramUpToDate()
        {
            Publish("1.0.0");
            Directory.CreateDirectory(tempPath);
            // The loop allows 2000 polls of 10 ms, about 20 seconds, before the asserts run.
            UpdateDialog dialog = Click($"[config]\nCurrentVer=1.0.0\nURL={url}\n");
            for (int i = 0; i < 2000 && Find(dialog, "labelStatus") != "Update check complete"; i++)
            {
                Thread.Sleep(10);
            }

            Assert.Equal("Update check complete", Find(dialog, "labelStatus"));
            Assert.Contains("Temp folder removed successfully", Find(dialog, "txtMessages"));
            Assert.Contains("The program is up to date", Find(dialog, "txtMessages"));
            // The Temp folder created before the click must be gone.
            Assert.False(Directory.Exists(tempPath));
            // Closing the owning Form1 leaves no UpdateDialog open for the next test's Single.
            OnUi(() => { dialog.Owner.Close(); return true; });
        }

        [Fact]
        public void Click_WithANewerVersion_StartsTheUpdaterOnTheProgramFolder_AndExits()
        {
            Publish("1.0.1");
            string updated = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "updated.txt");
            UpdateDialog dialog = Click($"[config]\nCurrentVer=1.0.0\nURL={url}\nUpdateDelay=0\n");
            try
            {
                // Waits until updated.txt has reached the program folder and the dialog has been
                // disposed.
                for (int i = 0; i < 2000 && !(File.Exists(updated) && dialog.IsDisposed); i++)
                {
                    Thread.Sleep(10);
                }

                Assert.True(dialog.IsDisposed);
                Assert.Equal("1.0.1", File.ReadAllText(updated));
            }
            finally
            {
                // updated.txt lands in the program folder, outside Temp, so Dispose would not
                // remove it.
                File.Delete(updated);
            }
        }

        [Fact]
        public async Task NewerVersion_IsDownloadedAndUnpackedIntoTemp()
        {
            // As text "1.10.0" sorts before "1.9.0"; as versions it is newer.
            Publish("1.10.0");
            var dialog = OnUi(() => new UpdateDialog());

            // Version.Parse compares minor 10 against 9, so 1.10.0 wins and the download branch
            // returns true.
            Assert.True(await new UpdHelper("1.9.0", url).CheckForUpdatesAsync(dialog));
            Assert.True(File.Exists(Path.Combine(tempPath, "Updater", "Updater.exe")));
            // The zip is deleted once unpacked.
            Assert.False(File.Exists(Path.Combine(tempPath, "update.zip")));
            Assert.Equal(100, OnUi(() => ((ProgressBar)dialog.Controls.Find("progressBar", true)[0]).Value));
        }

        [Fact]
        public async Task UnreachableServer_ReturnsFalse_WithTheErrorLogged()
        {
            // With the listener closed, GetStringAsync fails and the catch logs the error and
            // returns false.
            listener.Close();
            var dialog = OnUi(() => new UpdateDialog());

            Assert.False(await new UpdHelper("1.0.0", url).CheckForUpdatesAsync(dialog));
            Assert.Contains("ERROR: Update check failed", Find(dialog, "txtMessages"));
            // The failure comes before Directory.CreateDirectory, so no Temp is made.
            Assert.False(Directory.Exists(tempPath));
        }
    }
}
