using Microsoft.AppCenter.Crashes;
using MyApp.Helpers;
using MyApp.Models;
using MyApp.Services;
using MyApp.ViewModels;
using MyApp.Views.Graphs;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MyApp.Views
{
    /// <summary>
    /// The menu of a connected (or offline) unit. It owns the poll thread (ConnectionDoWork), the
    /// queue of writes the child pages hand it through their callbacks, and the reconnect flow.
    /// </summary>
    public partial class MainPage : ContentPage
    {
        BaseViewModel vm;
        IConnectionService btService = DependencyService.Get<IConnectionService>();
        IPortalService portalService = DependencyService.Get<IPortalService>();
        List<DeviceCommand> commands = new List<DeviceCommand>();
        Thread connectionThread;

        volatile bool PauseDeviceConnectionThread;
        volatile bool BreakOutOfConnectionLoop;
        volatile bool ClosingApplication;
        bool ChangesDetectedToBeCommittedToRAM;
        bool IgnoreDeviceRestart;
        int PollCounter;
        int LastErrorCode;
        DateTime lastActiveConnectionTime = DateTime.Now;
        string activeRealTimePage = "";
        double width;
        double height;

        TimingMatrixPage timingMatrixPage;
        FuelMatrixPage fuelMatrixPage;
        CamIntakeMatrixPage camIntakeMatrixPage;
        CamExhaustMatrixPage camExhaustMatrixPage;
        SensorsPage tpsSensorPage;

        public MainPage()
        {
            InitializeComponent();

            vm = new BaseViewModel();
            BindingContext = vm;
            PollCounter = Convert.ToInt32(Application.Current.Properties["MaxPollErrorCount"]);

            BuildMenuCallback();

            if (App.SharedConnectedDevice.btSocket != null)
            {
                vm.IconIndicator = "gif_connected.gif";
                vm.DeviceConnectionImage = "icon_pluggedin.png";
                PerformCheckLimits();
                connectionThread = new Thread(ConnectionDoWork) { IsBackground = true };
                connectionThread.Start();
            }
            else
            {
                vm.OfflineMap = true;
                vm.IconIndicator = "gif_disconnected.gif";
                vm.DeviceConnectionImage = "icon_unplugged.png";
            }
        }

        /// <summary>
        /// Stops the poll thread, closes the link and goes back to the connect screen. Unless forced,
        /// the user is asked first when RAM changes have not been committed to flash.
        /// </summary>
        public void PerformExit(bool forced)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    if (!forced && ChangesDetectedToBeCommittedToRAM &&
                        !await DisplayAlert("Exit", "Changes were written to the device but not saved to its flash. Exit anyway?", "Exit", "Cancel"))
                        return;

                    ClosingApplication = true;
                    PauseDeviceConnectionThread = false;
                    if (connectionThread != null && connectionThread != Thread.CurrentThread)
                        await Task.Run(() => connectionThread.Join(2000));
                    CloseLink();
                    vm.ShowLoadingIndicator = false;
                    await Navigation.PopToRootAsync();
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }
            });
        }

        void CloseLink()
        {
            if (App.SharedConnectedDevice.btSocket != null)
            {
                App.SharedConnectedDevice.btSocket.Close();
                App.SharedConnectedDevice.btSocket = null;
            }
            if (App.SharedConnectedDevice.wifiSocket != null)
            {
                App.SharedConnectedDevice.wifiSocket.Close();
                App.SharedConnectedDevice.wifiSocket = null;
            }
        }

        public void exitCallback()
        {
            PerformExit(true);
        }

        /// <summary>
        /// Leaves the unit and goes on with the tables already read, as with an opened map file.
        /// </summary>
        public void offlineModeCallback()
        {
            try
            {
                BreakOutOfConnectionLoop = true;
                PauseDeviceConnectionThread = false;
                CloseLink();
                vm.OfflineMap = true;
                vm.ShowOptionsButtons = false;
                vm.ShowLoadingIndicator = false;
                vm.IconIndicator = "gif_disconnected.gif";
                vm.DeviceConnectionImage = "icon_unplugged.png";
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void OfflineMode_Clicked(object sender, EventArgs e)
        {
            offlineModeCallback();
        }

        void ExitThread_Clicked(object sender, EventArgs e)
        {
            exitCallback();
        }

        /// <summary>
        /// Reads the unit's tables again, checks them against the limits and tells the open pages
        /// to rebuild. Polling is paused while the tables are read.
        /// </summary>
        public async void ReloadDevice(bool showLoadingIndicator)
        {
            try
            {
                PauseDeviceConnectionThread = true;
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    vm.LoadingIndicatorMessage = "Reading device tables...";
                    vm.ShowLoadingIndicator = showLoadingIndicator;
                });

                bool loaded = await Task.Run(() =>
                {
                    Thread.Sleep(250);
                    byte[] idTable = btService.ReadProductTable(App.SharedConnectedDevice);
                    byte[] setupData = btService.ReadSetupDataTable(App.SharedConnectedDevice);
                    byte[] limitData = btService.ReadLimitTable(App.SharedConnectedDevice);
                    if (idTable == null || idTable.Length != DeviceHelper.ProductTableLength || setupData == null || setupData.Length < DeviceHelper.SetupTableLength || limitData == null || limitData.Length == 0)
                        return false;

                    App.SharedConnectedDevice.ProductDetails = DeviceHelper.ReadProductInfoDataFromByteArray(idTable);
                    App.SharedConnectedDevice.SetupTableData = DeviceHelper.ReadSetupTableFromByteArray(setupData);
                    App.SharedConnectedDevice.LimitTableData = DeviceHelper.ReadLimitTableFromByteArray(limitData);
                    App.SharedConnectedDevice.LimitTableByteArray = limitData;
                    return true;
                });

                MainThread.BeginInvokeOnMainThread(() =>
                {
                    vm.ShowLoadingIndicator = false;
                    if (loaded)
                    {
                        ChangesDetectedToBeCommittedToRAM = false;
                        PerformCheckLimits();
                        BuildMenuCallback();
                        MessagingCenter.Send<object, object>(this, "ReloadPage", null);
                        vm.IconIndicator = "gif_connected.gif";
                        vm.DeviceConnectionImage = "icon_pluggedin.png";
                        PauseDeviceConnectionThread = false;
                    }
                    else
                    {
                        DisplayAlert("Error", "The device tables were not read. Please reconnect and try again.", "Close");
                        ReconnectDevice(true, false);
                    }
                });
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Opens the link to the same paired unit again and reads its ID and setup tables. A unit
        /// that is no longer enabled for Android communication goes through the portal flow of
        /// class an; otherwise pending RAM changes are offered for upload, or the tables are
        /// reloaded. When the link cannot be opened the user is asked to retry or exit.
        /// </summary>
        public async void ReconnectDevice(bool allowReconnectPromt, bool connectionLost)
        {
            try
            {
                if (ClosingApplication || BreakOutOfConnectionLoop)
                    return;

                PauseDeviceConnectionThread = true;
                if (allowReconnectPromt &&
                    !await DisplayAlert("Connection", "The device is not connected. Do you want to reconnect?", "Reconnect", "Exit"))
                {
                    PerformExit(true);
                    return;
                }

                vm.ShowOptionsButtons = true;
                vm.LoadingIndicatorMessage = connectionLost ? "Connection lost. Reconnecting to the device..." : "Reconnecting to the device...";
                vm.ShowLoadingIndicator = true;

                byte[] idTable = null, setupData = null, realTimeData = null;
                await Task.Run(() =>
                {
                    if (!OpenLink())
                        return;
                    idTable = btService.ReadProductTable(App.SharedConnectedDevice);
                    setupData = btService.ReadSetupDataTable(App.SharedConnectedDevice);
                    realTimeData = btService.ReadRealTimeTable(App.SharedConnectedDevice);
                });

                if (ClosingApplication || BreakOutOfConnectionLoop)
                    return;
                vm.ShowOptionsButtons = false;

                if (idTable == null || idTable.Length != DeviceHelper.ProductTableLength || setupData == null || setupData.Length < DeviceHelper.SetupTableLength)
                {
                    vm.ShowLoadingIndicator = false;
                    ReconnectDevice(true, false);
                    return;
                }

                Product newProduct = DeviceHelper.ReadProductInfoDataFromByteArray(idTable);
                an context = new an
                {
                    za = this,
                    allowReconnectPromt = allowReconnectPromt,
                    ProductInfo = App.SharedConnectedDevice.ProductDetails,
                    newProductInfo = newProduct,
                    deviceIDTableData = idTable,
                    useDeviceSerialNumber = newProduct.CalculatedSerialNo,
                    useDeviceBoardSerialNumber = newProduct.CalculatedBoardSerialNo
                };

                if (setupData[169] != 1)
                {
                    context.ConfirmPortalConfigurationDownload();
                    return;
                }

                vm.ShowLoadingIndicator = false;
                if (ChangesDetectedToBeCommittedToRAM)
                {
                    new UploadDownloadResponseContext { context = context, data = realTimeData ?? new byte[0] }.HandleUploadDownloadResponse();
                    return;
                }

                ReloadDevice(true);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                vm.ShowLoadingIndicator = false;
            }
        }

        /// <summary>
        /// Opens a new RFCOMM link to the paired device chosen on the connect screen.
        /// </summary>
        bool OpenLink()
        {
            try
            {
                CloseLink();
                Thread.Sleep(250);
                var device = App.SharedConnectedDevice.DeviceList[App.SharedConnectedDevice.SelectedDeviceIndex];
                device.FetchUuidsWithSdp();
                var socket = device.CreateRfcommSocketToServiceRecord(device.GetUuids()[0].Uuid);
                socket.ConnectAsync().Wait();
                App.SharedConnectedDevice.btSocket = socket;
                return socket.IsConnected;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return false;
            }
        }

        /// <summary>
        /// The unit's RAM and the app disagree (changes not in flash when the unit restarted, reloaded
        /// its map or was reconnected): the user either uploads the app's setup table to the unit or
        /// downloads the unit's tables into the app.
        /// </summary>
        public async void ShowUploadDownloadConfirm(bool deviceRestarted, bool mapReloaded, bool reconnected)
        {
            try
            {
                string reason = deviceRestarted ? "The device restarted" : mapReloaded ? "The device reloaded its map" : reconnected ? "The device was reconnected" : "The device started";
                vm.ShowLoadingIndicator = false;
                if (await DisplayAlert("Changes Not Saved", reason + " while changes made here were not saved to its flash. Upload these settings to the device, or download the device's settings?", "Upload", "Download"))
                {
                    IgnoreDeviceRestart = true;
                    flashWriteDevice(true);
                }
                else
                {
                    ChangesDetectedToBeCommittedToRAM = false;
                    ReloadDevice(true);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Returns null when the user cancels or the picker throws.
        /// </summary>
        async Task<FileResult> PickAndShow(PickOptions options)
        {
            try
            {
                return await FilePicker.PickAsync(options);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            return null;
        }

        /// <summary>
        /// Opens a menu row's page. A real-time page is first named to ProcessRealTimeData, as
        /// GraphsPage.Navigation's handlers do; the others pass null.
        /// </summary>
        async void OpenPage(string realTimePage, Func<Page> createPage)
        {
            try
            {
                if (realTimePage != null)
                    setActiveRealTimePageCallback(realTimePage);
                await Navigation.PushAsync(createPage());
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// The TPS, battery, lambda, crank TDC and cam home sensors and the lambda, fuel pump and idle
        /// control features are all set on SensorsPage.
        /// </summary>
        void sensorsPage_Tapped(object sender, EventArgs e) => OpenPage("TPSSensorPage", () => tpsSensorPage = new SensorsPage(flashWriteDeviceCallback, threePartWriteDeviceCallback, vm, exitCallback, offlineModeCallback));
        void timingMatrix_Tapped(object sender, EventArgs e) => OpenPage("TimingMatrix", () => timingMatrixPage = new TimingMatrixPage(flashWriteDeviceCallback, graphWriteDeviceCallback, threePartWriteDeviceCallback, vm, exitCallback, offlineModeCallback));
        void fuelMatrix_Tapped(object sender, EventArgs e) => OpenPage("FuelMatrix", () => fuelMatrixPage = new FuelMatrixPage(flashWriteDeviceCallback, graphWriteDeviceCallback, threePartWriteDeviceCallback, vm, exitCallback, offlineModeCallback));
        void camIntakeMatrix_Tapped(object sender, EventArgs e) => OpenPage("CamIntakeMatrix", () => camIntakeMatrixPage = new CamIntakeMatrixPage(flashWriteDeviceCallback, graphWriteDeviceCallback, threePartWriteDeviceCallback, vm, exitCallback, offlineModeCallback));
        void camExhaustMatrix_Tapped(object sender, EventArgs e) => OpenPage("CamExhaustMatrix", () => camExhaustMatrixPage = new CamExhaustMatrixPage(flashWriteDeviceCallback, graphWriteDeviceCallback, threePartWriteDeviceCallback, vm, exitCallback, offlineModeCallback));
    }
}
