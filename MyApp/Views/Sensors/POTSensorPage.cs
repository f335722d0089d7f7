/*
 * A Xamarin.Forms page that shows and edits two settings of the connected device, a POT selection
 * type and a POT value, using the limit and setup tables on App.SharedConnectedDevice. The
 * constructor stores the callbacks supplied by its creator, binds the view model, sets the column
 * widths and queues buildPage. buildPage fills both controls and then sets loadCompleted, and the
 * two change handlers send writes through ThreePartWriteCallback only once that flag is set. While
 * the page is visible, a "ReloadPage" message rebuilds it, and size changes switch the view
 * model's column layout between landscape and portrait.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Crashes;
using MyApp.Models;
using MyApp.ViewModels;

namespace MyApp.Views.Sensors {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class POTSensorPage : ContentPage {
        /// <summary>
        /// Last size seen, kept so OnSizeAllocated can skip repeated calls with an unchanged size
        /// and so UpdateLayout can tell landscape from portrait.
        /// </summary>
        private double width;
        private double height;
        /// <summary>
        /// Stays false while buildPage fills the controls, so change events raised by that filling
        /// are not written back to the device.
        /// </summary>
        private bool loadCompleted = false;
        /// <summary>
        /// One-shot suppression flag: cleared just before a cancelled selection is reverted, so the
        /// change event raised by the revert does not prompt again.
        /// </summary>
        private bool handleSelection = true;
        Action FlashWriteCallback;
        /// <summary>
        /// Receives three bytes and is handed them unchanged by both change handlers.
        /// </summary>
        Action<byte, byte, byte> ThreePartWriteCallback;
        Action BuildMenuCallback;

        public POTSensorPage(Action flashWriteCallback, Action<byte, byte, byte> threePartWriteCallback,
                             BaseViewModel vm, Action buildMenuCallback) {
            try {
                InitializeComponent();

                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                BuildMenuCallback = buildMenuCallback;

                // Xamarin.Forms reports -1 for Width and Height before layout, so the first
                // UpdateLayout takes the portrait branch until OnSizeAllocated supplies real
                // values.
                width = Width;
                height = Height;

                // Must come before UpdateLayout, which casts BindingContext to BaseViewModel.
                BindingContext = vm;

                UpdateLayout();

                // Queued on the main thread, so the controls are filled after the constructor has
                // returned.
                Device.BeginInvokeOnMainThread(() => {
                    buildPage();
                });

            } catch(Exception exception) {
                Crashes.TrackError(exception);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Any sender with any argument triggers a rebuild. loadCompleted is cleared first so
            // that refilling the controls sends no writes.
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) => {
                loadCompleted = false;

                Device.BeginInvokeOnMainThread(() => {
                    buildPage();
                });
            });
        }

        protected override void OnDisappearing() {
            try {
                // Pairs with the subscription in OnAppearing, so a hidden page is not rebuilt by
                // "ReloadPage".
                MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");
            } catch(Exception exception) {
                Crashes.TrackError(exception);
            }
        }

        protected override void OnSizeAllocated(double width, double height) {
            try {
                base.OnSizeAllocated(width, height);

                if(this.width != width || this.height != height) {
                    this.width = width;
                    this.height = height;

                    UpdateLayout();
                }
            } catch(Exception exception) {
                Crashes.TrackError(exception);
            }
        }

        private void UpdateLayout() {
            try {
                BaseViewModel vm = (BaseViewModel)BindingContext;

                // Wider than tall counts as landscape. For example, 800x480 gives 200/100 with
                // values aligned to the start, while 480x800 or a square size gives 115/50
                // centred.
                if(width > height) {
                    vm.NameColumnWidth = 200;
                    vm.ValueColumnWidth = 100;
                    vm.ValueColumnHorizontalTextAlignment = "Start";
                } else {
                    vm.NameColumnWidth = 115;
                    vm.ValueColumnWidth = 50;
                    vm.ValueColumnHorizontalTextAlignment = "Center";
                }
            } catch(Exception exception) {
                Crashes.TrackError(exception);
            }
        }

        public void buildPage() {
            try {
                // A limit pair of 255/255 marks the setting as not offered, so the picker is
                // hidden and left unfilled.
                if(App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMin == 255 &&
                   App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMax == 255) {
                    tuningPOTTypeComboBox.IsVisible = false;

                } else {
                    /**************************************************************************/
                    /* Populate and select current value for POT Selection combo box control  */
                    /**************************************************************************/
                    List<PickerControlItem> pickerControlItemList = new List<PickerControlItem>();

                    // The brand flag only changes the labels. IDs 0 to 5 mean the same in both
                    // lists.
                    if(((BaseViewModel)BindingContext).Brand.CreditLabelIsVisible) {
                        pickerControlItemList.Add(new PickerControlItem(Convert.ToInt16(0), "Not Used"));
                        pickerControlItemList.Add(new PickerControlItem(Convert.ToInt16(1), "Injector (1 Cr)"));
                        pickerControlItemList.Add(new PickerControlItem(Convert.ToInt16(2), "Timing (1 Cr)"));
                        pickerControlItemList.Add(new PickerControlItem(Convert.ToInt16(3), "Launch (3 Cr)"));
                        pickerControlItemList.Add(new PickerControlItem(Convert.ToInt16(4), "Retard (1 Cr)"));
                        pickerControlItemList.Add(new PickerControlItem(Convert.ToInt16(5), "Spinning (1 Cr)"));
                    } else {
                        pickerControlItemList.Add(new PickerControlItem(Convert.ToInt16(0), "Not Used"));
                        pickerControlItemList.Add(new PickerControlItem(Convert.ToInt16(1), "Injector"));
                        pickerControlItemList.Add(new PickerControlItem(Convert.ToInt16(2), "Timing"));
                        pickerControlItemList.Add(new PickerControlItem(Convert.ToInt16(3), "Launch"));
                        pickerControlItemList.Add(new PickerControlItem(Convert.ToInt16(4), "Retard"));
                        pickerControlItemList.Add(new PickerControlItem(Convert.ToInt16(5), "Spinning"));
                    }

                    // Filter out items outside the firmware's upper/lower limit settings.
                    foreach(PickerControlItem item in pickerControlItemList) {
                        if(item.ID < App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMin ||
                           item.ID > App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMax) {
                            pickerControlItemList = pickerControlItemList.Where(t => t.ID != item.ID).ToList();
                        }
                    }

                    tuningPOTTypeComboBox.ItemsSource = pickerControlItemList;
                    tuningPOTTypeComboBox.ItemDisplayBinding = new Binding("Description");
                    tuningPOTTypeComboBox.SetBinding(Picker.SelectedItemProperty, "ID");

                    // Selects the device's stored type if it survived the filter, otherwise the
                    // first remaining item. If the filter leaves the list empty, indexing [0]
                    // throws and the catch below ends buildPage with loadCompleted still false.
                    PickerControlItem pickerControlItem = pickerControlItemList.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.POTSelectionType).FirstOrDefault();

                    if(pickerControlItem != null) {
                        tuningPOTTypeComboBox.SelectedItem = pickerControlItem;
                    } else {
                        tuningPOTTypeComboBox.SelectedItem = pickerControlItemList[0];
                    }

                    // A single allowed value is shown but cannot be changed.
                    if(App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMin == App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMax) {
                        tuningPOTTypeComboBox.IsEnabled = false;
                    } else {
                        tuningPOTTypeComboBox.IsEnabled = true;
                    }
                }

                if(App.SharedConnectedDevice.LimitTableData.POTValueMin == 255 &&
                   App.SharedConnectedDevice.LimitTableData.POTValueMax == 255) {
                    potRegisterNumericUpDown.IsVisible = false;

                } else {
                    // When the limits are equal, the control is disabled and its Minimum and
                    // Maximum are left as they were.
                    potRegisterNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.POTValue);

                    if(App.SharedConnectedDevice.LimitTableData.POTValueMin == App.SharedConnectedDevice.LimitTableData.POTValueMax) {
                        potRegisterNumericUpDown.IsEnabled = false;
                    } else {
                        potRegisterNumericUpDown.IsEnabled = true;
                        potRegisterNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.POTValueMin; 
                        potRegisterNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.POTValueMax;
                    }
                }

                // This runs after the controls are filled and sets their visibility. Controls with
                // 255/255 limits stay hidden, and when the unit's selection type is 0, both
                // controls are hidden even if the firmware allows them.
                SetTuningPotSensorLayout(false);
                // Set last, so that selection and value events raised while filling the controls
                // are ignored.
                loadCompleted = true;

            } catch(Exception exception) {
                Crashes.TrackError(exception);
            }
        }

        void flashWrite_Tapped(object sender, EventArgs e) {
            // A tap is forwarded to the creator's callback. The page itself writes nothing here.
            FlashWriteCallback();
        }

        /// <summary>
        /// Passing true also selects index 0. Once loadCompleted is set, that raises
        /// SelectedIndexChanged and with it the warning prompt.
        /// </summary>
        public void SetTuningPotSensorLayout(bool reset) {
            try {
                if(App.SharedConnectedDevice.SetupTableData.POTSelectionType > 0) {
                    tuningPOTTypeComboBox.IsVisible = !(App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMin == 255 &&
                                                        App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMax == 255);
                    potRegisterNumericUpDown.IsVisible = !(App.SharedConnectedDevice.LimitTableData.POTValueMin == 255 &&
                                                           App.SharedConnectedDevice.LimitTableData.POTValueMax == 255);

                    if(reset) {
                        tuningPOTTypeComboBox.SelectedIndex = 0;
                    }
                } else {
                    tuningPOTTypeComboBox.IsVisible = false;
                    potRegisterNumericUpDown.IsVisible = false;
                }
            } catch(Exception exception) {
                Crashes.TrackError(exception);
            }
        }

        void tuningPOTTypeComboBox_SelectedIndexChanged(object sender, EventArgs e) {
            try {
                // Ignores the events raised by buildPage and by reloads.
                if(loadCompleted) {
                    if(handleSelection) {
                        // The alert is awaited inside a queued lambda, so this handler returns at
                        // once and the reset of handleSelection below runs before the user
                        // answers.
                        Device.BeginInvokeOnMainThread(async () => {
                            if(await DisplayAlert("WARNING", "The setting you are about to change will alter the Input or Output positions of your connections which may damage the ECU or your components on " +
                                "the engine. It is strongly advised to disconnect the output connectors from the ECU and confirm that wiring on your Engine correlates to the connections printed from the GP Layout in the software. " +
                                "If you don't want to change the setting on the device then click the CANCEL button. If you like to change the setting in the software, click the OK button.", "Ok", "Cancel")) {

                                PickerControlItem pickerControlItem = (PickerControlItem)tuningPOTTypeComboBox.SelectedItem;
                                // The setup table is updated before the write, so later rebuilds
                                // and reverts use the newly chosen type.
                                App.SharedConnectedDevice.SetupTableData.POTSelectionType = pickerControlItem.ID;

                                // The two leading bytes and the chosen ID, narrowed to a byte, are
                                // passed to the callback unchanged.
                                ThreePartWriteCallback((byte)230, (byte)14, (byte)App.SharedConnectedDevice.SetupTableData.POTSelectionType);
                            } else {
                                // Warning canceled, set POT Selection Type control to the firmware settings.
                                handleSelection = false;
                                // Setting SelectedItem back to the stored type raises this handler
                                // again at once on the main thread. That call sees handleSelection
                                // false, skips the alert, and resets the flag.
                                List<PickerControlItem> pickerControlItemList = (List<PickerControlItem>)tuningPOTTypeComboBox.ItemsSource;
                                tuningPOTTypeComboBox.SelectedItem = pickerControlItemList.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.POTSelectionType).FirstOrDefault();
                            }
                        });
                    }

                    // Always restores handling after each event, so only the single event raised
                    // by a revert is suppressed.
                    handleSelection = true;
                }

            } catch(Exception exception) {
                Crashes.TrackError(exception);
            }
        }

        void potRegisterNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e) {
            try {
                if(loadCompleted) {
                    // Each change after load is written immediately. Convert.ToInt32 rounds half
                    // to even, so 2.5 becomes 2.
                    App.SharedConnectedDevice.SetupTableData.POTValue = Convert.ToInt32(potRegisterNumericUpDown.Value);

                    // Convert.ToByte throws OverflowException for values above 255. The catch
                    // reports it, and nothing is sent, although POTValue has already been stored.
                    ThreePartWriteCallback((byte)230, 
                                           Convert.ToByte(98), 
                                           Convert.ToByte(App.SharedConnectedDevice.SetupTableData.POTValue));
                }
            } catch(Exception exception) {
                Crashes.TrackError(exception);
            }
        }
    }
}
