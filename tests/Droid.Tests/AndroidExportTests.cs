/*
 * Checks that AndroidExport writes a byte array and a stream under the folder named by
 * ANDROID_DOWNLOADS, which points at a Download subfolder of a fresh temporary directory.
 */
using System;
using System.IO;
using MyApp.Droid;
using Xunit;

namespace Droid.Tests
{
    public class AndroidExportTests
    {
        readonly string downloads = Path.Combine(Directory.CreateTempSubdirectory().FullName, "Download");
        readonly AndroidExport export = new AndroidExport();

        /// <summary>
        /// xUnit builds a new instance for each test, so the variable is set again, to that
        /// instance's own folder, before every test.
        /// </summary>
        public AndroidExportTests()
        {
            Environment.SetEnvironmentVariable("ANDROID_DOWNLOADS", downloads);
        }

        [Fact]
        public void DownloadFileToDiskWritesTheBytes()
        {
            Assert.True(export.DownloadFileToDisk(new byte[] { 1, 2, 3 }, "map.bin"));
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(downloads, "map.bin")));
        }

        [Fact]
        public void SaveFileToDiskWritesTheStreamAndGivesItsPath()
        {
            string path = export.SaveFileToDisk(new MemoryStream(new byte[] { 4, 5 }), "manual.pdf");
            Assert.Equal(Path.Combine(downloads, "manual.pdf"), path);
            Assert.Equal(new byte[] { 4, 5 }, File.ReadAllBytes(path));
        }
    }
}
