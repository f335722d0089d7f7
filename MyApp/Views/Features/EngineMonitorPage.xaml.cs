/*
 * Code-behind for a page that shows and edits a connected device's setup values: the cylinder
 * count, the vehicle name and the vehicle model. The constructor stores host-supplied callbacks,
 * and buildPage fills the controls from App.SharedConnectedDevice, deferred to the main thread.
 * The loadCompleted flag keeps change handlers from writing back while controls are being filled.
 * After loading, each edit updates the shared setup table first and then sends the new value
 * through ThreePartWriteCallback. A "ReloadPage" message, subscribed only while the page is
 * visible, rebuilds the controls.
 */
using MyApp.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MyApp.Models;
using Microsoft.AppCenter.Crashes;

namespace MyApp.Views.Features
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EngineMonitorPage : ContentPage
    {
        double width = 0;
        double height = 0;
        /// <summary>
        /// Stays false until buildPage finishes, so the change handlers ignore the events raised
        /// while buildPage assigns values to the controls.
        /// </summary>
        bool loadCompleted = false;

        Action FlashWriteCallback;
        /// <summary>
        /// Called with three bytes and a flag; every write from this page passes 230 as the first
        /// byte and false as the flag.
        /// </summary>
        Action<byte, byte, byte, bool> ThreePartWriteCallback;
        Action ExitCallback;
        Action OfflineModeCallback;

        public EngineMonitorPage(Action flashWriteCallback, Action<byte, byte, byte, bool> threePartWriteCallback, BaseViewModel vm, Action exitCallback, Action offlineModeCallback)
        {
            try
            {
                InitializeComponent();
                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                ExitCallback = exitCallback;
                OfflineModeCallback = offlineModeCallback;
                // Before layout the page reports equal width and height, so the first UpdateLayout
                // call picks the narrow column settings until OnSizeAllocated supplies real sizes.
                width = Width;
                height = Height;
                BindingContext = vm;
                UpdateLayout();
                // Queued rather than called directly, so the controls are filled after the
                // constructor returns and on the UI thread.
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
            // Paired with the unsubscribe in OnDisappearing, so reloads reach the page only while
            // it is shown. loadCompleted is cleared first so the rebuild does not trigger device
            // writes.
            MessagingCenter.Subscribe<Object, Object>(this, "ReloadPage", (sender, args) =>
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
                // Recomputes column widths only when the size actually changes, which avoids
                // repeated view model updates on identical layout passes.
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
                BaseViewModel vm = (BaseViewModel)BindingContext;
                // Landscape gets wider columns with start-aligned values, portrait gets narrower
                // ones with centred values. Equal sides count as portrait.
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
                // When both limits are 255 the cylinder picker is hidden and never filled. The
                // name and model are still loaded below.
                if (App.SharedConnectedDevice.LimitTableData.CylindersTypeIDMin == 255 && App.SharedConnectedDevice.LimitTableData.CylindersTypeIDMax == 255)
                {
                    cylindersTypeComboBox.IsVisible = false;
                }
                else
                {
                    cylindersTypeComboBox.ItemDisplayBinding = new Binding("Description");
                    cylindersTypeComboBox.SetBinding(Picker.SelectedItemProperty, "ID");

                    List<PickerControlItem> pickerControlItems = new List<PickerControlItem>();
                    pickerControlItems.Add(new PickerControlItem(1, "1 Cylinder"));
                    pickerControlItems.Add(new PickerControlItem(2, "2 Cylinders"));
                    pickerControlItems.Add(new PickerControlItem(3, "3 Cylinders"));
                    pickerControlItems.Add(new PickerControlItem(4, "4 Cylinders"));
                    pickerControlItems.Add(new PickerControlItem(5, "5 Cylinders"));
                    pickerControlItems.Add(new PickerControlItem(6, "6 Cylinders"));
                    pickerControlItems.Add(new PickerControlItem(8, "8 Cylinders"));
                    pickerControlItems.Add(new PickerControlItem(10, "10 Cylinders"));
                    pickerControlItems.Add(new PickerControlItem(12, "12 Cylinders"));

                    foreach (PickerControlItem item in pickerControlItems)
                    {
                        // The foreach keeps enumerating the original list, because reassigning
                        // pickerControlItems swaps in a new filtered copy instead of changing the
                        // list being read. For example, with Min 2 and Max 6 the picker keeps only
                        // IDs 2 to 6.
                        if (item.ID < App.SharedConnectedDevice.LimitTableData.CylindersTypeIDMin || item.ID > App.SharedConnectedDevice.LimitTableData.CylindersTypeIDMax)
                        {
                            pickerControlItems = pickerControlItems.Where(t => t.ID != item.ID).ToList();
                        }
                    }

                    cylindersTypeComboBox.ItemsSource = pickerControlItems;

                    // This is null when the stored cylinder ID is not among the remaining options,
                    // which leaves the picker with no selection.
                    cylindersTypeComboBox.SelectedItem = pickerControlItems.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.CylindersTypeID).FirstOrDefault();

                    // A range with only one value shows that value but locks the picker so it
                    // cannot be changed.
                    if (App.SharedConnectedDevice.LimitTableData.CylindersTypeIDMin == App.SharedConnectedDevice.LimitTableData.CylindersTypeIDMax)
                    {
                        cylindersTypeComboBox.IsEnabled = false;
                    }
                }

                nameTextbox.Text = App.SharedConnectedDevice.SetupTableData.VehicleName;
                modelTextbox.Text = App.SharedConnectedDevice.SetupTableData.VehicleModel;

                loadCompleted = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void cylindersTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // The setup table is updated before the device write, so the shared state
                    // matches what was sent.
                    PickerControlItem selectedItem = (PickerControlItem)cylindersTypeComboBox.SelectedItem;
                    App.SharedConnectedDevice.SetupTableData.CylindersTypeID = selectedItem.ID;
                    ThreePartWriteCallback(230, 0, (byte)App.SharedConnectedDevice.SetupTableData.CylindersTypeID, false);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void nameTextbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Comparing with the stored name skips the write when buildPage or another path
                // sets the same text.
                if (loadCompleted && nameTextbox.Text != App.SharedConnectedDevice.SetupTableData.VehicleName)
                {
                    App.SharedConnectedDevice.SetupTableData.VehicleName = nameTextbox.Text;

                    // Name bytes go to offsets 170 through 184. The loop stops when counter
                    // reaches 185, so at most 15 characters are sent even though the loop allows
                    // 16. For example, "Car" writes 'C', 'a' and 'r' to offsets 170 to 172 and 0
                    // to offsets 173 to 184.
                    int counter = 170;

                    // The trimmed text is what gets sent, while the untrimmed text is what is
                    // stored. An empty or all-space name sends fifteen zero bytes.
                    char[] characters = App.SharedConnectedDevice.SetupTableData.VehicleName.Trim().ToCharArray(0, App.SharedConnectedDevice.SetupTableData.VehicleName.Trim().Length);

                    for (var i = 0; i < 16; i++)
                    {
                        if (i >= characters.Length)
                        {
                            ThreePartWriteCallback(230, (byte)counter, 0, false);
                        } 
                        else
                        {
                            // Convert.ToByte throws for a character above 255. The exception is
                            // caught below, so the remaining offsets for that edit are not
                            // written.
                            ThreePartWriteCallback(230, (byte)counter, Convert.ToByte(characters[i]), false);
                        }

                        counter++;

                        if (counter == 185)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void modelTextbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (loadCompleted && modelTextbox.Text != App.SharedConnectedDevice.SetupTableData.VehicleModel)
                {
                    App.SharedConnectedDevice.SetupTableData.VehicleModel = modelTextbox.Text;

                    // Model bytes use the next block, offsets 185 through 199. The loop breaks
                    // when counter reaches 200, so this also sends at most 15 characters and pads
                    // with zeros.
                    int counter = 185;

                    char[] characters = App.SharedConnectedDevice.SetupTableData.VehicleModel.Trim().ToCharArray(0, App.SharedConnectedDevice.SetupTableData.VehicleModel.Trim().Length);

                    for (var i = 0; i < 16; i++)
                    {
                        if (i >= characters.Length)
                        {
                            ThreePartWriteCallback(230, (byte)counter, 0, false);
                        }
                        else
                        {
                            ThreePartWriteCallback(230, (byte)counter, Convert.ToByte(characters[i]), false);
                        }

                        counter++;

                        if (counter == 200)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            // The host performs the write through FlashWriteCallback.
            FlashWriteCallback();
        }

        private void OfflineMode_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Handling is up to the host; this page only logs exceptions thrown by the
                // callback.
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
                // Any exception thrown by the host's exit handling is logged rather than passed on
                // to the UI event.
                ExitCallback();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
