using Microsoft.AppCenter.Crashes;
using MyApp.Models;
using MyApp.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EnginePage : ContentPage
	{
        /// <summary>
        /// Page state: the last measured size, a flag that is false while buildPage runs so
        /// programmatic changes are not sent, and the callbacks supplied by the page's creator.
        /// </summary>
        private double width;
        private double height;
        private bool loadCompleted;
        private Action FlashWriteCallback;
        private Action<byte, byte, byte> ThreePartWriteCallback;
        private Action ExitCallback;
        private Action OfflineModeCallback;

        /// <summary>
        /// Initialisation
        /// </summary>
        public EnginePage(Action flashWriteCallback, Action<byte, byte, byte> threePartWriteCallback, BaseViewModel vm, Action exitCallback, Action offlineModeCallback)
		{
			try
			{
                InitializeComponent();

                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                ExitCallback = exitCallback;
                OfflineModeCallback = offlineModeCallback;

                // Current screen size
                width = this.Width;
                height = this.Height;

                // Sets the view model for this page
                this.BindingContext = vm;

                // This must come after BindingContext is set, because UpdateLayout casts the
                // BindingContext to the view model.
                UpdateLayout();

                // Queued on the main thread, so the build runs after the constructor has returned
                // and the controls exist.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Build the screen dynamically
                    buildPage();
                });
            }
            catch (Exception ex)
			{
                // A failure here is only logged. The page may be left without its callbacks or the
                // ReloadPage subscription.
                Crashes.TrackError(ex);
			}
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribe to a message to reload the tune when the user changes it
            // This only happens when we clear the tune
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) =>
            {
                // Clear the flag before rebuilding so the SelectedItem and Value assignments
                // made during the rebuild do not fire writes back to the unit.
                loadCompleted = false;

                Device.BeginInvokeOnMainThread(() =>
                {
                    // Build the screen dynamically
                    buildPage();
                });
            });
        }

        protected override void OnDisappearing()
        {
            try
            {
                // Unsubscribe from messages
                MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");
            }
            catch (Exception ex)
            {
                // Unsubscribing stops rebuilds triggered by ReloadPage while the page is not
                // shown.
                Crashes.TrackError(ex);
            }
        }

        protected override void OnSizeAllocated(double width, double height)
		{
            try
            {
                base.OnSizeAllocated(width, height);

                // OnSizeAllocated can be called repeatedly with the same size, so the columns are
                // only recalculated when the size actually changes.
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
                // This assumes the BindingContext is a BaseViewModel. A different or null context
                // throws here, and the error is logged by the catch.
                BaseViewModel vm = (BaseViewModel)this.BindingContext;

                // Update the column size/position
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
                // Default required for startup
                this.twoStrikeEngineCheckbox.IsChecked = false;

                // Only setup if the (limit) data has been downloaded
                // - With the comms error checking MIN/MAX are not fixed and not the same as they do not factor in the comms error injected
                // - So if it is value 255 and 255 it is not downloaded yet
                if (App.SharedConnectedDevice.LimitTableData.EngineTypeMin == 255 && App.SharedConnectedDevice.LimitTableData.EngineTypeMax == 255)
                {
                    this.engineTypeComboBox.IsVisible = false;
                }
                else
                {
                    // If the calligraphy settings are loaded, slot them into the combo dropdown
                    // A bit hard coded, but that's the only way we can translate the description
                    List<PickerControlItem> engineTypeList = new List<PickerControlItem>();
                    engineTypeList.Add(new PickerControlItem((short)0, "Piston Engine"));
                    engineTypeList.Add(new PickerControlItem((short)1, "Rotory Engine"));

                    // Limit the options
                    foreach (PickerControlItem item in engineTypeList)
                    {
                        if (item.ID < App.SharedConnectedDevice.LimitTableData.EngineTypeMin || item.ID > App.SharedConnectedDevice.LimitTableData.EngineTypeMax)
                        {
                            // This builds a new filtered list instead of removing from the list
                            // being looped over, so the foreach keeps walking the original items
                            // without an invalid-enumeration error. For example, with min 1 and
                            // max 1 only "Rotory Engine" (ID 1) is left.
                            engineTypeList = engineTypeList.Where(t => t.ID != item.ID).ToList();
                        }
                    }

                    this.engineTypeComboBox.ItemsSource = engineTypeList;
                    this.engineTypeComboBox.ItemDisplayBinding = new Binding("Description");
                    this.engineTypeComboBox.SetBinding(Picker.SelectedItemProperty, "ID");

                    // Find the value from the calligraphy
                    PickerControlItem currentSetting = engineTypeList.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.EngineType).FirstOrDefault();

                    // If someone tried to downgrade, do not allow the current setting to go away
                    // Auto populate without trigering the event
                    if (currentSetting != null)
                    {
                        this.engineTypeComboBox.SelectedItem = currentSetting;
                    }
                    else
                    {
                        // If the limits exclude every item, the list is empty and indexing throws.
                        // The catch logs it, loadCompleted stays false, and no later edit on this
                        // page is sent.
                        this.engineTypeComboBox.SelectedItem = engineTypeList[0];
                    }

                    // If max and min to the same then no need to allow the user to edit
                    if (App.SharedConnectedDevice.LimitTableData.EngineTypeMin == App.SharedConnectedDevice.LimitTableData.EngineTypeMax)
                    {
                        // The control is disabled but keeps showing the selected value.
                        this.engineTypeComboBox.IsEnabled = false;
                    }
                }

                // Only setup if the (limit) data has been downloaded
                // - With the comms error checking MIN/MAX are not fixed and not the same as they do not factor in the comms error injected
                // - So if it is value 255 and 255 it is not downloaded yet
                if (App.SharedConnectedDevice.LimitTableData.CylindersTypeMin == 255 && App.SharedConnectedDevice.LimitTableData.CylindersTypeMax == 255)
                {
                    this.cylindersTypeComboBox.IsVisible = false;
                }
                else
                {
                    // Update Description
                    this.cylindersTypeComboBox.ItemDisplayBinding = new Binding("Description");
                    this.cylindersTypeComboBox.SetBinding(Picker.SelectedItemProperty, "ID");

                    // If the calligraphy settings are loaded, slot them into the combo dropdown
                    // A bit hard coded, but that's the only way we can translate the description
                    if (App.SharedConnectedDevice.SetupTableData.EngineType == 0)
                    {
                        List<PickerControlItem> cylindersList = new List<PickerControlItem>();
                        // Cylinder counts skip 7, 9 and 11, so a stored count such as 7 finds no
                        // match and the first allowed item is shown instead.
                        cylindersList.Add(new PickerControlItem((short)1, "1 Cylinder"));
                        cylindersList.Add(new PickerControlItem((short)2, "2 Cylinders"));
                        cylindersList.Add(new PickerControlItem((short)3, "3 Cylinders"));
                        cylindersList.Add(new PickerControlItem((short)4, "4 Cylinders"));
                        cylindersList.Add(new PickerControlItem((short)5, "5 Cylinders"));
                        cylindersList.Add(new PickerControlItem((short)6, "6 Cylinders"));
                        cylindersList.Add(new PickerControlItem((short)8, "8 Cylinders"));
                        cylindersList.Add(new PickerControlItem((short)10, "10 Cylinders"));
                        cylindersList.Add(new PickerControlItem((short)12, "12 Cylinders"));

                        // Limit the options
                        foreach (PickerControlItem item in cylindersList)
                        {
                            if (item.ID < App.SharedConnectedDevice.LimitTableData.CylindersTypeMin || item.ID > App.SharedConnectedDevice.LimitTableData.CylindersTypeMax)
                            {
                                cylindersList = cylindersList.Where(t => t.ID != item.ID).ToList();
                            }
                        }

                        this.cylindersTypeComboBox.ItemsSource = cylindersList;

                        // Find the value from the calligraphy
                        PickerControlItem currentSetting = cylindersList.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.CylindersType).FirstOrDefault();

                        // If someone tried to downgrade, do not allow the current setting to go away
                        // Auto populate without triggerring the event
                        if (currentSetting != null)
                        {
                            this.cylindersTypeComboBox.SelectedItem = currentSetting;
                        }
                        else
                        {
                            this.cylindersTypeComboBox.SelectedItem = cylindersList[0];
                        }
                    }
                    else
                    {
                        List<PickerControlItem> rotorTypeList = new List<PickerControlItem>();
                        rotorTypeList.Add(new PickerControlItem((short)1, "1 Rotor"));
                        rotorTypeList.Add(new PickerControlItem((short)2, "2 Rotor"));
                        rotorTypeList.Add(new PickerControlItem((short)3, "3 Rotor"));
                        rotorTypeList.Add(new PickerControlItem((short)4, "4 Rotor"));
                        rotorTypeList.Add(new PickerControlItem((short)5, "5 Rotor"));
                        rotorTypeList.Add(new PickerControlItem((short)6, "6 Rotor"));
                        rotorTypeList.Add(new PickerControlItem((short)7, "7 Rotor"));
                        rotorTypeList.Add(new PickerControlItem((short)8, "8 Rotor"));
                        rotorTypeList.Add(new PickerControlItem((short)9, "9 Rotor"));
                        rotorTypeList.Add(new PickerControlItem((short)10, "10 Rotor"));
                        rotorTypeList.Add(new PickerControlItem((short)11, "11 Rotor"));
                        rotorTypeList.Add(new PickerControlItem((short)12, "12 Rotor"));

                        // Limit the options
                        foreach (PickerControlItem item in rotorTypeList)
                        {
                            if (item.ID < App.SharedConnectedDevice.LimitTableData.CylindersTypeMin || item.ID > App.SharedConnectedDevice.LimitTableData.CylindersTypeMax)
                            {
                                rotorTypeList = rotorTypeList.Where(t => t.ID != item.ID).ToList();
                            }
                        }

                        this.cylindersTypeComboBox.ItemsSource = rotorTypeList;

                        // Find the value from the calligraphy
                        PickerControlItem currentSetting = rotorTypeList.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.CylindersType).FirstOrDefault();

                        // If someone tried to downgrade, do not allow the current setting to go away
                        // Auto populate without triggerring the event
                        if (currentSetting != null)
                        {
                            this.cylindersTypeComboBox.SelectedItem = currentSetting;
                        }
                        else
                        {
                            this.cylindersTypeComboBox.SelectedItem = rotorTypeList[0];
                        }
                    }

                    // If max and min to the same then no need to allow the user to edit
                    if (App.SharedConnectedDevice.LimitTableData.CylindersTypeMin == App.SharedConnectedDevice.LimitTableData.CylindersTypeMax)
                    {
                        this.cylindersTypeComboBox.IsEnabled = false;
                    }
                }

                // Only setup if the (limit) data has been downloaded
                // - With the comms error checking MIN/MAX are not fixed and not the same as they do not factor in the comms error injected
                // - So if it is value 255 and 255 it is not downloaded yet
                if (App.SharedConnectedDevice.LimitTableData.MapSyncToothMin == 255 && App.SharedConnectedDevice.LimitTableData.MapSyncToothMax == 255)
                {
                    this.engineConfigurationMapTeethNumericUpDown.IsVisible = false;
                }
                else
                {
                    // Assign loaded value
                    this.engineConfigurationMapTeethNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.MapSyncTooth;

                    // If max and min to the same then no need to allow the user to edit
                    if (App.SharedConnectedDevice.LimitTableData.MapSyncToothMin == App.SharedConnectedDevice.LimitTableData.MapSyncToothMax)
                    {
                        // When min equals max, Minimum and Maximum are never applied. The control
                        // only shows the loaded value.
                        this.engineConfigurationMapTeethNumericUpDown.IsEnabled = false;
                    }
                    else
                    {
                        this.engineConfigurationMapTeethNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.MapSyncToothMin;
                        this.engineConfigurationMapTeethNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.MapSyncToothMax;
                    }
                }

                // Only setup if the (limit) data has been downloaded
                // - With the comms error checking MIN/MAX are not fixed and not the same as they do not factor in the comms error injected
                // - So if it is value 255 and 255 it is not downloaded yet
                if (App.SharedConnectedDevice.LimitTableData.MapScaleMin == 255 && App.SharedConnectedDevice.LimitTableData.MapScaleMax == 255)
                {
                    this.engineConfigurationMapRangeNumericUpDown.IsVisible = false;
                }
                else
                {
                    // Assign loaded value
                    this.engineConfigurationMapRangeNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.MapScale) / 10.0;

                    // If max and min to the same then no need to allow the user to edit
                    if (App.SharedConnectedDevice.LimitTableData.MapScaleMin == App.SharedConnectedDevice.LimitTableData.MapScaleMax)
                    {
                        this.engineConfigurationMapRangeNumericUpDown.IsEnabled = false;
                    }
                    else
                    {
                        this.engineConfigurationMapRangeNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.MapScaleMin;
                        this.engineConfigurationMapRangeNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.MapScaleMax;
                    }

                    // Caps the MAP sensor range at 7
                    this.setupMapSensorRange();
                }

                // Only setup if the (limit) data has been downloaded
                // - With the comms error checking MIN/MAX are not fixed and not the same as they do not factor in the comms error injected
                // - So if it is value 255 and 255 it is not downloaded yet
                if (App.SharedConnectedDevice.LimitTableData.RPMRangeMin == 255 && App.SharedConnectedDevice.LimitTableData.RPMRangeMax == 255)
                {
                    this.engineConfigurationRPMRangeNumericUpDown.IsVisible = false;
                }
                else
                {
                    // Assign loaded value
                    this.engineConfigurationRPMRangeNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.RPMRange * 100;

                    // If max and min to the same then no need to allow the user to edit
                    if (App.SharedConnectedDevice.LimitTableData.RPMRangeMin == App.SharedConnectedDevice.LimitTableData.RPMRangeMax)
                    {
                        this.engineConfigurationRPMRangeNumericUpDown.IsEnabled = false;
                    }
                    else
                    {
                        this.engineConfigurationRPMRangeNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.RPMRangeMin;
                        this.engineConfigurationRPMRangeNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.RPMRangeMax;
                    }
                }

                // Only setup if the (limit) data has been downloaded
                // - With the comms error checking MIN/MAX are not fixed and not the same as they do not factor in the comms error injected
                // - So if it is value 255 and 255 it is not downloaded yet
                if (App.SharedConnectedDevice.LimitTableData.CrankSensorTypeMin == 255 && App.SharedConnectedDevice.LimitTableData.CrankSensorTypeMax == 255)
                {
                    this.triggerTypeComboBox.IsVisible = false;
                }
                else
                {
                    // If the calligraphy settings are loaded, slot them into the combo dropdown
                    // A bit hard coded, but that's the only way we can translate the description
                    List<PickerControlItem> triggerTypeList = new List<PickerControlItem>();
                    triggerTypeList.Add(new PickerControlItem(0, "Off"));
                    triggerTypeList.Add(new PickerControlItem(1, "60-2"));
                    triggerTypeList.Add(new PickerControlItem(2, "36-2"));
                    triggerTypeList.Add(new PickerControlItem(3, "36-1"));

                    // Limit the options
                    foreach (PickerControlItem item in triggerTypeList)
                    {
                        if (item.ID < App.SharedConnectedDevice.LimitTableData.CrankSensorTypeMin || item.ID > App.SharedConnectedDevice.LimitTableData.CrankSensorTypeMax)
                        {
                            triggerTypeList = triggerTypeList.Where(t => t.ID != item.ID).ToList();
                        }
                    }

                    this.triggerTypeComboBox.ItemsSource = triggerTypeList;

                    // Update Description
                    this.triggerTypeComboBox.ItemDisplayBinding = new Binding("Description");
                    this.triggerTypeComboBox.SetBinding(Picker.SelectedItemProperty, "ID");

                    // Find the value from the calligraphy
                    PickerControlItem currentSetting = triggerTypeList.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.CrankSensorType).FirstOrDefault();

                    // If someone tried to downgrade, do not allow the current setting to go away
                    // Auto populate without triggerring the event
                    if (currentSetting != null)
                    {
                        this.triggerTypeComboBox.SelectedItem = currentSetting;
                    }
                    else
                    {
                        this.triggerTypeComboBox.SelectedItem = triggerTypeList[0];
                    }

                    // If max and min to the same then no need to allow the user to edit
                    if (App.SharedConnectedDevice.LimitTableData.CrankSensorTypeMin == App.SharedConnectedDevice.LimitTableData.CrankSensorTypeMax)
                    {
                        this.triggerTypeComboBox.IsEnabled = false;
                    }
                }

                // Only setup if the (limit) data has been downloaded
                // - With the comms error checking MIN/MAX are not fixed and not the same as they do not factor in the comms error injected
                // - So if it is value 255 and 255 it is not downloaded yet
                if (App.SharedConnectedDevice.LimitTableData.TwoStrokeEngineMin == 255 && App.SharedConnectedDevice.LimitTableData.TwoStrokeEngineMax == 255)
                {
                    this.twoStrikeEngineCheckbox.IsVisible = false;
                }
                else
                {
                    // Assign loaded value
                    this.twoStrikeEngineCheckbox.IsChecked = App.SharedConnectedDevice.SetupTableData.TwoStrokeEngine;

                    // If max and min to the same then no need to allow the user to edit
                    if (App.SharedConnectedDevice.LimitTableData.TwoStrokeEngineMin == App.SharedConnectedDevice.LimitTableData.TwoStrokeEngineMax)
                    {
                        this.twoStrikeEngineCheckbox.IsEnabled = false;
                    }
                }

                // Only setup if the (limit) data has been downloaded
                // - With the comms error checking MIN/MAX are not fixed and not the same as they do not factor in the comms error injected
                // - So if it is value 255 and 255 it is not downloaded yet
                if (App.SharedConnectedDevice.LimitTableData.EngineShutdownTypeMin == 255 && App.SharedConnectedDevice.LimitTableData.EngineShutdownTypeMax == 255)
                {
                    this.engineShutdownTypeComboBox.IsVisible = false;
                }
                else
                {
                    List<PickerControlItem> engineShutdownTypeList = new List<PickerControlItem>();
                    engineShutdownTypeList.Add(new PickerControlItem((short)0, "Fuel First"));
                    engineShutdownTypeList.Add(new PickerControlItem((short)1, "Fuel & Spark"));

                    // Limit the options
                    foreach (PickerControlItem item in engineShutdownTypeList)
                    {
                        if (item.ID < App.SharedConnectedDevice.LimitTableData.EngineShutdownTypeMin || item.ID > App.SharedConnectedDevice.LimitTableData.EngineShutdownTypeMax)
                        {
                            engineShutdownTypeList = engineShutdownTypeList.Where(t => t.ID != item.ID).ToList();
                        }
                    }

                    this.engineShutdownTypeComboBox.ItemsSource = engineShutdownTypeList;
                    this.engineShutdownTypeComboBox.ItemDisplayBinding = new Binding("Description");
                    this.engineShutdownTypeComboBox.SetBinding(Picker.SelectedItemProperty, "ID");

                    // Find the value from the calligraphy
                    PickerControlItem currentSetting = engineShutdownTypeList.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.EngineShutdownType).FirstOrDefault();

                    // If someone tried to downgrade, do not allow the current setting to go away
                    // Auto populate without triggerring the event
                    if (currentSetting != null)
                    {
                        this.engineShutdownTypeComboBox.SelectedItem = currentSetting;
                    }
                    else
                    {
                        this.engineShutdownTypeComboBox.SelectedItem = engineShutdownTypeList[0];
                    }

                    // If max and min to the same then no need to allow the user to edit
                    if (App.SharedConnectedDevice.LimitTableData.EngineShutdownTypeMin == App.SharedConnectedDevice.LimitTableData.EngineShutdownTypeMax)
                    {
                        this.engineShutdownTypeComboBox.IsEnabled = false;
                    }
                }

                // Once the values are setup, ok to allow event changes
                loadCompleted = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Caps the MAP sensor range at 7
        /// </summary>
        public void setupMapSensorRange()
		{
            try
            {
                // A minimum of exactly 7 leaves no room below the cap, so editing is turned off.
                if (this.engineConfigurationMapRangeNumericUpDown.Minimum == Convert.ToDouble(7))
                {
                    this.engineConfigurationMapRangeNumericUpDown.IsEnabled = false;
                }
                else
                {
                    this.engineConfigurationMapRangeNumericUpDown.IsEnabled = true;
                    // This replaces the Maximum taken from the limit table, so a limit maximum
                    // above 7 is never reachable.
                    this.engineConfigurationMapRangeNumericUpDown.Maximum = Convert.ToDouble(7);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            // Called without a try block, so an exception from the callback is not caught on this
            // page.
            FlashWriteCallback();
        }

        private void cylindersTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Abort if screen not loaded yet
                if (loadCompleted)
                {
                    PickerControlItem calligraphyOption = (PickerControlItem)this.cylindersTypeComboBox.SelectedItem;

                    // Update the app
                    App.SharedConnectedDevice.SetupTableData.CylindersType = calligraphyOption.ID;

                    // Send to ECU
                    ThreePartWriteCallback(230, 80, (byte)App.SharedConnectedDevice.SetupTableData.CylindersType);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void engineShutdownTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Abort if screen not loaded yet
                if (loadCompleted)
                {
                    PickerControlItem calligraphyOption = (PickerControlItem)this.engineShutdownTypeComboBox.SelectedItem;

                    // Update the app
                    App.SharedConnectedDevice.SetupTableData.EngineShutdownType = calligraphyOption.ID;

                    // Send to ECU
                    ThreePartWriteCallback(230, 85, (byte)App.SharedConnectedDevice.SetupTableData.EngineShutdownType);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void triggerTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Abort if screen not loaded yet
                if (loadCompleted)
                {
                    PickerControlItem calligraphyOption = (PickerControlItem)this.triggerTypeComboBox.SelectedItem;

                    // Update the app
                    App.SharedConnectedDevice.SetupTableData.CrankSensorType = calligraphyOption.ID;

                    // Send to ECU
                    ThreePartWriteCallback(230, 159, (byte)App.SharedConnectedDevice.SetupTableData.CrankSensorType);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void twoStrikeEngineCheckbox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                // Abort if screen not loaded yet
                if (loadCompleted)
                {
                    // Send to ECU
                    ThreePartWriteCallback(230, 49, Convert.ToByte(this.twoStrikeEngineCheckbox.IsChecked));

                    // Update the app
                    App.SharedConnectedDevice.SetupTableData.TwoStrokeEngine = this.twoStrikeEngineCheckbox.IsChecked;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void engineConfigurationMapTeethNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                // Abort if screen not loaded yet
                if (loadCompleted)
                {
                    // Update the app
                    App.SharedConnectedDevice.SetupTableData.MapSyncTooth = Convert.ToInt32(this.engineConfigurationMapTeethNumericUpDown.Value);

                    // Send to ECU
                    ThreePartWriteCallback(230, 100, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.MapSyncTooth));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
