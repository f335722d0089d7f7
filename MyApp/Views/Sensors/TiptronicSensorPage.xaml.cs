/*
 * Code-behind for a page with one picker that chooses the connected device's tiptronic type, plus
 * buttons that hand off to callbacks supplied by the caller. The constructor stores the callbacks,
 * binds the view model and queues buildPage on the main thread. buildPage fills the picker from
 * the device's limit and setup tables and then sets loadCompleted. The selection handler acts only
 * once loadCompleted is true; it stores the new type, writes it through the three-part callback
 * and rebuilds the menu. A "ReloadPage" message, subscribed in OnAppearing and unsubscribed in
 * OnDisappearing, clears loadCompleted and runs buildPage again.
 */
using MyApp.Helpers;
using MyApp.ViewModels;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Sensors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TiptronicSensorPage : ContentPage
    {
        bool handleSelection = true;
        /// <summary>
        /// Last known page size; UpdateLayout compares the two, and OnSizeAllocated changes them
        /// only when the size really changes.
        /// </summary>
        double width = 0;
        double height = 0;
        /// <summary>
        /// Stays false while buildPage sets the picker's items and selection, so the change events
        /// fired by that setup do not write back to the device.
        /// </summary>
        private bool loadCompleted;

        private Action FlashWriteCallback;
        private Action BuildMenuCallback;
        private Action<Byte, Byte, Byte, bool> ThreePartWriteCallback;
        private Action ExitCallback;
        private Action OfflineModeCallback;
        public TiptronicSensorPage(Action flashWriteCallback,
            Action<Byte, Byte, Byte, bool> threePartWriteCallback,
            BaseViewModel vm, Action buildMenuCallback,
            Action exitCallback,
            Action offlineModeCallback)
        {
            try
            {
                InitializeComponent();

                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                ExitCallback = exitCallback;
                OfflineModeCallback = offlineModeCallback;
                BuildMenuCallback = buildMenuCallback;
                // Until OnSizeAllocated runs, these sizes may not be final, so UpdateLayout runs
                // again when a real size arrives.
                width = this.Width;
                height = this.Height;
                BindingContext = vm;
                UpdateLayout();
                
                // Queued on the main thread rather than called directly, so the picker is filled
                // after the constructor has finished.
                Device.BeginInvokeOnMainThread(() => 
                {
                    buildPage();
                });
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
            }
        }

        protected override void OnDisappearing()
        {
            try
            {
                MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) =>
            {
                loadCompleted = false;
                Device.BeginInvokeOnMainThread(() =>
                {
                    buildPage();
                });
            });
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height);

                // The parameters hide the fields, so this.width and this.height are the stored
                // values; the layout is recomputed only when the size differs from them.
                if (this.width != width || this.height != height)
                {
                    this.width = width;
                    this.height = height;
                    UpdateLayout();
                }
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
            }
        }
        private void UpdateLayout()
        {
            try
            {
                BaseViewModel vm = (BaseViewModel)BindingContext;

                //This changes the layout based on portrait or landscape.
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
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
            }
        }

        public void buildPage()
        {
            try
            {
                //if the vehicle file doesn't support tip tronic don't show it.
                if (App.SharedConnectedDevice.LimitTableData.TipTronicTypeIDMin == 255 && App.SharedConnectedDevice.LimitTableData.TipTronicTypeIDMax == 255)
                {
                    tiptronicComboBox.IsVisible = false;
                }
                else 
                {
                    tiptronicComboBox.IsVisible = true;
                    tiptronicComboBox.ItemDisplayBinding = new Binding("Description");
                    tiptronicComboBox.SetBinding(Picker.SelectedItemProperty, "ID");
                    var list = new[]
                    {
                        new Models.PickerControlItem(0, "Not Used"),
                        new Models.PickerControlItem(1, "Automatic"),
                        new Models.PickerControlItem(2, "Semi Automatic"),
                        new Models.PickerControlItem(3, "Manual")
                    }.ToList();

                    //filter out any selections that are not allowed
                    foreach(Models.PickerControlItem item in list)
                    {
                        // foreach walks the original four-item list even though list is replaced
                        // inside the loop. With a minimum of 1 and a maximum of 2, IDs 0 and 3 are
                        // removed, leaving Automatic and Semi Automatic.
                        if(item.ID < App.SharedConnectedDevice.LimitTableData.TipTronicTypeIDMin || item.ID > App.SharedConnectedDevice.LimitTableData.TipTronicTypeIDMax)
                        {
                            list = list.Where(t => t.ID != item.ID).ToList();
                        }
                    }

                    tiptronicComboBox.ItemsSource = list;
                    // FirstOrDefault gives null when the stored type is outside the allowed range,
                    // so the picker shows no selection. The change event this raises is ignored
                    // because loadCompleted is still false.
                    tiptronicComboBox.SelectedItem = list.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.TipTronicTypeID).FirstOrDefault();

                    //if the min and max are the same we should disable the input since it only has one available option.
                    if(App.SharedConnectedDevice.LimitTableData.TipTronicTypeIDMin == App.SharedConnectedDevice.LimitTableData.TipTronicTypeIDMax)
                    {
                        tiptronicComboBox.IsEnabled = false;
                    }
                    else
                    {
                        tiptronicComboBox.IsEnabled = true;
                    }
                }
                // Set only after the items and selection are in place. Setting it earlier would
                // let the events fired by that setup reach the selection handler.
                loadCompleted = true;
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
            }
        }

        private void tiptronicComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (loadCompleted) 
                {
                    Models.PickerControlItem item = (Models.PickerControlItem)tiptronicComboBox.SelectedItem;
                    // The setup table is updated first, and that stored value, cast to a byte, is
                    // what the callback writes.
                    App.SharedConnectedDevice.SetupTableData.TipTronicTypeID = item.ID;
                    ThreePartWriteCallback(230, 11, (byte)App.SharedConnectedDevice.SetupTableData.TipTronicTypeID, false);
                    // Runs after the write callback returns, so the menu is rebuilt after the new
                    // type is stored.
                    BuildMenuCallback();
                }
            }
            catch (Exception f)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(f);
            }
        }

        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            // This is the only handler on the page with no try/catch, so an exception from the
            // flash-write callback is not reported to Crashes here.
            FlashWriteCallback();
        }

        private void OfflineMode_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Errors from the offline-mode callback are sent to Crashes and not rethrown.
                OfflineModeCallback();
            }
            catch (Exception f)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(f);
            }
        }

        private void ExitThread_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Errors from the exit callback are likewise only sent to Crashes.
                ExitCallback();
            }
            catch (Exception f)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(f);
            }
        }
    }
}
