/*
 * Shows a connected device's cam exhaust matrix as a graph and tracks how the user chooses to tune
 * it. The constructor stores the write, exit and offline callbacks, binds the view model, sets the
 * toggle and picker states from it, and queues buildPage on the main thread. buildPage reads the
 * device's limit and setup tables, chooses TPS or MAP axis settings, turns the matrix bytes into
 * points with CreateDataPoints and then calls BindDataGraph. A "ReloadPage" message rebuilds the
 * page while it is shown, and size changes switch between the horizontal and vertical grids. Most
 * handlers report exceptions through Crashes.TrackError instead of rethrowing them.
 */
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MyApp.Models;
using MyApp.Services;
using MyApp.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CamExhaustMatrixPage : ContentPage
    {
        private double width;
        private double height;
        /// <summary>
        /// Starts true and is set again by buildPage for each known exhaust type.
        /// </summary>
        private bool IsTpsMatrix = true;
        /// <summary>
        /// Set true only after buildPage finishes without an exception, and reset to false when a
        /// "ReloadPage" message arrives.
        /// </summary>
        private bool loadCompleted;
        /// <summary>
        /// Actions passed into the constructor; flashWrite_Tapped invokes FlashWriteCallback.
        /// </summary>
        private Action FlashWriteCallback;
        private Action<byte, byte, byte> ThreePartWriteCallback;
        private Action ExitCallback;
        private Action OfflineModeCallback;
        private Action<byte[]> GraphWriteCallback;

        /// <summary>
        /// Rebuilt by CreateDataPoints, with one DataPoint3D per byte of the device's matrix data.
        /// </summary>
        public List<DataPoint3D> MatrixData;
        int MatrixSize;
        /// <summary>
        /// Divisor applied to each raw byte; both known exhaust types set it to 1, so a point's
        /// value equals its byte.
        /// </summary>
        int MultiplyDivide;
        double MaxCellValue;
        double MaxY;

        public CamExhaustMatrixPage(
            Action flashWriteCallback,
            Action<byte[]> graphWriteCallback,
            Action<byte, byte, byte> threePartWriteCallback,
            BaseViewModel vm,
            Action exitCallback,
            Action offlineModeCallback)
        {
            try
            {
                InitializeComponent();
                FlashWriteCallback = flashWriteCallback;
                GraphWriteCallback = graphWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                ExitCallback = exitCallback;
                OfflineModeCallback = offlineModeCallback;

                // Before the first layout pass Width and Height are both -1, so width > height is
                // false and UpdateLayout picks the vertical grid until OnSizeAllocated supplies
                // real sizes.
                width = Width;
                height = Height;

                // BindingContext must be set before UpdateLayout, which casts it to BaseViewModel.
                BindingContext = vm;

                if (vm.ShowAllGraphLines)
                {
                    showHideImage.BackgroundColor = Color.LimeGreen;
                }
                else
                {
                    showHideImage.BackgroundColor = Color.Transparent;
                }

                if (vm.RealtimeEnabled)
                {
                    realtimeEnabledImage.BackgroundColor = Color.LimeGreen;
                }
                else
                {
                    realtimeEnabledImage.BackgroundColor = Color.Transparent;
                }
                // While realtime is on, the focus line picker is disabled and both tune buttons
                // are hidden.
                graphFocusLineComboBox.IsEnabled = (vm.RealtimeEnabled == false);
                tuneLeftButton.IsVisible = (vm.RealtimeEnabled == false);
                tuneRightButton.IsVisible = (vm.RealtimeEnabled == false);

                matrixSizeComboBox.SelectedIndex = 1;

                graphFocusLineComboBox.SelectedIndex = 0;

                tuningModePicker.SelectedIndex = vm.MatrixTuningModeIndex;

                UpdateLayout();

                // Queued, so buildPage runs after the constructor returns and the controls exist.
                Device.BeginInvokeOnMainThread(() =>
                {
                    buildPage();
                });

                // The axis colour follows the theme at construction only; a later theme change
                // leaves it as set.
                if (Application.Current.RequestedTheme == OSAppTheme.Dark)
                {
                    matrixGraphXAxis.Stroke = new Infragistics.XamarinForms.SolidColorBrush(Color.Yellow);
                }
                else
                {
                    matrixGraphXAxis.Stroke = new Infragistics.XamarinForms.SolidColorBrush(Color.Black);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Unsubscribe messaging when departing the page
        /// </summary>
        protected override void OnDisappearing()
        {
            try
            {
                // The subscription made in OnAppearing is released here.
                MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Any sender can trigger a rebuild; the rebuild is marshalled to the main thread
            // because it changes controls.
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) =>
            {
                loadCompleted = false;
                Device.BeginInvokeOnMainThread(() =>
                {
                    buildPage();
                });
            });
        }

        /// <summary>
        /// Handles size changes (i.e. rotation, keyboard input, etc.) to check if the grid layout needs to be updated
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height);
                // Layout is redone only when the size actually changes, not on every allocation
                // pass.
                if ((this.width != width) || (this.height != height))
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
        /// This method checks the window's dimensions and chooses between the horizontal (wider than tall)
        /// or vertical (taller than wide) tuning layout.
        /// It also sets the name/value column widths and value alignment for the chosen layout.
        /// </summary>
        private void UpdateLayout()
        {
            try
            {
                // Equal width and height counts as vertical. For example, 800 by 480 gives the
                // horizontal grid, column widths 200 and 100, and start-aligned values.
                if (width > height)
                {
                    horizontalGridView.IsVisible = true;
                    verticalGridView.IsVisible = false;
                    rotateDeviceImage.IsAnimationPlaying = false;

                    ((BaseViewModel)BindingContext).NameColumnWidth = 200;
                    ((BaseViewModel)BindingContext).ValueColumnWidth = 100;
                    ((BaseViewModel)BindingContext).ValueColumnHorizontalTextAlignment = "Start";
                }
                else
                {
                    horizontalGridView.IsVisible = false;
                    verticalGridView.IsVisible = true;
                    // The rotate-device animation plays only in the vertical layout.
                    rotateDeviceImage.IsAnimationPlaying = true;

                    ((BaseViewModel)BindingContext).NameColumnWidth = 115;
                    ((BaseViewModel)BindingContext).ValueColumnWidth = 50;
                    ((BaseViewModel)BindingContext).ValueColumnHorizontalTextAlignment = "Center";
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

        }
        #region Interface Methods
        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            // Unlike the other handlers this has no try/catch, so an exception from the callback
            // reaches the tap handler.
            FlashWriteCallback();
        }
        #endregion

        #region Logic
        public void buildPage()
        {
            try
            {
                // When both limits are 255 the RPM increment control is hidden and its value is
                // left alone.
                if (App.SharedConnectedDevice.LimitTableData.CamExhaustRPMResolutionMin == 255 && App.SharedConnectedDevice.LimitTableData.CamExhaustRPMResolutionMax == 255)
                {
                    rpmIncrementNumericUpDown.IsVisible = false;
                }
                else
                {
                    // The stored resolution is scaled by 100, so a setup value of 5 shows as 500.
                    rpmIncrementNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.CamExhaustRPMResolution * 100;
                    // Equal limits show the value but disable the control, so it cannot be
                    // changed.
                    if (App.SharedConnectedDevice.LimitTableData.CamExhaustRPMResolutionMin == App.SharedConnectedDevice.LimitTableData.CamExhaustRPMResolutionMax)
                    {
                        rpmIncrementNumericUpDown.IsEnabled = false;
                    }
                    else
                    {
                        rpmIncrementNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.CamExhaustRPMResolutionMin;
                        rpmIncrementNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.CamExhaustRPMResolutionMax;
                    }

                }
                // There is no default case, so any other type keeps the previous settings and
                // title.
                switch (App.SharedConnectedDevice.SetupTableData.CamExhaustType)
                {
                    case 1:// tps
                        IsTpsMatrix = true;
                        MaxY = 100;
                        MultiplyDivide = 1;
                        MaxCellValue = 100;
                        title.Text = "Cam Exhaust Matrix - TPS vs RPM";
                        break;
                    case 2:// map
                        IsTpsMatrix = false;
                        // Converting before dividing keeps the fraction: a MapScale of 1005 gives
                        // a MaxY of 100.5.
                        MaxY = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.MapScale) / 10;
                        MultiplyDivide = 1;
                        MaxCellValue = 100;
                        title.Text = "Cam Exhaust Matrix - MAP vs RPM";
                        break;
                }
                // CreateDataPoints uses the MultiplyDivide chosen above, and BindDataGraph runs
                // after the points exist.
                CreateDataPoints();
                BindDataGraph();
                loadCompleted = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

        }

        /// <summary>
        /// TPS labels have no decimals and MAP labels have one, so 12.34 shows as "12.3"; other
        /// types keep the default label.
        /// </summary>
        private void OnAxisFormatLabel(object sender, Infragistics.XamarinForms.Controls.Charts.AxisFormatLabelEventArgs e)
        {
            switch (App.SharedConnectedDevice.SetupTableData.CamExhaustType)
            {
                case 1:
                    e.Label = string.Format("{0:N0}", (double)e.Item);
                    break;
                case 2:
                    e.Label = string.Format("{0:N1}", (double)e.Item);
                    break;
            }
        }
        
        private void showHideImage_Tapped(object sender, EventArgs e)
        {
            try
            {
                BaseViewModel vm = (BaseViewModel)BindingContext;
                // The button's background colour holds the toggle state and is kept in step with
                // ShowAllGraphLines.
                if (showHideImage.BackgroundColor == Color.Transparent)
                {
                    showHideImage.BackgroundColor = Color.LimeGreen;
                    vm.ShowAllGraphLines = true;
                }
                else
                {
                    showHideImage.BackgroundColor = Color.Transparent;
                    vm.ShowAllGraphLines = false;
                }
                // The graph is rebound so the new line visibility shows at once.
                BindDataGraph();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void tuningModePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                ((BaseViewModel)BindingContext).MatrixTuningModeIndex = tuningModePicker.SelectedIndex;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        public void CreateDataPoints()
        {
            try
            {
                // The items are cleared first so that a rebuild after "ReloadPage" does not add
                // the nine entries twice.
                graphFocusLineComboBox.Items.Clear();
                graphFocusLineComboBox.Items.Add("Line 1 - Blue");
                graphFocusLineComboBox.Items.Add("Line 2 - Turquoise");
                graphFocusLineComboBox.Items.Add("Line 3 - LimeGreen");
                graphFocusLineComboBox.Items.Add("Line 4 - Red");
                graphFocusLineComboBox.Items.Add("Line 5 - Yellow");
                graphFocusLineComboBox.Items.Add("Line 6 - Orange");
                graphFocusLineComboBox.Items.Add("Line 7 - Coral");
                graphFocusLineComboBox.Items.Add("Line 8 - Black");
                graphFocusLineComboBox.Items.Add("Line 9 - Pink");


                // Math.Sqrt(81) is 9, so the matrix is handled as 9 rows.
                MatrixSize = Convert.ToInt32(Math.Sqrt(9 * 9));
                byte[] data = App.SharedConnectedDevice.SetupTableData.CamExhaustMatrixData;

                graphFocusLineComboBox.SelectedIndex = 0;
                MatrixData = new List<DataPoint3D>();
                // Bytes fill one column at a time from the top row down. Bytes 0 to 8 go to column
                // 1, rows 8 to 0, byte 9 starts column 2 at row 8, and 81 bytes fill columns 1 to
                // 9.
                int row = MatrixSize - 1;
                int column = 1;
                int position = 0;
                foreach (byte cell in data)
                {
                    // Dividing by a double gives a floating result; position records the byte's
                    // index in the data array.
                    MatrixData.Add(new DataPoint3D(column, row, Convert.ToDouble(cell / Convert.ToDouble(MultiplyDivide)), position));
                    row -= 1;
                    // A data array that is not a multiple of 9 long leaves its last column partly
                    // filled, and longer arrays continue past column 9.
                    if (row < 0)
                    {
                        row = MatrixSize - 1;
                        column += 1;
                    }
                    position += 1;
                }
            }
            catch (Exception ex)
            {
                // A null data array throws when enumerated and ends here, leaving MatrixData
                // empty.
                Crashes.TrackError(ex);
            }
        }
        #endregion
    }
}
