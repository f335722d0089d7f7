/*
 * Shows and edits a connected device's altitude settings: a main checkbox, On, Compensate and
 * Manual checkboxes, a manual altitude value and an ignition timing adjustment. buildPage reads
 * limits from App.SharedConnectedDevice.LimitTableData to hide or disable controls, and reads
 * current values from SetupTableData to fill them in. SetAltitudeSensorLayout then shows the
 * controls that fit the stored selection type, 0 to 4. The handlers send each user change through
 * the three-part write callback and store it in SetupTableData. The shared loadCompleted flag
 * blocks those writes while the page sets controls itself, and column widths on the bound view
 * model follow the page's shape.
 */
using System;

using Microsoft.AppCenter.Crashes;

using MyApp.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Sensors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AltitudeSensorPage : ContentPage
    {
        /// <summary>
        /// Last size passed to UpdateLayout; OnSizeAllocated compares against it so the view model
        /// is only touched when the size really changes.
        /// </summary>
        private double width;
        private double height;
        /// <summary>
        /// Guards every device write in the handlers. While false, setting IsChecked or Value from
        /// code still raises the handlers, but they skip the callback and leave SetupTableData
        /// alone. buildPage sets it true at its end, and handlers clear it briefly around their own
        /// programmatic checkbox changes.
        /// </summary>
        private bool loadCompleted = false;

        /// <summary>
        /// Run as-is when the flash-write element is tapped; this page keeps no state about it.
        /// </summary>
        private readonly Action FlashWriteCallback;
        /// <summary>
        /// Called with three bytes for every device write. Selection changes pass 230, 101 and the
        /// new selection type, and the ignition handler passes 230, 94 and the adjustment.
        /// </summary>
        private readonly Action<byte, byte, byte> ThreePartWriteCallback;
        /// <summary>
        /// Invoked after each change of the main altitude checkbox, including changes made by
        /// buildPage while loading.
        /// </summary>
        private readonly Action BuildMenuCallback;

        /// <summary>
        /// All four arguments are kept for the page's lifetime, and vm must be a BaseViewModel
        /// because UpdateLayout and SetAltitudeSensorLayout cast BindingContext to it.
        /// </summary>
        public AltitudeSensorPage(Action flashWriteCallback, Action<byte, byte, byte> threePartWriteCallback, BaseViewModel vm, Action buildMenuCallback)
        {
            try
            {
                InitializeComponent();

                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                BuildMenuCallback = buildMenuCallback;

                // Before the page is laid out, Xamarin.Forms reports Width and Height as -1. The
                // two fields are then equal, so the first UpdateLayout picks the portrait values.
                width = Width;
                height = Height;

                // BindingContext has to be set before UpdateLayout, which casts it and writes
                // column settings to it.
                BindingContext = vm;
                UpdateLayout();
                // Queues buildPage on the main thread so it runs after the constructor returns and
                // the XAML controls exist. Until that build ends, loadCompleted stays false and no
                // handler writes to the device.
                Device.BeginInvokeOnMainThread(() =>
                {
                    buildPage();
                });
            }
            catch (Exception ex)
            {
                // Any exception here, including one from InitializeComponent, is reported to App
                // Center and swallowed, so the page can be shown partly built.
                Crashes.TrackError(ex);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The subscription lives only while the page is on screen, since OnDisappearing
            // removes it. A "ReloadPage" message from any sender rebuilds the page from the device
            // tables.
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) =>
            {
                // Cleared before the rebuild so the checkbox and value changes made by buildPage
                // do not write back to the device. buildPage itself never clears this flag.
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
                // Stops reloads for a page that is no longer visible; a later OnAppearing
                // subscribes again.
                MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }


        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height);

                // Xamarin.Forms can call this several times with the same size; only a real change
                // recomputes the column settings.
                if (this.width != width || this.height != height)
                {
                    this.width = width; //must be set before UpdateLayout()
                    this.height = height; //must be set before UpdateLayout()

                    UpdateLayout();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Sets the name and value column widths and the value alignment on the bound view model.
        /// Width strictly greater than height counts as landscape: 800 by 400 gives 200, 100 and
        /// "Start", while 400 by 800 or a square page gives 115, 50 and "Center".
        /// </summary>
        private void UpdateLayout()
        {
            try
            {
                // A BindingContext that is not a BaseViewModel throws here; the error is reported
                // and the view model is left unchanged.
                BaseViewModel vm = (BaseViewModel)BindingContext;

                if (width > height)
                {
                    // Landscape
                    vm.NameColumnWidth = 200;
                    vm.ValueColumnWidth = 100;
                    vm.ValueColumnHorizontalTextAlignment = "Start";
                }
                else
                {
                    // Portrait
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
        /// Resets the controls from the device tables in a fixed order: visibility and enablement
        /// from the selection limits, checkbox states from the stored selection type, layout, then
        /// the two numeric controls. Callers should clear loadCompleted first, as the constructor
        /// and the ReloadPage handler do, otherwise the control changes made here trigger device
        /// writes.
        /// </summary>
        public void buildPage()
        {
            try
            {
                // Unchecking the main box raises its handler, which clears the On, Compensate and
                // Manual boxes before the stored state is applied below.
                activeSensorsAltitudeCheckBox.IsChecked = false;
                activeSensorsAltitudeCompensateCheckbox.IsChecked = false;
                activeSensorsAltitudeCheckBox.IsVisible = true;
                // Both selection limits at 255 hide the whole altitude section. No checkbox is set
                // from the stored type and the numeric controls keep their defaults.
                if (App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMin == 255 && App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMax == 255)
                {
                    activeSensorsAltitudeCheckBox.IsVisible = false;
                    activeSensorsAltitudeCompensateCheckbox.IsVisible = false;
                    activeSensorsAltitudeButton.IsVisible = false;
                    creditLabel.IsVisible = false;
                }
                else if (App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMin == App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMax && App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMin == 0)
                {
                    activeSensorsAltitudeCheckBox.IsEnabled = false;
                    activeSensorsAltitudeCompensateCheckbox.IsVisible = false;
                    activeSensorsAltitudeButton.IsVisible = false;
                    creditLabel.IsVisible = false;
                }
                else
                {
                    // The main checkbox is always set before the three sub-boxes. Its handler
                    // clears them, so setting it last would wipe them. Type 1 gives main plus On,
                    // 2 adds Compensate, 3 gives main plus Manual, 4 adds Compensate to that, and
                    // 0 clears all. Any other value leaves all four unchecked.
                    switch (App.SharedConnectedDevice.SetupTableData.AltitudeSelectionType)
                    {
                        case 0:
                            activeSensorsAltitudeCheckBox.IsChecked = false;
                            activeSensorsAltitudeOnCheckBox.IsChecked = false;
                            activeSensorsAltitudeCompensateCheckbox.IsChecked = false;
                            activeSensorsAltitudeManualCheckbox.IsChecked = false;
                            break;
                        case 1:
                            activeSensorsAltitudeCheckBox.IsChecked = true;
                            activeSensorsAltitudeOnCheckBox.IsChecked = true;
                            activeSensorsAltitudeCompensateCheckbox.IsChecked = false;
                            activeSensorsAltitudeManualCheckbox.IsChecked = false;
                            break;
                        case 2:
                            activeSensorsAltitudeCheckBox.IsChecked = true;
                            activeSensorsAltitudeOnCheckBox.IsChecked = true;
                            activeSensorsAltitudeCompensateCheckbox.IsChecked = true;
                            activeSensorsAltitudeManualCheckbox.IsChecked = false;
                            break;
                        case 3:
                            activeSensorsAltitudeCheckBox.IsChecked = true;
                            activeSensorsAltitudeOnCheckBox.IsChecked = false;
                            activeSensorsAltitudeCompensateCheckbox.IsChecked = false;
                            activeSensorsAltitudeManualCheckbox.IsChecked = true;
                            break;
                        case 4:
                            activeSensorsAltitudeCheckBox.IsChecked = true;
                            activeSensorsAltitudeOnCheckBox.IsChecked = false;
                            activeSensorsAltitudeCompensateCheckbox.IsChecked = true;
                            activeSensorsAltitudeManualCheckbox.IsChecked = true;
                            break;
                    }
                    // Equal limits mean the selection is fixed. A fixed 1 allows only the button,
                    // a fixed 2 also allows the Compensate box, and in both cases the main
                    // checkbox cannot be changed.
                    if (App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMin == App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMax)
                    {
                        switch (App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMin)
                        {
                            case 0:
                                activeSensorsAltitudeCheckBox.IsEnabled = false;
                                activeSensorsAltitudeCompensateCheckbox.IsEnabled = false;
                                activeSensorsAltitudeButton.IsEnabled = false;
                                break;
                            case 1:
                                activeSensorsAltitudeCheckBox.IsEnabled = false;
                                activeSensorsAltitudeCompensateCheckbox.IsEnabled = false;
                                activeSensorsAltitudeButton.IsEnabled = true;
                                break;
                            case 2:
                                activeSensorsAltitudeCheckBox.IsEnabled = false;
                                activeSensorsAltitudeCompensateCheckbox.IsEnabled = true;
                                activeSensorsAltitudeButton.IsEnabled = true;
                                break;
                        }
                    }
                    else
                    {
                        // A real range enables everything first, then narrows it. A range of 0 to
                        // 1 hides Compensate, and 1 to 2 locks the main checkbox so the sensor
                        // cannot be turned off.
                        activeSensorsAltitudeCheckBox.IsEnabled = true;
                        activeSensorsAltitudeCompensateCheckbox.IsEnabled = true;
                        activeSensorsAltitudeButton.IsEnabled = true;
                        if (App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMin == 0 && App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMax == 1)
                        {
                            activeSensorsAltitudeCompensateCheckbox.IsVisible = false;
                        }
                        else if (App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMin == 1 && App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMax == 2)
                        {
                            activeSensorsAltitudeCheckBox.IsEnabled = false;
                        }
                    }
                    // Runs after the limit checks, so for the controls it touches, its visibility
                    // settings replace the ones set above.
                    SetAltitudeSensorLayout();
                    // Both manual-altitude limits at 255 hide the control and keep its value
                    // untouched.
                    if (App.SharedConnectedDevice.LimitTableData.AltitudeInputMin == 255 && App.SharedConnectedDevice.LimitTableData.AltitudeInputMax == 255)
                    {
                        altitudeManualNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        // The stored altitude input is in hundredths. A stored 12345 shows as
                        // 123.45, and the limits below are scaled the same way.
                        altitudeManualNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.AltitudeInput) / 100;
                        // Equal limits leave the value shown but disabled, without setting Minimum
                        // or Maximum.
                        if (App.SharedConnectedDevice.LimitTableData.AltitudeInputMin == App.SharedConnectedDevice.LimitTableData.AltitudeInputMax)
                        {
                            altitudeManualNumericUpDown.IsEnabled = false;
                        }
                        else
                        {
                            altitudeManualNumericUpDown.Minimum = Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.AltitudeInputMin) / 100;
                            altitudeManualNumericUpDown.Maximum = Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.AltitudeInputMax) / 100;
                        }
                    }
                    // Both ignition limits at 255 hide the control. Otherwise it is handled like
                    // the altitude input but without the division by 100.
                    if (App.SharedConnectedDevice.LimitTableData.IgnitionTimingAdjustmentMin == 255 && App.SharedConnectedDevice.LimitTableData.IgnitionTimingAdjustmentMax == 255)
                    {
                        ignitionTimingAdjustmentNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        // Setting Value raises ignitionTimingAdjustmentNumericUpDown_ValueChanged.
                        // That handler does not write because loadCompleted is still false.
                        ignitionTimingAdjustmentNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.IgnitionTimingAdjustment;
                        if (App.SharedConnectedDevice.LimitTableData.IgnitionTimingAdjustmentMin == App.SharedConnectedDevice.LimitTableData.IgnitionTimingAdjustmentMax)
                        {
                            ignitionTimingAdjustmentNumericUpDown.IsEnabled = false;
                        }
                        else
                        {
                            ignitionTimingAdjustmentNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.IgnitionTimingAdjustmentMin;
                            ignitionTimingAdjustmentNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.IgnitionTimingAdjustmentMax;
                        }
                    }
                }
                // Only reached when nothing above throws. After an exception loadCompleted stays
                // false, and the handlers then show changes without writing them to the device.
                loadCompleted = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            FlashWriteCallback();
        }

        /// <summary>
        /// Shows or hides controls for the stored SetupTableData.AltitudeSelectionType, not for the
        /// current checkbox states. Handlers therefore update that type before calling here. Values
        /// outside 0 to 4 change nothing.
        /// </summary>
        public void SetAltitudeSensorLayout()
        {
            try
            {
                BaseViewModel baseViewModel = (BaseViewModel)BindingContext;

                switch (App.SharedConnectedDevice.SetupTableData.AltitudeSelectionType)
                {
                    case 0://off
                        creditLabel.IsVisible = false;
                        activeSensorsAltitudeOnCheckBox.IsVisible = false;
                        activeSensorsAltitudeButton.IsVisible = false;
                        activeSensorsAltitudeCompensateCheckbox.IsVisible = false;
                        activeSensorsAltitudeManualCheckbox.IsVisible = false;
                        altitudeManualNumericUpDown.IsVisible = false;
                        ignitionTimingAdjustmentNumericUpDown.IsVisible = false;
                        break;
                    case 1://on with compensation disabled and manual disabled
                        activeSensorsAltitudeOnCheckBox.IsVisible = true;
                        activeSensorsAltitudeButton.IsVisible = true;
                        activeSensorsAltitudeCompensateCheckbox.IsVisible = true;
                        activeSensorsAltitudeManualCheckbox.IsVisible = true;
                        altitudeManualNumericUpDown.IsVisible = false;
                        ignitionTimingAdjustmentNumericUpDown.IsVisible = false;
                        creditLabel.IsVisible = false;
                        break;
                    case 2://on with compensation enabled and manual disabled
                        activeSensorsAltitudeOnCheckBox.IsVisible = true;
                        activeSensorsAltitudeButton.IsVisible = true;
                        activeSensorsAltitudeCompensateCheckbox.IsVisible = true;
                        activeSensorsAltitudeManualCheckbox.IsVisible = true;
                        altitudeManualNumericUpDown.IsVisible = false;
                        ignitionTimingAdjustmentNumericUpDown.IsVisible = true;
                        creditLabel.IsVisible = true;
                        break;
                    case 3://on with compensation disabled and manual enabled
                        activeSensorsAltitudeOnCheckBox.IsVisible = true;
                        activeSensorsAltitudeButton.IsVisible = true;
                        activeSensorsAltitudeCompensateCheckbox.IsVisible = true;
                        activeSensorsAltitudeManualCheckbox.IsVisible = true;
                        altitudeManualNumericUpDown.IsVisible = true;
                        ignitionTimingAdjustmentNumericUpDown.IsVisible = false;
                        creditLabel.IsVisible = false;
                        break;
                    case 4://on with compensation enabled and manual enabled
                        activeSensorsAltitudeOnCheckBox.IsVisible = true;
                        activeSensorsAltitudeButton.IsVisible = false;
                        activeSensorsAltitudeCompensateCheckbox.IsVisible = true;
                        activeSensorsAltitudeManualCheckbox.IsVisible = true;
                        altitudeManualNumericUpDown.IsVisible = true;
                        ignitionTimingAdjustmentNumericUpDown.IsVisible = true;
                        // For type 4 the credit label depends on the view model's Brand setting,
                        // while type 2 always shows it.
                        creditLabel.IsVisible = baseViewModel.Brand.CreditLabelIsVisible;
                        break;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Clears the three sub-boxes whichever way the main box changed. When loadCompleted is
        /// set, it is dropped during the clearing so those handlers do not write.
        /// </summary>
        private void activeSensorsAltitudeCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    loadCompleted = false;
                    activeSensorsAltitudeCompensateCheckbox.IsChecked = false;
                    activeSensorsAltitudeOnCheckBox.IsChecked = false;
                    activeSensorsAltitudeManualCheckbox.IsChecked = false;
                    loadCompleted = true;
                }
                else
                {
                    // During a load the flag is already false, so the sub-box handlers skip their
                    // writes here too.
                    activeSensorsAltitudeCompensateCheckbox.IsChecked = false;
                    activeSensorsAltitudeOnCheckBox.IsChecked = false;
                    activeSensorsAltitudeManualCheckbox.IsChecked = false;
                }
                // Hidden first; SetAltitudeSensorLayout below shows it again only for selection
                // types 2 and 4.
                creditLabel.IsVisible = false;
                if (activeSensorsAltitudeCheckBox.IsChecked)
                {
                    if (loadCompleted)
                    {
                        // Turning the sensor on always starts at type 1, because the sub-boxes
                        // were just cleared.
                        ThreePartWriteCallback(230, 101, 1);
                        App.SharedConnectedDevice.SetupTableData.AltitudeSelectionType = 1;
                        // Checked while loadCompleted is true, so the On handler also runs, clears
                        // Manual and writes type 1 again because Compensate is unchecked.
                        activeSensorsAltitudeOnCheckBox.IsChecked = true;
                    }
                }
                else
                {
                    if (loadCompleted)
                    {
                        // Turning the sensor off writes type 0, which SetAltitudeSensorLayout
                        // below turns into hiding every sub-control.
                        ThreePartWriteCallback(230, 101, 0);
                        App.SharedConnectedDevice.SetupTableData.AltitudeSelectionType = 0;
                    }
                }
                // During a load the stored type is unchanged here, so the layout shows the device
                // state rather than the cleared checkboxes.
                SetAltitudeSensorLayout();
                BuildMenuCallback();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Keeps On and Manual opposite after a user change: checking On clears Manual, and
        /// unchecking On checks Manual. Compensate then picks 2 over 1 when On is checked, or 4
        /// over 3 when it is not.
        /// </summary>
        private void activeSensorsAltitudeOnCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (activeSensorsAltitudeOnCheckBox.IsChecked)
                {
                    if (loadCompleted)
                    {
                        // The flag is dropped so the Manual handler, raised by this change,
                        // neither writes nor flips On back.
                        loadCompleted = false;
                        activeSensorsAltitudeManualCheckbox.IsChecked = false;
                        loadCompleted = true;

                        if (activeSensorsAltitudeCompensateCheckbox.IsChecked)
                        {
                            ThreePartWriteCallback(230, 101, 2);
                            App.SharedConnectedDevice.SetupTableData.AltitudeSelectionType = 2;
                        }
                        else
                        {
                            ThreePartWriteCallback(230, 101, 1);
                            App.SharedConnectedDevice.SetupTableData.AltitudeSelectionType = 1;
                        }
                    }
                }
                else
                {
                    if (loadCompleted)
                    {
                        loadCompleted = false;
                        // Unchecking On checks Manual instead, so the sensor stays on in the
                        // manual types 3 or 4 rather than going to 0.
                        activeSensorsAltitudeManualCheckbox.IsChecked = true;
                        loadCompleted = true;

                        if (activeSensorsAltitudeCompensateCheckbox.IsChecked)
                        {
                            ThreePartWriteCallback(230, 101, 4);
                            App.SharedConnectedDevice.SetupTableData.AltitudeSelectionType = 4;
                        }
                        else
                        {
                            ThreePartWriteCallback(230, 101, 3);
                            App.SharedConnectedDevice.SetupTableData.AltitudeSelectionType = 3;
                        }
                    }
                }
                SetAltitudeSensorLayout();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Shows or hides the ignition control and credit label straight away, even during a load.
        /// The write happens only after loading, with the On box deciding between 2 and 4 when
        /// checked, or 1 and 3 when cleared.
        /// </summary>
        private void activeSensorsAltitudeCompensateCheckbox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                BaseViewModel baseViewModel = (BaseViewModel)BindingContext;

                if (activeSensorsAltitudeCompensateCheckbox.IsChecked)
                {
                    ignitionTimingAdjustmentNumericUpDown.IsVisible = true;
                    // The brand setting decides the credit label here, as in type 4 of
                    // SetAltitudeSensorLayout.
                    creditLabel.IsVisible = baseViewModel.Brand.CreditLabelIsVisible;
                }

                if (activeSensorsAltitudeCompensateCheckbox.IsChecked)
                {
                    if (activeSensorsAltitudeOnCheckBox.IsChecked)
                    {
                        if (loadCompleted)
                        {
                            ThreePartWriteCallback(230, 101, 2);
                            App.SharedConnectedDevice.SetupTableData.AltitudeSelectionType = 2;
                        }
                    }
                    else
                    {
                        if (loadCompleted)
                        {
                            ThreePartWriteCallback(230, 101, 4);
                            App.SharedConnectedDevice.SetupTableData.AltitudeSelectionType = 4;
                        }
                    }
                }
                else
                {
                    ignitionTimingAdjustmentNumericUpDown.IsVisible = false;
                    creditLabel.IsVisible = false;
                    if (loadCompleted)
                    {
                        // With On unchecked, clearing Compensate falls back to type 3, so Manual
                        // stays the active mode.
                        if (activeSensorsAltitudeOnCheckBox.IsChecked)
                        {
                            ThreePartWriteCallback(230, 101, 1);
                            App.SharedConnectedDevice.SetupTableData.AltitudeSelectionType = 1;
                        }
                        else
                        {
                            ThreePartWriteCallback(230, 101, 3);
                            App.SharedConnectedDevice.SetupTableData.AltitudeSelectionType = 3;
                        }
                    }
                }
                SetAltitudeSensorLayout();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Mirror of the On handler: checking Manual clears On and gives 3 or 4, while unchecking
        /// Manual checks On and gives 1 or 2, both depending on Compensate.
        /// </summary>
        private void activeSensorsAltitudeManualCheckbox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (activeSensorsAltitudeManualCheckbox.IsChecked)
                {
                    if (loadCompleted)
                    {
                        // The flag is dropped so the On handler, raised by this change, does not
                        // write its own type.
                        loadCompleted = false;
                        activeSensorsAltitudeOnCheckBox.IsChecked = false;
                        loadCompleted = true;

                        if (activeSensorsAltitudeCompensateCheckbox.IsChecked)
                        {
                            ThreePartWriteCallback(230, 101, 4);
                            App.SharedConnectedDevice.SetupTableData.AltitudeSelectionType = 4;
                        }
                        else
                        {
                            ThreePartWriteCallback(230, 101, 3);
                            App.SharedConnectedDevice.SetupTableData.AltitudeSelectionType = 3;
                        }
                    }
                }
                else
                {
                    if (loadCompleted)
                    {
                        loadCompleted = false;
                        activeSensorsAltitudeOnCheckBox.IsChecked = true;
                        loadCompleted = true;

                        if (activeSensorsAltitudeCompensateCheckbox.IsChecked)
                        {
                            ThreePartWriteCallback(230, 101, 2);
                            App.SharedConnectedDevice.SetupTableData.AltitudeSelectionType = 2;
                        }
                        else
                        {
                            ThreePartWriteCallback(230, 101, 1);
                            App.SharedConnectedDevice.SetupTableData.AltitudeSelectionType = 1;
                        }
                    }
                }
                SetAltitudeSensorLayout();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Writes only after loading, so the Value set by buildPage is not sent back to the device.
        /// </summary>
        private void ignitionTimingAdjustmentNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // Convert.ToInt32 rounds a fractional value to the nearest whole number, with
                    // halves going to the even neighbour.
                    App.SharedConnectedDevice.SetupTableData.IgnitionTimingAdjustment = Convert.ToInt32(ignitionTimingAdjustmentNumericUpDown.Value);
                    // Convert.ToByte throws for values below 0 or above 255. The setup table has
                    // already been updated by then, and the exception is reported without the
                    // write being sent.
                    ThreePartWriteCallback(230, 94, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.IgnitionTimingAdjustment));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
