/*
 * A Xamarin.Forms page that shows and edits the Cam1 level input mode and the cam intake type held
 * in App.SharedConnectedDevice. buildPage reads the limit table and the setup table to set the
 * checkbox, the edge arrow button and the intake picker, then calls SetCam1SensorLayout, whose
 * visibility rules override the earlier ones. A user change passes through ThreePartWriteCallback,
 * updates SetupTableData and refreshes the layout; checkbox and arrow changes first need a
 * confirmed warning dialog. loadCompleted makes the handlers ignore events raised while the page
 * is being built, and handleSelection stops a reverted checkbox change from asking again. A
 * "ReloadPage" message rebuilds the page while it is on screen, and every caught exception is
 * reported through Crashes.TrackError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MyApp.Models;
using MyApp.ViewModels;
using Xamarin.Forms;
using Microsoft.AppCenter.Crashes;

namespace MyApp.Views.Sensors
{
    public partial class Cam1SensorPage : ContentPage
    {
        /// <summary>
        /// Last size passed to UpdateLayout; OnSizeAllocated compares against these to skip
        /// repeated calls with an unchanged size.
        /// </summary>
        private double width;
        private double height;
        /// <summary>
        /// False until buildPage finishes and cleared again on each reload, so control events
        /// raised by buildPage's own property changes do not write to the device.
        /// </summary>
        private bool loadCompleted;
        private Action FlashWriteCallback;
        private Action<byte, byte, byte> ThreePartWriteCallback;
        private Action BuildMenuCallback;
        /// <summary>
        /// Cleared only while a cancelled checkbox change is being reverted, so the CheckedChanged
        /// raised by that revert skips the dialog and the write.
        /// </summary>
        private bool handleSelection = true;

        /// <summary>
        /// Stores the callbacks and view model, applies an initial layout and queues the first
        /// build.
        /// </summary>
        public Cam1SensorPage(Action flashWriteCallback, Action<byte, byte, byte> threePartWriteCallback, BaseViewModel vm, Action buildMenuCallback)
        {
            try
            {
                InitializeComponent();

                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                BuildMenuCallback = buildMenuCallback;

                // Before layout, Width and Height are both -1 in Xamarin.Forms, so width > height
                // is false and the portrait column widths are applied first.
                width = Width;
                height = Height;

                // Must come before UpdateLayout, which casts BindingContext to BaseViewModel.
                BindingContext = vm;
                UpdateLayout();

                // Queued on the main thread, so buildPage runs after the constructor returns and
                // loadCompleted is still false while it sets the controls.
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
            // Subscribed on each appearance and removed in OnDisappearing, so reloads happen only
            // while the page is shown.
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) =>
            {
                // Cleared before the rebuild so the control changes made by buildPage do not
                // trigger writes; buildPage sets it true again at its end.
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

                // Only an actual size change re-runs UpdateLayout, and the result depends only on
                // whether width exceeds height.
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
        /// Sets the view model's column widths and value alignment for landscape or portrait; equal
        /// sizes count as portrait.
        /// </summary>
        private void UpdateLayout()
        {
            try
            {
                // If BindingContext is not a BaseViewModel, the cast throws and the catch only
                // logs it.
                BaseViewModel vm = (BaseViewModel)BindingContext;

                // For example, 800 by 480 gives the 200/100 widths with start alignment; 480 by
                // 800 gives 115/50 centered.
                if (width > height)
                {
                    vm.NameColumnWidth = 200;
                    vm.ValueColumnWidth = 100;
                    vm.ValueColumnHorizontalTextAlignment = TextAlignment.Start.ToString();
                }
                else
                {
                    vm.NameColumnWidth = 115;
                    vm.ValueColumnWidth = 50;
                    vm.ValueColumnHorizontalTextAlignment = TextAlignment.Center.ToString();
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
                // Resets the checkbox each build, since a rebuild can follow an earlier state in
                // which it was hidden or checked.
                activeSensorsCam1CheckBox.IsChecked = false;
                activeSensorsCam1CheckBox.IsVisible = true;

                // Both Cam1LevelInputMode limits at 255 hide the enable checkbox and the edge
                // arrow. The Enable label binds to the checkbox's visibility, so it hides with it,
                // and the cam intake picker is left as it was.
                if (App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMin == 255 && App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMax == 255)
                {
                    activeSensorsCam1CheckBox.IsVisible = false;
                    activeSensorsCam1Button.IsVisible = false;
                }
                else if (App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMin == App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMax && App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMin == 0)
                {
                    activeSensorsCam1CheckBox.IsEnabled = false;
                    activeSensorsCam1Button.IsVisible = false;
                }
                else
                {
                    // Active sensors
                    switch (App.SharedConnectedDevice.SetupTableData.Cam1LevelInputMode)
                    {
                        case 0:
                            activeSensorsCam1CheckBox.IsChecked = false;
                            activeSensorsCam1Button.IsVisible = false;
                            break;
                        case 1:
                            activeSensorsCam1CheckBox.IsChecked = true;
                            activeSensorsCam1Button.IsVisible = true;
                            break;
                        case 2:
                            activeSensorsCam1CheckBox.IsChecked = true;
                            activeSensorsCam1Button.IsVisible = true;
                            break;
                    }
                    // A single allowed mode from 0 to 2 locks both controls; for another equal
                    // pair such as 3 and 3, none of the three checks match and IsEnabled keeps its
                    // earlier value.
                    if (App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMin == App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMax)
                    {
                        if (App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMin == 0)
                        {
                            activeSensorsCam1CheckBox.IsEnabled = false;
                            activeSensorsCam1Button.IsEnabled = false;
                        }
                        if (App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMin == 1)
                        {
                            activeSensorsCam1CheckBox.IsEnabled = false;
                            activeSensorsCam1Button.IsEnabled = false;
                        }
                        if (App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMin == 2)
                        {
                            activeSensorsCam1CheckBox.IsEnabled = false;
                            activeSensorsCam1Button.IsEnabled = false;
                        }
                    }
                    else
                    {
                        activeSensorsCam1Button.IsEnabled = true;
                        activeSensorsCam1CheckBox.IsEnabled = true;

                        // Limits 0 to 1 allow on or off but only one edge, so the arrow is locked;
                        // limits 1 to 2 keep the input on, so the checkbox is locked and the arrow
                        // can switch edges.
                        if (App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMin == 0 && App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMax == 1)
                        {
                            activeSensorsCam1Button.IsEnabled = false;
                        }
                        else if (App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMin == 1 && App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMax == 2)
                        {
                            activeSensorsCam1CheckBox.IsEnabled = false;
                        }
                    }
                    // Cam Intake Selection
                    if (App.SharedConnectedDevice.LimitTableData.CamIntakeTypeMin == 255 && App.SharedConnectedDevice.LimitTableData.CamIntakeTypeMax == 255)
                    {
                        camTypeComboBox.IsVisible = false;
                    }
                    else
                    {
                        camTypeComboBox.IsVisible = true;
                        camTypeComboBox.IsEnabled = true;

                        List<PickerControlItem> items = new List<PickerControlItem>
                        {
                            new PickerControlItem(0, "Off"),
                            new PickerControlItem(1, "TPS vs RPM"),
                            new PickerControlItem(2, "5 MAP vs RPM>")
                        };

                        // remove non-relevant entries based on page limits
                        foreach (PickerControlItem item in items)
                        {
                            if(item.ID < App.SharedConnectedDevice.LimitTableData.CamIntakeTypeMin || item.ID > App.SharedConnectedDevice.LimitTableData.CamIntakeTypeMax)
                            {
                                items = items.Where(t => t.ID != item.ID).ToList();
                            }
                        }

                        // If the limits leave no items, items[0] below throws, the outer catch
                        // logs it and loadCompleted is not set.
                        camTypeComboBox.ItemsSource = items;
                        camTypeComboBox.ItemDisplayBinding = new Binding("Description");
                        camTypeComboBox.SetBinding(Picker.SelectedItemProperty, "ID");

                        //Show selected value
                        PickerControlItem selectedItem = items.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.CamIntakeType).FirstOrDefault();
                        if (selectedItem != null)
                        {
                            camTypeComboBox.SelectedItem = selectedItem;
                        }
                        else
                        {
                            camTypeComboBox.SelectedItem = items[0];
                        }

                        // Limits
                        if (App.SharedConnectedDevice.LimitTableData.CamIntakeTypeMin == App.SharedConnectedDevice.LimitTableData.CamIntakeTypeMax)
                        {
                            camTypeComboBox.IsEnabled = false;
                        }
                    }

                    // This runs last so its visibility rules for the edge arrow and the cam intake
                    // picker override the ones set above. For example, the picker is hidden while
                    // the intake type limits allow only 0.
                    SetCam1SensorLayout();
                }

                // Set last so the handlers only react to changes made after the build.
                loadCompleted = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Forwards the tap to the owner's callback with no loadCompleted check.
        /// </summary>
        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            FlashWriteCallback();
        }

        /// <summary>
        /// Sets the arrow image, the orientation label and the picker's visibility from the stored
        /// mode; buildPage calls it last and the handlers call it after every dialog.
        /// </summary>
        public void SetCam1SensorLayout()
        {
            try
            {
                switch (App.SharedConnectedDevice.SetupTableData.Cam1LevelInputMode)
                {
                    // Mode 1 shows the down arrow for a falling edge, mode 2 the up arrow for a
                    // rising edge.
                    case 1:
                        activeSensorsCam1Button.IsVisible = true;
                        activeSensorsCam1Button.Source = "icon_greenarrowdown.png";
                        activeSensorsCam1Label.Text = "Orientation - [Falling]";
                        // Cam Intake Visibility
                        if (App.SharedConnectedDevice.LimitTableData.CamIntakeTypeMin == 255 && App.SharedConnectedDevice.LimitTableData.CamIntakeTypeMax == 255)
                        {
                            camTypeComboBox.IsVisible = false;
                        }
                        else if (App.SharedConnectedDevice.LimitTableData.CamIntakeTypeMax > 0)
                        {
                            camTypeComboBox.IsVisible = true;
                        }
                        else
                        {
                            camTypeComboBox.IsVisible = false;
                        }
                        break;
                    case 2:
                        activeSensorsCam1Button.IsVisible = true;
                        activeSensorsCam1Button.Source = "icon_greenarrowup.png";
                        activeSensorsCam1Label.Text = "Orientation - [Rising]";
                        // Cam Intake Visibility
                        if (App.SharedConnectedDevice.LimitTableData.CamIntakeTypeMin == 255 && App.SharedConnectedDevice.LimitTableData.CamIntakeTypeMax == 255)
                        {
                            camTypeComboBox.IsVisible = false;
                        }
                        else if (App.SharedConnectedDevice.LimitTableData.CamIntakeTypeMax > 0)
                        {
                            camTypeComboBox.IsVisible = true;
                        }
                        else
                        {
                            camTypeComboBox.IsVisible = false;
                        }
                        break;
                    // Mode 0 or any unknown value hides the arrow and picker and clears the label.
                    default:
                        activeSensorsCam1Button.IsVisible = false;
                        activeSensorsCam1Label.Text = "";
                        camTypeComboBox.IsVisible = false;
                        break;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Toggles the edge between falling and rising after the user confirms the warning.
        /// </summary>
        private void activeSensorsCam1Button_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    if (handleSelection)
                    {
                        // The dialog runs in a queued async lambda, so this method returns and
                        // resets handleSelection before the user answers.
                        Device.BeginInvokeOnMainThread(async() =>
                        {
                            if (await DisplayAlert("WARNING", "The setting you are about to change will alter the Input or Output positions of your connections which may damage the ECU or your components on the engine. It is strongly advised to disconnect the output connectors from the ECU and confirm that wiring on your Engine correlates to the connections printed from the GP Layout in the software. If you don't want to change the setting on the device then click the CANCEL button. If you like to change the setting in the software, click the OK button.", "Ok", "Cancel"))
                            {
                                // Any mode other than 1 becomes 1; the arrow is hidden while the
                                // mode is 0, so in practice it flips between 1 and 2.
                                if (App.SharedConnectedDevice.SetupTableData.Cam1LevelInputMode == 1)
                                {
                                    // The write comes first and the local setup copy follows, so
                                    // the stored mode tracks what was sent.
                                    ThreePartWriteCallback(230, 115, 2);
                                    App.SharedConnectedDevice.SetupTableData.Cam1LevelInputMode = 2;
                                }
                                else
                                {
                                    ThreePartWriteCallback(230, 115, 1);
                                    App.SharedConnectedDevice.SetupTableData.Cam1LevelInputMode = 1;
                                }
                            }
                            else
                            {
                                // Cancel writes nothing; the mode is unchanged, so
                                // SetCam1SensorLayout below restores the same arrow.
                                handleSelection = true;
                            }
                            SetCam1SensorLayout();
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
        /// Turns the cam input on or off after confirmation and reverts the checkbox if the user
        /// cancels.
        /// </summary>
        private void activeSensorsCam1CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    if (handleSelection)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            if (await DisplayAlert("WARNING", "The setting you are about to change will alter the Input or Output positions of your connections which may damage the ECU or your components on the engine. It is strongly advised to disconnect the output connectors from the ECU and confirm that wiring on your Engine correlates to the connections printed from the GP Layout in the software. If you don't want to change the setting on the device then click the CANCEL button. If you like to change the setting in the software, click the OK button.", "Ok", "Cancel"))
                            {
                                // Read after the dialog, so it holds the value the user picked;
                                // checking starts in mode 1 (falling) and unchecking writes 0. It
                                // uses the same first two bytes as the arrow handler, with the new
                                // mode last.
                                if ((bool)activeSensorsCam1CheckBox.IsChecked)
                                {
                                    ThreePartWriteCallback(230, 115, 1);
                                    App.SharedConnectedDevice.SetupTableData.Cam1LevelInputMode = 1;
                                }
                                else
                                {
                                    ThreePartWriteCallback(230, 115, 0);
                                    App.SharedConnectedDevice.SetupTableData.Cam1LevelInputMode = 0;
                                }
                            }
                            else
                            {
                                // Cleared before the revert below, because setting IsChecked
                                // raises CheckedChanged right away. For example, cancelling an
                                // uncheck while in mode 1 sets IsChecked back to true; that nested
                                // call sees handleSelection false, skips the dialog and sets it
                                // true again.
                                handleSelection = false;
                                switch (App.SharedConnectedDevice.SetupTableData.Cam1LevelInputMode)
                                {
                                    case 0:
                                        activeSensorsCam1CheckBox.IsChecked = false;
                                        activeSensorsCam1Button.IsVisible = false;
                                        break;
                                    case 1:
                                        activeSensorsCam1CheckBox.IsChecked = true;
                                        activeSensorsCam1Button.IsVisible = true;
                                        break;
                                    case 2:
                                        activeSensorsCam1CheckBox.IsChecked = true;
                                        activeSensorsCam1Button.IsVisible = true;
                                        break;
                                }
                            }
                            // Runs for both answers, so the arrow, label and picker follow the
                            // stored mode, and the owner's menu is rebuilt.
                            SetCam1SensorLayout();
                            BuildMenuCallback();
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
        /// Writes a new intake type as soon as it is picked, without a warning dialog.
        /// </summary>
        private void camTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // A null SelectedItem makes item.ID throw here, and the catch only logs it.
                    var item = (PickerControlItem)camTypeComboBox.SelectedItem;
                    // Unlike the other handlers, the setup copy is updated before the write, and
                    // the write sends that stored value cast to a byte.
                    App.SharedConnectedDevice.SetupTableData.CamIntakeType = item.ID;

                    ThreePartWriteCallback(230, 31, (byte)App.SharedConnectedDevice.SetupTableData.CamIntakeType);

                    BuildMenuCallback();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
