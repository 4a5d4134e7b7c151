namespace TempUpd
{
    internal static class ApplicationConfiguration
    {
        public static void Initialize()
        {
            // To customize application configuration such as set high DPI settings or default font,
            // see https://aka.ms/applicationconfiguration.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // System-aware mode fixes DeviceDpi at startup, so each form's NormalizeDpi scales
            // once.
            Application.SetHighDpiMode(HighDpiMode.SystemAware);
        }
    }
}
