/*
 * Shows and edits the shift settings of one gear at a time, taken from the shared connected
 * device's setup table. BindGraph reads the gear picked in the gear selector and fills the editor
 * controls from that gear's stored data. It then hands the data to BindGearShiftChart, which draws
 * downshift, upshift and lockup lines on three scatter-line series and rebuilds the tune-point
 * picker. Editing the shift time sends the new value through the injected three-part write
 * callback and then updates the stored copy, while loadCompleted and blockChanging stop value
 * changes made by the page itself from being sent. A "ReloadPage" message, subscribed only while
 * the page is showing, rebinds on the main thread, and size changes swap between the landscape and
 * portrait grids.
 */
using System;
using System.Collections.Generic;
using Infragistics.XamarinForms.Controls.Charts;
using MyApp.ViewModels;
using Xamarin.Forms;


namespace MyApp.Views.Graphs
{
    public partial class GearShiftProfileGraphPage : ContentPage
    {
        /// <summary>
        /// Last size seen by OnSizeAllocated. UpdateLayout reads it, and the size handler compares
        /// against it so the layout is only redone when the size actually changes.
        /// </summary>
        private double width = 0;
        private double height = 0;

        /// <summary>
        /// Called with "ChartsPage" whenever the page disappears.
        /// </summary>
        private Action<string> SetActiveRealTimePageCallback;
        private Action FlashWriteCallback;
        /// <summary>
        /// Receives three bytes and a flag. ThreePartWrite is the only caller shown, and it always
        /// passes false as the flag.
        /// </summary>
        private Action<byte, byte, byte, bool> ThreePartWriteCallbackCallback;
        /// <summary>
        /// Stays false until the constructor has finished its first BindGraph. Both value-changed
        /// handlers do nothing while it is false, so filling the controls during construction sends
        /// nothing to the device.
        /// </summary>
        private bool loadCompleted = false;
        /// <summary>
        /// Set only around the rebind that follows a gear change, so the shift-time handler ignores
        /// the control values that rebind writes.
        /// </summary>
        private bool blockChanging = false;
        /// <summary>
        /// Updated by BindGearShiftChart to the gear number it last drew.
        /// </summary>
        private int selectedGearNo = 1;
        private Action ExitCallback;
        private Action OfflineModeCallback;

        /// <summary>
        /// The callbacks are stored here before BindGraph runs, and loadCompleted is set last, so
        /// no write can start while the controls are being filled.
        /// </summary>
        public GearShiftProfileGraphPage(Action flashWriteCallback, Action<byte, byte, byte, bool> threepartWriteCallback, BaseViewModel vm, Action<string> setActiveRealTimePageCallback, Action exitCallback, Action offlineModeCallback)
        {
            InitializeComponent();

            BindingContext = vm;
            SetActiveRealTimePageCallback = setActiveRealTimePageCallback;
            FlashWriteCallback = flashWriteCallback;
            ThreePartWriteCallbackCallback = threepartWriteCallback;
            ExitCallback = exitCallback;
            OfflineModeCallback = offlineModeCallback;
          
            // Read before any layout has taken place, so these values differ from the first real
            // size passed to OnSizeAllocated, and that call then runs UpdateLayout.
            width = Width;
            height = Height;

            // Runs while loadCompleted is still false, so setting the control values here does not
            // trigger device writes from the change handlers.
            BindGraph();

            // The axis stroke is picked once, from the theme in effect when the page is built:
            // yellow for the dark theme and black for any other.
            if (Application.Current.RequestedTheme == OSAppTheme.Dark) { 
                XAxis.Stroke = new Infragistics.XamarinForms.SolidColorBrush(Xamarin.Forms.Color.Yellow);
            }
            else { 
                XAxis.Stroke = new Infragistics.XamarinForms.SolidColorBrush(Xamarin.Forms.Color.Black);
            }
            loadCompleted = true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The handler accepts messages from any sender with any argument. It always rebinds on
            // the main thread, because the message may be sent from a background thread and
            // BindGraph touches controls.
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    BindGraph();
                });
            });
        }

        protected override void OnDisappearing()
        {
            // Runs on every disappearance, before the ReloadPage subscription is dropped, so
            // reloads stop while the page is hidden and resume when OnAppearing subscribes again.
            SetActiveRealTimePageCallback.Invoke("ChartsPage");
            MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");
        }

        /// <summary>
        /// The parameters shadow the fields, so the fields are reached through this.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // check if the width really changed because OnSizeAllocated can be called unnecessarily
            if (this.width != width || this.height != height)
            {
                this.width = width;
                this.height = height;
                UpdateLayout();
            }
        }

        void UpdateLayout()
        {
            // Wider than tall shows the horizontal grid and stops the rotate-device animation. A
            // square or taller size takes the else branch, which shows the vertical grid with the
            // animation playing.
            if (width > height)
            {
                horizontalGridView.IsVisible = true;
                verticalGridView.IsVisible = false;
                rotateDeviceImage.IsAnimationPlaying = false;
            }
            else
            {
                horizontalGridView.IsVisible = false;
                verticalGridView.IsVisible = true;
                rotateDeviceImage.IsAnimationPlaying = true;
            }
        }

        /// <summary>
        /// Copies one gear's stored settings into the controls and redraws the chart. An exception
        /// at any step ends the method quietly, and controls already set keep their new values.
        /// </summary>
        private void BindGraph()
        {
            try
            {
                // The range is -100 to 100 because the stored pressure percentage is shown with
                // 100 subtracted below, so stored values from 0 to 200 fit.
                gearPressurePercentageNumericUpDown.Minimum = -100;
                gearPressurePercentageNumericUpDown.Maximum = 100;
                ((NumericXAxis)chart.Axes[0]).MaximumValue = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.EngineMaxRPM);

                // The selector value is cast to int, so a fractional value is truncated. A value
                // outside 1 to 10 matches no case, and neither the controls nor the chart change.
                switch ((int)transmissionGraphGearNumericUpDown.Value)
                {
                    case 1:
                        {
                            gearLockCheckbox.IsChecked = App.SharedConnectedDevice.SetupTableData.Gear1Data.LockupEnabled;
                            gearSpeedNumericUpDown.Value = (double)App.SharedConnectedDevice.SetupTableData.Gear1Data.GearDownSpeed;
                            kickDownSpeedNumericUpDown.Value = (double)App.SharedConnectedDevice.SetupTableData.Gear1Data.KickDownSpeed;
                            // Shown as an offset from 100: a stored 100 displays as 0, 130 as 30
                            // and 0 as -100.
                            gearPressurePercentageNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.Gear1Data.GearPressurePercentage - 100;
                            // Stored in tenths: a stored 25 displays as 2.5. The shift-time
                            // handler compares against this same division, so rebinding an
                            // unchanged value causes no write.
                            gearShiftTimeNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.Gear1Data.GearShiftTime) / 10;
                            // Each case passes its own gear number and that gear's data. The chart
                            // and tune-point list therefore follow the same gear as the controls.
                            BindGearShiftChart(1, App.SharedConnectedDevice.SetupTableData.Gear1Data);
                        }
                        break;
                    case 2:
                        {
                            gearLockCheckbox.IsChecked = App.SharedConnectedDevice.SetupTableData.Gear2Data.LockupEnabled;
                            gearSpeedNumericUpDown.Value = (double)App.SharedConnectedDevice.SetupTableData.Gear2Data.GearDownSpeed;
                            kickDownSpeedNumericUpDown.Value = (double)App.SharedConnectedDevice.SetupTableData.Gear2Data.KickDownSpeed;
                            gearPressurePercentageNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.Gear2Data.GearPressurePercentage - 100;
                            gearShiftTimeNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.Gear2Data.GearShiftTime) / 10;
                            BindGearShiftChart(2, App.SharedConnectedDevice.SetupTableData.Gear2Data);
                        }
                        break;
                    case 3:
                        {
                            gearLockCheckbox.IsChecked = App.SharedConnectedDevice.SetupTableData.Gear3Data.LockupEnabled;
                            gearSpeedNumericUpDown.Value = (double)App.SharedConnectedDevice.SetupTableData.Gear3Data.GearDownSpeed;
                            kickDownSpeedNumericUpDown.Value = (double)App.SharedConnectedDevice.SetupTableData.Gear3Data.KickDownSpeed;
                            gearPressurePercentageNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.Gear3Data.GearPressurePercentage - 100;
                            gearShiftTimeNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.Gear3Data.GearShiftTime) / 10;
                            BindGearShiftChart(3, App.SharedConnectedDevice.SetupTableData.Gear3Data);
                        }
                        break;
                    case 4:
                        {
                            gearLockCheckbox.IsChecked = App.SharedConnectedDevice.SetupTableData.Gear4Data.LockupEnabled;
                            gearSpeedNumericUpDown.Value = (double)App.SharedConnectedDevice.SetupTableData.Gear4Data.GearDownSpeed;
                            kickDownSpeedNumericUpDown.Value = (double)App.SharedConnectedDevice.SetupTableData.Gear4Data.KickDownSpeed;
                            gearPressurePercentageNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.Gear4Data.GearPressurePercentage - 100;
                            gearShiftTimeNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.Gear4Data.GearShiftTime) / 10;
                            BindGearShiftChart(4, App.SharedConnectedDevice.SetupTableData.Gear4Data);
                        }
                        break;
                    case 5:
                        {
                            gearLockCheckbox.IsChecked = App.SharedConnectedDevice.SetupTableData.Gear5Data.LockupEnabled;
                            gearSpeedNumericUpDown.Value = (double)App.SharedConnectedDevice.SetupTableData.Gear5Data.GearDownSpeed;
                            kickDownSpeedNumericUpDown.Value = (double)App.SharedConnectedDevice.SetupTableData.Gear5Data.KickDownSpeed;
                            gearPressurePercentageNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.Gear5Data.GearPressurePercentage - 100;
                            gearShiftTimeNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.Gear5Data.GearShiftTime) / 10;
                            BindGearShiftChart(5, App.SharedConnectedDevice.SetupTableData.Gear5Data);
                        }
                        break;
                    case 6:
                        {
                            gearLockCheckbox.IsChecked = App.SharedConnectedDevice.SetupTableData.Gear6Data.LockupEnabled;
                            gearSpeedNumericUpDown.Value = (double)App.SharedConnectedDevice.SetupTableData.Gear6Data.GearDownSpeed;
                            kickDownSpeedNumericUpDown.Value = (double)App.SharedConnectedDevice.SetupTableData.Gear6Data.KickDownSpeed;
                            gearPressurePercentageNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.Gear6Data.GearPressurePercentage - 100;
                            gearShiftTimeNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.Gear6Data.GearShiftTime) / 10;
                            BindGearShiftChart(6, App.SharedConnectedDevice.SetupTableData.Gear6Data);
                        }
                        break;
                    case 7:
                        {
                            gearLockCheckbox.IsChecked = App.SharedConnectedDevice.SetupTableData.Gear7Data.LockupEnabled;
                            gearSpeedNumericUpDown.Value = (double)App.SharedConnectedDevice.SetupTableData.Gear7Data.GearDownSpeed;
                            kickDownSpeedNumericUpDown.Value = (double)App.SharedConnectedDevice.SetupTableData.Gear7Data.KickDownSpeed;
                            gearPressurePercentageNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.Gear7Data.GearPressurePercentage - 100;
                            gearShiftTimeNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.Gear7Data.GearShiftTime) / 10;
                            BindGearShiftChart(7, App.SharedConnectedDevice.SetupTableData.Gear7Data);
                        }
                        break;
                    case 8:
                        {
                            gearLockCheckbox.IsChecked = App.SharedConnectedDevice.SetupTableData.Gear8Data.LockupEnabled;
                            gearSpeedNumericUpDown.Value = (double)App.SharedConnectedDevice.SetupTableData.Gear8Data.GearDownSpeed;
                            kickDownSpeedNumericUpDown.Value = (double)App.SharedConnectedDevice.SetupTableData.Gear8Data.KickDownSpeed;
                            gearPressurePercentageNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.Gear8Data.GearPressurePercentage - 100;
                            gearShiftTimeNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.Gear8Data.GearShiftTime) / 10;
                            BindGearShiftChart(8, App.SharedConnectedDevice.SetupTableData.Gear8Data);
                        }
                        break;
                    case 9:
                        {
                            gearLockCheckbox.IsChecked = App.SharedConnectedDevice.SetupTableData.Gear9Data.LockupEnabled;
                            gearSpeedNumericUpDown.Value = (double)App.SharedConnectedDevice.SetupTableData.Gear9Data.GearDownSpeed;
                            kickDownSpeedNumericUpDown.Value = (double)App.SharedConnectedDevice.SetupTableData.Gear9Data.KickDownSpeed;
                            gearPressurePercentageNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.Gear9Data.GearPressurePercentage - 100;
                            gearShiftTimeNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.Gear9Data.GearShiftTime) / 10;
                            BindGearShiftChart(9, App.SharedConnectedDevice.SetupTableData.Gear9Data);
                        }
                        break;
                    case 10:
                        {
                            gearLockCheckbox.IsChecked = App.SharedConnectedDevice.SetupTableData.Gear10Data.LockupEnabled;
                            gearSpeedNumericUpDown.Value = (double)App.SharedConnectedDevice.SetupTableData.Gear10Data.GearDownSpeed;
                            kickDownSpeedNumericUpDown.Value = (double)App.SharedConnectedDevice.SetupTableData.Gear10Data.KickDownSpeed;
                            gearPressurePercentageNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.Gear10Data.GearPressurePercentage - 100;
                            gearShiftTimeNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.Gear10Data.GearShiftTime) / 10;
                            BindGearShiftChart(10, App.SharedConnectedDevice.SetupTableData.Gear10Data);
                        }
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rebuilds the three chart series and the tune-point picker from one gear's data. It keeps
        /// the user's picker choice when that choice is still offered.
        /// </summary>
        public void BindGearShiftChart(int gearNo, Models.GearData gd)
        {
            try
            {
                selectedGearNo = gearNo;

                currentGearGraphLabel.Text = gearNo.ToString();
                // The lists are created fresh on every call, so a series left with nothing added
                // shows an empty line.
                List<Models.ChartDataPoint> lockoutData = new List<Models.ChartDataPoint>();
                List<Models.ChartDataPoint> upshiftData = new List<Models.ChartDataPoint>();
                List<Models.ChartDataPoint> downshiftData = new List<Models.ChartDataPoint>();
                ((ScatterLineSeries)chart.Series[0]).ItemsSource = null;
                ((ScatterLineSeries)chart.Series[1]).ItemsSource = null;
                ((ScatterLineSeries)chart.Series[2]).ItemsSource = null;
                // Keeps its initial value when the picker has no items or no selection, and the
                // restore step further down is then skipped.
                string selection = "";

                if (tunePointPicker.ItemsSource != null && tunePointPicker.SelectedItem != null)
                {
                    selection = tunePointPicker.SelectedItem.ToString();
                }

                // Filled in the same order as the lines are built below: downshift labels, then
                // upshift, then lockup.
                List<string> tunePoints = new List<string>();



                // Gear 1 gets no downshift line or downshift tune points.
                if (gearNo > 1)
                {
                    // The first two points share gd.DLR and the last two share gd.DHR, so the line
                    // starts with a segment rising from -10 and ends with one reaching 110, drawn
                    // around the five tune points in between.
                    downshiftData.Add(new Models.ChartDataPoint(gd.DLR, -10));
                    downshiftData.Add(new Models.ChartDataPoint(gd.DLR, gd.DLT));
                    downshiftData.Add(new Models.ChartDataPoint(gd.DLMR, gd.DLMT));
                    downshiftData.Add(new Models.ChartDataPoint(gd.DMR, gd.DMT));
                    downshiftData.Add(new Models.ChartDataPoint(gd.DMHR, gd.DMHT));
                    downshiftData.Add(new Models.ChartDataPoint(gd.DHR, gd.DHT));
                    downshiftData.Add(new Models.ChartDataPoint(gd.DHR, 110));

                    tunePoints.Add("Downshift - Low");
                    tunePoints.Add("Downshift - Low/Medium");
                    tunePoints.Add("Downshift - Medium");
                    tunePoints.Add("Downshift - Medium/High");
                    tunePoints.Add("Downshift - High");
                }

                // The highest gear the selector allows gets no upshift line. With a maximum of 10,
                // gear 10 shows only downshift and, if enabled, lockup.
                if (gearNo < Convert.ToInt32(transmissionGraphGearNumericUpDown.Maximum))
                {
                    // Built the same way as the downshift line: gd.ULR is used for the first two
                    // points and gd.UHR for the last two, with -10 and 110 as the end values.
                    upshiftData.Add(new Models.ChartDataPoint(gd.ULR, -10));
                    upshiftData.Add(new Models.ChartDataPoint(gd.ULR, gd.ULT));
                    upshiftData.Add(new Models.ChartDataPoint(gd.ULMR, gd.ULMT));
                    upshiftData.Add(new Models.ChartDataPoint(gd.UMR, gd.UMT));
                    upshiftData.Add(new Models.ChartDataPoint(gd.UMHR, gd.UMHT));
                    upshiftData.Add(new Models.ChartDataPoint(gd.UHR, gd.UHT));
                    upshiftData.Add(new Models.ChartDataPoint(gd.UHR, 110));

                    tunePoints.Add("Upshift - Low");
                    tunePoints.Add("Upshift - Low/Medium");
                    tunePoints.Add("Upshift - Medium");
                    tunePoints.Add("Upshift - Medium/High");
                    tunePoints.Add("Upshift - High");
                }

                // Lockup points and labels are added only for gears with lockup enabled. For
                // example, gear 1 with lockup off offers just the five upshift entries.
                if (gd.LockupEnabled)
                {
                    // A two-point line from (gd.LL, 0) to (gd.LHR, gd.LHT).
                    lockoutData.Add(new Models.ChartDataPoint(gd.LL, 0));
                    lockoutData.Add(new Models.ChartDataPoint(gd.LHR, gd.LHT));

                    tunePoints.Add("Lockup - Low");
                    tunePoints.Add("Lockup - High");
                }

                // Replacing the list clears the picker's selection, which is why the earlier
                // selection was saved first.
                tunePointPicker.ItemsSource = tunePoints;

                // The old choice comes back only if the new gear offers it. For example,
                // "Downshift - Low" picked on gear 2 is dropped after moving to gear 1.
                if (selection != "" && tunePoints.Contains(selection))
                {
                    tunePointPicker.SelectedItem = selection;
                }


                ((ScatterLineSeries)chart.Series[0]).ItemsSource = downshiftData;
                ((ScatterLineSeries)chart.Series[1]).ItemsSource = upshiftData;
                ((ScatterLineSeries)chart.Series[2]).ItemsSource = lockoutData;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Convert.ToByte throws OverflowException for any value below 0 or above 255, before the
        /// callback runs. The exception reaches the caller.
        /// </summary>
        public void ThreePartWrite(int a, int b, int c)
        {
            ThreePartWriteCallbackCallback.Invoke(Convert.ToByte(a), Convert.ToByte(b), Convert.ToByte(c), false);
        }

        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            FlashWriteCallback.Invoke();
        }

        /// <summary>
        /// Toggles the tune options size on the bound view model. A value of 0 becomes 175, and any
        /// other value, 175 included, becomes 0.
        /// </summary>
        private void tuneMenu_Tapped(object sender, EventArgs e)
        {
            // The cast throws if the binding context has been replaced with something that is not
            // a BaseViewModel.
            BaseViewModel vm = (BaseViewModel)BindingContext;

            if (vm.GraphTuneOptionsSize == 0)
            {
                vm.GraphTuneOptionsSize = 175;
            }
            else
            {
                vm.GraphTuneOptionsSize = 0;
            }
        }
        private void transmissionGraphGearNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                // Changes fired during construction are ignored, because the constructor binds the
                // graph itself.
                if (loadCompleted)
                {
                    // Gear 1 hides the kick-down control and uses the "Gear up speed" label. Any
                    // gear above 1 shows the control and switches the label to "Gear down speed".
                    kickDownSpeedNumericUpDown.IsVisible = false;
                    gearUpDownLabel.Text = "Gear up speed";
                    if (transmissionGraphGearNumericUpDown.Value > 1)
                    {
                        kickDownSpeedNumericUpDown.IsVisible = true;
                        gearUpDownLabel.Text = "Gear down speed";
                    }

                    // BindGraph catches its own exceptions, so blockChanging is cleared again
                    // after the rebind. Without the flag, the shift-time control set during the
                    // rebind would be checked by its change handler as if the user had edited it.
                    blockChanging = true;
                    BindGraph();
                    blockChanging = false;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Sends an edited shift time for the selected gear and keeps the in-memory setup table in
        /// step. A gear outside 1 to 10 matches no case, and nothing is sent.
        /// </summary>
        private void gearShiftTimeNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                // The ReloadPage rebind does not set blockChanging. In that case the value
                // comparison in each case below is what stops a write for a value just loaded from
                // the table.
                if (loadCompleted && !blockChanging)
                {
                    // Each gear has its own fixed pair of leading values for ThreePartWrite. The
                    // rest of every case is identical: compare, send the value in tenths, then
                    // store it.
                    switch ((int)transmissionGraphGearNumericUpDown.Value)
                    {
                        case 1:
                            {
                                if (gearShiftTimeNumericUpDown.Value != Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.Gear1Data.GearShiftTime) / 10)
                                {
                                    // The value is sent in tenths, for example 2.5 on screen
                                    // becomes 25. Convert.ToByte in ThreePartWrite throws above
                                    // 255 and the catch below shows the error, so the stored
                                    // value is then left unchanged.
                                    ThreePartWrite(233, 18, Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10));
                                    App.SharedConnectedDevice.SetupTableData.Gear1Data.GearShiftTime = Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10);
                                }
                            }
                            break;
                        case 2:
                            {
                                if (gearShiftTimeNumericUpDown.Value != Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.Gear2Data.GearShiftTime) / 10)
                                {
                                    // Convert.ToInt32 rounds the scaled value to the nearest
                                    // integer: 1.2 on screen is sent and stored as 12.
                                    ThreePartWrite(233, 82, Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10));
                                    App.SharedConnectedDevice.SetupTableData.Gear2Data.GearShiftTime = Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10);
                                }
                            }
                            break;
                        case 3:
                            {
                                if (gearShiftTimeNumericUpDown.Value != Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.Gear3Data.GearShiftTime) / 10)
                                {
                                    ThreePartWrite(233, 146, Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10));
                                    App.SharedConnectedDevice.SetupTableData.Gear3Data.GearShiftTime = Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10);
                                }
                            }
                            break;
                        case 4:
                            {
                                if (gearShiftTimeNumericUpDown.Value != Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.Gear4Data.GearShiftTime) / 10)
                                {
                                    ThreePartWrite(233, 210, Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10));
                                    App.SharedConnectedDevice.SetupTableData.Gear4Data.GearShiftTime = Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10);
                                }
                            }
                            break;
                        case 5:
                            {
                                if (gearShiftTimeNumericUpDown.Value != Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.Gear5Data.GearShiftTime) / 10)
                                {
                                    ThreePartWrite(234, 18, Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10));
                                    App.SharedConnectedDevice.SetupTableData.Gear5Data.GearShiftTime = Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10);
                                }
                            }
                            break;
                        case 6:
                            {
                                if (gearShiftTimeNumericUpDown.Value != Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.Gear6Data.GearShiftTime) / 10)
                                {
                                    ThreePartWrite(234, 82, Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10));
                                    App.SharedConnectedDevice.SetupTableData.Gear6Data.GearShiftTime = Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10);
                                }
                            }
                            break;
                        case 7:
                            {
                                if (gearShiftTimeNumericUpDown.Value != Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.Gear7Data.GearShiftTime) / 10)
                                {
                                    ThreePartWrite(234, 146, Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10));
                                    App.SharedConnectedDevice.SetupTableData.Gear7Data.GearShiftTime = Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10);
                                }
                            }
                            break;
                        case 8:
                            {
                                if (gearShiftTimeNumericUpDown.Value != Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.Gear8Data.GearShiftTime) / 10)
                                {
                                    ThreePartWrite(234, 210, Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10));
                                    App.SharedConnectedDevice.SetupTableData.Gear8Data.GearShiftTime = Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10);
                                }
                            }
                            break;
                        case 9:
                            {
                                if (gearShiftTimeNumericUpDown.Value != Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.Gear9Data.GearShiftTime) / 10)
                                {
                                    ThreePartWrite(235, 18, Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10));
                                    App.SharedConnectedDevice.SetupTableData.Gear9Data.GearShiftTime = Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10);
                                }
                            }
                            break;
                        case 10:
                            {
                                if (gearShiftTimeNumericUpDown.Value != Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.Gear10Data.GearShiftTime) / 10)
                                {
                                    ThreePartWrite(235, 82, Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10));
                                    App.SharedConnectedDevice.SetupTableData.Gear10Data.GearShiftTime = Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10);
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // The alert is posted to the main thread and shows the exception's message, for
                // example the overflow from Convert.ToByte in ThreePartWrite.
                Device.BeginInvokeOnMainThread(() => DisplayAlert("Error", ex.Message, "OK"));
            }
        }
    }
}
