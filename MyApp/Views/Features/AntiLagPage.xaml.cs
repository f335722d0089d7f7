/*
 * Shows and edits the connected device's anti-lag settings. buildPage reads limits from
 * App.SharedConnectedDevice.LimitTableData and current values from SetupTableData. A limit pair of
 * 255/255 hides a control, and equal limits disable it. Each user edit converts the displayed unit
 * back to the stored unit, updates SetupTableData, then sends three bytes through
 * ThreePartWriteCallback: 230, a byte that selects the setting, and the value. The loadCompleted
 * flag keeps the page's own control updates during a build from being written back to the device.
 * A "ReloadPage" message rebuilds the page while it is shown.
 */
using System;
using MyApp.Helpers;
using MyApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Crashes;

namespace MyApp.Views.Features
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AntiLagPage : ContentPage
    {
        /// <summary>
        /// Last size seen by OnSizeAllocated, compared there so UpdateLayout only runs when the
        /// size actually changes.
        /// </summary>
        double width;
        double height;
        /// <summary>
        /// False until buildPage reaches its end. Every change handler checks it, so values that
        /// buildPage pushes into controls are not echoed to the device. If buildPage throws before
        /// the end, the flag stays false and every edit on the page is ignored.
        /// </summary>
        bool loadCompleted;
        /// <summary>
        /// Supplied by the page's creator and invoked unchanged by the flash tap handler.
        /// </summary>
        readonly Action FlashWriteCallback;
        /// <summary>
        /// Takes three bytes. Every call on this page passes 230 first, a second byte naming the
        /// setting (134, 135, 164–167), and the value byte third.
        /// </summary>
        readonly Action<byte, byte, byte> ThreePartWriteCallback;
        /// <summary>
        /// Cleared only just before the Cancel path reverts the checkbox, so the CheckedChanged
        /// raised by that revert skips the warning dialog instead of prompting again.
        /// </summary>
        bool handleSelection = true;

        /// <summary>
        /// Stores the callbacks, sizes the columns for the current orientation and queues the first
        /// build. Any exception is reported to App Center and swallowed, so the page is still
        /// created, possibly half initialised.
        /// </summary>
        public AntiLagPage(Action flashWriteCallback, Action<byte, byte, byte> threePartWriteCallback, BaseViewModel vm)
        {
            try
            {
                InitializeComponent();
                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                width = Width;
                height = Height;
                // Must come before UpdateLayout, which casts BindingContext to BaseViewModel to
                // set the column widths.
                BindingContext = vm;
                UpdateLayout();
                // buildPage is queued on the main thread rather than run inline, so it runs after
                // the constructor returns.
                Device.BeginInvokeOnMainThread(() =>
                {
                    buildPage();
                });
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// Each appearance subscribes once, and OnDisappearing removes the subscription, so only a
        /// visible page reacts to "ReloadPage" messages from any sender.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) =>
            {
                // Cleared before rebuilding so control changes made by buildPage do not trigger
                // device writes; buildPage sets it true again when done.
                loadCompleted = false;
                Device.BeginInvokeOnMainThread(() =>
                {
                    buildPage();
                });
            });
        }

        protected override void OnDisappearing()
        {
            try
            {
                MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// The parameters shadow the fields, hence the explicit this.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height);
                if (this.width != width || this.height != height)
                {
                    this.width = width;
                    this.height = height;
                    UpdateLayout();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// A landscape size (width greater than height) gets wide columns with start-aligned
        /// values. For example 800×480 gives 200/100 and "Start", while 480×800, or equal sides,
        /// gives 115/50 and "Center".
        /// </summary>
        private void UpdateLayout()
        {
            try
            {
                var vm = (BaseViewModel)BindingContext;
                if (width > height)
                {
                    vm.NameColumnWidth = 200;
                    vm.ValueColumnWidth = 100;
                    vm.ValueColumnHorizontalTextAlignment = "Start";
                }
                else
                {
                    vm.NameColumnWidth = 115;
                    vm.ValueColumnWidth = 50;
                    vm.ValueColumnHorizontalTextAlignment = "Center";
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// First resets the checkbox and re-enables every control, then applies each limit pair in
        /// turn. Both bytes at 255 hides the control, equal min and max disables it, and otherwise
        /// the pair becomes the control's range. The current stored value is converted into display
        /// units. Only the final step enables device writes.
        /// </summary>
        public void buildPage()
        {
            try
            {
                // Starts unchecked so that, when the whole feature is unsupported, the hidden
                // checkbox does not keep a state from a previous build.
                antiLagEnabledCheckbox.IsChecked = false;
                // Visibility and enabled state are restored as well, so a reload does not keep
                // controls hidden or locked by the previous device's limits.
                antiLagEnabledCheckbox.IsVisible = true;
                antiLagEnabledCheckbox.IsEnabled = true;
                antilagMinRPMNumericUpDown.IsEnabled = true;
                antiLagTPSCutNumericUpDown.IsEnabled = true;
                antiLagMapVacuumFuelCutOffNumericUpDown.IsEnabled = true;
                antiLagSparkTimingNumericUpDown.IsEnabled = true;
                antiLagFuelEnrichmentNumericUpDown.IsEnabled = true;
                // Both overall anti-lag limits at 255 marks the feature unsupported. Everything is
                // hidden, but loadCompleted is still set at the end.
                if (App.SharedConnectedDevice.LimitTableData.AntiLagMin == 255 && App.SharedConnectedDevice.LimitTableData.AntiLagMax == 255)
                {
                    //UNSUPPORTED
                    antiLagEnabledCheckbox.IsVisible = false;
                    antilagMinRPMNumericUpDown.IsVisible = false;
                    antiLagTPSCutNumericUpDown.IsVisible = false;
                    antiLagMapVacuumFuelCutOffNumericUpDown.IsVisible = false;
                    antiLagSparkTimingNumericUpDown.IsVisible = false;
                    antiLagFuelEnrichmentNumericUpDown.IsVisible = false;
                    antiLagDriverOutputValueLabel.IsVisible = false;
                }
                else
                {
                    // Set while loadCompleted is false, so the CheckedChanged this may raise does
                    // nothing.
                    antiLagEnabledCheckbox.IsChecked = App.SharedConnectedDevice.SetupTableData.AntiLag;
                    if (App.SharedConnectedDevice.LimitTableData.AntiLagMin == App.SharedConnectedDevice.LimitTableData.AntiLagMax)
                    {
                        antiLagEnabledCheckbox.IsEnabled = false;
                    }

                    // Visibility follows the checkbox first. The per-setting checks below can only
                    // hide controls again, so an unchecked box keeps them all hidden.
                    if (antiLagEnabledCheckbox.IsChecked == true)
                    {
                        antilagMinRPMNumericUpDown.IsVisible = true;
                        antiLagTPSCutNumericUpDown.IsVisible = true;
                        antiLagMapVacuumFuelCutOffNumericUpDown.IsVisible = true;
                        antiLagSparkTimingNumericUpDown.IsVisible = true;
                        antiLagFuelEnrichmentNumericUpDown.IsVisible = true;
                    }
                    else
                    {
                        antilagMinRPMNumericUpDown.IsVisible = false;
                        antiLagTPSCutNumericUpDown.IsVisible = false;
                        antiLagMapVacuumFuelCutOffNumericUpDown.IsVisible = false;
                        antiLagSparkTimingNumericUpDown.IsVisible = false;
                        antiLagFuelEnrichmentNumericUpDown.IsVisible = false;
                        antiLagDriverOutputValueLabel.IsVisible = false;
                    }

                    if (App.SharedConnectedDevice.LimitTableData.AntiLagMinimumRPMMin == 255 &&
                        App.SharedConnectedDevice.LimitTableData.AntiLagMinimumRPMMax == 255)
                    {
                        antilagMinRPMNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        if (App.SharedConnectedDevice.LimitTableData.AntiLagMinimumRPMMin ==
                            App.SharedConnectedDevice.LimitTableData.AntiLagMinimumRPMMax)
                        {
                            antilagMinRPMNumericUpDown.IsEnabled = false;
                        }
                        else
                        {
                            antilagMinRPMNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.AntiLagMinimumRPMMin;
                            antilagMinRPMNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.AntiLagMinimumRPMMax;
                        }
                        // Stored in hundreds of RPM; a stored 35 shows as 3500. With equal limits
                        // the value is set without changing the range.
                        antilagMinRPMNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.AntiLagMinimumRPM * 100;
                    }

                    if (App.SharedConnectedDevice.LimitTableData.AntiLagTPSCutOffMin == 255 &&
                        App.SharedConnectedDevice.LimitTableData.AntiLagTPSCutOffMax == 255)
                    {
                        antiLagTPSCutNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        // Stored as 0–255 and shown as a percent. A stored 128 gives 128 / 2.55 =
                        // 50.196, which rounds to 50. Here the value is set before the range.
                        antiLagTPSCutNumericUpDown.Value = Convert.ToInt32(Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.AntiLagTPSCutOff / Convert.ToDouble(2.55)));
                        if (App.SharedConnectedDevice.LimitTableData.AntiLagTPSCutOffMin ==
                            App.SharedConnectedDevice.LimitTableData.AntiLagTPSCutOffMax)
                        {
                            antiLagTPSCutNumericUpDown.IsEnabled = false;
                        }
                        else
                        {
                            antiLagTPSCutNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.AntiLagTPSCutOffMin;
                            antiLagTPSCutNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.AntiLagTPSCutOffMax;
                        }
                    }

                    if (App.SharedConnectedDevice.LimitTableData.AntiLagMapVacuumCutOffMin == 255 &&
                        App.SharedConnectedDevice.LimitTableData.AntiLagMapVacuumCutOffMax == 255)
                    {
                        antiLagMapVacuumFuelCutOffNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        // Stored in hundredths; a stored 150 shows as 1.5.
                        antiLagMapVacuumFuelCutOffNumericUpDown.Value = (Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.AntiLagMapVacuumCutOff)/100);
                        if (App.SharedConnectedDevice.LimitTableData.AntiLagMapVacuumCutOffMin ==
                            App.SharedConnectedDevice.LimitTableData.AntiLagMapVacuumCutOffMax)
                        {
                            antiLagMapVacuumFuelCutOffNumericUpDown.IsEnabled = false;
                        }
                        else
                        {
                            antiLagMapVacuumFuelCutOffNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.AntiLagMapVacuumCutOffMin;
                            antiLagMapVacuumFuelCutOffNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.AntiLagMapVacuumCutOffMax;
                        }
                    }

                    if (App.SharedConnectedDevice.LimitTableData.AntiLagSparkTimingMin == 255 &&
                        App.SharedConnectedDevice.LimitTableData.AntiLagSparkTimingMax == 255)
                    {
                        antiLagSparkTimingNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        if (App.SharedConnectedDevice.LimitTableData.AntiLagSparkTimingMin ==
                            App.SharedConnectedDevice.LimitTableData.AntiLagSparkTimingMax)
                        {
                            antiLagSparkTimingNumericUpDown.IsEnabled = false;
                        }
                        // Unlike the other settings, the range is applied even when min equals
                        // max.
                        antiLagSparkTimingNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.AntiLagSparkTimingMin;
                        antiLagSparkTimingNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.AntiLagSparkTimingMax;
                        // Stored with an offset of 30. A stored 40 shows as 10, and a stored 20
                        // shows as -10.
                        antiLagSparkTimingNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.AntiLagSparkTiming - 30;
                    }

                    if (App.SharedConnectedDevice.LimitTableData.AntiLagFuelEnrichmentMin == 255 &&
                        App.SharedConnectedDevice.LimitTableData.AntiLagFuelEnrichmentMax == 255)
                    {
                        antiLagFuelEnrichmentNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        if (App.SharedConnectedDevice.LimitTableData.AntiLagFuelEnrichmentMin ==
                            App.SharedConnectedDevice.LimitTableData.AntiLagFuelEnrichmentMax)
                        {
                            antiLagFuelEnrichmentNumericUpDown.IsEnabled = false;
                        }
                        else
                        {
                            antiLagFuelEnrichmentNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.AntiLagFuelEnrichmentMin;
                            antiLagFuelEnrichmentNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.AntiLagFuelEnrichmentMax;
                        }

                        // Fuel enrichment is shown unscaled.
                        antiLagFuelEnrichmentNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.AntiLagFuelEnrichment;
                    }

                    // A pin index above zero means an output is assigned; DeviceHelper fills in
                    // the label for it. Zero hides the label.
                    if (App.SharedConnectedDevice.SetupTableData.AntiLagPinIndex > 0)
                    {
                        DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.AntiLagPinIndex, antiLagDriverOutputValueLabel);
                    }
                    else
                    {
                        antiLagDriverOutputValueLabel.IsVisible = false;
                    }
                }
                // Only from here on do user edits reach the device.
                loadCompleted = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Not gated by loadCompleted; a tap always invokes the callback.
        /// </summary>
        void flashWrite_Tapped(object sender, EventArgs e)
        {
            FlashWriteCallback();
        }

        /// <summary>
        /// Does nothing before the page has finished loading. Otherwise it queues the warning
        /// dialog and then carries on without waiting for the answer. The visibility updates below
        /// therefore reflect the new checked state straight away, and again after a Cancel revert.
        /// </summary>
        void antiLagEnabledCheckbox_CheckedChanged(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    if (handleSelection)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            // DisplayAlert returns true for "Ok" and false for "Cancel".
                            if (await DisplayAlert("WARNING", "The setting you are about to change will alter the Input or Output positions of your connections which may damage the ECU or your components on the engine. It is strongly advised to disconnect the output connectors from the ECU and confirm that wiring on your Engine correlates to the connections printed from the GP Layout in the software. If you don't want to change the setting on the device then click the CANCEL button. If you like to change the setting in the software, click the OK button.", "Ok", "Cancel"))
                            {
                                // Convert.ToByte on the bool sends 1 for checked and 0 for
                                // unchecked. The device write happens before the stored flag is
                                // updated.
                                ThreePartWriteCallback(230, 134, Convert.ToByte(antiLagEnabledCheckbox.IsChecked));
                                App.SharedConnectedDevice.SetupTableData.AntiLag = antiLagEnabledCheckbox.IsChecked;
                            }
                            else
                            {
                                // Cleared before the revert so the nested CheckedChanged skips
                                // this dialog. That nested call sets the flag back to true and
                                // redraws visibility for the restored state.
                                handleSelection = false;
                                antiLagEnabledCheckbox.IsChecked = App.SharedConnectedDevice.SetupTableData.AntiLag;
                            }
                        });
                    }
                    // Runs on every pass, so the flag is true again for the next user change,
                    // including after the nested revert call.
                    handleSelection = true;

                    // Only visibility is restored here. Ranges and enabled states were set by
                    // buildPage and are left untouched.
                    if (antiLagEnabledCheckbox.IsChecked == true)
                    {
                        if (App.SharedConnectedDevice.LimitTableData.AntiLagMinimumRPMMin == 255 &&
                            App.SharedConnectedDevice.LimitTableData.AntiLagMinimumRPMMax == 255)
                        {
                            antilagMinRPMNumericUpDown.IsVisible = false;
                        }
                        else
                        {
                            antilagMinRPMNumericUpDown.IsVisible = true;
                        }

                        if (App.SharedConnectedDevice.LimitTableData.AntiLagTPSCutOffMin == 255 &&
                            App.SharedConnectedDevice.LimitTableData.AntiLagTPSCutOffMax == 255)
                        {
                            antiLagTPSCutNumericUpDown.IsVisible = false;
                        }
                        else
                        {
                            antiLagTPSCutNumericUpDown.IsVisible = true;
                        }

                        if (App.SharedConnectedDevice.LimitTableData.AntiLagMapVacuumCutOffMin == 255 &&
                            App.SharedConnectedDevice.LimitTableData.AntiLagMapVacuumCutOffMax == 255)
                        {
                            antiLagMapVacuumFuelCutOffNumericUpDown.IsVisible = false;
                        }
                        else
                        {
                            antiLagMapVacuumFuelCutOffNumericUpDown.IsVisible = true;
                        }


                        if (App.SharedConnectedDevice.LimitTableData.AntiLagSparkTimingMin == 255 &&
                            App.SharedConnectedDevice.LimitTableData.AntiLagSparkTimingMax == 255)
                        {
                            antiLagSparkTimingNumericUpDown.IsVisible = false;
                        }
                        else
                        {
                            antiLagSparkTimingNumericUpDown.IsVisible = true;
                        }

                        if (App.SharedConnectedDevice.LimitTableData.AntiLagFuelEnrichmentMin == 255 &&
                            App.SharedConnectedDevice.LimitTableData.AntiLagFuelEnrichmentMax == 255)
                        {
                            antiLagFuelEnrichmentNumericUpDown.IsVisible = false;
                        }
                        else
                        {
                            antiLagFuelEnrichmentNumericUpDown.IsVisible = true;
                        }

                        if (App.SharedConnectedDevice.SetupTableData.AntiLagPinIndex > 0)
                        {
                            DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.AntiLagPinIndex, antiLagDriverOutputValueLabel);
                        }
                        else
                        {
                           antiLagDriverOutputValueLabel.IsVisible = false;
                        }

                        // The credit label appears only while anti-lag is checked and the view
                        // model's brand allows it.
                        var vm = (BaseViewModel)BindingContext;
                        creditLabel.IsVisible = vm.Brand.CreditLabelIsVisible;
                    }
                    else
                    {
                        // Unchecking hides every detail control, including the credit label.
                        antilagMinRPMNumericUpDown.IsVisible = false;
                        antiLagTPSCutNumericUpDown.IsVisible = false;
                        antiLagMapVacuumFuelCutOffNumericUpDown.IsVisible = false;
                        antiLagSparkTimingNumericUpDown.IsVisible = false;
                        antiLagFuelEnrichmentNumericUpDown.IsVisible = false;
                        antiLagDriverOutputValueLabel.IsVisible = false;
                        creditLabel.IsVisible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void antilagMinRPMNumericUpDown_ValueChanged(object sender, Xamarin.Forms.ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // Converts displayed RPM back to hundreds. Convert.ToInt32 rounds half to
                    // even, so 3500 gives 35 and 3450 gives 34. A result above 255 makes
                    // Convert.ToByte throw after SetupTableData was already updated, so no write
                    // is sent.
                    App.SharedConnectedDevice.SetupTableData.AntiLagMinimumRPM = Convert.ToInt32(antilagMinRPMNumericUpDown.Value / 100);
                    ThreePartWriteCallback(230, 135, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.AntiLagMinimumRPM));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void antiLagSparkTimingNumericUpDown_ValueChanged(object sender, Xamarin.Forms.ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // Adds back the offset of 30, so -10 is stored and sent as 20. A displayed
                    // value below -30 gives a negative number, which Convert.ToByte rejects with
                    // an exception.
                    App.SharedConnectedDevice.SetupTableData.AntiLagSparkTiming = Convert.ToInt32(antiLagSparkTimingNumericUpDown.Value + 30);
                    ThreePartWriteCallback(230, 164, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.AntiLagSparkTiming));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void antiLagFuelEnrichmentNumericUpDown_ValueChanged(object sender, Xamarin.Forms.ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted )
                {
                    // Sent unscaled; values outside 0–255 throw in Convert.ToByte after the stored
                    // value changes.
                    App.SharedConnectedDevice.SetupTableData.AntiLagFuelEnrichment = Convert.ToInt32(antiLagFuelEnrichmentNumericUpDown.Value);
                    ThreePartWriteCallback(230, 165, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.AntiLagFuelEnrichment));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void antiLagMapVacuumFuelCutOffNumericUpDown_ValueChanged(object sender, Xamarin.Forms.ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // Converts back to hundredths, so 1.5 becomes 150. Anything above 2.55 exceeds
                    // a byte and throws before the write.
                    App.SharedConnectedDevice.SetupTableData.AntiLagMapVacuumCutOff = Convert.ToInt32(antiLagMapVacuumFuelCutOffNumericUpDown.Value * 100);
                    ThreePartWriteCallback(230, 166, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.AntiLagMapVacuumCutOff));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void antiLagTPSCutNumericUpDown_ValueChanged(object sender, Xamarin.Forms.ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // Converts percent back to 0–255. 50 gives 127.5, which rounds to 128, and 100
                    // gives 255.
                    App.SharedConnectedDevice.SetupTableData.AntiLagTPSCutOff = Convert.ToInt32(antiLagTPSCutNumericUpDown.Value * 2.55);
                    ThreePartWriteCallback(230, 167, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.AntiLagTPSCutOff));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
