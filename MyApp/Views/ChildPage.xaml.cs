/*
 * Shows one folder of a remote listing fetched through the portal service and lets the user open,
 * download or share its entries. The constructor stores the shared view model and the folder URL,
 * then starts buildPage, which fills the list or shows the empty label. Selecting an entry
 * branches on IsFile, ForceDownload and AllowOpen to download it, open it locally, show it in a
 * web view or browser, or push another ChildPage for a subfolder with the same view model. Share
 * and download taps take the entry from the tap parameter, fetch it over HTTP on a background
 * thread and switch back to the main thread to hide the loading indicator and report the result.
 */
using MyApp.Models;
using MyApp.Services;
using MyApp.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Crashes;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AppCenter.Analytics;
using System.IO;

namespace MyApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChildPage : ContentPage
    {
        /// <summary>
        /// Shared view model whose ShowLoadingIndicator and LoadingIndicatorMessage drive the busy
        /// overlay; the same instance is handed to every page pushed from here (WebViewPage,
        /// SearchPage, nested ChildPage).
        /// </summary>
        BaseViewModel vm;
        /// <summary>
        /// Folder this page lists; set once in the constructor and reused by every buildPage call,
        /// including the one made by refresh.
        /// </summary>
        string dirURL = "";
        /// <summary>
        /// Resolved through DependencyService when the page is created; supplies the folder listing
        /// read in buildPage.
        /// </summary>
        IPortalService portalService = DependencyService.Get<IPortalService>();
        /// <summary>
        /// Platform file helper: receives downloaded bytes through DownloadFileToDisk, or a stream
        /// through SaveFileToDisk, which returns the local path later opened or shared.
        /// </summary>
        ILocalFileProvider dependency = DependencyService.Get<ILocalFileProvider>();
        /// <summary>
        /// Last entry picked in the list, kept in a field so the background download and open
        /// lambdas can read its Path.
        /// </summary>
        FTPData selectedItem;
        /// <summary>
        /// dirURL must be assigned before buildPage runs because the listing reads it; buildPage is
        /// async void, so the constructor returns before the list is filled.
        /// </summary>
        public ChildPage(BaseViewModel assignVM, string readDirURL, string folderDescription)
        {
            InitializeComponent();
            BindingContext = assignVM;
            vm = assignVM;
            titleLabel.Text = folderDescription;
            dirURL = readDirURL;
            buildPage();
        }
        //----- FUNCTIONS -----
        public async void buildPage()
        {
            // Loads dirURL's entries into listView and switches between the list and the
            // empty-folder label; shared by the constructor and the refresh button.
            try
            {
                // The indicator is raised before the background work starts so the overlay covers
                // the whole fetch.
                vm.ShowLoadingIndicator = true;
                vm.LoadingIndicatorMessage = "Retrieving data...";
                // ListDirectory runs on a thread-pool thread to keep the UI responsive, and the
                // list view updates are queued back to the main thread, which owns the controls.
                await Task.Run(() =>
                {
                    var data = portalService.ListDirectory(dirURL, vm.RootURL);
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        // A null result and an empty result are treated alike: for example a Count
                        // of 0 hides listView and shows directoryEmtpyLabel.
                        if(data != null && data.Count > 0)
                        {
                            listView.ItemsSource = data;
                            listView.IsVisible = true;
                            directoryEmtpyLabel.IsVisible = false;
                        }
                        else
                        {
                            listView.IsVisible = false;
                            directoryEmtpyLabel.IsVisible = true;
                        }
                        // Cleared in both branches so the overlay goes away whether or not the
                        // folder had entries.
                        vm.ShowLoadingIndicator = false;
                    });
                });
                
            }
            catch (Exception ex)
            {
                // An exception from ListDirectory surfaces through the awaited Task.Run; the page
                // falls back to the empty state and the error goes to App Center.
                listView.ItemsSource = null;
                listView.IsVisible = false;
                directoryEmtpyLabel.IsVisible = true;
                vm.ShowLoadingIndicator = false;
                Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// Decision tree for a picked entry: a file with ForceDownload and AllowOpen asks Download
        /// or Open; with ForceDownload only it downloads directly; without ForceDownload it opens
        /// in WebViewPage; a folder with AllowOpen opens in the system browser, otherwise a nested
        /// ChildPage lists it.
        /// </summary>
        private async void OnListItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                // Clearing the selection below raises this event again with a null item, which
                // this check ignores.
                if (e.SelectedItem != null)
                {
                    // The selection is reset at once so tapping the same row again fires
                    // ItemSelected again instead of being treated as no change.
                    selectedItem = e.SelectedItem as FTPData;
                    ((ListView)sender).SelectedItem = null;
                    if (selectedItem.IsFile)
                    {
                        string result;
                        if (selectedItem.ForceDownload)
                        {
                            // The overlay is raised before the action sheet, so every way out of
                            // the sheet must lower it again.
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                vm.ShowLoadingIndicator = true;
                                vm.LoadingIndicatorMessage = "Retrieving...";
                            });
                            string fileName = selectedItem.Description;
                            if (selectedItem.AllowOpen)
                            {
                                // The sheet returns the chosen button text; a dismissal without a
                                // choice is caught by the blank check below, and "Cancel" is
                                // handled in the switch.
                                result = await Application.Current.MainPage.DisplayActionSheet("What action do you want to perform?", "Cancel", null, "Download", "Open");
                                if (string.IsNullOrWhiteSpace(result)) vm.ShowLoadingIndicator = false;
                                if (result != null && result.Trim() != "")
                                {
                                    switch (result)
                                    {
                                        case "Download":
                                            // Only the Download choice asks for storage-write
                                            // permission; Open saves through SaveFileToDisk
                                            // without this check.
                                            if (await CheckPermission() == false)
                                            {
                                                vm.ShowLoadingIndicator = false;
                                                await Application.Current.MainPage.DisplayAlert("Download", "You didn't give permission. If you wish to give permission, please agree to the permission", "OK");
                                            }
                                            else
                                            {
                                                // The response is copied fully into a MemoryStream
                                                // so DownloadFileToDisk gets a complete byte array;
                                                // a null Description becomes an empty file name.
                                                await Task.Run(() =>
                                                {
                                                    string documentURL;
                                                    using (HttpClient httpClient = new HttpClient())
                                                    {
                                                        documentURL = selectedItem.Path;
                                                        Stream dataStream = Task.Run(() => httpClient.GetStreamAsync(documentURL)).Result;
                                                        using (var ms = new MemoryStream())
                                                        {
                                                            dataStream.CopyTo(ms);
                                                            bool success = Task.Run(() => dependency.DownloadFileToDisk(ms.ToArray(), fileName ?? "")).Result;
                                                            // The result alert is queued on the main thread
                                                            // because this code is still inside the background
                                                            // task.
                                                            MainThread.BeginInvokeOnMainThread(() =>
                                                            {
                                                                vm.ShowLoadingIndicator = false;
                                                                if (success)
                                                                    DisplayAlert("Success", "File downloaded successfully to your device downlaod folder", "OK");
                                                                else
                                                                    DisplayAlert("Download", "The file could not be downloaded", "OK");
                                                            });
                                                        }
                                                    }
                                                });
                                            }
                                            break;
                                        case "Open":
                                            // Open passes the HTTP stream straight to
                                            // SaveFileToDisk without buffering, then hands the
                                            // returned local path to the platform launcher as a
                                            // read-only file.
                                            await Task.Run(() =>
                                            {
                                                string documentURL;
                                                using (HttpClient httpClient = new HttpClient())
                                                {
                                                    documentURL = selectedItem.Path;
                                                    Stream dataStream = Task.Run(() => httpClient.GetStreamAsync(documentURL)).Result;
                                                    string localPath = Task.Run(() => dependency.SaveFileToDisk(dataStream, fileName ?? "")).Result;
                                                    MainThread.BeginInvokeOnMainThread(() =>
                                                    {
                                                        vm.ShowLoadingIndicator = false;
                                                        Launcher.OpenAsync(new OpenFileRequest() { File = new ReadOnlyFile(localPath) });
                                                    });
                                                }
                                            });
                                            break;
                                        case "Cancel":
                                            vm.ShowLoadingIndicator = false;
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                // ForceDownload without AllowOpen skips the sheet and runs the
                                // same permission check and buffered download as the Download
                                // choice.
                                if (await CheckPermission() == false)
                                {
                                    vm.ShowLoadingIndicator = false;
                                    await Application.Current.MainPage.DisplayAlert("Download", "You didn't give permission. If you wish to give permission, please agree to the permission", "OK");
                                }
                                else
                                {
                                    await Task.Run(() =>
                                    {
                                        string documentURL;
                                        using (HttpClient httpClient = new HttpClient())
                                        {
                                            documentURL = selectedItem.Path;
                                            Stream dataStream = Task.Run(() => httpClient.GetStreamAsync(documentURL)).Result;
                                            using (var ms = new MemoryStream())
                                            {
                                                dataStream.CopyTo(ms);
                                                bool success = Task.Run(() => dependency.DownloadFileToDisk(ms.ToArray(), fileName ?? "")).Result;
                                                MainThread.BeginInvokeOnMainThread(() =>
                                                {
                                                    vm.ShowLoadingIndicator = false;
                                                    if (success)
                                                        DisplayAlert("Success", "File downloaded successfully to your device downlaod folder", "OK");
                                                    else
                                                        DisplayAlert("Download", "The file could not be downloaded", "OK");
                                                });
                                            }
                                        }
                                    });
                                }
                            }
                        }
                        else
                        {
                            // Files that don't need a download are shown in-app by URL in
                            // WebViewPage.
                            await Navigation.PushAsync(new WebViewPage(vm, selectedItem.Path, selectedItem.Description));
                        }
                    }
                    else
                    {
                        // Non-file entries with AllowOpen are treated as links and opened in the
                        // system browser; the rest are subfolders.
                        if (selectedItem.AllowOpen)
                        {
                            await Browser.OpenAsync(selectedItem.Path, BrowserLaunchMode.SystemPreferred);
                        }
                        else
                        {
                            // Each subfolder pushes a new ChildPage on the navigation stack, so
                            // Back returns to the parent listing.
                            await Navigation.PushAsync(new ChildPage(vm, selectedItem.Path, selectedItem.Description));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The overlay is lowered on the main thread because the exception may come from a
                // path that raised it.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    vm.ShowLoadingIndicator = false;
                });
                Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// Returns true at once when storage write is already granted; otherwise it may show a
        /// rationale alert when the platform asks for one, then requests the permission and returns
        /// true only if that request is granted.
        /// </summary>
        async Task<bool> CheckPermission()
        {
            if (await Permissions.CheckStatusAsync<Permissions.StorageWrite>() == PermissionStatus.Granted)
                return true;

            if (Permissions.ShouldShowRationale<Permissions.StorageWrite>())
            {
                await Application.Current.MainPage.DisplayAlert("Save file", "Without this permission, we can't download the file", "OK");
            }

            if (await Permissions.RequestAsync<Permissions.StorageWrite>() == PermissionStatus.Granted)
                return true;

            return false;
        }
        /// <summary>
        /// Rebuilds the list for the same dirURL, reusing buildPage's loading and empty-state
        /// handling.
        /// </summary>
        private void refresh_Tapped(object sender, EventArgs e)
        {
            buildPage();
        }
        /// <summary>
        /// Pops every page above the Shell root, so all nested ChildPages are dropped together.
        /// </summary>
        private void home_Tapped(object sender, EventArgs e)
        {
            try
            {
                Shell.Current.Navigation.PopToRootAsync();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// The search page gets the same view model, so it shares this page's loading overlay
        /// state.
        /// </summary>
        private async void search_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SearchPage(vm));
        }
        /// <summary>
        /// The tap gesture's parameter carries the row's FTPData; the overlay is raised first and
        /// ShareFile runs on a background thread because it waits on the HTTP fetch.
        /// </summary>
        private async void shareItem_Tapped(object sender, EventArgs e)
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    vm.ShowLoadingIndicator = true;
                    vm.LoadingIndicatorMessage = "Creating share...";
                });
                TappedEventArgs t = e as TappedEventArgs;
                FTPData shareItemData = t.Parameter as FTPData;
                if (shareItemData != null)
                {
                    await Task.Run(() =>
                    {
                        ShareFile(shareItemData);
                    });
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// Files are fetched, saved through SaveFileToDisk and shared as a file titled with
        /// Description; other entries are shared as a link to their Path, with no download.
        /// </summary>
        private void ShareFile(FTPData shareItemData)
        {
            try
            {
                // The download below blocks this thread, which is why the caller runs ShareFile
                // inside Task.Run.
                if (shareItemData.IsFile)
                {
                    string documentURL;
                    using (HttpClient httpClient = new HttpClient())
                    {
                        documentURL = shareItemData.Path;
                        Stream dataStream = Task.Run(() => httpClient.GetStreamAsync(documentURL)).Result;
                        string localPath = Task.Run(() => dependency.SaveFileToDisk(dataStream, shareItemData.Description ?? "")).Result;
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            vm.ShowLoadingIndicator = false;
                            Share.RequestAsync(new ShareFileRequest
                            {
                                Title = shareItemData.Description,
                                File = new ShareFile(localPath)
                            });
                        });
                    }
                }
                else
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        vm.ShowLoadingIndicator = false;
                        Share.RequestAsync(new ShareTextRequest
                        {
                            Uri = shareItemData.Path,
                            Title = shareItemData.Description

                        });
                    });
                }
            }
            catch (Exception ex)
            {
                // Runs off the UI thread, so lowering the overlay and the failure alert are queued
                // to the main thread.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    vm.ShowLoadingIndicator = false;
                    DisplayAlert("Share", "The file could not be shared", "OK");
                });
                Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// Download button on a row: permission is checked before the overlay is raised, so a
        /// refusal only shows the alert and returns.
        /// </summary>
        private async void downloadItem_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (await CheckPermission() == false)
                {
                    await Application.Current.MainPage.DisplayAlert("Download", "You didn't give permission. If you wish to give permission, please agree to the permission", "OK");
                    return;
                }

                // The entry comes from the tap parameter rather than the list selection, so
                // selectedItem is left untouched.
                TappedEventArgs t = e as TappedEventArgs;
                FTPData shareItemData = t.Parameter as FTPData;
                if (shareItemData != null)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        vm.ShowLoadingIndicator = true;
                        vm.LoadingIndicatorMessage = "Downloading...";
                    });
                    string fileName = shareItemData.Description;
                    // Same buffered fetch-then-write sequence as the list's Download action, with
                    // the result alert marshalled to the main thread.
                    await Task.Run(() =>
                    {
                        string documentURL;
                        using (HttpClient httpClient = new HttpClient())
                        {
                            documentURL = shareItemData.Path;
                            Stream dataStream = Task.Run(() => httpClient.GetStreamAsync(documentURL)).Result;
                            using (var ms = new MemoryStream())
                            {
                                dataStream.CopyTo(ms);
                                bool success = Task.Run(() => dependency.DownloadFileToDisk(ms.ToArray(),fileName ?? "")).Result;
                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    vm.ShowLoadingIndicator = false;
                                    if (success)
                                        DisplayAlert("Success", "File downloaded successfully to your device downlaod folder", "OK");
                                    else
                                        DisplayAlert("Download", "The file could not be downloaded", "OK");
                                });
                            }
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                // Lowers the overlay on the main thread if the fetch or write throws, then logs
                // the error to App Center.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    vm.ShowLoadingIndicator = false;
                });
                Crashes.TrackError(ex);
            }
        }
    }
}
