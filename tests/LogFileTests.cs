/*
 * Checks that LogFile.wrLog appends one line per call to the given file, tagged with its level.
 */
using System.IO;
using QUALAFEN.Helper;
using Xunit;

namespace QUALAFEN.Tests
{
    public class LogFileTests
    {
        [Fact]
        public void WrLogAppendsTheMessageWithItsLevel()
        {
            string path = Path.GetTempFileName();
            var log = new LogFile(path);
            log.wrLog("first", EventLogLevel.Error, 0);
            log.wrLog("Can't download ver.ini !!\n", EventLogLevel.Error, 0);

            // Two lines, not three: the newline ending the second message must not leave an extra
            // empty line.
            string[] lines = File.ReadAllLines(path);
            File.Delete(path);
            Assert.Equal(2, lines.Length);
            Assert.Contains("[Error]", lines[1]);
            Assert.EndsWith("Can't download ver.ini !!", lines[1]);
        }
    }
}
