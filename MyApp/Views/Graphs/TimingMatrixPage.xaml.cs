/*
 * Shows a connected device's timing matrix as a chart of lines and lets the user switch matrix
 * size, focus line and display options. The constructor stores the owner's callbacks, copies
 * view-model flags into control states, and queues buildPage on the main thread. buildPage reads
 * limits and setup data from App.SharedConnectedDevice and sets the Y scale and title from the
 * tuning mode. It then calls CreateDataPoints, which turns the byte table into MatrixData, and
 * BindDataGraph. While the page is visible, a "ReloadPage" message reruns buildPage, and size
 * changes switch between landscape and portrait grids.
 */
using MyApp.Models;
using MyApp.ViewModels;
using Infragistics.XamarinForms.Controls.Charts;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MyApp.Services;
using Microsoft.AppCenter.Crashes;

namespace MyApp.Views.Graphs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimingMatrixPage : ContentPage
    {
        /// <summary>
        /// Last size seen; OnSizeAllocated compares against it so UpdateLayout runs only when the
        /// size actually changes, and UpdateLayout reads it to pick the orientation.
        /// </summary>
        double width = 0;
        double height = 0;
        /// <summary>
        /// Set by buildPage: false for tuning mode 2 and true for modes 3 and 4; other modes leave
        /// it unchanged.
        /// </summary>
        bool IsTpsMatrix = true;

        /// <summary>
        /// Cleared when a ReloadPage message arrives and set only at the end of a buildPage that
        /// did not throw, so a failed build leaves it false.
        /// </summary>
        private bool loadCompleted = false;

        /// <summary>
        /// Supplied by the creating code so that device writes, exit and offline handling run
        /// outside this page.
        /// </summary>
        private Action FlashWriteCallback;
        private Action<byte, byte, byte> ThreePartWriteCallback;
        private Action ExitCallback;
        private Action OfflineModeCallback;
        private Action<byte[]> GraphWriteCallback;

        /// <summary>
        /// One point per matrix cell, replaced with a new list on every CreateDataPoints call.
        /// </summary>
        public List<DataPoint3D> MatrixData;

        /// <summary>
        /// Points per line and number of lines: 8 for the reduced view, 16 for the full table.
        /// </summary>
        int MatrixSize;
        /// <summary>
        /// Divisor for each raw byte; both handled tuning modes set it to 1, so plotted values
        /// equal the stored bytes.
        /// </summary>
        int MultiplyDivide;
        double MaxCellValue;
        /// <summary>
        /// For MAP mode this is the map scale in tenths, e.g. MapScale 2500 gives 250; for TPS
        /// modes it is 100.
        /// </summary>
        double MaxY;

        public TimingMatrixPage(Action flashWriteCallback, Action<byte[]> graphWriteCallback, Action<byte, byte, byte> threePartWriteCallback, BaseViewModel vm, Action exitCallback, Action offlineModeCallback)
        {
            // Any exception is reported to App Center and the page stays partly initialised
            // instead of crashing.
            try
            {
                InitializeComponent();

                FlashWriteCallback = flashWriteCallback;
                GraphWriteCallback = graphWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                ExitCallback = exitCallback;
                OfflineModeCallback = offlineModeCallback;

                // Copied before any layout pass; OnSizeAllocated later replaces these with real
                // sizes.
                width = Width;
                height = Height;
                // Must be set before UpdateLayout, which casts BindingContext to BaseViewModel.
                BindingContext = vm;

                // The highlight colours mirror view-model flags; showHideImage_Tapped later reads
                // the colour back as the current state.
                if (vm.ShowAllGraphLines) { showHideImage.BackgroundColor = Color.LimeGreen; }
                else { showHideImage.BackgroundColor = Color.Transparent; }

                if (vm.RealtimeEnabled) { realtimeEnabledImage.BackgroundColor = Color.LimeGreen; }
                else { realtimeEnabledImage.BackgroundColor = Color.Transparent; }
                // With realtime enabled, focus-line selection is disabled and the tune buttons are
                // hidden.
                graphFocusLineComboBox.IsEnabled = !vm.RealtimeEnabled;
                tuneLeftButton.IsVisible = !vm.RealtimeEnabled;
                tuneRightButton.IsVisible = !vm.RealtimeEnabled;

                // Index 1 selects the full 16-line matrix; CreateDataPoints reads this index to
                // choose the matrix size.
                matrixSizeComboBox.SelectedIndex = 1;
                graphFocusLineComboBox.SelectedIndex = 0;
                tuningModePicker.SelectedIndex = vm.MatrixTuningModeIndex;

                UpdateLayout();

                // Queued rather than called directly, so buildPage runs after the constructor has
                // returned.
                Device.BeginInvokeOnMainThread(() =>
                {
                    buildPage();
                });

                // The theme is read once here, so the axis colour does not follow later theme
                // changes.
                if (App.Current.RequestedTheme == OSAppTheme.Dark)
                {
                    matrixGraphXAxis.Stroke = new Infragistics.XamarinForms.SolidColorBrush(Color.Yellow);
                }
                else
                {
                    matrixGraphXAxis.Stroke = new Infragistics.XamarinForms.SolidColorBrush(Color.Black);
                }
            } catch (Exception ex) { Crashes.TrackError(ex); }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribing here and unsubscribing in OnDisappearing means reload messages rebuild
            // the page only while it is shown; sender and arguments are ignored.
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
            } catch (Exception ex) { Crashes.TrackError(ex); }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height);
                // Skips relayout when the platform reports the same size again.
                if (this.width != width || this.height != height)
                {
                    this.width = width;
                    this.height = height;
                    UpdateLayout();
                }
            } catch (Exception ex) { Crashes.TrackError(ex); }
        }

        void UpdateLayout()
        {
            try
            {
                var vm = (BaseViewModel)BindingContext;

                // Width equal to height counts as portrait, which shows the vertical grid and
                // plays the rotate-device animation.
                if (width > height)
                {
                    horizontalGridView.IsVisible = true;
                    verticalGridView.IsVisible = false;
                    rotateDeviceImage.IsAnimationPlaying = false;
                    // These widths and the alignment are pushed to the view model for the bound
                    // grid columns.
                    vm.NameColumnWidth = 200;
                    vm.ValueColumnWidth = 100;
                    vm.ValueColumnHorizontalTextAlignment = "Start";
                }
                else
                {
                    horizontalGridView.IsVisible = false;
                    verticalGridView.IsVisible = true;
                    rotateDeviceImage.IsAnimationPlaying = true;
                    vm.NameColumnWidth = 115;
                    vm.ValueColumnWidth = 50;
                    vm.ValueColumnHorizontalTextAlignment = "Center";
                }
            }
            catch (Exception ex) { Crashes.TrackError(ex); }
        }

        void flashWrite_Tapped(System.Object sender, System.EventArgs e)
        {
            FlashWriteCallback();
        }

        public void buildPage()
        {
            try
            {
                // Both limits at 255 hide the increment control; equal limits show the value but
                // lock it; otherwise the limits become the bounds. The value is the stored
                // resolution times 100, e.g. 5 shows 500.
                if (App.SharedConnectedDevice.LimitTableData.TimingMatrixRPMResolutionMin == 255 && App.SharedConnectedDevice.LimitTableData.TimingMatrixRPMResolutionMax == 255)
                {
                    rpmIncrementNumericUpDown.IsVisible = false;
                }
                else
                {
                    rpmIncrementNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.TimingMatrixRPMResolution * 100;
                    if (App.SharedConnectedDevice.LimitTableData.TimingMatrixRPMResolutionMin == App.SharedConnectedDevice.LimitTableData.TimingMatrixRPMResolutionMax)
                    {
                        rpmIncrementNumericUpDown.IsEnabled = false;
                    }
                    else
                    {
                        rpmIncrementNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.TimingMatrixRPMResolutionMin;
                        rpmIncrementNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.TimingMatrixRPMResolutionMax;
                    }
                }

                // Mode 2 plots MAP against RPM and modes 3 and 4 plot TPS against RPM; any other
                // mode keeps the previous scale, divisor and title.
                switch (App.SharedConnectedDevice.SetupTableData.TimeTuningMode)
                {
                    case 2:
                        IsTpsMatrix = false;
                        MaxY = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.MapScale) / 10;
                        MultiplyDivide = 1;
                        MaxCellValue = App.SharedConnectedDevice.SetupTableData.MaximumTiming;
                        title.Text = "Timing Matrix - MAP vs RPM";
                        break;
                    case 3:
                    case 4:
                        IsTpsMatrix = true;
                        MaxY = 100;
                        MultiplyDivide = 1;
                        MaxCellValue = App.SharedConnectedDevice.SetupTableData.MaximumTiming;
                        title.Text = "Timing Matrix - TPS vs RPM";
                        break;
                    default: break;
                }

                CreateDataPoints();

                BindDataGraph();

                // Reached only if the steps above did not throw.
                loadCompleted = true;

            }  catch (Exception ex) { Crashes.TrackError(ex); }
        }

        private void OnAxisFormatLabel(object sender, AxisFormatLabelEventArgs e)
        {
            // MAP mode labels get one decimal place and TPS modes whole numbers; other modes leave
            // the label as the chart supplied it.
            switch (App.SharedConnectedDevice.SetupTableData.TimeTuningMode)
            {
                case 2:
                    e.Label = String.Format("{0:N1}", (double)e.Item);
                    break;
                case 3:
                case 4:
                    e.Label = String.Format("{0:N0}", (double)e.Item);
                    break;
                default: break;
            }
        }

        private void showHideImage_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                BaseViewModel vm = (BaseViewModel)BindingContext;

                // The button colour is the toggle state: Transparent means off, so a tap flips
                // both the colour and the view-model flag, then rebinds the graph.
                if (showHideImage.BackgroundColor == Color.Transparent) { showHideImage.BackgroundColor = Color.LimeGreen; vm.ShowAllGraphLines = true; }
                else { showHideImage.BackgroundColor = Color.Transparent; vm.ShowAllGraphLines = false; }

                BindDataGraph();
            }
            catch (Exception ex) { Crashes.TrackError(ex); }
        }

        private void tuningModePicker_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            try
            {
                var vm = (BaseViewModel)BindingContext;
                // Only stores the choice in the view model; the graph is not rebuilt here.
                vm.MatrixTuningModeIndex = tuningModePicker.SelectedIndex;
            }
            catch (Exception ex) { Crashes.TrackError(ex); }
        }

        public void CreateDataPoints()
        {
            try
            {
                // Placeholder only; both branches replace it before it is read.
                byte[] dataSeries = new byte[256];

                // Items are rebuilt on each call so that the list of lines matches the chosen
                // matrix size.
                graphFocusLineComboBox.Items.Clear();

                if (matrixSizeComboBox.SelectedIndex == 0)
                {
                    graphFocusLineComboBox.Items.Add("Line 1 - Blue");
                    graphFocusLineComboBox.Items.Add("Line 2 - Turquoise");
                    graphFocusLineComboBox.Items.Add("Line 3 - LimeGreen");
                    graphFocusLineComboBox.Items.Add("Line 4 - Red");
                    graphFocusLineComboBox.Items.Add("Line 5 - Yellow");
                    graphFocusLineComboBox.Items.Add("Line 6 - Orange");
                    graphFocusLineComboBox.Items.Add("Line 7 - Coral");
                    graphFocusLineComboBox.Items.Add("Line 8 - Black");

                    MatrixSize = Convert.ToInt32(Math.Sqrt(64));

                    dataSeries = new byte[64];

                    int column = 0;
                    int row = 0;
                    int index = 0;

                    // The table is walked as rows of 16 cells, keeping only cells whose row and
                    // column are both even. Row 0 keeps table cells 0, 2 … 14, row 1 is skipped,
                    // and row 2 starts at table cell 32, so a 256-byte table yields 8 × 8 = 64
                    // cells.
                    foreach (Byte dataCell in App.SharedConnectedDevice.SetupTableData.TimingMatrixData)
                    {
                        if ((row % 2 == 0) && (column % 2 == 0))
                        {
                            dataSeries[index] = dataCell;
                            index++;
                        }

                        column++;
                        if (column == 16)
                        {
                            column = 0;
                            row++;
                        }
                    }
                }
                else
                {
                    graphFocusLineComboBox.Items.Add("Line 1 - Blue");
                    graphFocusLineComboBox.Items.Add("Line 2 - Turquoise");
                    graphFocusLineComboBox.Items.Add("Line 3 - LimeGreen");
                    graphFocusLineComboBox.Items.Add("Line 4 - Red");
                    graphFocusLineComboBox.Items.Add("Line 5 - Yellow");
                    graphFocusLineComboBox.Items.Add("Line 6 - Orange");
                    graphFocusLineComboBox.Items.Add("Line 7 - Coral");
                    graphFocusLineComboBox.Items.Add("Line 8 - Black");
                    graphFocusLineComboBox.Items.Add("Line 9 - Pink");
                    graphFocusLineComboBox.Items.Add("Line 10 - Aqua");
                    graphFocusLineComboBox.Items.Add("Line 11 - Purple");
                    graphFocusLineComboBox.Items.Add("Line 12 - DarkSalmon");
                    graphFocusLineComboBox.Items.Add("Line 13 - Violet");
                    graphFocusLineComboBox.Items.Add("Line 14 - GreenYellow");
                    graphFocusLineComboBox.Items.Add("Line 15 - CadetBlue");
                    graphFocusLineComboBox.Items.Add("Line 16 - DarkGreen");

                    MatrixSize = Convert.ToInt32(Math.Sqrt(256));
                    // The device's table is used directly as the series, without filtering.
                    dataSeries = App.SharedConnectedDevice.SetupTableData.TimingMatrixData;
                }

                // After every rebuild the focus resets to the first line.
                graphFocusLineComboBox.SelectedIndex = 0;

                MatrixData = new List<DataPoint3D>();

                // Within a line x counts down from MatrixSize - 1 to 0, and z starts at 1 and
                // rises by one per line. lineIndex runs across all cells, not per line. For the
                // 8-line view, cell 0 gets z 1 and x 7, cell 7 gets z 1 and x 0, and cell 8 gets z
                // 2 and x 7.
                int xValue = MatrixSize - 1;
                int zValue = 1;
                int lineIndex = 0;

                foreach (Byte item in dataSeries)
                {
                    // Each byte is divided by MultiplyDivide as a double, so with a divisor of 1 a
                    // byte of 34 plots as 34.0.
                    MatrixData.Add(new DataPoint3D(zValue, xValue, Convert.ToDouble(item / Convert.ToDouble(MultiplyDivide)), lineIndex));
                    xValue--;
                    if (xValue < 0)
                    {
                        xValue = MatrixSize - 1;
                        zValue++;
                    }
                    lineIndex++;
                }
            }
            catch (Exception ex) { Crashes.TrackError(ex); }
        }
    }
}
