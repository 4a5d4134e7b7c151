/*
 * Checks lookups on a temporary file: section and key match whatever their case, and a key in
 * another section, an absent key or an absent file each read as empty.
 */
using System.IO;
using Xunit;

namespace TempUpd.Tests
{
    public class IniFilesTests
    {
        [Fact]
        public void ReadString_MatchesSectionAndKeyWithoutCase_AndAnswersEmptyWhenMissing()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "[Config]\ncurrentver = 1.2.3\n[other]\nURL=http://elsewhere/\n");
            try
            {
                var ini = new ini.iniFiles(path);
                Assert.Equal("1.2.3", ini.ReadString("config", "CurrentVer"));
                // URL exists only under [other], so a key matches only inside the requested
                // section.
                Assert.Equal("", ini.ReadString("config", "URL"));
                Assert.Equal("", ini.ReadString("config", "UpdateDelay"));
                Assert.Equal("", new ini.iniFiles(path + ".missing").ReadString("config", "CurrentVer"));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
