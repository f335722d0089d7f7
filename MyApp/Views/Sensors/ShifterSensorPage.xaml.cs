/*
 * Shows the connected device's shifter sensor settings and writes changes back through callbacks
 * passed in by the caller. The constructor stores the callbacks, binds the view model and posts
 * buildPage to the main thread. buildPage fills the sensor picker from the limit table's allowed
 * range, decides whether the calibration button shows, and then sets loadCompleted so that later
 * selection events count as user actions. A picker change asks for confirmation before it writes.
 * The calibration dialog offers four shifter types as exclusive check boxes, and each one stores
 * its type ID, writes it and redraws the switch images, while the loadCompleted, handleSelection
 * and blockChanging flags keep changes made by code from triggering these writes.
 */
using MyApp.Models;
using MyApp.ViewModels;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Sensors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShifterSensorPage : ContentPage
    {
        /// <summary>
        /// Last size this page was laid out for. OnSizeAllocated compares against these so that
        /// UpdateLayout runs only when the size really changes.
        /// </summary>
        double width;
        double height;

        /// <summary>
        /// Cleared just before the picker is set back after a cancelled change, so the
        /// SelectedIndexChanged that this raises does not show the warning a second time.
        /// </summary>
        bool handleSelection = true;
        /// <summary>
        /// Stays false until buildPage finishes, so picker and check box events raised while the
        /// page fills its controls are ignored. The ReloadPage handler clears it again before
        /// rebuilding.
        /// </summary>
        bool loadCompleted = false;

        /// <summary>
        /// Stored by the constructor; this page does not call it.
        /// </summary>
        System.Action FlashWriteCallback;
        /// <summary>
        /// Invoked as (230, 50, sensorTypeID, false) when the shifter sensor type changes, and as
        /// (230, 54, shifterTypeID, false) when the shifter type changes.
        /// </summary>
        System.Action<byte, byte, byte, Boolean> ThreePartWriteCallback;
        /// <summary>
        /// Called right after a confirmed shifter sensor type write.
        /// </summary>
        System.Action BuildMenuCallback;
        System.Action ExitCallback;
        System.Action OfflineModeCallback;
        /// <summary>
        /// Set while the check boxes are changed from code, so their CheckedChanged handlers return
        /// at once instead of writing a value back.
        /// </summary>
        bool blockChanging = false;

        /// <summary>
        /// Each of the three callbacks not used here is still stored. vm must be a BaseViewModel,
        /// because UpdateLayout casts the binding context to that type.
        /// </summary>
        public ShifterSensorPage(System.Action flashWriteCallback, System.Action<byte, byte, byte, Boolean> threePartWriteCallback, BaseViewModel vm, System.Action buildMenuCallback, System.Action exitCallback, System.Action offlineModeCallback)
        {
            try
            {
                InitializeComponent();

                this.FlashWriteCallback = flashWriteCallback;
                this.ThreePartWriteCallback = threePartWriteCallback;
                this.BuildMenuCallback = buildMenuCallback;
                this.ExitCallback = exitCallback;
                this.OfflineModeCallback = offlineModeCallback;

                // Takes the page's size at construction time, before any layout has happened. A
                // later real size will then differ, so OnSizeAllocated runs UpdateLayout again.
                width = Width;
                height = Height;

                // The binding context has to be set before UpdateLayout, which reads it back and
                // sets the column properties on it.
                this.BindingContext = vm;
                UpdateLayout();

                // buildPage is posted rather than called directly, so it runs on the main thread
                // after the constructor has returned.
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
            // Subscribes only while the page is visible; OnDisappearing removes it. Clearing
            // loadCompleted first means the picker selection that buildPage sets during the
            // rebuild is not taken as a user change.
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
                // Pairs with the Subscribe in OnAppearing so that a hidden page does not rebuild
                // on ReloadPage.
                MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Xamarin can call this many times with the same size. The guard below keeps UpdateLayout
        /// to real size changes, and storing the new size first means UpdateLayout compares the
        /// current width and height.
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
        /// Landscape, where width is greater than height, gets wider columns of 200 and 100 with
        /// start-aligned values. Any other shape, including a square, gets 115 and 50 with centred
        /// values.
        /// </summary>
        void UpdateLayout()
        {
            try
            {
                BaseViewModel vm = (BaseViewModel)this.BindingContext;

                if (this.width > this.height)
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
        /// Can run more than once, from the constructor and from each ReloadPage message. Every
        /// control state it touches is set on both branches, so a rebuild replaces the earlier
        /// state rather than adding to it.
        /// </summary>
        public void buildPage()
        {
            try
            {
                //Changes per Shifter Sensor option
                if (App.SharedConnectedDevice.LimitTableData.ShifterSensorTypeIDMin == 255 && App.SharedConnectedDevice.LimitTableData.ShifterSensorTypeIDMax == 255)
                {
                    // Both limits at 255 mean the device offers no shifter sensor choice, so the
                    // picker is hidden and its list is left as it was.
                    shifterSensorComboBox.IsVisible = false;
                }
                else
                {
                    shifterSensorComboBox.IsVisible = true;
                    this.shifterSensorComboBox.ItemDisplayBinding = new Binding("Description");
                    shifterSensorComboBox.SetBinding(Picker.SelectedItemProperty, new Binding("ID"));

                    // Candidate sensor types with IDs 0 to 3. Only those inside the device's limit
                    // range are kept.
                    var pickerControlItemValues = new List<PickerControlItem> { new PickerControlItem(0, "Logic Input"), new PickerControlItem(1, "POT Input"), new PickerControlItem(2, "Reverse Low"), new PickerControlItem(3, "Reverse High") };

                    foreach (var item in pickerControlItemValues)
                    {
                        // Drops any ID outside [Min, Max]. Each removal builds a new list, so the
                        // foreach keeps walking the original four. For example, Min 1 and Max 2
                        // leave "POT Input" and "Reverse Low".
                        if (item.ID < App.SharedConnectedDevice.LimitTableData.ShifterSensorTypeIDMin || item.ID > App.SharedConnectedDevice.LimitTableData.ShifterSensorTypeIDMax)
                        {
                            pickerControlItemValues = pickerControlItemValues.Where(t => t.ID != item.ID).ToList();
                        }
                    }

                    shifterSensorComboBox.ItemsSource = pickerControlItemValues;

                    // Picks the entry matching the stored sensor type. If that ID was filtered
                    // out, FirstOrDefault yields null and the picker shows no selection.
                    shifterSensorComboBox.SelectedItem = pickerControlItemValues.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.ShifterSensorTypeID).FirstOrDefault();

                    // With equal limits only one entry can remain, so the picker is shown but
                    // locked.
                    if (App.SharedConnectedDevice.LimitTableData.ShifterSensorTypeIDMin == App.SharedConnectedDevice.LimitTableData.ShifterSensorTypeIDMax)
                    {
                        shifterSensorComboBox.IsEnabled = false;
                    }
                    else
                    {
                        shifterSensorComboBox.IsEnabled = true;
                    }
                }

                //Map Checking
                if (App.SharedConnectedDevice.SetupTableData.MapNumber == 1 && ((App.SharedConnectedDevice.btSocket != null || App.SharedConnectedDevice.wifiSocket != null)))
                {
                    // The button shows when a Bluetooth or Wi-Fi socket is open and the map number
                    // is 1, and also when neither socket exists. It is hidden only when connected
                    // with any other map.
                    shifterSensorButton.IsVisible = true;
                }
                else if (App.SharedConnectedDevice.btSocket == null && App.SharedConnectedDevice.wifiSocket == null)
                {
                    shifterSensorButton.IsVisible = true;
                }
                else
                {
                    shifterSensorButton.IsVisible = false;
                }

                // Set last, after every programmatic selection above, so only later changes reach
                // the selection handler's confirmation path.
                loadCompleted = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Ignored until the page has loaded. The dialog is posted and awaited, so the
        /// handleSelection = true line below runs before the user answers.
        /// </summary>
        private void shifterSensorComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (loadCompleted == true)
                {
                    if (handleSelection == true)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            if (await DisplayAlert("WARNING", "The setting you are about to change will alter the Input or Output positions of your connections which may damage the ECU or your components on the engine. It is strongly advised to disconnect the output connectors from the ECU and confirm that wiring on your Engine correlates to the connections printed from the GP Layout in the software. If you don't want to change the setting on the device then click the CANCEL button. If you like to change the setting in the software, click the OK button.", "Ok", "Cancel"))
                            {
                                PickerControlItem selectedItem = (PickerControlItem)shifterSensorComboBox.SelectedItem;
                                // Confirmed: stores the chosen ID in the shared setup table, sends
                                // it with the (230, 50) pair, then rebuilds the menu through the
                                // caller's callback.
                                App.SharedConnectedDevice.SetupTableData.ShifterSensorTypeID = selectedItem.ID;
                                ThreePartWriteCallback(230, 50, (byte)App.SharedConnectedDevice.SetupTableData.ShifterSensorTypeID, false);
                                BuildMenuCallback();
                            }
                            else
                            {
                                // Cancel: this SelectedItem assignment raises SelectedIndexChanged
                                // again. With handleSelection false, that nested call skips the
                                // dialog and sets the flag back to true, so the next user change
                                // is prompted again.
                                handleSelection = false;
                                List<PickerControlItem> items = (List<PickerControlItem>)shifterSensorComboBox.ItemsSource;
                                shifterSensorComboBox.SelectedItem = items.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.ShifterSensorTypeID).FirstOrDefault();
                            }
                        });
                    }

                    handleSelection = true;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Opens the calibration dialog with the check boxes that the limits allow enabled and the
        /// stored type checked. blockChanging stays set for the whole setup, so the IsChecked
        /// changes below do not write.
        /// </summary>
        private void shifterSensorButton_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (loadCompleted == true)
                {
                    blockChanging = true;

                    // Warns when the stored type lies outside the device limits, or when the
                    // limits fall outside 3 to 7. DisplayAlert is not awaited, so the dialog setup
                    // goes on at once.
                    if (App.SharedConnectedDevice.SetupTableData.ShifterTypeID < App.SharedConnectedDevice.LimitTableData.ShifterTypeIDMin || App.SharedConnectedDevice.SetupTableData.ShifterTypeID > App.SharedConnectedDevice.LimitTableData.ShifterTypeIDMax || App.SharedConnectedDevice.LimitTableData.ShifterTypeIDMin < 3 || App.SharedConnectedDevice.LimitTableData.ShifterTypeIDMax > 7)
                    {
                        this.DisplayAlert("Limits Reached", "Shifter type limits was reached. The default value will be selected!", "Ok");
                    }

                    // Every box starts disabled, and the branches below enable only the ones the
                    // limits allow.
                    shifterTypeIDPRNDCheckBox.IsEnabled = false;
                    shifterTypeIDPRND21CheckBox.IsEnabled = false;
                    shifterTypeIDPRND321CheckBox.IsEnabled = false;
                    shifterTypeIDPRND4321CheckBox.IsEnabled = false;

                    if (App.SharedConnectedDevice.LimitTableData.ShifterTypeIDMin != App.SharedConnectedDevice.LimitTableData.ShifterTypeIDMax && App.SharedConnectedDevice.LimitTableData.ShifterTypeIDMin >= 3 && App.SharedConnectedDevice.LimitTableData.ShifterTypeIDMax <= 7)
                    {
                        if (App.SharedConnectedDevice.LimitTableData.ShifterTypeIDMin == 3)
                        {
                            if (App.SharedConnectedDevice.LimitTableData.ShifterTypeIDMax == 7)
                            {
                                // The enabled set depends on Max: 7 enables all four options, 5
                                // or 6 enables down to PRND21, and 4 enables PRND321 and PRND4321.
                                shifterTypeIDPRND4321CheckBox.IsEnabled = true;
                                shifterTypeIDPRND321CheckBox.IsEnabled = true;
                                shifterTypeIDPRND21CheckBox.IsEnabled = true;
                                shifterTypeIDPRNDCheckBox.IsEnabled = true;
                            }
                            else if (App.SharedConnectedDevice.LimitTableData.ShifterTypeIDMax >= 5)
                            {
                                shifterTypeIDPRND4321CheckBox.IsEnabled = true;
                                shifterTypeIDPRND321CheckBox.IsEnabled = true;
                                shifterTypeIDPRND21CheckBox.IsEnabled = true;
                            }
                            else if (App.SharedConnectedDevice.LimitTableData.ShifterTypeIDMax == 4)
                            {
                                shifterTypeIDPRND4321CheckBox.IsEnabled = true;
                                shifterTypeIDPRND321CheckBox.IsEnabled = true;
                            }
                        }
                        else if (App.SharedConnectedDevice.LimitTableData.ShifterTypeIDMin == 4)
                        {
                            if (App.SharedConnectedDevice.LimitTableData.ShifterTypeIDMax == 7)
                            {
                                // Min 4 rules out PRND4321 (3), so this branch enables the types
                                // from 4 upward that Max allows.
                                shifterTypeIDPRND321CheckBox.IsEnabled = true;
                                shifterTypeIDPRND21CheckBox.IsEnabled = true;
                                shifterTypeIDPRNDCheckBox.IsEnabled = true;
                            }
                            else if (App.SharedConnectedDevice.LimitTableData.ShifterTypeIDMax >= 5)
                            {
                                shifterTypeIDPRND321CheckBox.IsEnabled = true;
                                shifterTypeIDPRND21CheckBox.IsEnabled = true;
                            }
                        }
                        else if (App.SharedConnectedDevice.LimitTableData.ShifterTypeIDMin >= 5)
                        {
                            if (App.SharedConnectedDevice.LimitTableData.ShifterTypeIDMax == 7)
                            {
                                // Min 5 with Max 7 enables PRND21 and PRND. Min 6 with Max 7
                                // enables only PRND, since PRND21 is type 5.
                                shifterTypeIDPRND21CheckBox.IsEnabled = App.SharedConnectedDevice.LimitTableData.ShifterTypeIDMin == 5;
                                shifterTypeIDPRNDCheckBox.IsEnabled = true;
                            }
                            else
                            {
                                // Reached with Min 5 and Max 6, because equal limits are excluded
                                // above.
                                shifterTypeIDPRND21CheckBox.IsEnabled = true;
                            }
                        }
                        else
                        {
                            shifterTypeIDPRND4321CheckBox.IsEnabled = true;
                        }
                    }
                    else
                    {
                        shifterTypeIDPRND4321CheckBox.IsEnabled = true;
                    }

                    // All boxes are cleared before exactly one is checked. blockChanging keeps
                    // these changes from writing.
                    shifterTypeIDPRNDCheckBox.IsChecked = false;
                    shifterTypeIDPRND21CheckBox.IsChecked = false;
                    shifterTypeIDPRND321CheckBox.IsChecked = false;
                    shifterTypeIDPRND4321CheckBox.IsChecked = false;

                    // A stored type below Min is raised to Min: the matching box is checked, the
                    // setup table updated and Min written with (230, 54). For example, stored 3
                    // with Min 4 checks PRND321 and writes 4.
                    if (App.SharedConnectedDevice.SetupTableData.ShifterTypeID < App.SharedConnectedDevice.LimitTableData.ShifterTypeIDMin)
                    {
                        // Type mapping used throughout: 7 is PRND, 5 is PRND21, 4 is PRND321, and
                        // any other value, such as 3 or 6, falls to PRND4321.
                        switch (App.SharedConnectedDevice.LimitTableData.ShifterTypeIDMin)
                        {
                            case 7:
                                shifterTypeIDPRNDCheckBox.IsChecked = true;
                                break;
                            case 5:
                                shifterTypeIDPRND21CheckBox.IsChecked = true;
                                break;
                            case 4:
                                shifterTypeIDPRND321CheckBox.IsChecked = true;
                                break;
                            default:
                                shifterTypeIDPRND4321CheckBox.IsChecked = true;
                                break;
                        }

                        // Convert.ToByte throws for limit values outside 0 to 255, and the catch
                        // below would then report the exception.
                        App.SharedConnectedDevice.SetupTableData.ShifterTypeID = (int)Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.ShifterTypeIDMin);
                        ThreePartWriteCallback(230, 54, Convert.ToByte(App.SharedConnectedDevice.LimitTableData.ShifterTypeIDMin), false);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.ShifterTypeID > App.SharedConnectedDevice.LimitTableData.ShifterTypeIDMax)
                    {
                        switch (App.SharedConnectedDevice.LimitTableData.ShifterTypeIDMax)
                        {
                            case 7:
                                shifterTypeIDPRNDCheckBox.IsChecked = true;
                                break;
                            case 5:
                                shifterTypeIDPRND21CheckBox.IsChecked = true;
                                break;
                            case 4:
                                shifterTypeIDPRND321CheckBox.IsChecked = true;
                                break;
                            default:
                                shifterTypeIDPRND4321CheckBox.IsChecked = true;
                                break;
                        }

                        App.SharedConnectedDevice.SetupTableData.ShifterTypeID = (int)Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.ShifterTypeIDMax);
                        ThreePartWriteCallback(230, 54, Convert.ToByte(App.SharedConnectedDevice.LimitTableData.ShifterTypeIDMax), false);
                    }
                    else
                    {
                        // The stored type is already in range, so it is only shown, and nothing is
                        // written.
                        switch (App.SharedConnectedDevice.SetupTableData.ShifterTypeID)
                        {
                            case 7:
                                shifterTypeIDPRNDCheckBox.IsChecked = true;
                                break;
                            case 5:
                                shifterTypeIDPRND21CheckBox.IsChecked = true;
                                break;
                            case 4:
                                shifterTypeIDPRND321CheckBox.IsChecked = true;
                                break;
                            default:
                                shifterTypeIDPRND4321CheckBox.IsChecked = true;
                                break;
                        }
                    }

                    // Draws the switch images for the type that is now stored, whether it was kept
                    // or clamped.
                    SetupShifterSensorUI(App.SharedConnectedDevice.SetupTableData.ShifterTypeID);

                    shifterCalibrationDialog.IsVisible = true;
                }

                // Cleared even when the page has not loaded yet, leaving the check box handlers
                // free to respond.
                blockChanging = false;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Only hides the dialog. Every type change was already written when its box changed, so
        /// closing does not undo anything.
        /// </summary>
        private void closeShifterCalibration_Tapped(object sender, EventArgs e)
        {
            try
            {
                shifterCalibrationDialog.IsVisible = false;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Same as the close handler: hides the dialog without writing anything more.
        /// </summary>
        private void doneShifterCalibration_Tapped(object sender, EventArgs e)
        {
            try
            {
                shifterCalibrationDialog.IsVisible = false;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Selecting PRND stores and writes type 7. The flag is set before the other boxes are
        /// cleared, so their handlers return without writing their own values.
        /// </summary>
        void shifterTypeIDPRNDCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted == true && blockChanging == false)
                {
                    blockChanging = true;

                    shifterTypeIDPRND21CheckBox.IsChecked = false;
                    shifterTypeIDPRND321CheckBox.IsChecked = false;
                    shifterTypeIDPRND4321CheckBox.IsChecked = false;
                    SetupShifterSensorUI(7);

                    App.SharedConnectedDevice.SetupTableData.ShifterTypeID = 7;
                    ThreePartWriteCallback(230, 54, 7, false);

                    blockChanging = false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Same pattern as the PRND handler, for type 5.
        /// </summary>
        void shifterTypeIDPRND21CheckBox_CheckedChanged(object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted == true && blockChanging == false)
                {
                    blockChanging = true;

                    shifterTypeIDPRNDCheckBox.IsChecked = false;
                    shifterTypeIDPRND321CheckBox.IsChecked = false;
                    shifterTypeIDPRND4321CheckBox.IsChecked = false;
                    SetupShifterSensorUI(5);

                    App.SharedConnectedDevice.SetupTableData.ShifterTypeID = 5;
                    ThreePartWriteCallback(230, 54, 5, false);

                    blockChanging = false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Same pattern as the PRND handler, for type 4.
        /// </summary>
        void shifterTypeIDPRND321CheckBox_CheckedChanged(object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted == true && blockChanging == false)
                {
                    blockChanging = true;

                    shifterTypeIDPRNDCheckBox.IsChecked = false;
                    shifterTypeIDPRND21CheckBox.IsChecked = false;
                    shifterTypeIDPRND4321CheckBox.IsChecked = false;
                    SetupShifterSensorUI(4);

                    App.SharedConnectedDevice.SetupTableData.ShifterTypeID = 4;
                    ThreePartWriteCallback(230, 54, 4, false);

                    blockChanging = false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Same pattern as the PRND handler, for type 3.
        /// </summary>
        void shifterTypeIDPRND4321CheckBox_CheckedChanged(object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted == true && blockChanging == false)
                {
                    blockChanging = true;

                    shifterTypeIDPRNDCheckBox.IsChecked = false;
                    shifterTypeIDPRND21CheckBox.IsChecked = false;
                    shifterTypeIDPRND321CheckBox.IsChecked = false;
                    SetupShifterSensorUI(3);

                    App.SharedConnectedDevice.SetupTableData.ShifterTypeID = 3;
                    ThreePartWriteCallback(230, 54, 3, false);

                    blockChanging = false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Hides all eight switch images, then shows the set for the given type. Type 7 shows P, R,
        /// N and D; type 5 adds switches 1 and 2; type 4 adds 1 to 3; type 3 adds 1 to 4. Any other
        /// ID, such as 6, leaves every image hidden.
        /// </summary>
        public void SetupShifterSensorUI(int optionID)
        {
            try
            {
                shifterSwitch1PictureBox.IsVisible = false;
                shifterSwitch2PictureBox.IsVisible = false;
                shifterSwitch3PictureBox.IsVisible = false;
                shifterSwitch4PictureBox.IsVisible = false;
                shifterSwitchPPictureBox.IsVisible = false;
                shifterSwitchRPictureBox.IsVisible = false;
                shifterSwitchNPictureBox.IsVisible = false;
                shifterSwitchDPictureBox.IsVisible = false;

                switch (optionID)
                {
                    case 7:
                        shifterSwitchPPictureBox.IsVisible = true;
                        shifterSwitchRPictureBox.IsVisible = true;
                        shifterSwitchNPictureBox.IsVisible = true;
                        shifterSwitchDPictureBox.IsVisible = true;
                        break;
                    case 5:
                        shifterSwitch1PictureBox.IsVisible = true;
                        shifterSwitch2PictureBox.IsVisible = true;
                        shifterSwitchPPictureBox.IsVisible = true;
                        shifterSwitchRPictureBox.IsVisible = true;
                        shifterSwitchNPictureBox.IsVisible = true;
                        shifterSwitchDPictureBox.IsVisible = true;
                        break;
                    case 4:
                        shifterSwitch1PictureBox.IsVisible = true;
                        shifterSwitch2PictureBox.IsVisible = true;
                        shifterSwitch3PictureBox.IsVisible = true;
                        shifterSwitchPPictureBox.IsVisible = true;
                        shifterSwitchRPictureBox.IsVisible = true;
                        shifterSwitchNPictureBox.IsVisible = true;
                        shifterSwitchDPictureBox.IsVisible = true;
                        break;
                    case 3:
                        shifterSwitch1PictureBox.IsVisible = true;
                        shifterSwitch2PictureBox.IsVisible = true;
                        shifterSwitch3PictureBox.IsVisible = true;
                        shifterSwitch4PictureBox.IsVisible = true;
                        shifterSwitchPPictureBox.IsVisible = true;
                        shifterSwitchRPictureBox.IsVisible = true;
                        shifterSwitchNPictureBox.IsVisible = true;
                        shifterSwitchDPictureBox.IsVisible = true;
                        break;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
