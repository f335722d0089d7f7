using MyApp.Models;
using MyApp.ViewModels;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Crashes;
using System.Collections.Generic;

namespace MyApp.Views.Features
{
    /// <summary>
    /// Represents the ShiftbaseAlgorithmPage class, which inherits from ContentPage.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShiftbaseAlgorithmPage : ContentPage
    {
        private double width;
        private double height;
        private bool loadCompleted;
        private bool handleSelection = true;

        /// <summary>
        /// Delegate for flash write callback.
        /// </summary>
        private Action FlashWriteCallback;
        /// <summary>
        /// Delegate for three-part write callback.
        /// </summary>
        private Action<byte, byte, byte, bool> ThreePartWriteCallback;

        /// <summary>
        /// Delegate for exit callback.
        /// </summary>
        private Action ExitCallback;

        /// <summary>
        /// Delegate for offline mode callback.
        /// </summary>
        private Action OfflineModeCallback;

        /// <summary>
        /// Constructor for the ShiftbaseAlgorithmPage class.
        /// </summary>
        /// <param name="flashWriteCallback">The flash write callback function.</param>
        /// <param name="threePartWriteCallback">The three-part write callback function.</param>
        /// <param name="vm">The base view model instance.</param>
        /// <param name="exitCallback">The exit callback function.</param>
        /// <param name="offlineModeCallback">The offline mode callback function.</param>
        public ShiftbaseAlgorithmPage(Action flashWriteCallback, Action<byte, byte, byte, bool> threePartWriteCallback, BaseViewModel vm, Action exitCallback, Action offlineModeCallback)
        {
            try
            {
                InitializeComponent();
                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                ExitCallback = exitCallback;
                OfflineModeCallback = offlineModeCallback;
                // Width and Height are normally unset at construction, so the first real size
                // reaches OnSizeAllocated as a change and triggers UpdateLayout again.
                width = Width;
                height = Height;
                BindingContext = vm;
                // This runs before buildPage and uses the stored sizes. BindingContext must
                // already be set, or the cast in UpdateLayout fails.
                UpdateLayout();
                // The build is queued instead of run inline so the XAML-created picker is in place
                // first. App.SharedConnectedDevice must have its limit and setup data by then.
                Device.BeginInvokeOnMainThread(() =>
                {
                    buildPage();
                });

            }catch(Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The subscription is keyed on sender type object. Any publisher sending
            // "ReloadPage" with object and object types rebuilds this page.
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) =>
            {
                // Clearing the flag stops the rebuild from writing the existing selection back
                // to the device.
                loadCompleted = false;
                Device.BeginInvokeOnMainThread(() =>
                {
                    buildPage();
                });
            });
        }

        /// <summary>
        /// Overrides the OnDisappearing method to unsubscribe from the "ReloadPage" message.
        /// </summary>
        protected override void OnDisappearing()
        {
            try
            {
                // Removes the "ReloadPage" handler when the page leaves the screen; OnAppearing
                // adds it again.
                MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Overrides the OnSizeAllocated method to handle size change events.
        /// </summary>
        /// <param name="width">The new width of the page.</param>
        /// <param name="height">The new height of the page.</param>
        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height);
                // Reapplies the layout only on a real size change, because OnSizeAllocated can
                // repeat with the same values.
                if (this.width != width || this.height != height)
                {
                    this.width = width;
                    this.height = height;
                    UpdateLayout();
                }
            }catch(Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Updates the layout of the page based on the current width and height.
        /// </summary>
        private void UpdateLayout()
        {
            try
            {
                // Get the viewModel instance.
                var viewModel = (BaseViewModel)BindingContext;
                // Landscape gets wider columns with start-aligned values, and portrait gets
                // narrower ones centred.
                if (width > height)
                {
                    viewModel.NameColumnWidth = 200;
                    viewModel.ValueColumnWidth = 100;
                    viewModel.ValueColumnHorizontalTextAlignment = "Start";
                }
                else
                {
                    viewModel.NameColumnWidth = 115;
                    viewModel.ValueColumnWidth = 50;
                    viewModel.ValueColumnHorizontalTextAlignment = "Center";
                }
            }catch(Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Builds the page based on the connected device's limit and setup data.
        /// </summary>
        public void buildPage()
        {
            try
            {
                // Min and Max both equal to 255 means the device offers no choice, so the picker
                // is hidden and never filled.
                if (App.SharedConnectedDevice.LimitTableData.RPMSpeedSensorTypeIDMin == 255 && App.SharedConnectedDevice.LimitTableData.RPMSpeedSensorTypeIDMax == 255)
                {
                    rpmSpeedSensorCalculationComboBox.IsVisible = false;
                }
                else
                {
                    rpmSpeedSensorCalculationComboBox.IsVisible = true;
                    rpmSpeedSensorCalculationComboBox.IsEnabled = true;
                    rpmSpeedSensorCalculationComboBox.ItemDisplayBinding = new Binding("Description");
                    rpmSpeedSensorCalculationComboBox.SetBinding(Picker.SelectedItemProperty, "ID");
                    List<PickerControlItem> rpmSpeedSensorTypes = new List<PickerControlItem>
                    {
                        new PickerControlItem(0, "RPM"),
                        new PickerControlItem(1, "Speed"),
                    };

                    foreach (var item in rpmSpeedSensorTypes)
                    {
                        // Drops any choice outside the device's Min..Max range. Reassigning the
                        // list inside the foreach is allowed because the loop keeps enumerating
                        // the original list. With Min 1 and Max 1, only "Speed" is left.
                        if (item.ID < App.SharedConnectedDevice.LimitTableData.RPMSpeedSensorTypeIDMin || item.ID > App.SharedConnectedDevice.LimitTableData.RPMSpeedSensorTypeIDMax)
                            rpmSpeedSensorTypes = rpmSpeedSensorTypes.Where(t => t.ID != item.ID).ToList();
                    }
                    rpmSpeedSensorCalculationComboBox.ItemsSource = rpmSpeedSensorTypes;
                    // If the stored ID is not among the remaining choices, FirstOrDefault gives
                    // null and no item is selected. loadCompleted is still false here, so this
                    // assignment does not write back to the device.
                    rpmSpeedSensorCalculationComboBox.SelectedItem = rpmSpeedSensorTypes.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.RPMSpeedSensorTypeID).FirstOrDefault();

                    // When only one value is allowed, the picker stays visible to show the setting
                    // but is locked.
                    if (App.SharedConnectedDevice.LimitTableData.RPMSpeedSensorTypeIDMin == App.SharedConnectedDevice.LimitTableData.RPMSpeedSensorTypeIDMax)
                    {
                        rpmSpeedSensorCalculationComboBox.IsEnabled = false;
                    }
                }
                // This is set even when the picker is hidden or the build threw partway, since the
                // catch comes after it.
                loadCompleted = true;
            }catch(Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Event handler for the RPM/Speed Sensor calculation combobox selection changed event.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void rpmSpeedSensorCalculationComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Guards against writes while buildPage fills the picker. Setting ItemsSource and
                // SelectedItem raises SelectedIndexChanged, and without this guard every build
                // would send a write to the device.
                if (loadCompleted)
                {
                    // SelectedItem can be null here, for example when the list is rebuilt during a
                    // reload. The cast then gives null, and item.ID throws, which the catch below
                    // reports.
                    var item = (PickerControlItem)rpmSpeedSensorCalculationComboBox.SelectedItem;
                    App.SharedConnectedDevice.SetupTableData.RPMSpeedSensorTypeID = item.ID;
                    // The first two bytes are passed as fixed values to the write callback. The
                    // third is the chosen ID, so with "Speed" selected the call is (230, 8, 1,
                    // false).
                    ThreePartWriteCallback(230,
                                                      8,
                                                      (byte)App.SharedConnectedDevice.SetupTableData.RPMSpeedSensorTypeID,
                                                      false);
                }
            }catch(Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }


        /// <summary>
        /// Event handler for the "Flash Write" button tap event.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            // This is the only handler without a try/catch, so an exception from the callback is
            // not reported through Crashes.
            FlashWriteCallback();
        }


        /// <summary>
        /// Event handler for the "Offline Mode" button click event.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OfflineMode_Clicked(object sender, EventArgs e)
        {
            try
            {
                OfflineModeCallback();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Event handler for the "Exit" button click event.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void ExitThread_Clicked(object sender, EventArgs e)
        {
            try
            {
                ExitCallback();
            }catch(Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
