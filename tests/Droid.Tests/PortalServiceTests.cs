/*
 * Runs PortalService against an in-process PortalServer that serves a temporary folder holding
 * Manuals, Manuals/Old and three small files, with PORTAL_URL pointing at it. Tests check that an
 * unknown unit gives null details, that classification is refused, that a stopped portal gives
 * null from both calls, and that listing and search return entries whose Path is a URL the file
 * can be fetched from. Dispose stops the server and deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using MyApp.Droid;
using Portal;
using Xunit;

namespace Droid.Tests
{
    public class PortalServiceTests : IDisposable
    {
        readonly string files = Directory.CreateTempSubdirectory().FullName;
        readonly PortalServer portal;
        readonly PortalService service = new PortalService();

        public PortalServiceTests()
        {
            Directory.CreateDirectory(Path.Combine(files, "Manuals", "Old"));
            File.WriteAllText(Path.Combine(files, "Manuals", "Wiring Guide.pdf"), "a");
            File.WriteAllText(Path.Combine(files, "Manuals", "Old", "wiring v1.txt"), "b");
            File.WriteAllText(Path.Combine(files, "readme.txt"), "c");
            portal = new PortalServer(files);
            portal.Start(0);
            Environment.SetEnvironmentVariable("PORTAL_URL", portal.BaseUrl);
        }

        public void Dispose()
        {
            portal.Stop();
            Directory.Delete(files, true);
        }

        /// <summary>
        /// Listings are addressed under the files/ route, and this URL serves both as the folder to
        /// list and as the root.
        /// </summary>
        string Root => portal.BaseUrl + "files/";

        [Fact]
        public void UnknownUnitGivesNull()
        {
            Assert.Null(service.GetPortalDetails("000 012 034 056", "00 00 07 21", 1));
        }

        [Fact]
        public void ClassificationIsRefused()
        {
            Assert.False(service.ClassifyDevice(5, "000 012 034 056", "Tuner ECU.1 Android").Success);
        }

        [Fact]
        public void UnreachablePortalGivesNull()
        {
            portal.Stop();
            Assert.Null(service.GetPortalDetails("000 012 034 056", "00 00 07 21", 1));
            Assert.Null(service.ClassifyDevice(5, "000 012 034 056", "x"));
        }

        [Fact]
        public void ListsFolderByItsUrl()
        {
            // The root holds the Manuals folder and readme.txt, so the one entry that is not a
            // file is Manuals.
            var folder = service.ListDirectory(Root, Root).Single(e => !e.IsFile);
            var entries = service.ListDirectory(folder.Path, Root);
            Assert.Equal(new[] { "Old", "Wiring Guide.pdf" }, entries.Select(e => e.Description));
            // The second entry is the PDF: a file that may be downloaded but is not forced to
            // download.
            Assert.True(entries[1].IsFile && entries[1].AllowDownload && !entries[1].ForceDownload);
        }

        [Fact]
        public async Task SearchFindsNamesInSubfolders()
        {
            // "WIRING" matches "Wiring Guide.pdf" and "wiring v1.txt", so the search ignores case
            // and reaches into Manuals/Old; the names are sorted before comparing because the test
            // does not fix the order of the results.
            var found = service.ListDirectorySearch(Root, Root, "WIRING");
            Assert.Equal(new[] { "Wiring Guide.pdf", "wiring v1.txt" }, found.Select(e => e.Description).OrderBy(d => d));
            // A found entry's Path downloads the file's content, "b" for the file in Old.
            Assert.Equal("b", await new HttpClient().GetStringAsync(found.Single(e => e.Description == "wiring v1.txt").Path));
        }
    }
}
