/*
 * Shows and edits the second cam input settings of the shared connected device: whether the input
 * is active, which edge it uses, and the exhaust cam type. buildPage reads the limit table to
 * decide which controls are shown or locked, and reads the setup table for their current values.
 * SetCam2SensorLayout then sets the edge icon, label and picker visibility. User edits update the
 * setup table and send three bytes through a write callback supplied by the page's creator;
 * checkbox and picker changes also invoke BuildMenuCallback. A ReloadPage message, handled only
 * while the page is showing, rebuilds the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Sensors
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Cam2SensorPage : ContentPage
    {
        /// <summary>
        /// Last page size seen by OnSizeAllocated, kept so UpdateLayout runs only when the size
        /// actually changes.
        /// </summary>
        private double width = 0;
        private double height = 0;
        /// <summary>
        /// Stays false until buildPage finishes, so the handlers below ignore events raised while
        /// code is filling in the controls.
        /// </summary>
        private bool loadCompleted = false;
        /// <summary>
        /// Cleared just before the checkbox cancel path puts IsChecked back, so the CheckedChanged
        /// event that this raises does not show the warning again.
        /// </summary>
        private bool handleSelection = true;
        /// <summary>
        /// The three callbacks come from the page's creator; the page never checks them for null.
        /// </summary>
        private Action FlashWriteCallback;
        private Action<byte, byte, byte> ThreePartWriteCallback;
        private Action BuildMenuCallback;

        /// <summary>
        /// The three-byte callback receives two fixed bytes plus the new value for each setting
        /// this page writes.
        /// </summary>
        public Cam2SensorPage(Action flashWriteCallback, Action<byte, byte, byte> threePartWriteCallback, ViewModels.BaseViewModel vm, Action buildMenuCallback)
        {
            try
            {
                InitializeComponent();
                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                BuildMenuCallback = buildMenuCallback;

                // If width and height are equal here, as before any layout, UpdateLayout takes its
                // else branch and uses the narrow column sizes.
                this.width = this.Width;
                this.height = this.Height;

                // UpdateLayout casts BindingContext to BaseViewModel, so the view model must be
                // set before it is called.
                this.BindingContext = vm;

                UpdateLayout();

                // Post to Main
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Queued on the main thread, so buildPage runs after the constructor has
                    // returned rather than inside it.
                    this.buildPage();
                });
            }
            catch(Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribed here and removed in OnDisappearing, so a page that appears again holds
            // only one subscription.
            MessagingCenter.Subscribe<System.Object, System.Object>(this, "ReloadPage", (sender, args) =>
            {
                // Cleared first so the control changes that buildPage makes are not handled as
                // user edits until the rebuild finishes.
                this.loadCompleted = false;

                //Post to Main
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.buildPage();
                });
            });
        }

        protected override void OnDisappearing()
        {
            try
            {
                // Must match the message name and type arguments used in OnAppearing, or the
                // subscription stays active.
                MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
    }

        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height);

                // Size allocation can be reported many times with the same values; the comparison
                // skips work when nothing changed.
                if (this.width != width || this.height != height)
                {
                    this.width = width;
                    this.height = height;

                    this.UpdateLayout();
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        private void UpdateLayout()
        {
            try
            {
                var vm = (ViewModels.BaseViewModel)this.BindingContext;
                // Landscape, meaning wider than tall, gets wider name and value columns with
                // start-aligned values. Square or portrait gets the narrower columns with centred
                // values.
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
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        public void buildPage()
        {
            try
            {
                //sets the active cam signal checkbox and camshaft Eg53 check rows
                this.activeSensorsCam2CheckBox.IsChecked = false;
                // Limits of 255 and 255 mean the input is unavailable: the checkbox is locked and
                // the edge button hidden. The checkbox is unchecked above either way.
                if ((App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMin == 255 && App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMax == 255))
                {
                    this.activeSensorsCam2CheckBox.IsEnabled = false;
                    this.activeSensorsCam2Button.IsVisible = false;
                }
                else if (App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMin == App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMax && App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMin == 0)
                {
                    this.activeSensorsCam2CheckBox.IsEnabled = false;
                    this.activeSensorsCam2Button.IsVisible = false;
                }
                else
                {
                    // Modes 1 and 2 both mean the input is active and differ only in edge, so both
                    // check the box and show the edge button. Mode 0 unchecks and hides.
                    switch (App.SharedConnectedDevice.SetupTableData.Cam2LevelInputMode)
                    {
                        case 0:
                            this.activeSensorsCam2CheckBox.IsChecked = false;
                            this.activeSensorsCam2Button.IsVisible = false;
                            break;

                        case 1:
                            this.activeSensorsCam2CheckBox.IsChecked = true;
                            this.activeSensorsCam2Button.IsVisible = true;
                            break;

                        case 2:
                            this.activeSensorsCam2CheckBox.IsChecked = true;
                            this.activeSensorsCam2Button.IsVisible = true;
                            break;

                        default:
                            break;
                    }

                    // Equal limits fix the mode to one value, so both controls are locked whatever
                    // that value is.
                    if (App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMin == App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMax)
                    {
                        switch (App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMin)
                        {
                            case 0:
                                this.activeSensorsCam2CheckBox.IsEnabled = false;
                                this.activeSensorsCam2Button.IsEnabled = false;
                                break;

                            case 1:
                                this.activeSensorsCam2CheckBox.IsEnabled = false;
                                this.activeSensorsCam2Button.IsEnabled = false;
                                break;

                            case 2:
                                this.activeSensorsCam2CheckBox.IsEnabled = false;
                                this.activeSensorsCam2Button.IsEnabled = false;
                                break;

                            default:
                                break;
                        }
                    }
                    else
                    {
                        // With a range of modes, both controls are enabled first; the checks below
                        // lock the one that cannot change.
                        this.activeSensorsCam2Button.IsEnabled = true;
                        this.activeSensorsCam2CheckBox.IsEnabled = true;

                        // A range of 0 to 1 allows on or off but only one edge, so only the edge
                        // button is locked.
                        if (App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMin == 0 &&
                            App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMax == 1)
                        {
                            this.activeSensorsCam2Button.IsEnabled = false;
                        }
                        else if (App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMin == 1 &&
                            App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMax == 2)
                        {
                            this.activeSensorsCam2CheckBox.IsEnabled = false;
                        }
                    }


                    //sets the type of cam Eg53.

                    //if exaust max and min are 255 hide this combo
                    if (App.SharedConnectedDevice.LimitTableData.CamExhaustTypeMin == 255 && App.SharedConnectedDevice.LimitTableData.CamExhaustTypeMax == 255)
                    {
                        this.camTypeComboBox.IsVisible = false;
                    }
                    else
                    {
                        // Reached only when a cam input mode is allowed, since this block sits
                        // inside the outer else.
                        this.camTypeComboBox.IsVisible = true;
                        this.camTypeComboBox.IsEnabled = true;

                        //always start with a full list of items...
                        List<Models.PickerControlItem> items = new List<Models.PickerControlItem>
                        {
                            new Models.PickerControlItem(0, "Off"),
                            new Models.PickerControlItem(1, "TPS vs RPM"),
                            new Models.PickerControlItem(2, "5 MAP vs RPM>")
                        };

                        // Reassigning items inside the loop does not disturb it, because the
                        // foreach keeps enumerating the original list. For example, limits of 1
                        // and 2 remove only ID 0 and leave IDs 1 and 2.
                        foreach (var item in items)
                        {
                            if (item.ID < App.SharedConnectedDevice.LimitTableData.CamExhaustTypeMin || item.ID > App.SharedConnectedDevice.LimitTableData.CamExhaustTypeMax)
                            {
                                items = items.Where(t => t.ID != item.ID).ToList();
                            }
                        }

                        // Setting ItemsSource and SelectedItem fires SelectedIndexChanged. While
                        // loadCompleted is false, that handler does not write anything.
                        this.camTypeComboBox.ItemsSource = items;
                        this.camTypeComboBox.ItemDisplayBinding = new Binding("Description");
                        camTypeComboBox.SetBinding(Picker.SelectedItemProperty, "ID");

                        // If the stored type was filtered out by the limits, the first allowed
                        // item is shown instead. With limits of 1 and 2 and a stored type of 0, ID
                        // 1 is selected but not written back. If the limits leave no items,
                        // items[0] throws, the catch logs it, and loadCompleted stays false.
                        var found = items.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.CamExhaustType).FirstOrDefault();
                        if (found != null)
                        {
                            this.camTypeComboBox.SelectedItem = found;
                        }
                        else
                        {
                            this.camTypeComboBox.SelectedItem = items[0];
                        }

                        // A single allowed type leaves nothing to choose, so the picker stays
                        // visible but disabled.
                        if (App.SharedConnectedDevice.LimitTableData.CamExhaustTypeMin == App.SharedConnectedDevice.LimitTableData.CamExhaustTypeMax)
                        {
                            this.camTypeComboBox.IsEnabled = false;
                        }
                    }

                    // Runs after the picker is filled, because it can hide the picker again
                    // depending on the edge mode and the exhaust type limits.
                    this.SetCam2SensorLayout();
                }

                // Skipped when an exception is caught below, in which case the handlers keep
                // ignoring input.
                this.loadCompleted = true;
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            // Invokes the creator's action directly, with no loadCompleted check and no warning
            // prompt.
            this.FlashWriteCallback();
        }

        /// <summary>
        /// Matches the edge icon, label and exhaust picker visibility to the stored mode. Any mode
        /// besides 1 or 2 hides the edge controls and the picker. The picker is shown only while a
        /// nonzero exhaust type is allowed by the limits.
        /// </summary>
        public void SetCam2SensorLayout()
        {
            try
            {
                // The default case is listed first, but C# still checks cases 1 and 2 before
                // falling back to it, so mode 0 and any unknown value hide the edge controls.
                switch (App.SharedConnectedDevice.SetupTableData.Cam2LevelInputMode)
                {
                    default:
                        this.activeSensorsCam2Button.IsVisible = false;
                        this.activeSensorsCam2Label.Text = "";
                        this.camTypeComboBox.IsVisible = false;
                        break;

                    case 1:
                        this.activeSensorsCam2Button.IsVisible = true;
                        this.activeSensorsCam2Button.Source = "icon_greenarrowdown.png";
                        this.activeSensorsCam2Label.Text = "Orientation - [Falling]";

                        // Same 255 and 255 marker as in buildPage: the exhaust type is
                        // unavailable.
                        if (App.SharedConnectedDevice.LimitTableData.CamExhaustTypeMin == 255 && App.SharedConnectedDevice.LimitTableData.CamExhaustTypeMax == 255)
                        {
                            this.camTypeComboBox.IsVisible = false;
                        }
                        else
                        {
                            // A maximum of 0 leaves only Off as a choice, so the picker is hidden
                            // rather than offering a single Off item.
                            if (App.SharedConnectedDevice.LimitTableData.CamExhaustTypeMax > 0)
                            {
                                this.camTypeComboBox.IsVisible = true;
                            }
                            else
                            {
                                this.camTypeComboBox.IsVisible = false;
                            }
                        }

                        break;

                    case 2:
                        this.activeSensorsCam2Button.IsVisible = true;
                        this.activeSensorsCam2Button.Source = "icon_greenarrowup.png";
                        this.activeSensorsCam2Label.Text = "Orientation - [Rising]";

                        if (App.SharedConnectedDevice.LimitTableData.CamExhaustTypeMin == 255 && App.SharedConnectedDevice.LimitTableData.CamExhaustTypeMax == 255)
                        {
                            this.camTypeComboBox.IsVisible = false;
                        }
                        else
                        {
                            if (App.SharedConnectedDevice.LimitTableData.CamExhaustTypeMax > 0)
                            {
                                this.camTypeComboBox.IsVisible = true;
                            }
                            else
                            {
                                this.camTypeComboBox.IsVisible = false;
                            }
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        private void activeSensorsCam2Button_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Taps that arrive before the page is built, or during a reload, are ignored.
                if (this.loadCompleted)
                {
                    if (this.handleSelection)
                    {
                        //Post to Main
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            // The alert is awaited inside the posted lambda, so the handler
                            // returns at once. The statement that sets handleSelection to true
                            // below runs before the user answers.
                            bool answer = await this.DisplayAlert("WARNING", "The setting you are about to change will alter the Input or Output positions of your connections which may damage the ECU or your components on the engine. It is strongly advised to disconnect the output connectors from the ECU and confirm that wiring on your Engine correlates to the connections printed from the GP Layout in the software. If you don't want to change the setting on the device then click the CANCEL button. If you like to change the setting in the software, click the OK button.", "Ok", "Cancel");

                            if (answer)
                            {
                                // Toggles between the two edges: mode 1 becomes 2, and any other
                                // mode, including 0, becomes 1. The value is sent to the device
                                // before the setup table is updated.
                                if (App.SharedConnectedDevice.SetupTableData.Cam2LevelInputMode == 1)
                                {
                                    ThreePartWriteCallback.Invoke(0xE6, 0x74, 0x02);
                                    App.SharedConnectedDevice.SetupTableData.Cam2LevelInputMode = 2;
                                }
                                else
                                {
                                    ThreePartWriteCallback.Invoke(0xE6, 0x74, 0x01);
                                    App.SharedConnectedDevice.SetupTableData.Cam2LevelInputMode = 1;
                                }
                            }
                            else
                            {
                                // On cancel nothing is sent or changed. The layout refresh below
                                // simply redraws the current mode.
                                this.handleSelection = true;
                            }

                            // Runs on both answers so the arrow icon and label match whatever the
                            // setup table now holds.
                            this.SetCam2SensorLayout();
                        });
                    }

                    this.handleSelection = true;
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        private void activeSensorsCam2CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (this.loadCompleted)
                {
                    if (this.handleSelection)
                    {
                        //Post to Main
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            bool answer = await this.DisplayAlert("WARNING", "The setting you are about to change will alter the Input or Output positions of your connections which may damage the ECU or your components on the engine. It is strongly advised to disconnect the output connectors from the ECU and confirm that wiring on your Engine correlates to the connections printed from the GP Layout in the software. If you don't want to change the setting on the device then click the CANCEL button. If you like to change the setting in the software, click the OK button.", "Ok", "Cancel");

                            if (answer)
                            {
                                // By the time this runs, IsChecked already holds the user's new
                                // value. Checked sends mode 1, which is the falling edge;
                                // unchecked sends 0, which is off.
                                if (this.activeSensorsCam2CheckBox.IsChecked)
                                {
                                    ThreePartWriteCallback.Invoke(0xE6, 0x74, 0x01);
                                    App.SharedConnectedDevice.SetupTableData.Cam2LevelInputMode = 1;
                                }
                                else
                                {
                                    ThreePartWriteCallback.Invoke(0xE6, 0x74, 0x00);
                                    App.SharedConnectedDevice.SetupTableData.Cam2LevelInputMode = 0;
                                }
                            }
                            else
                            {
                                // Reverting IsChecked below raises CheckedChanged again. With
                                // handleSelection false, that nested call skips the prompt and
                                // sets the flag back to true at its end.
                                this.handleSelection = false;

                                // Puts the checkbox back to the stored mode, undoing the user's
                                // click without writing anything.
                                switch (App.SharedConnectedDevice.SetupTableData.Cam2LevelInputMode)
                                {
                                    case 0:
                                        this.activeSensorsCam2CheckBox.IsChecked = false;
                                        this.activeSensorsCam2Button.IsVisible = false;
                                        break;

                                    case 1:
                                        this.activeSensorsCam2CheckBox.IsChecked = true;
                                        this.activeSensorsCam2Button.IsVisible = true;
                                        break;

                                    case 2:
                                        this.activeSensorsCam2CheckBox.IsChecked = true;
                                        this.activeSensorsCam2Button.IsVisible = true;
                                        break;

                                    default:
                                        break;
                                }
                            }

                            this.SetCam2SensorLayout();
                            // Called after both answers, so the rebuilt menu follows the current
                            // mode whether or not the change was kept.
                            this.BuildMenuCallback();
                        });
                    }

                    // Runs right after the alert is posted, which also re-arms prompting after a
                    // programmatic change has been skipped.
                    this.handleSelection = true;
                }
            }
            catch (Exception ex)

            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        private void camTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Programmatic selections made by buildPage are ignored here; only later changes
                // are saved and sent.
                if (this.loadCompleted)
                {
                    //save the setting
                    var selectedItem = (Models.PickerControlItem)this.camTypeComboBox.SelectedItem;
                    App.SharedConnectedDevice.SetupTableData.CamExhaustType = selectedItem.ID;
                    // The stored type is cast to byte for the third argument; IDs 0 to 2 fit
                    // without loss.
                    ThreePartWriteCallback.Invoke(0xE6, 0x20, (byte)App.SharedConnectedDevice.SetupTableData.CamExhaustType);

                    this.BuildMenuCallback();
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }
    }
}
