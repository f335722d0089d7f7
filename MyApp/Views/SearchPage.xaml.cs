/*
 * Runs a text search over a portal directory, lists the matches, and lets the user open, download
 * or share each result. performSearch sends the query through IPortalService on a worker thread,
 * then fills the list or shows the empty label on the main thread. Tapping a row branches on
 * IsFile, ForceDownload and AllowOpen: the file is fetched over HTTP and written through
 * ILocalFileProvider, shown in a WebViewPage or launched, and a folder opens in the browser or in
 * a ChildPage. Every long-running path raises the view model's ShowLoadingIndicator overlay first
 * and must lower it on each exit. CheckPermission gates each write to storage.
 */
using MyApp.Helpers;
using MyApp.ViewModels;
using MyApp.Models;
using MyApp.Services;
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Crashes;
using System.Collections.Generic;

namespace MyApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPage : ContentPage
    {
        /// <summary>
        /// Same object as BindingContext, so setting ShowLoadingIndicator and
        /// LoadingIndicatorMessage here drives the bound overlay; it is also handed on to the
        /// WebViewPage and ChildPage that this page pushes.
        /// </summary>
        BaseViewModel vm;

        private string useRootDirURL = "";

        /// <summary>
        /// Resolved once when the page is created; here only performSearch calls it.
        /// </summary>
        private IPortalService portalService = DependencyService.Get<IPortalService>();

        /// <summary>
        /// Platform storage writer: DownloadFileToDisk takes a byte array and returns a success
        /// flag, while SaveFileToDisk takes a stream and returns a local path that the Open and
        /// Share paths hand to the OS.
        /// </summary>
        private ILocalFileProvider dependency = DependencyService.Get<ILocalFileProvider>();

        public SearchPage(BaseViewModel assignVM)
        {
            // Creates the named XAML elements (listView, searchTextbox, directoryEmtpyLabel), so
            // it must run before any handler touches them.
            InitializeComponent();
            // The page binds to the view model it was given, so two pages sharing one model also
            // share one overlay state.
            BindingContext = assignVM;
            vm = assignVM;
        }

        /// <summary>
        /// async void, so searchButton_Clicked cannot await it; every exception has to be caught in
        /// here rather than by the caller.
        /// </summary>
        public async void performSearch()
        {
            try
            {
                // The overlay goes up before the worker starts, so the user sees the message while
                // the search runs.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    vm.ShowLoadingIndicator = true;
                    vm.LoadingIndicatorMessage = "Searching, Please wait. This could take a few minutes...";
                });

                // Awaiting the Task.Run keeps the blocking search call off the UI thread and lets
                // the catch below receive exceptions thrown inside the lambda.
                await Task.Run(() =>
                {
                    // vm.RootURL is passed for both URL arguments, and the query is trimmed, so "
                    // report " searches for "report".
                    var data = portalService.ListDirectorySearch(vm.RootURL, vm.RootURL, searchTextbox.Text.Trim());

                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        // Null and an empty list are treated alike: zero matches hides the list
                        // and shows the empty label.
                        if (data != null && data.Count > 0)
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
                        // Lowered after either branch, so both an empty result and a non-empty one
                        // clear the overlay.
                        vm.ShowLoadingIndicator = false;
                    });
                });
            }
            catch(Exception ex)
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    listView.IsVisible = false;
                    // Clearing ItemsSource drops rows left over from an earlier successful search.
                    listView.ItemsSource = null;
                    directoryEmtpyLabel.IsVisible = true;
                    vm.ShowLoadingIndicator = false;
                });

                // Reported after the UI reset has been queued, so the page recovers even if
                // reporting is slow.
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Decision tree for a tapped row: IsFile with ForceDownload gives download or open, IsFile
        /// alone gives WebViewPage, a folder with AllowOpen gives the browser, and any other folder
        /// gives ChildPage.
        /// </summary>
        async void OnListItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                // Resetting SelectedItem to null below raises this event again with a null item;
                // this check turns that second call into a no-op and lets the same row be tapped
                // again.
                if (e.SelectedItem != null)
                {
                    FTPData selectedItem = (FTPData)e.SelectedItem;
                    ((ListView)sender).SelectedItem = null;

                    if (selectedItem.IsFile)
                    {
                        if (selectedItem.ForceDownload)
                        {
                            // The overlay goes up before the action sheet is shown, so every
                            // branch below must lower it. A dismissed sheet returns "Cancel" or
                            // null, and a null or blank result skips the switch and lowers the
                            // overlay.
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                vm.ShowLoadingIndicator = true;
                                vm.LoadingIndicatorMessage = "Downloading...";
                            });

                            // Captured before the worker lambdas run, and used as the local file
                            // name for both the download and the open paths.
                            string fileName = selectedItem.Description;

                            // With AllowOpen the user chooses between Download and Open; without
                            // it the file goes straight to a download.
                            if (selectedItem.AllowOpen)
                            {
                                // Cancel is the cancel button and there is no destructive button,
                                // so the possible results are "Download", "Open", "Cancel" or
                                // null.
                                var action = await Application.Current.MainPage.DisplayActionSheet("What action do you want to perform?", "Cancel", null, "Download", "Open");

                                if (action != null && action.Trim() != "")
                                {
                                    switch (action)
                                    {
                                        case "Download":
                                            // Permission is asked only after the user picks
                                            // Download, so choosing Open never prompts for storage
                                            // access.
                                            if (await CheckPermission())
                                            {
                                                // The .Result calls below block this worker thread,
                                                // not the UI thread. The whole response is copied
                                                // into memory because DownloadFileToDisk takes a
                                                // byte array.
                                                await Task.Run(() =>
                                                {
                                                    string documentURL;

                                                    using (HttpClient httpClient = new HttpClient())
                                                    {
                                                        documentURL = selectedItem.Path;
                                                        var streamData = Task.Run(() => httpClient.GetStreamAsync(documentURL)).Result;

                                                        using (MemoryStream ms = new MemoryStream())
                                                        {
                                                            streamData.CopyTo(ms);
                                                            // A null Description becomes an empty file name. The
                                                            // success alert below is shown only when result is
                                                            // true.
                                                            bool result = Task.Run(() => dependency.DownloadFileToDisk(ms.ToArray(), fileName ?? "")).Result;

                                                            MainThread.BeginInvokeOnMainThread(() =>
                                                            {
                                                                vm.ShowLoadingIndicator = false;
                                                                if (result)
                                                                    DisplayAlert("Success", "File downloaded successfully to your device downlaod folder", "OK");
                                                                else
                                                                    DisplayAlert("Download", "The file could not be downloaded to your device", "OK");
                                                            });
                                                        }
                                                    }
                                                });
                                            }
                                            else
                                            {
                                                // Lowered before the alert is awaited so the overlay
                                                // does not sit over the permission message.
                                                MainThread.BeginInvokeOnMainThread(() =>
                                                {
                                                    vm.ShowLoadingIndicator = false;
                                                });
                                                await Application.Current.MainPage.DisplayAlert("Download", "You didn't give permission. If you wish to give permission, please agree to the permission", "OK");
                                            }
                                            break;

                                        case "Open":
                                            // Unlike Download, the HTTP stream goes straight to
                                            // SaveFileToDisk without buffering, and no storage
                                            // permission is checked.
                                            await Task.Run(() =>
                                            {
                                                string documentURL;

                                                using (HttpClient httpClient = new HttpClient())
                                                {
                                                    documentURL = selectedItem.Path;
                                                    var streamData = Task.Run(() => httpClient.GetStreamAsync(documentURL)).Result;
                                                    var localPath = Task.Run(() => dependency.SaveFileToDisk(streamData, fileName ?? "")).Result;

                                                    MainThread.BeginInvokeOnMainThread(() =>
                                                    {
                                                        vm.ShowLoadingIndicator = false;
                                                        // The saved path is wrapped in a ReadOnlyFile so the
                                                        // OS picks an app to open it; the returned task is
                                                        // not awaited inside the main-thread callback.
                                                        Xamarin.Essentials.Launcher.OpenAsync(new OpenFileRequest()
                                                        {
                                                            File = new ReadOnlyFile(localPath)
                                                        });
                                                    });
                                                }
                                            });
                                            break;

                                        case "Cancel":
                                            // An explicit Cancel lowers the overlay here, while
                                            // the else branch below handles null or blank results.
                                            MainThread.BeginInvokeOnMainThread(() =>
                                            {
                                                vm.ShowLoadingIndicator = false;
                                            });
                                            break;
                                    }
                                }
                                else
                                {
                                    MainThread.BeginInvokeOnMainThread(() =>
                                    {
                                        vm.ShowLoadingIndicator = false;
                                    });
                                }
                            }
                            else
                            {
                                // Same steps as the Download case above: permission check,
                                // buffered HTTP fetch, DownloadFileToDisk, then a success or
                                // failure alert.
                                if (await CheckPermission())
                                {
                                    await Task.Run(() =>
                                    {
                                        string documentURL;

                                        using (HttpClient httpClient = new HttpClient())
                                        {
                                            documentURL = selectedItem.Path;
                                            var streamData = Task.Run(() => httpClient.GetStreamAsync(documentURL)).Result;

                                            using (MemoryStream ms = new MemoryStream())
                                            {
                                                streamData.CopyTo(ms);
                                                bool result = Task.Run(() => dependency.DownloadFileToDisk(ms.ToArray(), fileName ?? "")).Result;

                                                MainThread.BeginInvokeOnMainThread(() =>
                                                {
                                                    vm.ShowLoadingIndicator = false;
                                                    if (result)
                                                        DisplayAlert("Success", "File downloaded successfully to your device downlaod folder", "OK");
                                                    else
                                                        DisplayAlert("Download", "The file could not be downloaded to your device", "OK");
                                                });
                                            }
                                        }
                                    });
                                }
                                else
                                {
                                    MainThread.BeginInvokeOnMainThread(() =>
                                    {
                                        vm.ShowLoadingIndicator = false;
                                    });
                                    await Application.Current.MainPage.DisplayAlert("Download", "You didn't give permission. If you wish to give permission, please agree to the permission", "OK");
                                }
                            }
                        }
                        else
                        {
                            // Files without ForceDownload are not fetched here; the page receives
                            // the URL in Path and the Description instead.
                            await Navigation.PushAsync(new WebViewPage(vm, selectedItem.Path, selectedItem.Description));
                        }
                    }
                    else
                    {
                        // Folder rows: AllowOpen sends the URL to the system browser, otherwise
                        // the app drills into it with a ChildPage.
                        if (selectedItem.AllowOpen)
                        {
                            // SystemPreferred uses the platform's in-app browser where one exists,
                            // and an external browser otherwise.
                            await Browser.OpenAsync(selectedItem.Path, BrowserLaunchMode.SystemPreferred);
                        }
                        else
                        {
                            await Navigation.PushAsync(new ChildPage(vm, selectedItem.Path, selectedItem.Description));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the branches above, such as an HTTP error surfacing through
                // .Result as an AggregateException, lands here and clears the overlay.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    vm.ShowLoadingIndicator = false;
                });

                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Returns true at once if StorageWrite is already granted. Otherwise it shows an
        /// explanation only when the platform asks for a rationale, then requests the permission.
        /// Any status other than Granted gives false, and callers treat false as a refusal.
        /// </summary>
        private async Task<bool> CheckPermission()
        {
            if ((await Permissions.CheckStatusAsync<Permissions.StorageWrite>()) == PermissionStatus.Granted)
            {
                return true;
            }

            if (Permissions.ShouldShowRationale<Permissions.StorageWrite>())
            {
                await Application.Current.MainPage.DisplayAlert("Save file", "Without this permission, we can't download the file", "OK");
            }

            // The request runs whether or not the rationale alert was shown, so the first prompt
            // comes straight from the OS.
            if ((await Permissions.RequestAsync<Permissions.StorageWrite>()) == PermissionStatus.Granted)
            {
                return true;
            }

            return false;
        }

        void home_Tapped(object sender, EventArgs e)
        {
            try
            {
                // PopToRootAsync is not awaited, so this catch only sees exceptions thrown before
                // the call returns its task.
                Shell.Current.Navigation.PopToRootAsync();
            }
            catch(Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void searchButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Null text counts as empty, and the length is measured after trimming: " ab "
                // trims to "ab", length 2, which gives the alert, while "abc" starts the search.
                if ((searchTextbox.Text ?? "").Trim().Length >= 3)
                {
                    // Not awaited; performSearch handles its own errors and overlay.
                    performSearch();
                }
                else
                {
                    DisplayAlert("Alert", "Please enter a value longer than 3 characters", "OK");
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        async void shareItem_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The overlay is raised before the event arguments are read.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    vm.ShowLoadingIndicator = true;
                    vm.LoadingIndicatorMessage = "Creating share...";
                });

                // Expects a TappedEventArgs whose Parameter is the row's FTPData; any other type
                // throws InvalidCastException, which the catch below reports.
                TappedEventArgs args = (TappedEventArgs)e;
                FTPData shareItemData = (FTPData)args.Parameter;

                if (shareItemData != null)
                {
                    await Task.Run(() =>
                    {
                        // ShareFile catches its own exceptions, so failures there do not reach
                        // this catch.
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
        /// Runs on a worker thread. Files are downloaded and shared as a local file, and folders
        /// are shared as their Path URI. The share sheets are opened on the main thread. If an
        /// exception occurs, it is reported, the overlay is cleared and an alert is shown.
        /// </summary>
        private void ShareFile(FTPData shareItemData)
        {
            try
            {
                if (shareItemData.IsFile)
                {
                    string documentURL;

                    using (HttpClient httpClient = new HttpClient())
                    {
                        documentURL = shareItemData.Path;
                        var streamData = Task.Run(() => httpClient.GetStreamAsync(documentURL)).Result;
                        // A null Description becomes an empty file name, and the returned local
                        // path is what gets shared.
                        var localPath = Task.Run(() => dependency.SaveFileToDisk(streamData, shareItemData.Description ?? "")).Result;

                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            vm.ShowLoadingIndicator = false;
                            // Inside this lambda, new ShareFile names the Xamarin.Essentials type,
                            // not the enclosing method, because a new expression only looks up
                            // types.
                            Share.RequestAsync(new ShareFileRequest()
                            {
                                Title = shareItemData.Description,
                                File = new ShareFile(localPath)
                            });
                        });
                    }
                }
                else
                {
                    // Folders are not downloaded: their Path is shared as a URI with Description
                    // as the sheet title.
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
            catch(Exception ex)
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    vm.ShowLoadingIndicator = false;
                    // Alert and overlay reset are queued to the main thread because this method
                    // runs on a worker.
                    DisplayAlert("Share", "The item could not be shared", "OK");
                });

                Crashes.TrackError(ex);
            }
        }

        async void downloadItem_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Permission is checked before the item is read or the overlay raised, so a
                // refusal needs no overlay reset.
                if (await CheckPermission())
                {
                    TappedEventArgs args = (TappedEventArgs)e;
                    FTPData shareItemData = (FTPData)args.Parameter;

                    if (shareItemData != null)
                    {
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            vm.ShowLoadingIndicator = true;
                            vm.LoadingIndicatorMessage = "Downloading...";
                        });

                        string fileName = shareItemData.Description;

                        // Same fetch, buffer and DownloadFileToDisk steps as the list's Download
                        // action, with the success or failure alert shown on the main thread.
                        await Task.Run(() =>
                        {
                            string documentURL;

                            using (HttpClient httpClient = new HttpClient())
                            {
                                documentURL = shareItemData.Path;
                                var streamData = Task.Run(() => httpClient.GetStreamAsync(documentURL)).Result;

                                using (MemoryStream ms = new MemoryStream())
                                {
                                    streamData.CopyTo(ms);
                                    bool result = Task.Run(() => dependency.DownloadFileToDisk(ms.ToArray(), fileName ?? "")).Result;

                                    MainThread.BeginInvokeOnMainThread(() =>
                                    {
                                        vm.ShowLoadingIndicator = false;
                                        if (result)
                                            DisplayAlert("Success", "File downloaded successfully to your device downlaod folder", "OK");
                                        else
                                            DisplayAlert("Download", "The file could not be downloaded to your device", "OK");
                                    });
                                }
                            }
                        });
                    }
                }
                else
                {
                    // Awaited here on the calling context; no overlay was raised on this path.
                    await Application.Current.MainPage.DisplayAlert("Download", "You didn't give permission. If you wish to give permission, please agree to the permission", "OK");
                }
            }
            catch (Exception ex)
            {
                // Covers cast failures, HTTP errors and storage errors alike by lowering the
                // overlay before reporting.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    vm.ShowLoadingIndicator = false;
                });

                Crashes.TrackError(ex);
            }
        }
    }
}
