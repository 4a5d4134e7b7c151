// Stand-in for Updater.exe, which is not part of TempUpd: update packages carry it. It does the
// updater's work from Form1's two arguments, the program's folder and the delay in seconds.
using System;
using System.IO;
using System.Threading;

namespace Updater
{
    internal static class Program
    {
        static void Main(string[] args)
        {
            string programDir = args[0];
            // Gives the program time to exit before its files are overwritten.
            Thread.Sleep(int.Parse(args[1]) * 1000);

            // Unpacked into Temp/Updater, so Temp is the folder above this one.
            string updaterDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
            string tempDir = Path.GetDirectoryName(updaterDir);
            foreach (string file in Directory.GetFiles(tempDir, "*", SearchOption.AllDirectories))
            {
                if (file.StartsWith(updaterDir + Path.DirectorySeparatorChar))
                {
                    continue;
                }
                string target = Path.Combine(programDir, file.Substring(tempDir.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        }
    }
}
