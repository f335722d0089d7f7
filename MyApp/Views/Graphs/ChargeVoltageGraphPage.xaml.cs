/*
 * Builds the charge voltage graph page in code. It has a title bar of tappable icons. A landscape
 * grid holds a scatter chart of battery volts against fuel compensation, a mode picker and tuning
 * arrows. A portrait grid asks the user to rotate the device, and a gray overlay covers everything
 * while loading. The page binds ShowLoadingIndicator (the overlay, plus the inverse for the shell
 * nav bar), IconIndicator, GraphTuneOptionsSize and BatteryRealtimeOverlayList. The reset,
 * show-hide and tune-menu icons share horizontalGridView's visibility.
 */
using Infragistics.XamarinForms.Controls.Charts;
using Microsoft.AppCenter.Analytics;
// MyApp Namespaces
using MyApp.Helpers;
using System;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs
{

    /// <summary> Charge voltage graph page.</summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChargeVoltageGraphPage : ContentPage
    {

        #region Fields

        private Label title;
        private Image showHideImage;
        private Image connectionStatusImage;
        private Grid horizontalGridView;
        private Label infoLabel;
        private Image fuelingImage;
        private Image timingImage;
        private XamDataChart chart;
        /// <summary>
        /// The axes must be assigned before the series factories run, because each new series
        /// copies these references.
        /// </summary>
        private NumericXAxis XAxis;
        private NumericYAxis YAxis;
        private ScatterLineSeries dataTimingSeries;
        private ScatterLineSeries dataFuelSeries;
        /// <summary>
        /// The overlays are thicker lines without markers and are drawn after the two data series.
        /// </summary>
        private ScatterLineSeries adjustmentOverLay;
        private ScatterLineSeries realTimeOverLay;
        /// <summary>
        /// The items by index are 0 for Easy Tune Off through 4 for Initialise.
        /// </summary>
        private Picker tuningModePicker;
        private Grid verticalGridView;
        private Image rotateDeviceImage;

        #endregion

        #region Methods

        /// <summary> Builds the page layout.</summary>
        private void InitializeComponent()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            Shell.SetTabBarIsVisible(this, false);
            SetBinding(Shell.NavBarIsVisibleProperty, new Binding("ShowLoadingIndicator", converter: new InverseBoolConverter()));
            Shell.SetFlyoutBehavior(this, FlyoutBehavior.Disabled);

            horizontalGridView = new Grid
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Title bar
            title = new Label
            {
                Text = "Charge Voltage Graph",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5),
                FontSize = 14
            };
            title.SetAppThemeColor(Label.TextColorProperty, ResourceColor("LightHeaderLabelColor"), ResourceColor("DarkHeaderLabelColor"));

            var resetImage = CreateHeaderImage(initialiseGraph_Tapped, new Thickness(5, 5, 100, 5));
            resetImage.Source = "icon_reset.png";
            resetImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", source: horizontalGridView));

            showHideImage = CreateHeaderImage(showHideImage_Tapped, new Thickness(5));
            showHideImage.Source = "icon_showall.png";
            showHideImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", source: horizontalGridView));

            var tuneMenuImage = CreateHeaderImage(tuneMenu_Tapped, new Thickness(5));
            tuneMenuImage.Source = "icon_tunemenu.png";
            tuneMenuImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", source: horizontalGridView));

            connectionStatusImage = CreateHeaderImage(flashWrite_Tapped, new Thickness(5));
            connectionStatusImage.SetBinding(Image.SourceProperty, "IconIndicator");
            connectionStatusImage.IsAnimationPlaying = true;

            var titleLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { title, resetImage, showHideImage, tuneMenuImage, connectionStatusImage }
            };
            Shell.SetTitleView(this, titleLayout);

            // Horizontal (landscape) view
            var tuneOptionsColumn = new ColumnDefinition();
            tuneOptionsColumn.SetBinding(ColumnDefinition.WidthProperty, "GraphTuneOptionsSize");
            horizontalGridView.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            horizontalGridView.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            horizontalGridView.ColumnDefinitions.Add(new ColumnDefinition());
            horizontalGridView.ColumnDefinitions.Add(tuneOptionsColumn);

            var infoBackground = CreateBackgroundBox();
            Grid.SetRow(infoBackground, 1);
            horizontalGridView.Children.Add(infoBackground);

            infoLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 10
            };
            Grid.SetRow(infoLabel, 0);
            Grid.SetColumn(infoLabel, 0);

            fuelingImage = CreateTappableImage(fuelingImage_Tapped);
            fuelingImage.Source = "icon_chartfueling.png";
            fuelingImage.HorizontalOptions = LayoutOptions.End;
            fuelingImage.VerticalOptions = LayoutOptions.Center;
            Grid.SetColumn(fuelingImage, 2);
            Grid.SetRow(fuelingImage, 0);

            timingImage = CreateTappableImage(timingImage_Tapped);
            timingImage.Source = "icon_charttimer.png";
            timingImage.HorizontalOptions = LayoutOptions.End;
            timingImage.VerticalOptions = LayoutOptions.Center;
            Grid.SetColumn(timingImage, 3);
            Grid.SetRow(timingImage, 0);

            var infoGrid = new Grid
            {
                RowDefinitions = { new RowDefinition() },
                ColumnDefinitions =
                {
                    new ColumnDefinition(),
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = new GridLength(50) },
                    new ColumnDefinition { Width = new GridLength(50) },
                    new ColumnDefinition { Width = new GridLength(35) }
                },
                Children = { infoLabel, fuelingImage, timingImage }
            };
            Grid.SetRow(infoGrid, 1);
            horizontalGridView.Children.Add(infoGrid);

            var chartBackground = CreateBackgroundBox();
            Grid.SetColumn(chartBackground, 0);
            Grid.SetRow(chartBackground, 0);
            horizontalGridView.Children.Add(chartBackground);

            // Chart
            chart = new XamDataChart();
            Grid.SetColumn(chart, 0);
            Grid.SetRow(chart, 0);

            YAxis = new NumericYAxis
            {
                MaximumValue = 50,
                MinimumValue = -50,
                Interval = 10,
                Title = "Fuel Compensation %"
            };
            XAxis = new NumericXAxis
            {
                MaximumValue = 16.5,
                MinimumValue = 6.5,
                Interval = 0.5,
                CrossingAxis = YAxis,
                Title = "Battery Volts"
            };
            XAxis.SetValue(Axis.CrossingValueProperty, "0");
            XAxis.SetValue(Axis.StrokeProperty, ToBrush("Black"));
            chart.Axes.Add(XAxis);
            chart.Axes.Add(YAxis);

            dataTimingSeries = CreateDataSeries("Red");
            dataFuelSeries = CreateDataSeries("Blue");
            adjustmentOverLay = CreateOverlaySeries("LimeGreen");
            realTimeOverLay = CreateOverlaySeries("Orange");
            realTimeOverLay.SetBinding(Series.ItemsSourceProperty, "BatteryRealtimeOverlayList");

            chart.Series.Add(dataTimingSeries);
            chart.Series.Add(dataFuelSeries);
            chart.Series.Add(adjustmentOverLay);
            chart.Series.Add(realTimeOverLay);
            horizontalGridView.Children.Add(chart);

            var tuneBackground = CreateBackgroundBox();
            Grid.SetColumn(tuneBackground, 1);
            Grid.SetRow(tuneBackground, 0);
            Grid.SetRowSpan(tuneBackground, 2);
            horizontalGridView.Children.Add(tuneBackground);

            // Tuning controls
            tuningModePicker = new Picker
            {
                Title = "Tuning Mode",
                ItemsSource = new string[] { "Easy Tune Off", "Tune All", "Tune All Left", "Tune All Right", "Initialise" }
            };
            Grid.SetRow(tuningModePicker, 2);
            Grid.SetColumnSpan(tuningModePicker, 3);
            tuningModePicker.SelectedIndexChanged += tuningModePicker_SelectedIndexChanged;

            var tuneGrid = new Grid
            {
                Margin = new Thickness(5, 5, 5, 5),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Star }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Children =
                {
                    tuningModePicker,
                    CreateArrowImage("icon_arrowUp.png", 1, 4, tuneUp_Tapped),
                    CreateArrowImage("icon_arrowdown.png", 1, 5, tuneDown_Tapped),
                    CreateArrowImage("icon_arrowleft.png", 0, 5, tuneLeft_Tapped),
                    CreateArrowImage("icon_arrowright.png", 2, 5, tuneRight_Tapped)
                }
            };
            Grid.SetColumn(tuneGrid, 1);
            Grid.SetRow(tuneGrid, 0);
            Grid.SetRowSpan(tuneGrid, 2);
            horizontalGridView.Children.Add(tuneGrid);

            // Vertical (portrait) view
            var rotateLabel = new Label
            {
                Text = "Please switch to horizontal view to have access to the graph!",
                TextColor = ResourceColor("Primary"),
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 25, 0, 0)
            };

            rotateDeviceImage = new Image
            {
                Source = "gif_rotatedevice.gif",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                IsAnimationPlaying = false,
                HeightRequest = 250
            };

            verticalGridView = new Grid
            {
                IsVisible = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { rotateLabel, rotateDeviceImage }
            };

            var mainLayout = new StackLayout
            {
                Margin = new Thickness(5),
                Children = { horizontalGridView, verticalGridView }
            };
            AbsoluteLayout.SetLayoutBounds(mainLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainLayout, AbsoluteLayoutFlags.All);

            // Loading overlay
            var loadingIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Color = ResourceColor("Primary")
            };
            Grid.SetRow(loadingIndicator, 0);
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "ShowLoadingIndicator");

            var loadingLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White
            };
            Grid.SetRow(loadingLabel, 1);
            loadingLabel.SetBinding(Label.TextProperty, "LoadingIndicatorMessage");

            var loadingGrid = new Grid
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                Children = { loadingIndicator, loadingLabel }
            };

            var loadingLayout = new StackLayout
            {
                BackgroundColor = Color.Gray,
                Opacity = 0.9,
                Children = { loadingGrid }
            };
            loadingLayout.SetBinding(VisualElement.IsVisibleProperty, "ShowLoadingIndicator");
            AbsoluteLayout.SetLayoutBounds(loadingLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(loadingLayout, AbsoluteLayoutFlags.All);

            Content = new AbsoluteLayout
            {
                Children = { mainLayout, loadingLayout }
            };
        }

        /// <summary> Creates an image that raises the given handler on a single tap.</summary>
        private static Image CreateTappableImage(EventHandler tapped)
        {
            var image = new Image();
            // Each image gets its own recognizer, so handlers are never shared between images.
            var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tapGesture.Tapped += tapped;
            image.GestureRecognizers.Add(tapGesture);
            return image;
        }

        /// <summary> Creates a tappable image for the title bar.</summary>
        private static Image CreateHeaderImage(EventHandler tapped, Thickness margin)
        {
            // Header icons are end-aligned and 35 high, so only their margins differ; the reset
            // icon's right margin of 100 spaces it from the rest.
            var image = CreateTappableImage(tapped);
            image.HorizontalOptions = LayoutOptions.End;
            image.VerticalOptions = LayoutOptions.Center;
            image.Margin = margin;
            image.HeightRequest = 35;
            return image;
        }

        /// <summary> Creates a tappable arrow image placed in the tuning grid.</summary>
        private static Image CreateArrowImage(string source, int column, int row, EventHandler tapped)
        {
            var image = CreateTappableImage(tapped);
            image.Source = source;
            image.HorizontalOptions = LayoutOptions.Center;
            image.VerticalOptions = LayoutOptions.Center;
            // Column and row index into the three-column, six-row tune grid; for example, 1 and 4
            // puts the up arrow centred above the down arrow at 1 and 5.
            Grid.SetColumn(image, column);
            Grid.SetRow(image, row);
            return image;
        }

        /// <summary> Creates a rounded box using the themed background color.</summary>
        private static BoxView CreateBackgroundBox()
        {
            var box = new BoxView { CornerRadius = new CornerRadius(5) };
            // The colour switches with the light or dark app theme.
            box.SetAppThemeColor(VisualElement.BackgroundColorProperty, ResourceColor("LightBackgroundColor"), ResourceColor("DarkBackgroundColor"));
            return box;
        }

        /// <summary> Creates a data series drawn with circle markers.</summary>
        private ScatterLineSeries CreateDataSeries(string color)
        {
            // Bound items must expose X and Y properties for these member paths to resolve.
            var series = new ScatterLineSeries
            {
                XAxis = XAxis,
                YAxis = YAxis,
                XMemberPath = "X",
                YMemberPath = "Y",
                Thickness = 1,
                MarkerType = MarkerType.Circle
            };
            // The marker fill, line and marker outline use one brush, so a point and its line look
            // the same.
            series.SetValue(MarkerSeries.MarkerBrushProperty, ToBrush(color));
            series.SetValue(Series.BrushProperty, ToBrush(color));
            series.SetValue(MarkerSeries.MarkerOutlineProperty, ToBrush(color));
            return series;
        }

        /// <summary> Creates a thick overlay series.</summary>
        private ScatterLineSeries CreateOverlaySeries(string color)
        {
            // No marker type is set here, unlike the data series.
            var series = new ScatterLineSeries
            {
                XAxis = XAxis,
                YAxis = YAxis,
                XMemberPath = "X",
                YMemberPath = "Y",
                Thickness = 4
            };
            series.SetValue(Series.BrushProperty, ToBrush(color));
            return series;
        }

        /// <summary> Converts a color name to a chart brush.</summary>
        private static object ToBrush(string colorName)
        {
            // The name is parsed with the invariant culture into an Infragistics brush. It is
            // returned as object for use with SetValue.
            return new Infragistics.XamarinForms.BrushTypeConverter().ConvertFromInvariantString(colorName);
        }

        /// <summary> Looks up a color in the application resources.</summary>
        private static Color ResourceColor(string key)
        {
            // The cast throws if the stored resource is not a Color.
            return (Color)Application.Current.Resources[key];
        }
        #endregion
    }
}
