/*
 * Shows a cam intake matrix from the connected device as a chart and mirrors view-model toggles in
 * the page's controls. The constructor stores the host's callbacks, applies view-model state to
 * the controls and queues buildPage on the main thread. buildPage reads the device's limit and
 * setup tables, picks the matrix type and scaling, then runs CreateDataPoints and BindDataGraph in
 * that order. A "ReloadPage" message repeats that build while the page is visible. Size changes
 * switch the page between its horizontal and vertical grids. Handlers catch exceptions and report
 * them through Crashes.TrackError instead of rethrowing.
 */
using System;
using System.Collections.Generic;
using Microsoft.AppCenter.Crashes;
using MyApp.Models;
using MyApp.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Infragistics;
using Infragistics.XamarinForms.Controls.Charts;

namespace MyApp.Views.Graphs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CamIntakeMatrixPage : ContentPage
    {
        /// <summary>
        /// Last size seen; OnSizeAllocated compares against it so UpdateLayout runs only when the
        /// size actually changes.
        /// </summary>
        double width;
        double height;
        /// <summary>
        /// Set true only after buildPage finishes, and set false when a reload message arrives.
        /// </summary>
        bool loadCompleted;

        /// <summary>
        /// Host-supplied actions; only FlashWriteCallback is invoked on this page.
        /// </summary>
        Action FlashWriteCallback;
        Action<byte, byte, byte> ThreePartWriteCallback;
        Action ExitCallback;
        Action OfflineModeCallback;
        Action<byte[]> GraphWriteCallback;
        public List<DataPoint3D> MatrixData;
        int MatrixSize;
        /// <summary>
        /// Divisor applied to each raw matrix byte in CreateDataPoints; buildPage sets it to 1 for
        /// both known intake types.
        /// </summary>
        int MultiplyDivide;
        bool IsTpsMatrix = true;
        double MaxCellValue;
        double MaxY;

        /// <summary>
        /// exitCallback and offlineModeCallback are optional and may stay null.
        /// </summary>
        public CamIntakeMatrixPage(Action flashWriteCallback,
                                   Action<byte[]> graphWriteCallback, 
                                   Action<byte, byte, byte> threePartWriteCallback, 
                                   BaseViewModel vm, 
                                   Action exitCallback = null,
                                   Action offlineModeCallback = null)
        {
            try
            {
                InitializeComponent();
                FlashWriteCallback = flashWriteCallback;
                GraphWriteCallback = graphWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                ExitCallback = exitCallback;
                OfflineModeCallback = offlineModeCallback;
                // These are the page's Width and Height at construction, so the first real size
                // from OnSizeAllocated is treated as a change.
                width = Width;
                height = Height;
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
                // In realtime mode the focus-line picker is disabled and the tune buttons are
                // hidden.
                graphFocusLineComboBox.IsEnabled = !vm.RealtimeEnabled;

                tuneLeftButton.IsVisible = !vm.RealtimeEnabled;
                tuneRightButton.IsVisible = !vm.RealtimeEnabled;
                matrixSizeComboBox.SelectedIndex = 1;
                graphFocusLineComboBox.SelectedIndex = 0;

                tuningModePicker.SelectedIndex = vm.MatrixTuningModeIndex;
                // Runs now so the right grid is visible before any size is allocated.
                UpdateLayout();
                // Queued so buildPage runs after the constructor returns.
                Device.BeginInvokeOnMainThread(() =>
                {
                    buildPage();
                });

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

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The reload handler clears loadCompleted and rebuilds on the main thread, because
            // MessagingCenter callbacks may arrive on another thread.
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) =>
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
                // Pairs with the subscription in OnAppearing so a page that is off screen does not
                // rebuild.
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
                // Wider than tall uses the horizontal grid and stops the rotate-device hint; a
                // square or portrait size shows the vertical grid with narrower columns (115/50
                // instead of 200/100) and centered values.
                if (width > height)
                {
                    horizontalGridView.IsVisible = true;
                    verticalGridView.IsVisible = false;

                    rotateDeviceImage.IsAnimationPlaying = false;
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
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void flashWrite_Tapped(object sender, EventArgs e)
        {
            // Hands the flash write to the callback supplied by the constructor.
            FlashWriteCallback.Invoke();
        }

        public void buildPage()
        {
            try
            {
                // Both limits at 255 hide the RPM increment control.
                if (App.SharedConnectedDevice.LimitTableData.CamIntakeRPMResolutionMin == 255 && App.SharedConnectedDevice.LimitTableData.CamIntakeRPMResolutionMax == 255)
                {
                    rpmIncrementNumericUpDown.IsVisible = false;
                }
                else
                {
                    // The stored resolution is shown times 100, so a stored 5 displays as 500.
                    rpmIncrementNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.CamIntakeRPMResolution * 100;
                    // When min equals max the value is shown but cannot be changed.
                    if (App.SharedConnectedDevice.LimitTableData.CamIntakeRPMResolutionMin == App.SharedConnectedDevice.LimitTableData.CamIntakeRPMResolutionMax)
                    {
                        rpmIncrementNumericUpDown.IsEnabled = false;
                    }
                    else
                    {
                        rpmIncrementNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.CamIntakeRPMResolutionMin;
                        rpmIncrementNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.CamIntakeRPMResolutionMax;
                    }
                }

                // Type 1 plots TPS against RPM with a fixed top of 100; type 2 plots MAP against
                // RPM with a top of MapScale / 10, so a MapScale of 2500 gives MaxY 250. Any other
                // type leaves these fields and the title as they were.
                switch (App.SharedConnectedDevice.SetupTableData.CamIntakeType)
                {
                    case 1:
                        {
                            IsTpsMatrix = true;
                            MaxY = 100;
                            MultiplyDivide = 1;
                            MaxCellValue = 100;
                            title.Text = "Cam Intake Matrix - TPS vs RPM";
                            break;
                        }
                    case 2:
                        {
                            IsTpsMatrix = false;
                            MaxY = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.MapScale) / 10;
                            MultiplyDivide = 1;
                            MaxCellValue = 100;
                            title.Text = "Cam Intake Matrix - MAP vs RPM";
                            break;
                        }
                }
                 
                // Must follow the switch, since CreateDataPoints divides by MultiplyDivide.
                CreateDataPoints();
                BindDataGraph();
                loadCompleted = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void OnAxisFormatLabel(object sender, AxisFormatLabelEventArgs e)
        {
            // Type 1 labels show whole numbers (42.7 becomes "43"); type 2 shows one decimal
            // ("42.7"). Other types leave the label unchanged.
            switch (App.SharedConnectedDevice.SetupTableData.CamIntakeType)
            {
                case 1:
                    {
                        e.Label = string.Format("{0:N0}", (double)e.Item);
                        break;
                    }
                case 2:
                    {
                        e.Label = string.Format("{0:N1}", (double)e.Item);
                        break;
                    }
            }
        }

        private void showHideImage_Tapped(object sender, EventArgs e)
        {
            try
            {
                BaseViewModel vm = (BaseViewModel)BindingContext;
                // The button's background color is the toggle state: transparent means lines are
                // hidden, so a tap turns them on.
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
                // Redraws so the new ShowAllGraphLines setting takes effect at once.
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
                BaseViewModel vm = (BaseViewModel)BindingContext;

                // Saved to the view model so the constructor can restore it next time the page is
                // built.
                vm.MatrixTuningModeIndex = tuningModePicker.SelectedIndex;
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
                byte[] ft_Throttle_Volume_Combined_Values = new byte[81];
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

                // Always 9, the side length of the 81-cell matrix.
                MatrixSize = Convert.ToInt32(Math.Sqrt(81));
                // Replaces the local array, so the loop walks however many bytes the device's
                // setup table holds.
                ft_Throttle_Volume_Combined_Values = App.SharedConnectedDevice.SetupTableData.CamIntakeMatrixData;

                graphFocusLineComboBox.SelectedIndex = 0;
                MatrixData = new List<DataPoint3D>();

                // Cells are laid out column by column: the first coordinate starts at 1 and the
                // second counts down from 8 to 0. With 81 bytes, byte 0 maps to (1, 8), byte 8 to
                // (1, 0) and byte 9 to (2, 8); count keeps each point's position in the source
                // array.
                int arrayIndex = MatrixSize - 1;
                int indexValue = 1;
                int count = 0;
                foreach (byte throttleValue in ft_Throttle_Volume_Combined_Values)
                {
                    // The value is the byte divided by MultiplyDivide; with a divisor of 1 a byte
                    // of 75 becomes 75.0.
                    MatrixData.Add(new DataPoint3D(indexValue, arrayIndex, Convert.ToDouble(throttleValue / Convert.ToDouble(MultiplyDivide)), count));

                    arrayIndex--;
                    // After the ninth cell of a column, the next column starts again at the top
                    // row.
                    if (arrayIndex < 0)
                    {
                        arrayIndex = MatrixSize - 1;
                        indexValue++;
                    }
                    count++;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
