/*
 * Lets the user choose how maps are selected on the connected device, set the active map number,
 * and record a map switch calibration value for up to four switches. Limits and current settings
 * are read from App.SharedConnectedDevice. buildPage fills the controls from that data and then
 * sets loadCompleted. The event handlers check that flag, so filling the controls does not send
 * anything back to the device. Changes are written to SetupTableData and sent through
 * ThreePartWriteCallback, a callback passed in by whoever creates the page. Most members catch
 * their exceptions and report them with Crashes.TrackError rather than letting them propagate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AppCenter.Crashes;
using MyApp.Models;
using MyApp.ViewModels;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Sensors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapSelectionSensorPage : ContentPage
    {
        /// <summary>
        /// Last size seen by OnSizeAllocated, used to skip UpdateLayout when the size has not
        /// actually changed.
        /// </summary>
        private double width;
        private double height;
        /// <summary>
        /// False while the controls are being filled by buildPage, true afterwards. The picker,
        /// numeric and map button handlers ignore events while it is false, so setting control
        /// values in code never causes a device write.
        /// </summary>
        private bool loadCompleted;
        private Action FlashWriteCallback;
        /// <summary>
        /// The only path in this page that sends values to the device. Every call passes 0xE6, a
        /// second byte that varies by setting, the value byte, and a flag.
        /// </summary>
        private Action<byte, byte, byte, bool> ThreePartWriteCallback;
        private Action BuildMenuCallback;
        private Action ExitCallback;
        private Action OfflineModeCallback;
        /// <summary>
        /// Cleared just before the picker selection is restored after Cancel. The
        /// SelectedIndexChanged event that the restore raises then skips the warning dialog and
        /// sets the flag back to true.
        /// </summary>
        private bool handleSelection = true;

        public MapSelectionSensorPage(
            Action flashWriteCallback,
            Action<byte, byte, byte, bool> threePartWriteCallback,
            BaseViewModel vm,
            Action buildMenuCallback,
            Action exitCallback,
            Action offlineModeCallback)
        {
            try
            {
                // InitializeComponent must run first, because buildPage and the handlers use the
                // named controls it creates.
                InitializeComponent();
                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                BuildMenuCallback = buildMenuCallback;
                ExitCallback = exitCallback;
                OfflineModeCallback = offlineModeCallback;

                // Before layout a Xamarin.Forms element reports -1 for both Width and Height, so
                // the first UpdateLayout sees width == height and picks the portrait column sizes
                // until OnSizeAllocated supplies real values.
                width = Width;
                height = Height;
                // Must be set before UpdateLayout, which casts BindingContext to BaseViewModel and
                // writes the column settings onto it.
                BindingContext = vm;
                UpdateLayout();

                // Queued to the main thread so the controls are filled after the constructor
                // returns rather than inside it.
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

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // A "ReloadPage" message from any sender rebuilds the page from the current device
            // data. Clearing loadCompleted first keeps the control updates made during the rebuild
            // from being sent back to the device.
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) =>
            {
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
                // Pairs with the Subscribe in OnAppearing, so the page is not rebuilt while it is
                // not showing.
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
                // The parameters shadow the fields, hence the this. qualifiers. The comparison
                // stops repeated calls with the same size from rewriting the view model each time.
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

        private void UpdateLayout()
        {
            try
            {
                var vm = (BaseViewModel)BindingContext;
                // Landscape (wider than tall) gets wider name and value columns and left-aligned
                // values. Portrait, or equal sides as with the initial -1 by -1, gets narrow
                // columns and centred values.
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

        public void buildPage()
        {
            try
            {
                // Min and max both 255 means the device offers no map selection type, so both the
                // picker and the calibration button are hidden. The map number control below is
                // still filled in.
                if ((App.SharedConnectedDevice.LimitTableData.MapSelectionTypeIDMin == 255) && (App.SharedConnectedDevice.LimitTableData.MapSelectionTypeIDMax == 255))
                {
                    mapSelectionComboBox.IsVisible = false;
                    mapSelectionButton.IsVisible = false;
                }
                else
                {
                    mapSelectionComboBox.IsVisible = true;
                    mapSelectionComboBox.ItemDisplayBinding = new Binding("Description");
                    // Binds the picker's SelectedItem to the view model's ID property. The item is
                    // also set directly further down.
                    mapSelectionComboBox.SetBinding(Picker.SelectedItemProperty, "ID");
                    var itemsSource = new List<PickerControlItem>()
                    {
                        new PickerControlItem(0, "1 MAP"),
                        new PickerControlItem(1, "2 MAP Buttons"),
                        new PickerControlItem(2, "4 MAP Buttons"),
                        new PickerControlItem(3, "Software Selection"),
                    };

                    // Drops every option whose ID lies outside the device's [Min, Max] range. For
                    // example, Min=1 and Max=3 leaves "2 MAP Buttons", "4 MAP Buttons" and
                    // "Software Selection". Reassigning itemsSource inside the loop is allowed
                    // because the foreach keeps enumerating the original list.
                    foreach (var item in itemsSource)
                    {
                        if ((item.ID < App.SharedConnectedDevice.LimitTableData.MapSelectionTypeIDMin) ||
                            (item.ID > App.SharedConnectedDevice.LimitTableData.MapSelectionTypeIDMax))
                        {
                            itemsSource = itemsSource.Where(t => t.ID != item.ID).ToList();
                        }
                    }

                    mapSelectionComboBox.ItemsSource = itemsSource;
                    // If the device's current type ID was filtered out, or matches no item,
                    // FirstOrDefault returns null and the picker shows no selection.
                    mapSelectionComboBox.SelectedItem = itemsSource.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.MapSelectionTypeID).FirstOrDefault();
                    // When Min equals Max only one option survives the filter, so the picker is
                    // shown but cannot be changed.
                    if (App.SharedConnectedDevice.LimitTableData.MapSelectionTypeIDMin == App.SharedConnectedDevice.LimitTableData.MapSelectionTypeIDMax)
                    {
                        mapSelectionComboBox.IsEnabled = false;
                    }
                    else
                    {
                        mapSelectionComboBox.IsEnabled = true;
                    }

                    // Shows or hides the calibration button to match the current selection type.
                    SetupMapSelection();
                }

                // The value is assigned before the range is set for the current mode. Type 3
                // ("Software Selection") lets the user pick map 1 to 4. Any other type shows the
                // stored number read-only, with a 0 to 255 range.
                mapNoNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.MapNumber;
                if (App.SharedConnectedDevice.SetupTableData.MapSelectionTypeID == 3)
                {
                    mapNoNumericUpDown.IsEnabled = true;
                    mapNoNumericUpDown.Minimum = 1;
                    mapNoNumericUpDown.Maximum = 4;
                }
                else
                {
                    mapNoNumericUpDown.IsEnabled = false;
                    mapNoNumericUpDown.Minimum = 0;
                    mapNoNumericUpDown.Maximum = 255;
                }

                // From here on, user changes to the controls are written to the device.
                loadCompleted = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        public void SetupMapSelection()
        {
            try
            {
                // Calibration is offered only for the button-based and single-map types. With type
                // 3 the map comes from the numeric control instead.
                if (App.SharedConnectedDevice.SetupTableData.MapSelectionTypeID == 3)
                {
                    mapSelectionButton.IsVisible = false;
                }
                else
                {
                    mapSelectionButton.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void mapSelectionComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Ignores selection changes raised while buildPage is filling the picker.
                if (loadCompleted)
                {
                    if (handleSelection)
                    {
                        // DisplayAlert has to be awaited, so the confirm-or-revert logic runs in
                        // an async lambda queued to the main thread. The rest of this handler
                        // continues without waiting for the answer.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            var result = await DisplayAlert("WARNING", "The setting you are about to change will alter the Input or Output positions of your connections which may damage the ECU or your components on the engine. It is strongly advised to disconnect the output connectors from the ECU and confirm that wiring on your Engine correlates to the connections printed from the GP Layout in the software. If you don't want to change the setting on the device then click the CANCEL button. If you like to change the setting in the software, click the OK button.",
                                   "Ok", "Cancel");
                            if (result)
                            {
                                // OK: the chosen ID becomes the stored type and is sent as a
                                // single byte. BuildMenuCallback then lets the caller rebuild its
                                // menu for the new mode.
                                PickerControlItem selectedItem = (PickerControlItem)mapSelectionComboBox.SelectedItem;
                                App.SharedConnectedDevice.SetupTableData.MapSelectionTypeID = selectedItem.ID;
                                ThreePartWriteCallback(0xE6, 0x33, (byte)App.SharedConnectedDevice.SetupTableData.MapSelectionTypeID, false);
                                BuildMenuCallback();
                            }
                            else
                            {
                                // Cancel: puts back the item matching the stored type. That
                                // assignment raises this event again, and handleSelection being
                                // false makes that second call skip the dialog.
                                handleSelection = false;
                                var populatedSource = (List<PickerControlItem>)mapSelectionComboBox.ItemsSource;
                                mapSelectionComboBox.SelectedItem = populatedSource.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.MapSelectionTypeID).FirstOrDefault();
                            }
                        });
                        SetupMapSelection();
                    }

                    handleSelection = true;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void mapNoNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                // Writes only after loading and only in type 3 mode, the only mode in which
                // buildPage enables this control.
                if (loadCompleted && App.SharedConnectedDevice.SetupTableData.MapSelectionTypeID == 3)
                {
                    // Convert.ToInt32 rounds a double to the nearest integer, with halves going to
                    // the even neighbour. Convert.ToByte throws OverflowException for values
                    // outside 0 to 255, and that exception is caught and reported below.
                    App.SharedConnectedDevice.SetupTableData.MapNumber = (short)Convert.ToInt32(mapNoNumericUpDown.Value);
                    ThreePartWriteCallback(0xE6, 0x0A, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.MapNumber), true);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void mapSelectionButton_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // Sends 1 under the 0x34 setting before the calibration dialog opens.
                    ThreePartWriteCallback(0xE6, 0x34, 1, false);
                    bool map1CalibEnabled = true;
                    bool map2CalibEnabled = true;
                    bool map3CalibEnabled = true;
                    bool map4CalibEnabled = true;
                    // A slot counts as unavailable when its min and max limits are equal, which
                    // includes 0/0 and 255/255. Each unavailable slot also disables every higher
                    // slot. For example, if slot 2 has limits 255/255, slots 2, 3 and 4 are turned
                    // off and only slot 1 is shown.
                    if ((App.SharedConnectedDevice.LimitTableData.MapCalibration1Min == App.SharedConnectedDevice.LimitTableData.MapCalibration1Max) ||
                        ((App.SharedConnectedDevice.LimitTableData.MapCalibration1Min == 0) && (App.SharedConnectedDevice.LimitTableData.MapCalibration1Max == 0)) ||
                        ((App.SharedConnectedDevice.LimitTableData.MapCalibration1Max == 255) && (App.SharedConnectedDevice.LimitTableData.MapCalibration1Min == 255)))
                    {
                        map1CalibEnabled = false;
                        map2CalibEnabled = false;
                        map3CalibEnabled = false;
                        map4CalibEnabled = false;
                    }

                    if ((App.SharedConnectedDevice.LimitTableData.MapCalibration2Min == App.SharedConnectedDevice.LimitTableData.MapCalibration2Max) ||
                        ((App.SharedConnectedDevice.LimitTableData.MapCalibration2Min == 0) && (App.SharedConnectedDevice.LimitTableData.MapCalibration2Max == 0)) ||
                        ((App.SharedConnectedDevice.LimitTableData.MapCalibration2Max == 255) && (App.SharedConnectedDevice.LimitTableData.MapCalibration2Min == 255)))
                    {
                        map2CalibEnabled = false;
                        map3CalibEnabled = false;
                        map4CalibEnabled = false;
                    }

                    if ((App.SharedConnectedDevice.LimitTableData.MapCalibration3Min == App.SharedConnectedDevice.LimitTableData.MapCalibration3Max) ||
                        ((App.SharedConnectedDevice.LimitTableData.MapCalibration3Min == 0) && (App.SharedConnectedDevice.LimitTableData.MapCalibration3Max == 0)) ||
                        ((App.SharedConnectedDevice.LimitTableData.MapCalibration3Max == 255) && (App.SharedConnectedDevice.LimitTableData.MapCalibration3Min == 255)))
                    {
                        map3CalibEnabled = false;
                        map4CalibEnabled = false;
                    }

                    if ((App.SharedConnectedDevice.LimitTableData.MapCalibration4Min == App.SharedConnectedDevice.LimitTableData.MapCalibration4Max) ||
                        ((App.SharedConnectedDevice.LimitTableData.MapCalibration4Min == 0) && (App.SharedConnectedDevice.LimitTableData.MapCalibration4Max == 0)) ||
                        ((App.SharedConnectedDevice.LimitTableData.MapCalibration4Max == 255) && (App.SharedConnectedDevice.LimitTableData.MapCalibration4Min == 255)))
                    {
                        map4CalibEnabled = false;
                    }

                    // Only hides images. An image that is already visible stays visible when its
                    // slot is enabled.
                    if (map1CalibEnabled == false)
                    {
                        MapSwitch1PictureBox.IsVisible = false;
                    }

                    if (map2CalibEnabled == false)
                    {
                        MapSwitch2PictureBox.IsVisible = false;
                    }

                    if (map3CalibEnabled == false)
                    {
                        MapSwitch3PictureBox.IsVisible = false;
                    }

                    if (map4CalibEnabled == false)
                    {
                        MapSwitch4PictureBox.IsVisible = false;
                    }

                    mapCalibrationDialog.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void closeMapCalibration_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Close only hides the dialog. Calibration values already tapped have been sent by
                // the tap handlers and are not undone.
                mapCalibrationDialog.IsVisible = false;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void doneMapCalibration_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Done has the same effect as close. Each switch's value was already sent when it
                // was tapped.
                mapCalibrationDialog.IsVisible = false;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void mapSwitch1PictureBox_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Stores the view model's current ProfilePot reading as switch 1's calibration and
                // marks the icon green to show it was captured. Convert.ToByte throws for a
                // reading outside 0 to 255, and the exception is caught below.
                var vm = (BaseViewModel)BindingContext;
                MapSwitch1PictureBox.Source = "icon_1green.png";
                App.SharedConnectedDevice.SetupTableData.MapCalibration1 = vm.ProfilePot;
                ThreePartWriteCallback(0xE6, 0x4B, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.MapCalibration1), false);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void mapSwitch2PictureBox_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Same sequence as switch 1, but targets MapCalibration2 and sends it under 0x4C.
                var vm = (BaseViewModel)BindingContext;
                MapSwitch2PictureBox.Source = "icon_2green.png";
                App.SharedConnectedDevice.SetupTableData.MapCalibration2 = vm.ProfilePot;
                ThreePartWriteCallback(0xE6, 0x4C, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.MapCalibration2), false);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void mapSwitch3PictureBox_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Same sequence as switch 1, but targets MapCalibration3 and sends it under 0x4D.
                var vm = (BaseViewModel)BindingContext;
                MapSwitch3PictureBox.Source = "icon_3green.png";
                App.SharedConnectedDevice.SetupTableData.MapCalibration3 = vm.ProfilePot;
                ThreePartWriteCallback(0xE6, 0x4D, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.MapCalibration3), false);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void mapSwitch4PictureBox_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Same sequence as switch 1, but targets MapCalibration4 and sends it under 0x4E.
                var vm = (BaseViewModel)BindingContext;
                MapSwitch4PictureBox.Source = "icon_4green.png";
                App.SharedConnectedDevice.SetupTableData.MapCalibration4 = vm.ProfilePot;
                ThreePartWriteCallback(0xE6, 0x4E, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.MapCalibration4), false);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            // Hands the flash write to the caller. Unlike the other handlers, there is no
            // try/catch here.
            FlashWriteCallback();
        }

        private void OfflineMode_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Switching to offline mode is left entirely to the callback supplied by the
                // caller.
                OfflineModeCallback();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void ExitThread_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Exiting is left entirely to the callback supplied by the caller. Any exception
                // it throws is reported rather than propagated.
                ExitCallback();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
