/*
 * Fills the accelerator-pump controls from the connected device's limit and setup tables and hands
 * flash writes back to the caller. The constructor queues buildPage on the main thread instead of
 * running it inline. While the page is visible, a "ReloadPage" message clears loadCompleted and
 * queues a fresh build. buildPage sets loadCompleted only after every control has been filled and
 * SetAcceleratorPump has run.
 */
using Microsoft.AppCenter.Crashes;
using MyApp.Models;
using MyApp.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Features
{
    // FuelStartAndACCTimingPage's constructor, state and loading, which its handlers use and no file holds.
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FuelStartAndACCTimingPage : ContentPage
    {
        /// <summary>
        /// False while the controls are being filled; true only after a build has finished without
        /// an exception.
        /// </summary>
        bool loadCompleted;
        readonly Action FlashWriteCallback;
        readonly Action<byte, byte, byte> ThreePartWriteCallback;

        public FuelStartAndACCTimingPage(Action flashWriteCallback, Action<byte, byte, byte> threePartWriteCallback, BaseViewModel vm)
        {
            try
            {
                InitializeComponent();
                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                BindingContext = vm;
                // Queued rather than called, so the build runs on the main thread after
                // construction returns; buildPage catches its own failures.
                Device.BeginInvokeOnMainThread(() => buildPage());
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribed only while the page is visible; OnDisappearing removes the subscription,
            // so a hidden page is not rebuilt.
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) =>
            {
                // Cleared first so the page counts as loading again until the queued build
                // finishes.
                loadCompleted = false;
                Device.BeginInvokeOnMainThread(() => buildPage());
            });
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");
        }

        void flashWrite_Tapped(object sender, EventArgs e)
        {
            FlashWriteCallback();
        }

        /// <summary>
        /// Same rule as the other feature pages: 255/255 hides a setting, equal limits lock it,
        /// otherwise the limits are the control's range.
        /// </summary>
        public void buildPage()
        {
            try
            {
                // Both tables come from the shared connected device; if either is null the
                // resulting exception is reported and loadCompleted stays false.
                LimitTable limits = App.SharedConnectedDevice.LimitTableData;
                SetupTable setup = App.SharedConnectedDevice.SetupTableData;
                // 255 in both limits marks the pump-type setting as absent, so its picker is
                // hidden rather than filled.
                if (limits.AcceleratorPumpTypeMin == 255 && limits.AcceleratorPumpTypeMax == 255)
                    acceleratorPumpTypeComboBox.IsVisible = false;
                else
                {
                    // Only the types inside the limits are offered: with limits 1 and 2 the list
                    // holds MAP and TPS.
                    var types = new List<PickerControlItem> { new PickerControlItem(0, "None"), new PickerControlItem(1, "MAP"), new PickerControlItem(2, "TPS"), new PickerControlItem(3, "MAP & TPS") }
                        .Where(t => t.ID >= limits.AcceleratorPumpTypeMin && t.ID <= limits.AcceleratorPumpTypeMax).ToList();
                    acceleratorPumpTypeComboBox.ItemsSource = types;
                    acceleratorPumpTypeComboBox.ItemDisplayBinding = new Binding("Description");
                    // A stored type outside the offered range falls back to the first offered one;
                    // if the limits leave no type, types[0] throws, and that exception is caught
                    // and reported below.
                    acceleratorPumpTypeComboBox.SelectedItem = types.FirstOrDefault(t => t.ID == setup.AcceleratorPumpType) ?? types[0];
                    // Equal limits leave a single choice, so the picker is shown but locked.
                    acceleratorPumpTypeComboBox.IsEnabled = limits.AcceleratorPumpTypeMin != limits.AcceleratorPumpTypeMax;
                }
                // The stored enrichment is in tenths, so a stored 125 shows as 12.5.
                FeatureControls.SetStepper(acceleratorVacuumPumpEnrichmentNumericUpDown, limits.AcceleratorPumpVacuumPercentageEnrichmentMin, limits.AcceleratorPumpVacuumPercentageEnrichmentMax, setup.AcceleratorPumpVacuumPercentageEnrichment / 10.0);
                FeatureControls.SetStepper(acceleratorPumpVacuumSensitivityNumericUpDown, limits.AcceleratorPumpVacuumSensitivityMin, limits.AcceleratorPumpVacuumSensitivityMax, setup.AcceleratorPumpVacuumSensitivity);
                // The stored maximum RPM is in hundreds, so a stored 35 shows as 3500; the TPS
                // maximum RPM below uses the same scale.
                FeatureControls.SetStepper(acceleratorPumpVacuumMaxRPMNumericUpDown, limits.AcceleratorPumpVacuumMaxRPMMin, limits.AcceleratorPumpVacuumMaxRPMMax, setup.AcceleratorPumpVacuumMaxRPM * 100);
                FeatureControls.SetStepper(acceleratorPumpVacuumStrokesNumericUpDown, limits.AcceleratorPumpVacuumStrokesMin, limits.AcceleratorPumpVacuumStrokesMax, setup.AcceleratorPumpVacuumStrokes);
                FeatureControls.SetStepper(acceleratorPumpTPSMaxRPMNumericUpDown, limits.AcceleratorPumpTPSMaxRPMMin, limits.AcceleratorPumpTPSMaxRPMMax, setup.AcceleratorPumpTPSMaxRPM * 100);
                FeatureControls.SetStepper(acceleratorPumpTPSStrokesNumericUpDown, limits.AcceleratorPumpTPSStrokesMin, limits.AcceleratorPumpTPSStrokesMax, setup.AcceleratorPumpTPSStrokes);
                SetAcceleratorPump();
                loadCompleted = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
