/*
 * Serves a temporary folder tree through a local PortalServer and checks that the browsing pages
 * list it. The test points PORTAL_URL at the server, registers PortalService and builds a
 * NavigationPage rooted at a ChildPage on the headless UI thread. Listed then waits for the
 * navigation stack to reach a given depth and returns that page's items. The finally block removes
 * the folder and stops the server whichever way the asserts end.
 */
using MyApp.Droid;
using MyApp.Models;
using MyApp.Services;
using MyApp.ViewModels;
using MyApp.Views;
using Portal;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace MyApp.Tests
{
    // Application.Current (its resources serve the pages' XAML) is shared like App.SharedConnectedDevice.
    [Collection("SharedConnectedDevice")]
    public class BrowserTests
    {
        // The first ChildPage lists vm.RootURL; tapping a folder opens a ChildPage on the folder's URL
        // from the listing, which lists that folder as the portal serves it.
        [Fact]
        public void ChildPageListsThePortalFolders()
        {
            // Each listing level gets one folder and one file to check: two entries at the root
            // and two under Manuals.
            string files = Directory.CreateTempSubdirectory().FullName;
            Directory.CreateDirectory(Path.Combine(files, "Manuals", "Old"));
            File.WriteAllText(Path.Combine(files, "Manuals", "Wiring Guide.pdf"), "a");
            File.WriteAllText(Path.Combine(files, "readme.txt"), "b");
            var portal = new PortalServer(files);
            portal.Start(0);
            try
            {
                // This is set before anything is built on the UI thread, where the view model and
                // the page that read the portal are created.
                Environment.SetEnvironmentVariable("PORTAL_URL", portal.BaseUrl);
                Forms.Init(null, null);
                DependencyService.Register<IPortalService, PortalService>();
                NavigationPage nav = null;
                HeadlessScreen.UiThread.Invoke(() =>
                {
                    Application.Current = new Application();
                    Application.Current.Resources = new ResourceDictionary { { "Primary", Color.Red }, { "LightHeaderLabelColor", Color.Red }, { "DarkHeaderLabelColor", Color.White } };
                    var vm = new BaseViewModel();
                    Application.Current.MainPage = nav = new NavigationPage(new ChildPage(vm, vm.RootURL, "Documents"));
                });
                // The depth is 1 for the first page and 2 after the tap below pushes a second
                // page.
                List<FTPData> root = Listed(nav, 1);
                Assert.Equal(new[] { "Manuals", "readme.txt" }, root.Select(e => e.Description));
                HeadlessScreen.UiThread.Invoke(() => nav.CurrentPage.FindByName<ListView>("listView").SelectedItem = root[0]);
                Assert.Equal(new[] { "Old", "Wiring Guide.pdf" }, Listed(nav, 2).Select(e => e.Description));
            }
            finally
            {
                portal.Stop();
                Directory.Delete(files, true);
            }
        }

        /// <summary>
        /// Polls for up to 10 seconds. The assignment inside the condition keeps the ListView that
        /// passed the check, so the return reads the list that was tested.
        /// </summary>
        static List<FTPData> Listed(NavigationPage nav, int depth)
        {
            ListView list = null;
            Assert.True(SpinWait.SpinUntil(() => nav.Navigation.NavigationStack.Count == depth
                && (list = nav.CurrentPage.FindByName<ListView>("listView")).ItemsSource != null, 10000));
            return (List<FTPData>)list.ItemsSource;
        }
    }
}
