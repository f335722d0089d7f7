namespace MyApp.Views
{
    using MyApp.ViewModels;
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    public partial class MainPage : Xamarin.Forms.ContentPage
    {
        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height);

                // Stores the new size only when it differs from the last one, so the repeated size
                // callbacks Xamarin.Forms sends do not overwrite it needlessly.
                if (this.width != width || this.height != height)
                {
                    this.width = width;
                    this.height = height;
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        private async void dashboard_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The real-time pages need a live Bluetooth socket. Without one, an alert is shown
                // and the page is not opened.
                if (App.SharedConnectedDevice.btSocket != null)
                {
                    // Records the active real-time page before the push, so it is already set when
                    // the page appears.
                    setActiveRealTimePageCallback("DashboardPage");

                    await this.Navigation.PushAsync(new Views.DashboardPage(vm, this.exitCallback, this.offlineModeCallback));
                }
                else
                    await DisplayAlert("No Device", "No device is connected. Please connect to a device and try again!", "Ok");
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                await DisplayAlert("Navigation", "An error occured during the navigation button press. Please try again!", "OK");
            }
        }

        private async void deviceInformation_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Device information opens without a connection check, because it offers flash
                // write and device assignment through the callbacks it is given.
                await this.Navigation.PushAsync(new Views.DeviceInformationPage(this.flashWriteDeviceCallback, vm, this.assignDeviceWriteCallback, this.exitCallback, this.offlineModeCallback));
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                await DisplayAlert("Navigation", "An error occured during the navigation button press. Please try again!", "OK");
            }
        }

        void exit_Tapped(object sender, EventArgs e)
        {
            try
            {
                // A user exit passes false. The polling loop passes true when it drops the link
                // after repeated write failures.
                this.PerformExit(false);
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                DisplayAlert("Navigation", "An error occured during the navigation button press. Please try again!", "OK");
            }
        }

        private async void datalogger_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (App.SharedConnectedDevice.btSocket != null)
                {
                    // Same connection rule and page recording as the dashboard.
                    setActiveRealTimePageCallback("DataLoggerPage");

                    await this.Navigation.PushAsync(new Views.DataLoggerPage(vm));
                }
                else
                    await DisplayAlert("No Device", "No device is connected. Please connect to a device and try again!", "Ok");
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                await DisplayAlert("Navigation", "An error occured during the navigation button press. Please try again!", "OK");
            }
        }

        private void errors_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (App.SharedConnectedDevice.btSocket != null)
                {
                    // Same connection rule and page recording as the dashboard. The errors page
                    // also receives the flash write callback.
                    setActiveRealTimePageCallback("ErrorsPage");

                    Navigation.PushAsync(new Views.ErrorsPage(this.flashWriteDeviceCallback, vm));
                }
                else
                    DisplayAlert("No Device", "No device is connected. Please connect to a device and try again!", "Ok");
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                DisplayAlert("Navigation", "An error occured during the navigation button press. Please try again!", "OK");
            }
        }

        /// <summary>
        /// Rebuilds the shared setup table after a device has been assigned. Polling is paused and
        /// given 200 ms to finish its current exchange before the table is replaced on a background
        /// thread. The options buttons return and polling resumes only after the whole rebuild
        /// finishes.
        /// </summary>
        public async void assignDeviceWriteCallback()
        {
            vm.ShowLoadingIndicator = true;
            this.PauseDeviceConnectionThread = true;
            System.Threading.Thread.Sleep(200);
            await System.Threading.Tasks.Task.Run(async () =>
            {
                // All-zero sketch and firmware versions, together with a matching compatible
                // version, mean the device reported no identity. The identity is then taken from
                // the master details, the Tim details, or a default chosen by CorePowerupCall, in
                // that order of preference.
                if (this.vm.SketchID == "0" && this.vm.SketchVersion == "0" && this.vm.CoreFirmwareVersion == "0" && this.vm.SoftwareVersion == this.vm.CompatibleVMVersion)
                {
                    // These assignments are queued to the main thread and can run after the rest
                    // of this background work. Code below must not rely on the new SketchID or
                    // version values.
                    Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                    {
                        if (this.vm.MyappMasterStatus == "1")
                        {
                            this.vm.CoreFirmwareVersion = this.vm.MyappMasterCoreFirmware;
                            this.vm.SketchID = this.vm.MyappMasterSketchId;
                            this.vm.SketchVersion = this.vm.MyappMasterSketchVersion;
                        }
                        else if (this.vm.MyappTimStatus == "1")
                        {
                            this.vm.CoreFirmwareVersion = this.vm.MyappTimSketchId;
                            this.vm.SketchID = this.vm.MyappTimSketchId;
                            this.vm.SketchVersion = "0";
                        }
                        else
                        {
                            if (this.vm.CorePowerupCall == "MS2GPPro")
                            {
                                this.vm.CoreFirmwareVersion = Models.DefaultDevice.CoreFirmware_ms2gpPro_GpPro;
                                this.vm.SketchID = Models.DefaultDevice.SketchID_ms2gpPro_GpPro;
                                this.vm.SketchVersion = Models.DefaultDevice.SketchVersion_ms2gpPro_GpPro;
                            }
                            else
                            {
                                this.vm.CoreFirmwareVersion = Models.DefaultDevice.CoreFirmware_ms2mgpProK_AlphaN;
                                this.vm.SketchID = Models.DefaultDevice.SketchID_ms2mgpProK_AlphaN;
                                this.vm.SketchVersion = Models.DefaultDevice.SketchVersion_ms2mgpProK_AlphaN;
                            }
                        }
                    });
                }

                // Saves the page number so it can be restored at the end, whatever the table
                // rebuild below does to it.
                int pageno = this.vm.SetupTableVersionPageNumber;
                MyApp.Models.SetupTableData dummyTableData = Models.DeviceArrays.getSetupTableByVersionNew(vm, App.SharedConnectedDevice.FwVersion, false);

                // The VSS speedo fields are read from the view model only for sketch ids that
                // contain both "Pro" and "IAT". Other sketches keep what getSetupTableByVersionNew
                // produced.
                if (App.SharedConnectedDevice.FwSketchId.Contains("Pro") && App.SharedConnectedDevice.FwSketchId.Contains("IAT"))
                {
                    dummyTableData.VssSpeedo = Helpers.DeviceHelper.readUInt16AsByteArray(vm.vssSpeedoAddress, Resources.Languages.AppResources.Page_Setup_VssRatioSelect_Label1, false, false, App.SharedConnectedDevice.SetupTableData, vm);
                    dummyTableData.VssSpeedoEnabled = Helpers.DeviceHelper.readByteAsBool(vm.vssSpeedoEnabled);
                    dummyTableData.Vss24PPreset = Helpers.DeviceHelper.readByteAsByte(vm.vss24pRatioPreset);
                    dummyTableData.Vss40PPreset = Helpers.DeviceHelper.readByteAsByte(vm.vss40pRatioPreset);
                    dummyTableData.Vss48PPreset = Helpers.DeviceHelper.readByteAsByte(vm.vss48pRatioPreset);
                    dummyTableData.VssSpeedoSelect = Helpers.DeviceHelper.readByteAsByte(vm.vssRatioSelect);
                }

                App.SharedConnectedDevice.SetupTableData = dummyTableData;
                App.SharedConnectedDevice.SetupTableData.InitialisationComplete = true;

                // Trims SparkTable by firmware version. Versions up to 500 get an empty list.
                // Versions 501 to 553 lose index 14, and later versions lose index 7. The list
                // must hold at least 15 or 8 entries respectively, or RemoveRange throws.
                if (App.SharedConnectedDevice.FwVersion <= 500)
                    App.SharedConnectedDevice.SetupTableData.SparkTable.Clear();
                else if (App.SharedConnectedDevice.FwVersion <= 553)
                    App.SharedConnectedDevice.SetupTableData.SparkTable.RemoveRange(14, 1);
                else
                    App.SharedConnectedDevice.SetupTableData.SparkTable.RemoveRange(7, 1);

                // Turning critical rate throttling off also resets every pull and push timing
                // option and zeroes their limits and steps, so no timing setting is left active
                // without it.
                if (vm.CriticalRateThrottlingStatus)
                {
                    this.vm.CriticalRateThrottlingStatus = false;
                    this.vm.PullTiming = false;
                    this.vm.PullResume = false;
                    this.vm.PullResumeEnabled = false;
                    this.vm.PushTiming = false;
                    this.vm.PushResume = false;
                    this.vm.PushResumeEnabled = false;
                    this.vm.PushBias = false;
                    this.vm.pullTimingLimit = 0;
                    this.vm.pushTimingLimit = 0;
                    this.vm.pullTimingStep = 0;
                    this.vm.pushTimingStep = 0;
                }

                // A list that exists but is empty is filled with 16 placeholder values, 0 to 15,
                // in the table and in both bin lists. This gives the table its 16-entry shape. A
                // null list is left alone.
                if (App.SharedConnectedDevice.SetupTableData != null && App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_1 != null && App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_1.Count == 0)
                {
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_1.Add(0);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_1.Add(1);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_1.Add(2);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_1.Add(3);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_1.Add(4);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_1.Add(5);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_1.Add(6);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_1.Add(7);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_1.Add(8);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_1.Add(9);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_1.Add(10);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_1.Add(11);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_1.Add(12);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_1.Add(13);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_1.Add(14);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_1.Add(15);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_Y_BINS.Add(0);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_Y_BINS.Add(1);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_Y_BINS.Add(2);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_Y_BINS.Add(3);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_Y_BINS.Add(4);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_Y_BINS.Add(5);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_Y_BINS.Add(6);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_Y_BINS.Add(7);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_Y_BINS.Add(8);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_Y_BINS.Add(9);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_Y_BINS.Add(10);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_Y_BINS.Add(11);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_Y_BINS.Add(12);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_Y_BINS.Add(13);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_Y_BINS.Add(14);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_Y_BINS.Add(15);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_X_BINS.Add(0);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_X_BINS.Add(1);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_X_BINS.Add(2);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_X_BINS.Add(3);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_X_BINS.Add(4);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_X_BINS.Add(5);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_X_BINS.Add(6);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_X_BINS.Add(7);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_X_BINS.Add(8);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_X_BINS.Add(9);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_X_BINS.Add(10);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_X_BINS.Add(11);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_X_BINS.Add(12);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_X_BINS.Add(13);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_X_BINS.Add(14);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_X_BINS.Add(15);
                }

                if (App.SharedConnectedDevice.SetupTableData != null && App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_1 != null && App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_1.Count == 0)
                {
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_1.Add(0);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_1.Add(1);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_1.Add(2);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_1.Add(3);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_1.Add(4);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_1.Add(5);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_1.Add(6);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_1.Add(7);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_1.Add(8);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_1.Add(9);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_1.Add(10);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_1.Add(11);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_1.Add(12);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_1.Add(13);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_1.Add(14);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_1.Add(15);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_Y_BINS.Add(0);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_Y_BINS.Add(1);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_Y_BINS.Add(2);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_Y_BINS.Add(3);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_Y_BINS.Add(4);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_Y_BINS.Add(5);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_Y_BINS.Add(6);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_Y_BINS.Add(7);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_Y_BINS.Add(8);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_Y_BINS.Add(9);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_Y_BINS.Add(10);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_Y_BINS.Add(11);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_Y_BINS.Add(12);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_Y_BINS.Add(13);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_Y_BINS.Add(14);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_Y_BINS.Add(15);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_X_BINS.Add(0);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_X_BINS.Add(1);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_X_BINS.Add(2);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_X_BINS.Add(3);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_X_BINS.Add(4);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_X_BINS.Add(5);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_X_BINS.Add(6);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_X_BINS.Add(7);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_X_BINS.Add(8);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_X_BINS.Add(9);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_X_BINS.Add(10);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_X_BINS.Add(11);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_X_BINS.Add(12);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_X_BINS.Add(13);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_X_BINS.Add(14);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_X_BINS.Add(15);
                }

                if (App.SharedConnectedDevice.SetupTableData != null && App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_1 != null && App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_1.Count == 0)
                {
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_1.Add(0);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_1.Add(1);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_1.Add(2);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_1.Add(3);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_1.Add(4);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_1.Add(5);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_1.Add(6);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_1.Add(7);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_1.Add(8);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_1.Add(9);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_1.Add(10);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_1.Add(11);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_1.Add(12);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_1.Add(13);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_1.Add(14);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_1.Add(15);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_Y_BINS.Add(0);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_Y_BINS.Add(1);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_Y_BINS.Add(2);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_Y_BINS.Add(3);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_Y_BINS.Add(4);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_Y_BINS.Add(5);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_Y_BINS.Add(6);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_Y_BINS.Add(7);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_Y_BINS.Add(8);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_Y_BINS.Add(9);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_Y_BINS.Add(10);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_Y_BINS.Add(11);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_Y_BINS.Add(12);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_Y_BINS.Add(13);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_Y_BINS.Add(14);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_Y_BINS.Add(15);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_X_BINS.Add(0);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_X_BINS.Add(1);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_X_BINS.Add(2);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_X_BINS.Add(3);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_X_BINS.Add(4);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_X_BINS.Add(5);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_X_BINS.Add(6);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_X_BINS.Add(7);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_X_BINS.Add(8);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_X_BINS.Add(9);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_X_BINS.Add(10);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_X_BINS.Add(11);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_X_BINS.Add(12);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_X_BINS.Add(13);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_X_BINS.Add(14);
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_IGNTABLE6_X_BINS.Add(15);
                }

                // Whatever was filled above, VE6 is switched off and the table 6 fuel lists end up
                // empty. The IGNTABLE6 lists keep their contents.
                App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_VE6 = false;
                App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_VE6_USE_SEPARATE_VE_TABLE = false;
                App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_VE6_HAS_O2 = false;
                App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_VE6_HAS_EGT = false;
                App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_VE6_AFR_SOURCE = 0;
                App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_VE6_EGT_SOURCE = 0;
                App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_1.Clear();
                App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_X_BINS.Clear();
                App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_Y_BINS.Clear();

                if (!App.SharedConnectedDevice.SetupTableData.FreeAirTempEnableV6 && !App.SharedConnectedDevice.SetupTableData.MapAssistEnableV6)
                {//Don't write any of this WMI data for this table as it doesn't exist. The tune files are TOO, dependent on virtual sensor tables
                    // With both V6 options off, the table 5 lists are emptied again, so their
                    // placeholder values are never written.
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_1.Clear();
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_X_BINS.Clear();
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_Y_BINS.Clear();
                }

                this.vm.SetupTableVersionPageNumber = pageno;
            });

            this.vm.ShowOptionsButtons = true;
            this.PauseDeviceConnectionThread = false;
        }

        /// <summary>
        /// Entry point for the child pages, which always asks for a commit-only flash write.
        /// </summary>
        public void flashWriteDeviceCallback()
        {
            try
            {
                flashWriteDevice(false);
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Commits to the controller's flash. An offline map or a download sends the whole setup
        /// table. Otherwise a single commit byte is sent, which saves RAM values already written by
        /// the polling loop.
        /// </summary>
        public async void flashWriteDevice(bool isDownloadToDevice)
        {
            try
            {
                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                {
                    this.vm.ShowOptionsButtons = false;
                    this.vm.LoadingIndicatorMessage = "Saving to device...";
                    this.vm.ShowLoadingIndicator = true;
                });

                // Pauses polling and waits 250 ms so the loop is not mid-exchange when this write
                // uses the socket.
                this.PauseDeviceConnectionThread = true;
                System.Threading.Thread.Sleep(250);

                if ((App.SharedConnectedDevice.IsBluetooth && App.SharedConnectedDevice.btSocket !=
                    null) || (!App.SharedConnectedDevice.IsBluetooth && App.SharedConnectedDevice.wifiSocket != null))
                {
                    await System.Threading.Tasks.Task.Run(() =>
                    {
                        if (this.vm.OfflineMap || isDownloadToDevice)
                        {
                            byte[] cmdbytes = Helpers.DeviceHelper.CreateSetupTableByteArray(App.SharedConnectedDevice.SetupTableData, false);

                            byte[] readArray = this.btService.WriteToSerial(cmdbytes, App.SharedConnectedDevice, 3000);

                            // Success is judged only by the device echoing the first byte of the
                            // command. After a full-table write the device is reloaded, so the app
                            // shows what the controller now holds.
                            if (readArray != null && readArray.Length > 0 && readArray[0] == cmdbytes[0])
                            {
                                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    this.vm.IconIndicator = "gif_connected.gif";
                                    this.vm.DeviceConnectionImage = "icon_pluggedin.png";
                                });
                                this.ChangesDetectedToBeCommittedToRAM = false;
                                this.ReloadDevice(true);
                            }
                            else
                            {
                                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    this.DisplayAlert("Error", "Flash write was not successful. Please try again!", "OK");
                                });
                            }
                        }
                        else
                        {
                            byte[] writeArray = { 247 };

                            byte[] readArray = this.btService.WriteToSerial(writeArray, App.SharedConnectedDevice, 3000);

                            if (readArray != null && readArray.Length > 0 && readArray[0] == writeArray[0])
                            {
                                this.ChangesDetectedToBeCommittedToRAM = false;
                                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    this.vm.IconIndicator = "gif_connected.gif";
                                    this.vm.DeviceConnectionImage = "icon_pluggedin.png";
                                });
                                // Once the commit succeeds, any writes still queued are discarded
                                // rather than sent later.
                                commands.Clear();
                            }
                            else
                            {
                                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    this.DisplayAlert("Error", "Flash write was not successful. Please try again!", "OK");
                                });
                            }
                        }

                        // Polling resumes only at the end of the background work, after either
                        // outcome.
                        this.PauseDeviceConnectionThread = false;
                        System.Threading.Thread.Sleep(250);
                    });
                }
                else
                    await DisplayAlert("Flashwrite", "No device is connected. Please connect a device and try again", "OK");
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
                this.PauseDeviceConnectionThread = false;
            }
            // These flags are reset on every path, including failure and the no-device case, so
            // the next flash write starts out as a commit-only write.
            this.vm.OfflineMap = false;
            this.vm.ShowLoadingIndicator = false;
        }

        /// <summary>
        /// Queues a three-byte write. The first two bytes identify the address, and any queued
        /// write to the same address is replaced, so only the latest value is sent. The command is
        /// queued only with a Bluetooth socket, but the pending flag is set either way.
        /// </summary>
        public void threePartWriteDeviceCallback(byte byte1, byte byte2, byte valueByte)
        {
            try
            {
                if (this.vm.IconIndicator != "gif_pending.gif")
                {
                    this.vm.IconIndicator = "gif_pending.gif";
                }

                if (App.SharedConnectedDevice.btSocket != null)
                {
                    //if there is already a command in the stack  with the same address. Replace it
                    byte[] commandData = { byte1, byte2, valueByte };
                    var cmd = new Models.DeviceCommand(MyApp.Helpers.DeviceCommandType.ThreePart, commandData);
                    // Replacing by address also moves the command to the back of the queue and
                    // resets its age, which restarts the 250 ms settle delay in ConnectionDoWork.
                    commands.RemoveAll(c => c.CommandData[0] == cmd.CommandData[0] && c.CommandData[1] == cmd.CommandData[1]);
                    commands.Add(cmd);
                }

                ChangesDetectedToBeCommittedToRAM = true;
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Queues a table write, replacing any queued write whose first two bytes match. bytesData
        /// needs at least two bytes. A shorter array throws inside the lambda and is only logged.
        /// </summary>
        public void graphWriteDeviceCallback(byte[] bytesData)
        {
            try
            {
                if (this.vm.IconIndicator != "gif_pending.gif")
                {
                    this.vm.IconIndicator = "gif_pending.gif";
                }

                if (App.SharedConnectedDevice.btSocket != null)
                {
                    ChangesDetectedToBeCommittedToRAM = true;
                    //if there is already a command in the stack  with the same address. Replace it
                    byte[] commandData = bytesData;
                    var cmd = new Models.DeviceCommand(MyApp.Helpers.DeviceCommandType.GraphWrite, commandData);
                    commands.RemoveAll(c => c.CommandData[0] == cmd.CommandData[0] && c.CommandData[1] == cmd.CommandData[1]);
                    commands.Add(cmd);
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Called by the navigation handlers so the rest of this page knows which real-time page is
        /// showing.
        /// </summary>
        public void setActiveRealTimePageCallback(string pageName)
        {
            activeRealTimePage = pageName;
        }

        public void ConnectionDoWork()
        {
            try
            {
                // Sets the invariant culture for this worker thread, so number parsing and
                // formatting of device data here does not depend on the phone's regional settings.
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

                // The loop has no exit other than the break below, so BreakOutOfConnectionLoop or
                // ClosingApplication must be set to end this thread. While
                // PauseDeviceConnectionThread is true it only sleeps in 10 ms steps, which lets
                // other code use the socket without competing with the polling reads.
                while (true)
                {
                    try
                    {
                        if (!PauseDeviceConnectionThread)
                        {
                            if (BreakOutOfConnectionLoop || ClosingApplication)
                            {
                                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    this.vm.IconIndicator = "gif_disconnected.gif";
                                    this.vm.DeviceConnectionImage = "icon_unplugged.png";
                                });
                                lastActiveConnectionTime = DateTime.Now;
                                break;
                            }

                            byte[] readArray = this.btService.ReadRealTimeTable(App.SharedConnectedDevice);

                            if (readArray == null || readArray.Length == 0)
                            {
                                // PollCounter counts down through consecutive empty reads and is
                                // reset on every good read. With MaxPollErrorCount at 5, five
                                // empty reads are tolerated, each followed by a 100 ms wait, and
                                // the sixth starts a reconnect.
                                if (this.PollCounter <= 0)
                                {
                                    // Pauses polling before the socket is closed, so this loop
                                    // idles instead of reading from a closed socket while
                                    // ReconnectDevice runs on the main thread.
                                    this.PauseDeviceConnectionThread = true;
                                    if (App.SharedConnectedDevice.btSocket.IsConnected)
                                    {
                                        App.SharedConnectedDevice.btSocket.Close();
                                    }
                                    Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                                    {
                                        this.vm.IconIndicator = "gif_disconnected.gif";
                                        this.vm.DeviceConnectionImage = "icon_unplugged.png";
                                        this.ReconnectDevice(false, true);
                                    });
                                }
                                else
                                {
                                    this.PollCounter--;
                                    System.Threading.Thread.Sleep(100);
                                }
                            }
                            else
                            {
                                lastActiveConnectionTime = DateTime.Now;
                                // A good read restores the full error allowance. The value comes
                                // from application properties as an object, so Convert is needed
                                // rather than a cast.
                                PollCounter = Convert.ToInt32(Xamarin.Forms.Application.Current.Properties["MaxPollErrorCount"]);
                                this.ProcessRealTimeData(readArray);

                                if (commands == null)
                                {
                                    this.commands = new List<Models.DeviceCommand>();
                                }

                                // Only the head of the queue is sent, and at most one command per
                                // good poll, so queued writes go out in order between real-time
                                // reads.
                                if (commands != null && commands.Count > 0)
                                {
                                    var cmd = commands[0];

                                    // Waits until a command is at least 250 ms old before sending
                                    // it. A setting the user is still changing is replaced in the
                                    // queue by address, so only the settled value reaches the
                                    // device.
                                    if (cmd.AddedDate.AddMilliseconds(250) < DateTime.Now)
                                    {
                                        // Graph writes carry a whole table and get 1500 ms for the
                                        // device's echo. Three-part writes get 200 ms.
                                        int cmdTimeout = 200;

                                        if (cmd.Type == Helpers.DeviceCommandType.GraphWrite)
                                        {
                                            cmdTimeout = 1500;
                                        }

                                        readArray = this.btService.WriteToSerial(cmd.CommandData, App.SharedConnectedDevice, cmdTimeout);

                                        // The device confirms a write by echoing the command's
                                        // first byte. A match means the value is already in the
                                        // controller's RAM but not yet in flash, so the pending
                                        // icon is shown until a flash commit clears it.
                                        if (readArray != null && readArray.Length > 0 && readArray[0] == commands[0].CommandData[0])
                                        {
                                            this.ChangesDetectedToBeCommittedToRAM = true;
                                            //RAM is already written by now
                                            this.vm.IconIndicator = "gif_pending.gif";
                                            // Removes by Reference rather than by index, so a
                                            // duplicate of the same command is also dropped.
                                            commands.RemoveAll(c => c.Reference == cmd.Reference);
                                        }
                                        else
                                        {
                                            if (!this.ChangesDetectedToBeCommittedToRAM)
                                            {
                                                this.vm.IconIndicator = "gif_connected.gif";
                                            }
                                            // A failed command is moved to the back of the queue
                                            // with its try count raised, so one rejected write
                                            // does not block the others.
                                            commands.RemoveAll(c => c.Reference == cmd.Reference);
                                            cmd.Tries = cmd.Tries + 1;

                                            // Tries starts counting at the first failure, so the
                                            // link is dropped on the eleventh failed send of the
                                            // same command. The queue is emptied and the loop is
                                            // told to break before PerformExit runs.
                                            if (cmd.Tries > 10)
                                            {
                                                this.commands = new List<Models.DeviceCommand>();
                                                this.PauseDeviceConnectionThread = false;
                                                this.BreakOutOfConnectionLoop = true;
                                                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                                                {
                                                    DisplayAlert("Error", "The write operation to the device was not successful after 10 tries. The device will now be disconnected!", "OK");
                                                });

                                                this.PerformExit(true);
                                            }
                                            commands.Add(cmd);
                                        }
                                    }
                                }

                                System.Threading.Thread.Sleep(10);
                            }
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(10);
                        }
                    }

                    catch (Exception ex)
                    {
                        Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                        System.Threading.Thread.Sleep(10);
                    }
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }
    }
}
