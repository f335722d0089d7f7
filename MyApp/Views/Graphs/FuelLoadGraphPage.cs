/*
 * Shows a chart page for the connected device's fuel tables. BindGraph reads limits and setup
 * values from App.SharedConnectedDevice, sets the ratio and offset controls, picks which of two
 * curves to draw, scales the axes and fills the chart series. The constructor stores the callbacks
 * and view model, sets the first image highlights and calls BindGraph once. A "ReloadPage" message
 * received while the page is shown clears loadCompleted and rebinds on the UI thread. The
 * LimeGreen background on showHideImage, fuelingImage and microImage marks the selected option,
 * and BindGraph reads those colours to choose the series.
 */
namespace MyApp.Views.Graphs
{
    using System;
    using System.Collections.Generic;
    using Infragistics.XamarinForms.Controls.Charts;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;   

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FuelLoadGraphPage : ContentPage
    {
        #region Private fields

        /// <summary>
        /// Last size seen by OnSizeAllocated; each new size is compared with it so UpdateLayout
        /// runs only when the size changes.
        /// </summary>
        private double width;
        private double height;        
        /// <summary>
        /// False while BindGraph is rebuilding; reset before each reload and set true only when
        /// BindGraph reaches its end without an exception.
        /// </summary>
        private bool loadCompleted = false;
        /// <summary>
        /// Invoked with "ChartsPage" when this page disappears.
        /// </summary>
        private Action<string> SetActiveRealTimePageCallback;
        private Action FlashWriteCallback;        
        private Action<byte, byte, byte> ThreePartWriteCallback;
        private Action<byte[]> GraphWriteCallback;
        #endregion
               
        /// <summary>
        /// Takes the device-write and navigation callbacks, keeping four of them in fields, and
        /// uses vm for binding and the first selections. The image colours must be set before
        /// BindGraph runs, because BindGraph reads them to pick the curves.
        /// </summary>
        public FuelLoadGraphPage(Action flashWriteCallback, Action<byte,byte,byte> threePartWriteCallback, Action<byte[]> graphWriteCallback, ViewModels.BaseViewModel vm, Action<string> setActiveRealTimePageCallback, Action exitCallback, Action offlineModeCallback)
        {
            try
            {
                // InitializeComponent must run first, since every step below touches controls it
                // creates.
                this.InitializeComponent();
                this.BindingContext = vm;
                // Before any layout, Xamarin.Forms reports Width and Height as -1, so the first
                // real OnSizeAllocated sees a change and calls UpdateLayout.
                this.width = this.Width;
                this.height = this.Height;
                this.SetActiveRealTimePageCallback = setActiveRealTimePageCallback;
                this.FlashWriteCallback = flashWriteCallback;
                this.ThreePartWriteCallback = threePartWriteCallback;
                this.GraphWriteCallback = graphWriteCallback;
                // The fuel curve starts highlighted and microImage cleared; showHideImage is
                // highlighted only when vm.ShowAllGraphLines is set.
                this.fuelingImage.BackgroundColor = Color.LimeGreen;
                this.microImage.BackgroundColor = Color.Transparent;
                if (vm.ShowAllGraphLines)
                {
                    showHideImage.BackgroundColor = Color.LimeGreen;
                }
                else
                {
                    showHideImage.BackgroundColor = Color.Transparent;
                }
                // The tuning picker index comes from the view model; splitFuelPicker starts on its
                // first entry.
                this.tuningModePicker.SelectedIndex = vm.GraphTuningModeIndex;
                this.splitFuelPicker.SelectedIndex = 0;
                this.BindGraph();
                // The theme is read at construction to pick a contrasting X axis stroke: yellow on
                // dark, black otherwise.
                if (App.Current.RequestedTheme == OSAppTheme.Dark)
                {
                    this.XAxis.Stroke = new Infragistics.XamarinForms.SolidColorBrush(Color.Yellow);
                }
                else
                {
                    this.XAxis.Stroke = new Infragistics.XamarinForms.SolidColorBrush(Color.Black);
                }
            }
            catch (Exception ex)
            {
                // Any failure above is reported to App Center and swallowed, so the page can still
                // be shown with whatever steps completed before the exception.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The subscription lasts while the page is visible; OnDisappearing removes it. The
            // handler moves to the main thread because BindGraph changes controls and chart
            // series, whatever thread sent the message.
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) => {
                Device.BeginInvokeOnMainThread(() => {
                    // Cleared first so loadCompleted stays false for the whole rebuild; BindGraph
                    // sets it back to true on success.
                    this.loadCompleted = false;
                    this.BindGraph();
                });
            });
        }

        protected override void OnDisappearing()
        {
            try
            {
                // Tells the owner which real-time page is active as this page goes away; if the
                // callback throws, the Unsubscribe below is skipped and the exception is only
                // reported.
                this.SetActiveRealTimePageCallback.Invoke("ChartsPage");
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
                // Layout passes can repeat the same size; comparing with the stored values keeps
                // UpdateLayout from running again for it.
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
                // Only a size strictly wider than tall counts as landscape, so a square size takes
                // the portrait branch. The rotate-device animation plays in portrait and stops in
                // landscape.
                if (this.width > this.height)
                {
                    this.horizontalGridView.IsVisible = true;
                    this.verticalGridView.IsVisible = false;
                    this.rotateDeviceImage.IsAnimationPlaying = false;
                }
                else
                {
                    this.horizontalGridView.IsVisible = false;
                    this.verticalGridView.IsVisible = true;
                    this.rotateDeviceImage.IsAnimationPlaying = true;
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Rebuilds controls and series from App.SharedConnectedDevice in a fixed order: numeric
        /// controls, curve selection, axis scaling by FuelTuningMode, curve points, split lines,
        /// then the adjustment line and info label. The curve selection must be settled before the
        /// colour and title choices, which read fuelingImage again.
        /// </summary>
        private void BindGraph()
        {
            try
            {
                // When both injector-ratio limits are 255 the control is hidden and its value is
                // left untouched. Otherwise equal limits show the current value but disable
                // editing, and Minimum and Maximum are then not set.
                if (App.SharedConnectedDevice.LimitTableData.InjectorRatioMin == 255 && App.SharedConnectedDevice.LimitTableData.InjectorRatioMax == 255)
                {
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
                    this.fuelOffsetNumericUpDown.IsVisible = false;
                }
                else
                {
                    // FuelOffset is held in tenths, so a stored 15 is shown as 1.5. The limit table
                    // already holds its bounds in tenths (DeviceHelper scales them).
                    this.fuelOffsetNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.FuelOffset) / 10;
                    // Same rule as for the ratio: equal bounds, e.g. both 20, show the value
                    // read-only, while distinct bounds become the control's range.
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
                
                List<Models.ChartDataPoint> fuelLoadList = new List<Models.ChartDataPoint>();
                List<Models.ChartDataPoint> microFuelLoadList = new List<Models.ChartDataPoint>();
                // Series are emptied before rebuilding, so if anything below throws the chart
                // shows no curve rather than a mix of old and new data.
                this.chart.Series[0].ItemsSource = null;
                this.chart.Series[1].ItemsSource = null;
                bool fuel = false;
                bool micro = false;
                
                // Selection priority: the show-all highlight draws both curves, else a highlighted
                // fuelingImage draws only the fuel curve, else only the micro curve is drawn.
                if (this.showHideImage.BackgroundColor == Color.LimeGreen)
                {
                    fuel = true;
                    micro = true;
                }
                else if (this.fuelingImage.BackgroundColor == Color.LimeGreen)
                {
                    fuel = true;
                }
                else
                {
                    micro = true;
                }

                // Device setup overrides the choice above. MicroFuelingType 2 with FuelTuningMode
                // 2 or 3 forces micro only, and any other MicroFuelingType forces fuel only and
                // hides microImage. MicroFuelingType 2 with another tuning mode keeps the earlier
                // choice.
                if (App.SharedConnectedDevice.SetupTableData.MicroFuelingType == 2)
                {
                    if(App.SharedConnectedDevice.SetupTableData.FuelTuningMode == 2 || App.SharedConnectedDevice.SetupTableData.FuelTuningMode == 3)
                    {
                        this.fuelingImage.IsVisible = false;
                        // fuelingImage is set LimeGreen by the constructor; cleared here, the tune
                        // handlers and the write take the micro series.
                        this.fuelingImage.BackgroundColor = Color.Transparent;
                        this.microImage.BackgroundColor = Color.LimeGreen;
                        micro = true;
                        fuel = false;
                    }
                }
                else
                {
                    micro = false;
                    fuel = true;
                    this.microImage.IsVisible = false;
                    this.fuelingImage.BackgroundColor = Color.LimeGreen;
                }

                // FuelTuningMode 4 uses a 0 to 500 percent Y axis with the fuel bytes doubled;
                // every other mode uses 0 to 25 milliseconds with the bytes divided by ten.
                if(App.SharedConnectedDevice.SetupTableData.FuelTuningMode == 4)
                {
                    ((NumericYAxis)this.chart.Axes[1]).MaximumValue = 500;
                    ((NumericYAxis)this.chart.Axes[1]).MinimumValue = 0;
                    ((NumericYAxis)this.chart.Axes[1]).Interval = 20;
                    this.YAxis.Title = "%";

                    // Colours and title follow fuelingImage alone: brown with the single-injector
                    // title when it is highlighted, blue with the dual-injector title otherwise,
                    // even when both curves are drawn.
                    if (this.fuelingImage.BackgroundColor == Color.LimeGreen)
                    {
                        this.infoLabel.TextColor = Color.Brown;
                        this.YAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Brown);
                        this.XAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Brown);
                        this.title.Text = "Fuel Boost Compensation Graph – Manifold Pressure (Bar)";
                    }
                    else
                    {
                        this.infoLabel.TextColor = Color.Blue;
                        this.YAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Blue);
                        this.XAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Blue);
                        this.title.Text = "Fuel Boost Compensation Graph Dual Injectors – Manifold Pressure (Bar)";
                    }
                    // The X axis spans 0 to MapScale/10 bar in 0.1 steps, so MapScale 30 gives 0
                    // to 3.0 bar.
                    int counter = 0;

                    ((NumericXAxis)this.chart.Axes[0]).MaximumValue = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.MapScale) / 10;
                    ((NumericXAxis)this.chart.Axes[0]).Interval = (double)Convert.ToDouble(0.1);
                    this.XAxis.Title = "Map Range (Bar)";
                    if (fuel)
                    {
                        // Fuel points are spaced MapScale/10/64 bar apart by index. With MapScale
                        // 30, index 32 lands at 1.5 bar, and a byte of 100 plots at 200 percent.
                        foreach (byte data in App.SharedConnectedDevice.SetupTableData.ManifoldVSFuelPressureChartData)
                        {
                            fuelLoadList.Add(new Models.ChartDataPoint(((Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.MapScale) / 10) / 64) * Convert.ToDouble(counter), Convert.ToDouble(data * 2)));
                            counter++;
                        }
                    }
                    // The index restarts because each curve begins at 0 bar.
                    counter = 0;
                    if (micro)
                    {                        
                        // Micro points use 32 steps, so their spacing is twice that of the fuel
                        // curve: with MapScale 30, index 16 lands at 1.5 bar. Values are plotted
                        // as stored, without doubling.
                        foreach (byte data in App.SharedConnectedDevice.SetupTableData.MicroFuelVacuumCorrectionChartData)
                        {
                            microFuelLoadList.Add(new Models.ChartDataPoint(((Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.MapScale) / 10) / 32) * Convert.ToDouble(counter), Convert.ToDouble(data)));
                            counter++;
                        }
                    }
                }
                else
                {
                    ((NumericYAxis)this.chart.Axes[1]).MaximumValue = 25;
                    ((NumericYAxis)this.chart.Axes[1]).MinimumValue = 0;
                    ((NumericYAxis)this.chart.Axes[1]).Interval = 5;
                    this.YAxis.Title = "Milliseconds";

                    if (this.fuelingImage.BackgroundColor == Color.LimeGreen)
                    {
                        this.infoLabel.TextColor = Color.Brown;
                        this.YAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Brown);
                        this.XAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Brown);
                        this.title.Text = "Fuel Load Graph – Manifold Pressure (Bar)";
                    }
                    else
                    {
                        this.infoLabel.TextColor = Color.Blue;
                        this.YAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Blue);
                        this.XAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Blue);
                        this.title.Text = "Fuel Load Graph Dual Injectors – Manifold Pressure (Bar)";
                    }

                    int counter = 0;

                    ((NumericXAxis)this.chart.Axes[0]).MaximumValue = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.MapScale) / 10;
                    ((NumericXAxis)this.chart.Axes[0]).Interval = (double)Convert.ToDouble(0.1);
                    this.XAxis.Title = "Map Range (Bar)";
                    if (fuel)
                    {
                        // Same 64-step spacing as in mode 4, but a byte of 125 plots at 12.5
                        // milliseconds.
                        foreach (byte data in App.SharedConnectedDevice.SetupTableData.ManifoldVSFuelPressureChartData)
                        {
                            fuelLoadList.Add(new Models.ChartDataPoint(((Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.MapScale) / 10) / 64) * Convert.ToDouble(counter), Convert.ToDouble(data) / 10));
                            counter++;
                        }
                    }
                    counter = 0;
                    if (micro)
                    {
                        // Uses the same 32-step spacing as the micro curve above and the same
                        // divide-by-ten scaling as the fuel curve here.
                        foreach (byte data in App.SharedConnectedDevice.SetupTableData.MicroFuelVacuumCorrectionChartData)
                        {
                            microFuelLoadList.Add(new Models.ChartDataPoint(((Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.MapScale) / 10) / 32) * Convert.ToDouble(counter), Convert.ToDouble(data) / 10));
                            counter++;
                        }
                    }
                }

                // Series 0 holds the micro curve and series 1 holds the fuel curve. A curve that
                // was not selected gets an empty list, so it disappears from the chart.
                this.chart.Series[0].ItemsSource = microFuelLoadList;                
                this.chart.Series[1].ItemsSource = fuelLoadList; 
                
                bool splitsEnabled = false;
                // Split markers are drawn only outside FuelTuningMode 4.
                if(App.SharedConnectedDevice.SetupTableData.FuelTuningMode == 4)
                {
                    splitsEnabled = false;
                }
                else
                {
                    splitsEnabled = true;
                }
                
                if (splitsEnabled)
                {
                    // A split byte is read as a fraction of 255 of the map range: dividing by 2.55
                    // gives a percent, then dividing by 100 and multiplying by MapScale/10 gives
                    // bar. For split 102 and MapScale 30: 102/2.55 = 40, and 0.40 × 3.0 = 1.2 bar.
                    // The arithmetic runs in decimal and is then converted to double.
                    double convertSplitToPixel = Convert.ToDouble(Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.FirstSplitFuel) / Convert.ToDecimal(2.55) / 100 * (Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.MapScale) / 10));
                    List<Models.ChartDataPoint> split1OverLay = new List<Models.ChartDataPoint>() { new Models.ChartDataPoint(convertSplitToPixel, 0), new Models.ChartDataPoint(convertSplitToPixel, 20) };
                    // Each split becomes a vertical line from Y 0 to 20, and series 2 through 6
                    // take the first to fifth splits in that order.
                    this.chart.Series[2].ItemsSource = split1OverLay;

                    convertSplitToPixel = Convert.ToDouble(Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.SecondSplitFuel) / Convert.ToDecimal(2.55) / 100 * (Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.MapScale) / 10));
                    List<Models.ChartDataPoint> split2OverLay = new List<Models.ChartDataPoint>() { new Models.ChartDataPoint(convertSplitToPixel, 0), new Models.ChartDataPoint(convertSplitToPixel, 20) };
                    this.chart.Series[3].ItemsSource = split2OverLay;

                    convertSplitToPixel = Convert.ToDouble(Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.ThirdSplitFuel) / Convert.ToDecimal(2.55) / 100 * (Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.MapScale) / 10));
                    List<Models.ChartDataPoint> split3OverLay = new List<Models.ChartDataPoint>() { new Models.ChartDataPoint(convertSplitToPixel, 0), new Models.ChartDataPoint(convertSplitToPixel, 20) };
                    this.chart.Series[4].ItemsSource = split3OverLay;

                    convertSplitToPixel = Convert.ToDouble(Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.FourthSplitFuel) / Convert.ToDecimal(2.55) / 100 * (Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.MapScale) / 10));
                    List<Models.ChartDataPoint> split4OverLay = new List<Models.ChartDataPoint>() { new Models.ChartDataPoint(convertSplitToPixel, 0), new Models.ChartDataPoint(convertSplitToPixel, 20) };
                    this.chart.Series[5].ItemsSource = split4OverLay;

                    convertSplitToPixel = Convert.ToDouble(Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.FifthSplitFuel) / Convert.ToDecimal(2.55) / 100 * (Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.MapScale) / 10));
                    List<Models.ChartDataPoint> split5OverLay = new List<Models.ChartDataPoint>() { new Models.ChartDataPoint(convertSplitToPixel, 0), new Models.ChartDataPoint(convertSplitToPixel, 20) };
                    this.chart.Series[6].ItemsSource = split5OverLay;
                }
                else
                {
                    // In FuelTuningMode 4 the split controls are hidden and series 2 to 6 are not
                    // reassigned, so they keep any ItemsSource set by an earlier bind.
                    this.tuneSplitFuelLeftButton.IsVisible = false;
                    this.tuneSplitFuelRightButton.IsVisible = false;
                    this.splitFuelPicker.IsVisible = false;
                }

                // Series 7 is a vertical line at the X axis minimum covering the Y range set
                // above, e.g. 0 to 25 outside mode 4.
                List<Models.ChartDataPoint> dataAdjDotCollection = new List<Models.ChartDataPoint>() {
                    new Models.ChartDataPoint(((NumericXAxis)this.chart.Axes[0]).MinimumValue, ((NumericYAxis)this.chart.Axes[1]).MinimumValue),
                    new Models.ChartDataPoint(((NumericXAxis)this.chart.Axes[0]).MinimumValue, ((NumericYAxis)this.chart.Axes[1]).MaximumValue)
                };
                this.chart.Series[7].ItemsSource = dataAdjDotCollection;

                // The info label is refreshed only after every series is bound.
                this.SetGraphInfoLabel();
                
                // Reached only when every step above succeeded; an exception jumps to the catch
                // and leaves loadCompleted false.
                this.loadCompleted = true;

            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }
    }
}
