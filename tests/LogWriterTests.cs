/*
 * Checks that LogWriter.LogWrite appends exactly one line to QUALAFEN.trace.log beside the test
 * binaries.
 */
using System;
using System.IO;
using Xunit;

namespace QUALAFEN.Tests
{
    public class LogWriterTests
    {
        [Fact]
        public void LogWriteAppendsALine()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QUALAFEN.trace.log");
            // The file is never deleted and may hold earlier runs, so the count before the call is
            // the baseline.
            int before = File.Exists(path) ? File.ReadAllLines(path).Length : 0;
            LogWriter.LogWrite("read hdr ");
            string[] lines = File.ReadAllLines(path);
            Assert.Equal(before + 1, lines.Length);
            Assert.EndsWith(" read hdr ", lines[lines.Length - 1]);
        }
    }
}
