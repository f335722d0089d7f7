// Members of another ECU product's MainPage (device information and device assignment from a
// firmware-version table). They stay out of the build; see the README.
namespace MyApp.Views
{
    using MyApp.ViewModels;
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    public partial class MainPage : Xamarin.Forms.ContentPage
    {
        /// <summary>
        /// Runs as an async void tap handler, so nothing awaits it and an exception escaping it
        /// would not reach the caller. The try below keeps navigation failures inside the handler.
        /// The new page receives the shared view model and four members of this page, so it can
        /// call back into this page, including assignDeviceWriteCallback below.
        /// </summary>
        private async void deviceInformation_Tapped(object sender, EventArgs e)
        {
            // Covers both constructing DeviceInformationPage and pushing it, so a failure in
            // either leads to the report and alert below and the tap is not left unanswered.
            try
            {
                // Device information opens without a connection check, because it offers flash
                // write and device assignment through the callbacks it is given.
                await this.Navigation.PushAsync(new Views.DeviceInformationPage(this.flashWriteDeviceCallback, vm, this.assignDeviceWriteCallback, this.exitCallback, this.offlineModeCallback));
            }
            catch (Exception ex)
            {
                // The failure is reported to App Center Crashes as a handled error before the
                // alert appears, so it is recorded even if the user dismisses the alert at once.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                // The alert is awaited, so the handler ends only after the user taps OK. Nothing
                // is retried here; the user has to tap the entry again.
                await DisplayAlert("Navigation", "An error occured during the navigation button press. Please try again!", "OK");
            }
        }

        /// <summary>
        /// Rebuilds the shared setup table after a device has been assigned. Polling is paused and
        /// given 200 ms to finish its current exchange before the table is replaced on a background
        /// thread. The loading indicator goes, the options buttons return and polling resumes only
        /// after the whole rebuild finishes or fails.
        /// </summary>
        public async void assignDeviceWriteCallback()
        {
            // The indicator is raised on the calling thread before anything else, so it is already
            // set during the 200 ms wait and stays set for the whole rebuild.
            vm.ShowLoadingIndicator = true;
            // The pause flag is cleared only at the very end of the method, after the catch, so it
            // stays set for the full rebuild even when the rebuild throws.
            this.PauseDeviceConnectionThread = true;
            // Thread.Sleep blocks the calling thread itself. An async method runs synchronously up
            // to its first await, so whoever invokes this callback is held for these 200 ms before
            // control returns to it.
            System.Threading.Thread.Sleep(200);
            try
            {
                // The lambda contains no await, so it runs straight through on one thread-pool
                // thread. Awaiting Task.Run waits for it to end and rethrows any exception from it
                // into the catch below. The statements after the catch continue on the context
                // captured here, which is the UI context when the callback is invoked from the
                // main thread.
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
                            // The queued action reads the status and detail values when it runs,
                            // not when it is queued. Statuses are compared as strings, so only
                            // exactly "1" selects a source; null or any other text falls through
                            // to the next test.
                            if (this.vm.MyappMasterStatus == "1")
                            {
                                // The master source supplies all three identity values, each from
                                // its own matching master field.
                                this.vm.CoreFirmwareVersion = this.vm.MyappMasterCoreFirmware;
                                this.vm.SketchID = this.vm.MyappMasterSketchId;
                                this.vm.SketchVersion = this.vm.MyappMasterSketchVersion;
                            }
                            else if (this.vm.MyappTimStatus == "1")
                            {
                                // In this branch both CoreFirmwareVersion and SketchID receive
                                // MyappTimSketchId, and SketchVersion is set to the literal "0".
                                this.vm.CoreFirmwareVersion = this.vm.MyappTimSketchId;
                                this.vm.SketchID = this.vm.MyappTimSketchId;
                                this.vm.SketchVersion = "0";
                            }
                            else
                            {
                                // An exact, case-sensitive match on "MS2GPPro" picks the first
                                // default set. Any other value, including null, picks the second
                                // set.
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
                    // The table is built from the view model and the firmware version stored on
                    // the shared device, not from the identity values queued above, which may not
                    // have been applied yet. While the new table is only held in a local,
                    // App.SharedConnectedDevice.SetupTableData still refers to the previous table.
                    // That previous table is what the VSS read below passes on.
                    MyApp.Models.SetupTableData dummyTableData = Models.DeviceArrays.getSetupTableByVersionNew(vm, App.SharedConnectedDevice.FwVersion, false);

                    // The VSS speedo fields are read from the view model only for sketch ids that
                    // contain both "Pro" and "IAT". Other sketches keep what getSetupTableByVersionNew
                    // produced.
                    if (App.SharedConnectedDevice.FwSketchId.Contains("Pro") && App.SharedConnectedDevice.FwSketchId.Contains("IAT"))
                    {
                        // Only this read receives the previous shared table and the view model.
                        // The five reads after it each convert a single view-model field. The
                        // Contains tests above are ordinal and case-sensitive, and a null
                        // FwSketchId would throw there, sending control to the catch with the
                        // shared table not replaced.
                        dummyTableData.VssSpeedo = Helpers.DeviceHelper.readUInt16AsByteArray(vm.vssSpeedoAddress, Resources.Languages.AppResources.Page_Setup_VssRatioSelect_Label1, false, false, App.SharedConnectedDevice.SetupTableData, vm);
                        dummyTableData.VssSpeedoEnabled = Helpers.DeviceHelper.readByteAsBool(vm.vssSpeedoEnabled);
                        dummyTableData.Vss24PPreset = Helpers.DeviceHelper.readByteAsByte(vm.vss24pRatioPreset);
                        dummyTableData.Vss40PPreset = Helpers.DeviceHelper.readByteAsByte(vm.vss40pRatioPreset);
                        dummyTableData.Vss48PPreset = Helpers.DeviceHelper.readByteAsByte(vm.vss48pRatioPreset);
                        dummyTableData.VssSpeedoSelect = Helpers.DeviceHelper.readByteAsByte(vm.vssRatioSelect);
                    }

                    // From here on the shared device holds the new object, and every later step in
                    // this lambda edits that shared object in place. An exception after this point
                    // leaves the table published but only partly adjusted.
                    App.SharedConnectedDevice.SetupTableData = dummyTableData;
                    // The flag is set on the new object at once, before the spark trim, the
                    // throttling reset and the placeholder fills that follow.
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
                        // The reset runs only when throttling is on. When throttling is already
                        // off, the pull and push settings are left exactly as they are, whatever
                        // their values.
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
                        // Each value equals its position, so the list reads 0, 1, …, 15. Only this
                        // list is tested for emptiness. The two bin lists are filled whatever they
                        // already hold, so a bin list that already had 16 entries would end with
                        // 32. A null bin list makes Add throw into the catch below.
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
                        // The Y bins receive the same sixteen values, 0 to 15, as the table list
                        // above.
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
                        // The X bins complete the block. When all three lists started empty, each
                        // now holds sixteen entries.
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

                    // The same fill rule applies to table 6 fuel, keyed on FUELTABLE6_1 alone,
                    // with its two bin lists filled unchecked.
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

                    // The ignition lists follow the same rule. An IGNTABLE6_1 that arrives empty
                    // therefore leaves this method holding 0 to 15, and each of its bin lists gets
                    // sixteen more entries.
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
                    // Every VE6 sub-option goes off together with VE6, and both source selectors
                    // go to 0, so none of these VE6 fields stays set.
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_VE6_USE_SEPARATE_VE_TABLE = false;
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_VE6_HAS_O2 = false;
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_VE6_HAS_EGT = false;
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_VE6_AFR_SOURCE = 0;
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_VE6_EGT_SOURCE = 0;
                    // Unlike the fills above, these Clear calls have no null check. A null list
                    // throws here, and the catch below then skips the table 5 clear and the page
                    // number restore.
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_1.Clear();
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_X_BINS.Clear();
                    App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE6_Y_BINS.Clear();

                    // If either V6 option is on, the table 5 lists keep whatever they hold,
                    // including any 0 to 15 placeholders added above.
                    if (!App.SharedConnectedDevice.SetupTableData.FreeAirTempEnableV6 && !App.SharedConnectedDevice.SetupTableData.MapAssistEnableV6)
                    {//Don't write any of this WMI data for this table as it doesn't exist. The tune files are TOO, dependent on virtual sensor tables
                        // With both V6 options off, the table 5 lists are emptied again, so their
                        // placeholder values are never written.
                        App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_1.Clear();
                        App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_X_BINS.Clear();
                        App.SharedConnectedDevice.SetupTableData.MYTUNE_WMI_FUELTABLE5_Y_BINS.Clear();
                    }

                    // The restore runs on the background thread and only when every step above
                    // succeeded. After an exception, the page number keeps whatever the rebuild
                    // left. The identity values queued to the main thread may still be applied
                    // after this line.
                    this.vm.SetupTableVersionPageNumber = pageno;
                });
            }
            catch (Exception ex)
            {
                // The error is recorded and not rethrown. Unlike the tap handler above, no alert
                // is shown, so the user only sees the indicator disappear. Execution continues to
                // the cleanup lines.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }

            // This line and the two after it run on every path, after success or a caught failure,
            // on the context the await resumed on.
            vm.ShowLoadingIndicator = false;
            // This method only ever makes the options buttons visible; it never hides them.
            this.vm.ShowOptionsButtons = true;
            // Polling resumes last, after the indicator and buttons are restored. If a failure
            // came before the table swap, polling resumes against the previous shared table.
            this.PauseDeviceConnectionThread = false;
        }
    }
}
