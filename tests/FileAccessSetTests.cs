/*
 * Checks three FileAccessSet helpers. Auto-update settings read back as written, kept per app
 * name. Build dates rank newer builds higher. Emptying a folder removes its files and subfolders
 * but keeps the folder itself.
 */
using System;
using System.IO;
using QUALAFEN.Helper;
using Xunit;

namespace QUALAFEN.Tests
{
    public class FileAccessSetTests
    {
        [Fact]
        public void AutoUpdateSettingIsKeptAndAMissingOneReadsEmpty()
        {
            // A new random name on each run, so settings left by an earlier run cannot make the
            // first read non-empty.
            string app = "T" + Guid.NewGuid().ToString("N");
            Assert.Equal("", FileAccessSet.GetAutoUpdate(app, "LastCheck"));
            FileAccessSet.SetAutoUpdate(app, "AutoUpdate", "1");
            FileAccessSet.SetAutoUpdate(app, "LastCheck", "3/18/2020");
            Assert.Equal("1", FileAccessSet.GetAutoUpdate(app, "AutoUpdate"));
            Assert.Equal("3/18/2020", FileAccessSet.GetAutoUpdate(app, "LastCheck"));
            // The same name with FW appended still reads empty, so a setting belongs to its exact
            // name and not to a prefix.
            Assert.Equal("", FileAccessSet.GetAutoUpdate(app + "FW", "LastCheck"));
        }

        [Fact]
        public void BuildDateGrowsWithTheBuildAndUnknownIsZero()
        {
            // 20.1102.1 against 20.0318.2: the later build must give the larger number, and text
            // that is no version gives 0.
            Assert.True(FileAccessSet.GetBuildDate("20.1102.1") > FileAccessSet.GetBuildDate("20.0318.2"));
            Assert.Equal(0, FileAccessSet.GetBuildDate("unknown"));
        }

        [Fact]
        public void EmptyFolderDeletesWhatIsInsideAndKeepsTheFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            File.WriteAllText(Path.Combine(dir, "ver.ini"), "[Info]");
            File.WriteAllText(Path.Combine(dir, "sub", "UpdPack.exe"), "x");

            FileAccessSet.SetAttriNormal(dir);
            FileAccessSet.EmptyFolder(dir);

            Assert.True(Directory.Exists(dir));
            Assert.Empty(Directory.GetFileSystemEntries(dir));
            Directory.Delete(dir);
        }
    }
}
