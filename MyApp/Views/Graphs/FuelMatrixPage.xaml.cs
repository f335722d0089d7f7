/*
 * Shows and edits the connected device's fuel matrix on a chart page. The constructor stores the
 * owner's callbacks, applies the saved view-model settings and queues buildPage on the main
 * thread. While the page is visible, a "ReloadPage" message queues buildPage again. buildPage
 * loads limits and setup values from App.SharedConnectedDevice into the numeric controls, chooses
 * MAP or TPS axis settings from the fuel tuning mode, and then rebuilds the data points and
 * rebinds the graph. Size changes switch between the landscape and portrait grids through
 * UpdateLayout, which also writes column widths into the shared view model.
 */
using Infragistics.XamarinForms.Controls.Charts;
using Infragistics.XamarinForms.Controls.Gauges;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MyApp.Models;
using MyApp.Services;
using MyApp.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class FuelMatrixPage : ContentPage
    {
        /// <summary>
        /// Starts true; buildPage sets it to false for MAP mode (2) and to true for TPS modes (3
        /// and 4).
        /// </summary>
        private bool IsTpsMatrix = true;
        /// <summary>
        /// Last page size seen, together with height. OnSizeAllocated compares new sizes against
        /// these so UpdateLayout runs only when the size actually changes.
        /// </summary>
        private double width;
        private double height;

        /// <summary>
        /// Set to true at the end of a buildPage that raised no exception. It is cleared when a
        /// "ReloadPage" message arrives, so it stays false if the rebuild fails.
        /// </summary>
        private bool loadCompleted;
        /// <summary>
        /// Actions supplied by the owner through the constructor. flashWrite_Tapped invokes
        /// FlashWriteCallback directly.
        /// </summary>
        private Action FlashWriteCallback;
        private Action<byte, byte, byte> ThreePartWriteCallback;
        private Action ExitCallback;
        private Action OfflineModeCallback;
        private Action<byte[]> GraphWriteCallback;
        /// <summary>
        /// One point per matrix cell, rebuilt from scratch by each CreateDataPoints call.
        /// </summary>
        public List<DataPoint3D> MatrixData;
        /// <summary>
        /// Cells per side: 8 or 16, set by CreateDataPoints from the matrix size combo box.
        /// </summary>
        private int MatrixSize;
        /// <summary>
        /// Divisor applied to each raw cell byte; buildPage sets it to 1 in both handled tuning
        /// modes.
        /// </summary>
        private int MultiplyDivide;
        /// <summary>
        /// Both are set by buildPage from the tuning mode: MaxY is the top of the load axis, and
        /// MaxCellValue comes from MaximumTiming.
        /// </summary>
        private double MaxCellValue, MaxY;

        /// <summary>
        /// The view model is set as BindingContext before UpdateLayout runs, because UpdateLayout
        /// casts BindingContext to BaseViewModel.
        /// </summary>
        public FuelMatrixPage(Action flashWriteCallback, Action<byte[]> graphWriteCallback, Action<byte, byte, byte> threePartWriteCallback, BaseViewModel vm, Action exitCallback, Action offlineModeCallback)
        {
            try
            {
                this.InitializeComponent();

                this.FlashWriteCallback = flashWriteCallback;
                this.GraphWriteCallback = graphWriteCallback;
                this.ThreePartWriteCallback = threePartWriteCallback;
                this.ExitCallback = exitCallback;
                this.OfflineModeCallback = offlineModeCallback;

                // Try to set the landscape mode layout based on what the size of the screen is when the page is first loaded
                this.width = this.Width;
                // These copies are compared in OnSizeAllocated, so the first real allocation that
                // differs from them triggers a layout update.
                this.height = this.Height;

                this.BindingContext = vm;

                // Set the controls to the saved settings
                if (vm.ShowAllGraphLines)
                {
                    // The button's background colour also serves as its on/off state.
                    // showHideImage_Tapped reads it back to decide which way to toggle.
                    this.showHideImage.BackgroundColor = Color.LimeGreen;
                }
                else
                {
                    this.showHideImage.BackgroundColor = Color.Transparent;
                }

                // Realtime mode is shown by colour only here; the lines below disable the controls
                // that conflict with it.
                if (vm.RealtimeEnabled)
                {
                    this.realtimeEnabledImage.BackgroundColor = Color.LimeGreen;
                }
                else
                {
                    this.realtimeEnabledImage.BackgroundColor = Color.Transparent;
                }

                // Controls that cannot be used when showing realtime lines
                this.graphFocusLineComboBox.IsEnabled = !vm.RealtimeEnabled;
                this.tuneLeftButton.IsVisible = !vm.RealtimeEnabled;
                this.tuneRightButton.IsVisible = !vm.RealtimeEnabled;

                // Start with 16 x 16 as the default
                this.matrixSizeComboBox.SelectedIndex = 1;
                this.graphFocusLineComboBox.SelectedIndex = 0;

                this.tuningModePicker.SelectedIndex = vm.MatrixTuningModeIndex;

                this.UpdateLayout();

                // buildPage is queued rather than called directly, so it runs after the
                // constructor has returned, on the UI thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.buildPage();
                });

                // The x-axis stroke colour is chosen from the system theme at construction: yellow
                // on dark, black otherwise.
                if (Xamarin.Forms.Application.Current.RequestedTheme == OSAppTheme.Dark)
                {
                    this.matrixGraphXAxis.Stroke = new Infragistics.XamarinForms.SolidColorBrush(Color.Yellow);
                }
                else
                {
                    this.matrixGraphXAxis.Stroke = new Infragistics.XamarinForms.SolidColorBrush(Color.Black);
                }
            }
            catch (Exception er)
            {
                // Any exception during construction is reported to App Center and swallowed, so
                // the page may open partly initialised.
                Crashes.TrackError(er);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The subscription lives only while the page is showing. Each "ReloadPage" message
            // clears loadCompleted and queues a full rebuild from the device data.
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) =>
            {
                this.loadCompleted = false;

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
                // Removes the subscription made in OnAppearing so that a hidden page does not
                // rebuild in response to reload messages.
                MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");
            }
            catch (Exception er)
            {
                Crashes.TrackError(er);
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height);

                // Xamarin calls this method repeatedly, often with the same size, so the relayout
                // is skipped unless either dimension has changed.
                if (this.width != width || this.height != height)
                {
                    this.width = width;
                    this.height = height;

                    this.UpdateLayout();
                }
            }
            catch (Exception er)
            {
                Crashes.TrackError(er);
            }
        }

        private void UpdateLayout()
        {
            try
            {
                var vm = (BaseViewModel)this.BindingContext;

                // A square or portrait size takes the else branch. For example, 800 x 400 shows
                // the horizontal grid with 200/100 columns, while 400 x 800 shows the vertical
                // grid, plays the rotate-device animation and narrows the columns to 115/50.
                if (this.width > this.height)
                {
                    this.horizontalGridView.IsVisible = true;
                    this.verticalGridView.IsVisible = false;
                    this.rotateDeviceImage.IsAnimationPlaying = false;
                    vm.NameColumnWidth = 200;
                    vm.ValueColumnWidth = 100;
                    vm.ValueColumnHorizontalTextAlignment = "Start";
                }
                else
                {
                    this.horizontalGridView.IsVisible = false;
                    this.verticalGridView.IsVisible = true;
                    this.rotateDeviceImage.IsAnimationPlaying = true;
                    vm.NameColumnWidth = 115;
                    vm.ValueColumnWidth = 50;
                    vm.ValueColumnHorizontalTextAlignment = "Center";
                }
            }
            catch (Exception er)
            {
                Crashes.TrackError(er);
            }
        }

        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            this.FlashWriteCallback();
        }

        public void buildPage()
        {
            try
            {
                // Each of the three device settings follows the same rule: a minimum and maximum
                // of 255 together mean the control is hidden. Equal limits show the value but
                // disable editing. Otherwise the limits become the control's range.
                if (App.SharedConnectedDevice.LimitTableData.FuelMatrixRPMResolutionMin == 255 && App.SharedConnectedDevice.LimitTableData.FuelMatrixRPMResolutionMax == 255)
                {
                    // Not supported
                    this.rpmIncrementNumericUpDown.IsVisible = false;
                }
                else
                {
                    // The stored resolution is multiplied by 100 for display; for example, a
                    // stored 5 shows as 500.
                    this.rpmIncrementNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.FuelMatrixRPMResolution * 100;

                    if (App.SharedConnectedDevice.LimitTableData.FuelMatrixRPMResolutionMin == App.SharedConnectedDevice.LimitTableData.FuelMatrixRPMResolutionMax)
                    {
                        this.rpmIncrementNumericUpDown.IsEnabled = false;
                    }
                    else
                    {
                        this.rpmIncrementNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.FuelMatrixRPMResolutionMin;
                        this.rpmIncrementNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.FuelMatrixRPMResolutionMax;
                    }
                }

                if (App.SharedConnectedDevice.LimitTableData.InjectorRatioMin == 255 && App.SharedConnectedDevice.LimitTableData.InjectorRatioMax == 255)
                {
                    // Not supported
                    this.fuelRatioNumericUpDown.IsVisible = false;
                }
                else
                {
                    this.fuelRatioNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.InjectorRatio;

                    if (App.SharedConnectedDevice.LimitTableData.InjectorRatioMin == App.SharedConnectedDevice.LimitTableData.InjectorRatioMax)
                    {
                        this.fuelRatioNumericUpDown.IsEnabled = false;
                    }
                    else
                    {
                        this.fuelRatioNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.InjectorRatioMin;
                        this.fuelRatioNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.InjectorRatioMax;
                    }
                }

                if (App.SharedConnectedDevice.LimitTableData.FuelOffsetMin == 255 && App.SharedConnectedDevice.LimitTableData.FuelOffsetMax == 255)
                {
                    // Not supported
                    this.fuelOffsetNumericUpDown.IsVisible = false;
                }
                else
                {
                    // The offset is stored in tenths, so a stored 25 shows as 2.5.
                    this.fuelOffsetNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.FuelOffset) / 10.0;

                    if (App.SharedConnectedDevice.LimitTableData.FuelOffsetMin == App.SharedConnectedDevice.LimitTableData.FuelOffsetMax)
                    {
                        this.fuelOffsetNumericUpDown.IsEnabled = false;
                    }
                    else
                    {
                        this.fuelOffsetNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.FuelOffsetMin;
                        this.fuelOffsetNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.FuelOffsetMax;
                    }
                }

                // Tuning modes other than 2, 3 and 4 leave IsTpsMatrix, MaxY, MultiplyDivide,
                // MaxCellValue and the title as they were before.
                switch (App.SharedConnectedDevice.SetupTableData.FuelTuningMode)
                {
                    case 2:
                        this.IsTpsMatrix = false;
                        // MapScale is stored in tenths, so a stored 1000 gives a MAP axis top of
                        // 100.0.
                        this.MaxY = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.MapScale) / 10.0;
                        this.MultiplyDivide = 1;
                        this.MaxCellValue = App.SharedConnectedDevice.SetupTableData.MaximumTiming;
                        this.title.Text = "Fuel Matrix - MAP vs RPM";
                        break;
                    case 3:
                    case 4:
                        this.IsTpsMatrix = true;
                        this.MaxY = 100.0;
                        this.MultiplyDivide = 1;
                        this.MaxCellValue = App.SharedConnectedDevice.SetupTableData.MaximumTiming;
                        this.title.Text = "Fuel Matrix - TPS vs RPM";
                        break;
                }

                // The points are rebuilt before BindDataGraph runs, so the graph is bound after
                // MatrixData has been refreshed.
                this.CreateDataPoints();
                this.BindDataGraph();

                this.loadCompleted = true;
            }
            catch (Exception er)
            {
                Crashes.TrackError(er);
            }
        }

        private void OnAxisFormatLabel(object sender, AxisFormatLabelEventArgs e)
        {
            switch (App.SharedConnectedDevice.SetupTableData.FuelTuningMode)
            {
                // MAP
                case 2:
                    // e.Item is unboxed as a double, so axis items must be boxed doubles. MAP
                    // labels get one decimal (for example 101.3) and TPS labels are whole numbers.
                    // Other modes leave the label unchanged.
                    e.Label = string.Format("{0:N1}", (double)e.Item);
                    break;
                // TPS
                case 3:
                case 4:
                    e.Label = string.Format("{0:N0}", (double)e.Item);
                    break;
            }
        }

        private void showHideImage_Tapped(object sender, EventArgs e)
        {
            try
            {
                var vm = (BaseViewModel)this.BindingContext;

                // Transparent means off: a tap switches the colour and ShowAllGraphLines together,
                // then rebinds the graph so the change shows immediately.
                if (this.showHideImage.BackgroundColor == Color.Transparent)
                {
                    this.showHideImage.BackgroundColor = Color.LimeGreen;
                    vm.ShowAllGraphLines = true;
                }
                else
                {
                    this.showHideImage.BackgroundColor = Color.Transparent;
                    vm.ShowAllGraphLines = false;
                }

                this.BindDataGraph();
            }
            catch (Exception er)
            {
                Crashes.TrackError(er);
            }
        }

        private void tuningModePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var vm = (BaseViewModel)this.BindingContext;
                // Stores the choice in the view model, where the constructor reads it back through
                // MatrixTuningModeIndex.
                vm.MatrixTuningModeIndex = tuningModePicker.SelectedIndex;
            }
            catch (Exception er)
            {
                Crashes.TrackError(er);
            }
        }

        public void CreateDataPoints()
        {
            try
            {
                // Both branches below replace this array, so its initial size is not used.
                byte[] timingData = new byte[256];

                this.graphFocusLineComboBox.Items.Clear();

                if (this.matrixSizeComboBox.SelectedIndex == 0)
                {
                    this.graphFocusLineComboBox.Items.Add("Line 1 - Blue");
                    this.graphFocusLineComboBox.Items.Add("Line 2 - Turquoise");
                    this.graphFocusLineComboBox.Items.Add("Line 3 - LimeGreen");
                    this.graphFocusLineComboBox.Items.Add("Line 4 - Red");
                    this.graphFocusLineComboBox.Items.Add("Line 5 - Yellow");
                    this.graphFocusLineComboBox.Items.Add("Line 6 - Orange");
                    this.graphFocusLineComboBox.Items.Add("Line 7 - Coral");
                    this.graphFocusLineComboBox.Items.Add("Line 8 - Black");

                    MatrixSize = Convert.ToInt32(Math.Sqrt(64));
                    timingData = new byte[64];

                    int xVal = 0;
                    int yValCount = 0;
                    int index = 0;

                    // Assumes the device matrix is 256 bytes laid out in rows of 16. The 8 x 8
                    // view keeps only even rows and even columns: source byte 0 becomes entry 0,
                    // byte 2 becomes entry 1, and byte 32 (row 2, column 0) becomes entry 8. Odd
                    // rows such as bytes 16 to 31 are skipped. If the source is shorter, the
                    // remaining entries stay zero.
                    foreach (byte b in App.SharedConnectedDevice.SetupTableData.FuelMatrixData)
                    {
                        if (yValCount % 2 == 0)
                        {
                            if (xVal % 2 == 0)
                            {
                                timingData[index] = b;
                                index++;
                            }
                        }

                        xVal++;

                        if (xVal == 16)
                        {
                            xVal = 0;
                            yValCount++;
                        }
                    }
                }
                else
                {
                    this.graphFocusLineComboBox.Items.Add("Line 1 - Blue");
                    this.graphFocusLineComboBox.Items.Add("Line 2 - Turquoise");
                    this.graphFocusLineComboBox.Items.Add("Line 3 - LimeGreen");
                    this.graphFocusLineComboBox.Items.Add("Line 4 - Red");
                    this.graphFocusLineComboBox.Items.Add("Line 5 - Yellow");
                    this.graphFocusLineComboBox.Items.Add("Line 6 - Orange");
                    this.graphFocusLineComboBox.Items.Add("Line 7 - Coral");
                    this.graphFocusLineComboBox.Items.Add("Line 8 - Black");
                    this.graphFocusLineComboBox.Items.Add("Line 9 - Pink");
                    this.graphFocusLineComboBox.Items.Add("Line 10 - Aqua");
                    this.graphFocusLineComboBox.Items.Add("Line 11 - Purple");
                    this.graphFocusLineComboBox.Items.Add("Line 12 - DarkSalmon");
                    this.graphFocusLineComboBox.Items.Add("Line 13 - Violet");
                    this.graphFocusLineComboBox.Items.Add("Line 14 - GreenYellow");
                    this.graphFocusLineComboBox.Items.Add("Line 15 - CadetBlue");
                    this.graphFocusLineComboBox.Items.Add("Line 16 - DarkGreen");

                    MatrixSize = Convert.ToInt32(Math.Sqrt(256));
                    // The 16 x 16 view uses the device's array reference directly instead of a
                    // downsampled copy.
                    timingData = App.SharedConnectedDevice.SetupTableData.FuelMatrixData;
                }

                // Resets the focus line after the list is refilled, because the previous index may
                // not exist in the smaller 8-line list.
                this.graphFocusLineComboBox.SelectedIndex = 0;

                MatrixData = new List<DataPoint3D>();

                // Consecutive groups of MatrixSize bytes form one column, filled from top to
                // bottom. For size 16, byte 0 maps to (1, 15), byte 15 to (1, 0) and byte 16 to
                // (2, 15).
                int y = MatrixSize - 1;
                int x = 1;
                int i = 0;

                foreach (byte b in timingData)
                {
                    // The byte is divided as a double, so with MultiplyDivide equal to 1 a raw 37
                    // becomes 37.0. The running index i is passed as the fourth argument.
                    MatrixData.Add(new DataPoint3D(x, y, Convert.ToDouble(b / Convert.ToDouble(this.MultiplyDivide)), i));

                    y--;

                    if (y < 0)
                    {
                        y = MatrixSize - 1;
                        x++;
                    }

                    i++;
                }
            }
            catch (Exception er)
            {
                Crashes.TrackError(er);
            }
        }
    }
}
