/*
 * Shows a chart of four line-pressure duty curves for the connected device and lets the user
 * raise, lower or flatten the selected curve around a movable vertical cursor. The constructor
 * fills the solenoid picker from the device's solenoid count. While the page is visible, a
 * "ReloadPage" message triggers BindGraph, which rebuilds series 0–3 from the shared setup table
 * and creates the cursor in series 4 once. The tap handlers then edit the point objects of the
 * series at the solenoid picker's index, refresh the info label and await WriteGraphChange. Every
 * data method swallows its exceptions, so a failure leaves the chart and label as they were.
 */
using Infragistics.XamarinForms.Controls.Charts;
using MyApp.Models;
using MyApp.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Infragistics.XamarinForms.Controls.Charts.Series;

namespace MyApp.Views.Graphs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PressureGraphPage : ContentPage
    {
        /// <summary>
        /// Last size seen by OnSizeAllocated, kept so that UpdateLayout runs only when the size
        /// really changes.
        /// </summary>
        double width;
        double height;
        /// <summary>
        /// Invoked with "ChartsPage" when this page disappears.
        /// </summary>
        Action<string> SetActiveRealTimePageCallback;
        Action FlashWriteCallback;
        Action<byte[]> GraphWriteCallback;
        Action ExitCallback;
        Action OfflineModeCallback;

        /// <summary>
        /// Stores the callbacks and view model, then sets up the controls before any graph data is
        /// bound; the chart stays empty until a "ReloadPage" message arrives.
        /// </summary>
        public PressureGraphPage(Action flashWriteCallback, Action<byte[]> graphWriteCallback, BaseViewModel vm, Action<string> setActiveRealTimePageCallback, Action exitCallback, Action offlineModeCallback)
        {
            InitializeComponent();
            BindingContext = vm;
            SetActiveRealTimePageCallback = setActiveRealTimePageCallback;
            FlashWriteCallback = flashWriteCallback;
            GraphWriteCallback = graphWriteCallback;
            ExitCallback = exitCallback;
            OfflineModeCallback = offlineModeCallback;
            // Taken before layout, so these hold the page's unmeasured size and the first real
            // OnSizeAllocated will differ and run UpdateLayout.
            width = this.Width;
            height = this.Height;

            // The toggle's background colour is also the show-all state: BindGraph treats any
            // colour other than Transparent as "show every solenoid line".
            if (vm.ShowAllGraphLines)
                showHideImage.BackgroundColor = Color.LimeGreen;
            else
                showHideImage.BackgroundColor = Color.Transparent;

            // The tuning mode index chooses the tap behaviour in tuneUp_Tapped and
            // tuneDown_Tapped: 0 cursor point, 1 all points, 2 cursor and left, 3 cursor and
            // right, 4 copy the cursor's Y to all points.
            tuningModePicker.SelectedIndex = vm.GraphTuningModeIndex;

            List<PickerControlItem> items = new List<PickerControlItem>();

            // The number of entries equals the solenoid count, capped at four, so a picker
            // position lines up with chart series index 0–3.
            if (App.SharedConnectedDevice.SetupTableData.NumberOfShiftSolenoids == 1)
            {
                items.Add(new PickerControlItem((short)1, "Duty Solenoid 1"));
            }
            else if (App.SharedConnectedDevice.SetupTableData.NumberOfShiftSolenoids == 2)
            {
                items.Add(new PickerControlItem((short)1, "Duty Solenoid 1"));
                items.Add(new PickerControlItem((short)2, "Duty Solenoid 2"));
            }
            else if (App.SharedConnectedDevice.SetupTableData.NumberOfShiftSolenoids == 3)
            {
                items.Add(new PickerControlItem((short)1, "Duty Solenoid 1"));
                items.Add(new PickerControlItem((short)2, "Duty Solenoid 2"));
                items.Add(new PickerControlItem((short)3, "Duty Solenoid 3"));
            }
            else if (App.SharedConnectedDevice.SetupTableData.NumberOfShiftSolenoids >= 4)
            {
                items.Add(new PickerControlItem((short)1, "Duty Solenoid 1"));
                items.Add(new PickerControlItem((short)2, "Duty Solenoid 2"));
                items.Add(new PickerControlItem((short)3, "Duty Solenoid 3"));
                items.Add(new PickerControlItem((short)3, "Duty Solenoid 4"));
            }

            // Items are shown by their Description, and SelectedItem is bound to the "ID" path of
            // the page's binding context.
            solenoidPicker.ItemDisplayBinding = new Binding("Description");
            solenoidPicker.SetBinding(Picker.SelectedItemProperty, "ID");
            solenoidPicker.ItemsSource = items;

            // Selects the first solenoid, so the selected index starts at 0 and series 0 is the
            // one edited first.
            solenoidPicker.SelectedItem = items[0];

            // Yellow on a dark theme and black otherwise keeps the X-axis line visible against the
            // background.
            if (Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                XAxis.Stroke = new Infragistics.XamarinForms.SolidColorBrush(Color.Yellow);
            }
            else
            {
                XAxis.Stroke = new Infragistics.XamarinForms.SolidColorBrush(Color.Black);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The subscription lives only while the page is shown; BindGraph touches controls, so
            // it is marshalled onto the main thread.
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
            // Tells the owner which real-time page is active before dropping the reload
            // subscription, so later "ReloadPage" messages no longer rebuild this chart.
            SetActiveRealTimePageCallback("ChartsPage");
            MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // OnSizeAllocated can fire repeatedly with the same size; the comparison skips those
            // repeats.
            if (this.width != width || this.height != height)
            {
                this.width = width;
                this.height = height;
                UpdateLayout();
            }
        }

        void UpdateLayout()
        {
            // Landscape shows the horizontal grid and stops the rotate hint; portrait shows the
            // vertical grid and plays the animation.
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
        /// Rebuilds series 0–3 from the setup table's four pressure arrays, choosing which lines
        /// get data from the show-all toggle, the solenoid count and the selected solenoid. Series
        /// 4, the adjustment cursor, is created only when it has no data yet.
        /// </summary>
        void BindGraph()
        {
            try
            {
                List<ChartDataPoint> points = new List<ChartDataPoint>();
                List<ChartDataPoint> points2 = new List<ChartDataPoint>();
                List<ChartDataPoint> points3 = new List<ChartDataPoint>();
                List<ChartDataPoint> points4 = new List<ChartDataPoint>();

                // Detaches the old lists first, so each series is bound again to a freshly built
                // list below.
                chart.Series[0].ItemsSource = null;
                chart.Series[1].ItemsSource = null;
                chart.Series[2].ItemsSource = null;
                chart.Series[3].ItemsSource = null;

                bool showDataSolenoid1 = false;
                bool showDataSolenoid2 = false;
                bool showDataSolenoid3 = false;
                bool showDataSolenoid4 = false;

                // With show-all on, each line up to the solenoid count is enabled. A count above
                // four matches no branch and keeps all four lines on from the defaults just above.
                if (showHideImage.BackgroundColor != Color.Transparent)
                {
                    showDataSolenoid1 = true;
                    showDataSolenoid2 = true;
                    showDataSolenoid3 = true;
                    showDataSolenoid4 = true;

                    if (App.SharedConnectedDevice.SetupTableData.NumberOfShiftSolenoids == 1)
                    {
                        showDataSolenoid1 = true;
                        showDataSolenoid2 = false;
                        showDataSolenoid3 = false;
                        showDataSolenoid4 = false;
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.NumberOfShiftSolenoids == 2)
                    {
                        showDataSolenoid1 = true;
                        showDataSolenoid2 = true;
                        showDataSolenoid3 = false;
                        showDataSolenoid4 = false;
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.NumberOfShiftSolenoids == 3)
                    {
                        showDataSolenoid1 = true;
                        showDataSolenoid2 = true;
                        showDataSolenoid3 = true;
                        showDataSolenoid4 = false;
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.NumberOfShiftSolenoids == 4)
                    {
                        showDataSolenoid1 = true;
                        showDataSolenoid2 = true;
                        showDataSolenoid3 = true;
                        showDataSolenoid4 = true;
                    }
                }

                // The selected solenoid's line is always shown, even when show-all is off, and its
                // colour is applied to the info label and the axis titles.
                switch (solenoidPicker.SelectedIndex)
                {
                    case 0:
                        showDataSolenoid1 = true;
                        infoLabel.TextColor = Color.Blue;
                        YAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Blue);
                        XAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Blue);
                        break;
                    case 1:
                        showDataSolenoid2 = true;
                        infoLabel.TextColor = Color.Orange;
                        YAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Orange);
                        XAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Orange);
                        break;
                    case 2:
                        showDataSolenoid3 = true;
                        infoLabel.TextColor = Color.Green;
                        YAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Green);
                        XAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Green);
                        break;
                    case 3:
                        showDataSolenoid4 = true;
                        infoLabel.TextColor = Color.Green;
                        YAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Red);
                        XAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Red);
                        break;
                }

                // Each array value becomes one point, with X stepping by 2 from 0: values 10, 20,
                // 30 give (0,10), (2,20), (4,30).
                int xVal = 0;

                if (showDataSolenoid1)
                {
                    foreach (var num in App.SharedConnectedDevice.SetupTableData.LinePressureOneGraphData)
                    {
                        points.Add(new ChartDataPoint(xVal, Convert.ToDouble(num)));
                        xVal += (2);
                    }
                }

                xVal = 0;

                if (showDataSolenoid2)
                {
                    foreach (var num in App.SharedConnectedDevice.SetupTableData.LinePressureTwoGraphData)
                    {
                        points2.Add(new ChartDataPoint(xVal, Convert.ToDouble(num)));
                        xVal += (2);
                    }
                }

                xVal = 0;

                if (showDataSolenoid3)
                {
                    foreach (var num in App.SharedConnectedDevice.SetupTableData.LinePressureThreeGraphData)
                    {
                        points3.Add(new ChartDataPoint(xVal, Convert.ToDouble(num)));
                        xVal += (2);
                    }
                }

                xVal = 0;

                if (showDataSolenoid4)
                {
                    foreach (var num in App.SharedConnectedDevice.SetupTableData.LinePressureFourGraphData)
                    {
                        points4.Add(new ChartDataPoint(xVal, Convert.ToDouble(num)));
                        xVal += 2;
                    }
                }

                // Lines that are not shown get empty lists rather than null, so SetGraphInfoLabel
                // and the tap handlers can still cast them.
                chart.Series[0].ItemsSource = points;
                chart.Series[1].ItemsSource = points2;
                chart.Series[2].ItemsSource = points3;
                chart.Series[3].ItemsSource = points4;

                // The cursor is a vertical two-point line at the X-axis minimum, spanning the
                // Y-axis range. Because it is built only while null, reloads keep the position the
                // user moved it to.
                if (chart.Series[4].ItemsSource == null)
                {
                    List<ChartDataPoint> points5 = new List<ChartDataPoint>();
                    points5.Add(new ChartDataPoint(((NumericXAxis)chart.Axes[0]).MinimumValue, ((NumericYAxis)chart.Axes[1]).MinimumValue));
                    points5.Add(new ChartDataPoint(((NumericXAxis)chart.Axes[0]).MinimumValue, ((NumericYAxis)chart.Axes[1]).MaximumValue));
                    chart.Series[4].ItemsSource = points5;
                }

                // Refreshes the readout for the selected line at the current cursor position.
                SetGraphInfoLabel();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Shows the selected line's value at the cursor, read from the chart's current lists
        /// rather than from the setup table.
        /// </summary>
        public void SetGraphInfoLabel()
        {
            try
            {
                int seriesIndex = solenoidPicker.SelectedIndex;

                List<ChartDataPoint> graphData = ((List<ChartDataPoint>)chart.Series[seriesIndex].ItemsSource);
                List<ChartDataPoint> adjustmentPoints = ((List<ChartDataPoint>)chart.Series[4].ItemsSource);

                // Takes the first point at or right of the cursor, so a cursor between points
                // reads the next point. With no such point, First throws and the label keeps its
                // old text.
                var match = graphData.First(x => x.X >= adjustmentPoints[0].X);

                // The values are joined to "%" before formatting, so the format string receives a
                // string and the numbers appear in default double form, for example "TPS: 10%;
                // Duty Cycle: 35.5%".
                infoLabel.Text = "TPS: " + String.Format("{0:t}", match.X + "%") + ";" + " Duty Cycle: " + String.Format("{0:t}", match.Y + "%");
            }
            catch
            {

            }
        }

        /// <summary>
        /// Raises the selected line by one unit, following the tuning mode, and clamps each point
        /// at the Y-axis maximum. It changes the ChartDataPoint objects in place before rebinding,
        /// refreshing the label and awaiting WriteGraphChange.
        /// </summary>
        async void tuneUp_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                int seriesIndex = solenoidPicker.SelectedIndex;
                double tuneIncrement = 1;
                int tuningMode = tuningModePicker.SelectedIndex;
                // The cursor's X is read from its first point; both cursor points share the same
                // X.
                double adjustmentPointX = ((List<ChartDataPoint>)chart.Series[4].ItemsSource)[0].X;
                double maxY = ((NumericYAxis)chart.Axes[1]).MaximumValue;

                List<ChartDataPoint> graphData = ((List<ChartDataPoint>)chart.Series[seriesIndex].ItemsSource);

                switch (tuningMode)
                {
                    // Mode 1 shifts the whole curve. With a maximum of 100, a point at 99.5
                    // becomes 100 rather than 100.5.
                    case 1:
                        foreach (var p in graphData)
                        {
                            if (p.Y + tuneIncrement <= maxY)
                                p.Y = p.Y + tuneIncrement;
                            else
                                p.Y = maxY;
                        }
                        break;

                    // Mode 2 affects every point at or left of the cursor; mode 3 affects every
                    // point at or right of it, and the cursor point falls in both ranges.
                    case 2:
                        foreach (var p in graphData)
                        {
                            if (p.X <= adjustmentPointX)
                            {
                                if (p.Y + tuneIncrement <= maxY)
                                    p.Y = p.Y + tuneIncrement;
                                else
                                    p.Y = maxY;
                            }
                        }
                        break;

                    case 3:
                        foreach (var p in graphData)
                        {
                            if (p.X >= adjustmentPointX)
                            {
                                if (p.Y + tuneIncrement <= maxY)
                                    p.Y = p.Y + tuneIncrement;
                                else
                                    p.Y = maxY;
                            }
                        }
                        break;

                    // Mode 0 needs an exact X match and changes only the first such point. A
                    // cursor left between points, such as one at an axis minimum that is not a
                    // data X, changes nothing.
                    case 0:
                        foreach (var p in graphData)
                        {
                            if (p.X == adjustmentPointX)
                            {
                                if (p.Y + tuneIncrement <= maxY)
                                    p.Y = p.Y + tuneIncrement;
                                else
                                    p.Y = maxY;
                                break;
                            }
                        }
                        break;

                    // Mode 4 applies no increment: it copies the cursor point's Y onto every
                    // point, which flattens the curve at that level.
                    case 4:
                        foreach (var point in graphData)
                        {
                            if (point.X == adjustmentPointX)
                            {
                                foreach (var pointy in graphData)
                                {
                                    pointy.Y = point.Y;
                                }
                                break;
                            }
                        }
                        break;
                }

                // Reassigns the same list, whose points were already changed in place, as the
                // series source.
                chart.Series[seriesIndex].ItemsSource = graphData;
                SetGraphInfoLabel();
                // The edit is written only after the chart and label have been updated.
                await WriteGraphChange();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Mirrors tuneUp_Tapped with the same five modes, but lowers by one unit and clamps at the
        /// Y-axis minimum; for example, a point at 0.4 with a minimum of 0 becomes 0.
        /// </summary>
        async void tuneDown_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                int seriesIndex = solenoidPicker.SelectedIndex;
                double tuneIncrement = 1;
                int tuningMode = tuningModePicker.SelectedIndex;
                double adjustmentPointX = ((List<ChartDataPoint>)chart.Series[4].ItemsSource)[0].X;
                double minY = ((NumericYAxis)chart.Axes[1]).MinimumValue;

                List<ChartDataPoint> graphData = ((List<ChartDataPoint>)chart.Series[seriesIndex].ItemsSource);

                switch (tuningMode)
                {
                    case 1:
                        foreach (var p in graphData)
                        {
                            if (p.Y - tuneIncrement >= minY)
                                p.Y = p.Y - tuneIncrement;
                            else
                                p.Y = minY;
                        }
                        break;

                    case 2:
                        foreach (var p in graphData)
                        {
                            if (p.X <= adjustmentPointX)
                            {
                                if (p.Y - tuneIncrement >= minY)
                                    p.Y = p.Y - tuneIncrement;
                                else
                                    p.Y = minY;
                            }
                        }
                        break;

                    case 3:
                        foreach (var p in graphData)
                        {
                            if (p.X >= adjustmentPointX)
                            {
                                if (p.Y - tuneIncrement >= minY)
                                    p.Y = p.Y - tuneIncrement;
                                else
                                    p.Y = minY;
                            }
                        }
                        break;

                    case 0:
                        foreach (var p in graphData)
                        {
                            if (p.X == adjustmentPointX)
                            {
                                if (p.Y - tuneIncrement >= minY)
                                    p.Y = p.Y - tuneIncrement;
                                else
                                    p.Y = minY;
                                break;
                            }
                        }
                        break;

                    // As in tuneUp_Tapped, mode 4 ignores the increment and copies the cursor
                    // point's Y onto every point.
                    case 4:
                        foreach (var point in graphData)
                        {
                            if (point.X == adjustmentPointX)
                            {
                                foreach (var pointy in graphData)
                                {
                                    pointy.Y = point.Y;
                                }
                                break;
                            }
                        }
                        break;
                }
            
                chart.Series[seriesIndex].ItemsSource = graphData;
                SetGraphInfoLabel();
                await WriteGraphChange();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Moves the cursor one data point to the left on the selected line, replacing series 4
        /// with a new vertical line.
        /// </summary>
        void tuneLeft_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                int seriesIndex = solenoidPicker.SelectedIndex;
                List<ChartDataPoint> graphData = ((List<ChartDataPoint>)chart.Series[seriesIndex].ItemsSource);
                List<ChartDataPoint> adjustmentPoints = ((List<ChartDataPoint>)chart.Series[4].ItemsSource);
                List<ChartDataPoint> points = new List<ChartDataPoint>();

                // Find needs a point at exactly the cursor's X. When none exists, IndexOf gets
                // null and returns -1, so the check below fails and the cursor stays put.
                var match = graphData.Find(p => p.X == adjustmentPoints[0].X);

                int index = graphData.IndexOf(match);

                // Index 0 is the first point, so the cursor does not move past the left end.
                // Example: with X values 0, 2, 4 and the cursor at 4, the index is 2 and the
                // cursor moves to X 2.
                if (index >= 1)
                {
                    points.Add(new ChartDataPoint(graphData[index - 1].X, ((NumericYAxis)chart.Axes[1]).MinimumValue));
                    points.Add(new ChartDataPoint(graphData[index - 1].X, ((NumericYAxis)chart.Axes[1]).MaximumValue));

                    chart.Series[4].ItemsSource = points;

                    SetGraphInfoLabel();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Moves the cursor one data point to the right on the selected line, rebuilding series 4
        /// at the next point's X and refreshing the label.
        /// </summary>
        void tuneRight_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                int seriesIndex = solenoidPicker.SelectedIndex;
                List<ChartDataPoint> graphData = ((List<ChartDataPoint>)chart.Series[seriesIndex].ItemsSource);
                List<ChartDataPoint> adjustmentPoints = ((List<ChartDataPoint>)chart.Series[4].ItemsSource);
                List<ChartDataPoint> points = new List<ChartDataPoint>();

                var match = graphData.Find(p => p.X == adjustmentPoints[0].X);

                int index = graphData.IndexOf(match);

                if (index < graphData.Count)
                {
                    // Example: with X values 0, 2, 4 and the cursor at 2, the index is 1 and the
                    // new cursor line sits at X 4, spanning the Y-axis range.
                    points.Add(new ChartDataPoint(graphData[index + 1].X, ((NumericYAxis)chart.Axes[1]).MinimumValue));
                    points.Add(new ChartDataPoint(graphData[index + 1].X, ((NumericYAxis)chart.Axes[1]).MaximumValue));

                    chart.Series[4].ItemsSource = points;

                    SetGraphInfoLabel();
                }
            }
            catch
            {

            }
        }
    }
}
