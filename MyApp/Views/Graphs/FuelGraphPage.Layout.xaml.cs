/*
 * Builds the page in code: a landscape chart with five colored series, two overlays and tuning
 * controls, a portrait rotate prompt, and a loading overlay.
 */
using System;

using Infragistics.XamarinForms.Controls.Charts;
using MyApp.Helpers;
using Xamarin.Forms;

namespace MyApp.Views.Graphs
{
    public partial class FuelGraphPage : ContentPage
    {
        Grid horizontalGridView, verticalGridView;
        Label title, infoLabel;
        Image showHideImage, connectionStatusImage, rotateDeviceImage, fuelRPMCompesationLowImage, fuelRPMCompesationLowCruiseImage,
            fuelRPMCompesationCruiseImage, fuelRPMCompesationHighCruiseImage, fuelRPMCompesationWOTImage;
        XamDataChart chart;
        NumericXAxis XAxis;
        NumericYAxis YAxis;
        ScatterLineSeries lowSeries, lowCruiseSeries, cruiseSeries, highCruiseSeries, wotSeries, adjustmentOverLay, realTimeOverLay;
        Picker tuningModePicker;

        /// <summary>
        /// The landscape grid starts hidden and the portrait grid visible; the reset, show-hide and
        /// tune-menu icons bind to the landscape grid's visibility.
        /// </summary>
        private void InitializeComponent()
        {
            var brushConverter = new Infragistics.XamarinForms.BrushTypeConverter();

            Color ResourceColor(string key) => (Color)Application.Current.Resources[key];

            void AddTap(View view, EventHandler handler)
            {
                var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                tap.Tapped += handler;
                view.GestureRecognizers.Add(tap);
            }

            Image CreateIcon(string source, EventHandler handler)
            {
                var icon = new Image
                {
                    Source = source,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                AddTap(icon, handler);
                return icon;
            }

            void PlaceInGrid(Grid grid, View view, int row, int column)
            {
                Grid.SetRow(view, row);
                Grid.SetColumn(view, column);
                grid.Children.Add(view);
            }

            // Page settings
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
            var titleBar = new StackLayout { Orientation = StackOrientation.Horizontal };

            title = new Label
            {
                Text = "Fuel Graph (Low) - RPM Compensation",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5),
                FontSize = 14
            };
            title.SetAppThemeColor(Label.TextColorProperty, ResourceColor("LightHeaderLabelColor"), ResourceColor("DarkHeaderLabelColor"));
            titleBar.Children.Add(title);

            var resetImage = new Image
            {
                Source = "icon_reset.png",
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5, 5, 100, 5),
                HeightRequest = 35
            };
            resetImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", source: horizontalGridView));
            AddTap(resetImage, initialiseGraph_Tapped);
            titleBar.Children.Add(resetImage);

            showHideImage = new Image
            {
                Source = "icon_showall.png",
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5),
                HeightRequest = 35
            };
            showHideImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", source: horizontalGridView));
            AddTap(showHideImage, showHideImage_Tapped);
            titleBar.Children.Add(showHideImage);

            var tuneMenuImage = new Image
            {
                Source = "icon_tunemenu.png",
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5),
                HeightRequest = 35
            };
            tuneMenuImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", source: horizontalGridView));
            AddTap(tuneMenuImage, tuneMenu_Tapped);
            titleBar.Children.Add(tuneMenuImage);

            connectionStatusImage = new Image
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                IsAnimationPlaying = true,
                Margin = new Thickness(5),
                HeightRequest = 35
            };
            connectionStatusImage.SetBinding(Image.SourceProperty, "IconIndicator");
            AddTap(connectionStatusImage, flashWrite_Tapped);
            titleBar.Children.Add(connectionStatusImage);

            Shell.SetTitleView(this, titleBar);

            // Landscape layout
            horizontalGridView.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            horizontalGridView.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            horizontalGridView.ColumnDefinitions.Add(new ColumnDefinition());
            var tuneOptionsColumn = new ColumnDefinition();
            tuneOptionsColumn.SetBinding(ColumnDefinition.WidthProperty, "GraphTuneOptionsSize");
            horizontalGridView.ColumnDefinitions.Add(tuneOptionsColumn);

            var legendBackground = new BoxView { CornerRadius = new CornerRadius(5) };
            Grid.SetRow(legendBackground, 1);
            legendBackground.SetAppThemeColor(VisualElement.BackgroundColorProperty, ResourceColor("LightBackgroundColor"), ResourceColor("DarkBackgroundColor"));
            horizontalGridView.Children.Add(legendBackground);

            var legendGrid = new Grid();
            Grid.SetRow(legendGrid, 1);
            legendGrid.RowDefinitions.Add(new RowDefinition());
            legendGrid.ColumnDefinitions.Add(new ColumnDefinition());
            legendGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            for (int i = 0; i < 5; i++)
            {
                legendGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            }
            legendGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35) });

            infoLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 10
            };
            PlaceInGrid(legendGrid, infoLabel, 0, 0);

            fuelRPMCompesationLowImage = CreateIcon("icon_greendot.png", low_Tapped);
            PlaceInGrid(legendGrid, fuelRPMCompesationLowImage, 0, 2);

            fuelRPMCompesationLowCruiseImage = CreateIcon("icon_browndot.png", lowCruise_Tapped);
            PlaceInGrid(legendGrid, fuelRPMCompesationLowCruiseImage, 0, 3);

            fuelRPMCompesationCruiseImage = CreateIcon("icon_bluedot.png", cruise_Tapped);
            PlaceInGrid(legendGrid, fuelRPMCompesationCruiseImage, 0, 4);

            fuelRPMCompesationHighCruiseImage = CreateIcon("icon_orangedot.png", highCruise_Tapped);
            PlaceInGrid(legendGrid, fuelRPMCompesationHighCruiseImage, 0, 5);

            fuelRPMCompesationWOTImage = CreateIcon("icon_reddot.png", wot_Tapped);
            PlaceInGrid(legendGrid, fuelRPMCompesationWOTImage, 0, 6);

            horizontalGridView.Children.Add(legendGrid);

            var chartBackground = new BoxView { CornerRadius = new CornerRadius(5) };
            chartBackground.SetAppThemeColor(VisualElement.BackgroundColorProperty, ResourceColor("LightBackgroundColor"), ResourceColor("DarkBackgroundColor"));
            PlaceInGrid(horizontalGridView, chartBackground, 0, 0);

            // Chart
            chart = new XamDataChart();
            Grid.SetColumn(chart, 0);
            Grid.SetRow(chart, 0);

            XAxis = new NumericXAxis();
            YAxis = new NumericYAxis();

            XAxis.MaximumValue = 50;
            XAxis.MinimumValue = 0;
            XAxis.Interval = 10;
            XAxis.SetValue(Axis.CrossingValueProperty, "0");
            XAxis.CrossingAxis = YAxis;
            XAxis.SetValue(Axis.StrokeProperty, brushConverter.ConvertFromInvariantString("Black"));
            XAxis.Title = "RPM x 100";
            chart.Axes.Add(XAxis);

            YAxis.MaximumValue = 50;
            YAxis.MinimumValue = -50;
            YAxis.Interval = 10;
            YAxis.Title = "Injection Compensation";
            chart.Axes.Add(YAxis);

            ScatterLineSeries CreateRangeSeries(string color)
            {
                var series = new ScatterLineSeries { XAxis = XAxis, YAxis = YAxis };
                series.SetValue(MarkerSeries.MarkerBrushProperty, brushConverter.ConvertFromInvariantString(color));
                series.SetValue(Series.BrushProperty, brushConverter.ConvertFromInvariantString(color));
                series.SetValue(MarkerSeries.MarkerOutlineProperty, brushConverter.ConvertFromInvariantString(color));
                series.MarkerType = MarkerType.Circle;
                series.XMemberPath = "X";
                series.YMemberPath = "Y";
                series.Thickness = 1;
                return series;
            }

            lowSeries = CreateRangeSeries("Green");
            chart.Series.Add(lowSeries);

            lowCruiseSeries = CreateRangeSeries("Brown");
            chart.Series.Add(lowCruiseSeries);

            cruiseSeries = CreateRangeSeries("Blue");
            chart.Series.Add(cruiseSeries);

            highCruiseSeries = CreateRangeSeries("Orange");
            chart.Series.Add(highCruiseSeries);

            wotSeries = CreateRangeSeries("Red");
            chart.Series.Add(wotSeries);

            adjustmentOverLay = new ScatterLineSeries
            {
                XAxis = XAxis,
                YAxis = YAxis,
                XMemberPath = "X",
                YMemberPath = "Y",
                Thickness = 4
            };
            adjustmentOverLay.SetValue(Series.BrushProperty, brushConverter.ConvertFromInvariantString("LimeGreen"));
            chart.Series.Add(adjustmentOverLay);

            realTimeOverLay = new ScatterLineSeries
            {
                XAxis = XAxis,
                YAxis = YAxis,
                XMemberPath = "X",
                YMemberPath = "Y",
                Thickness = 4
            };
            realTimeOverLay.SetValue(Series.BrushProperty, brushConverter.ConvertFromInvariantString("Green"));
            realTimeOverLay.SetBinding(Series.ItemsSourceProperty, "RPMRealtimeOverlayList");
            chart.Series.Add(realTimeOverLay);

            horizontalGridView.Children.Add(chart);

            // Tuning panel
            var tunePanelBackground = new BoxView { CornerRadius = new CornerRadius(5) };
            Grid.SetRowSpan(tunePanelBackground, 2);
            tunePanelBackground.SetAppThemeColor(VisualElement.BackgroundColorProperty, ResourceColor("LightBackgroundColor"), ResourceColor("DarkBackgroundColor"));
            PlaceInGrid(horizontalGridView, tunePanelBackground, 0, 1);

            var tuneGrid = new Grid { Margin = new Thickness(5, 5, 5, 5) };
            Grid.SetRowSpan(tuneGrid, 2);
            tuneGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            tuneGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            tuneGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            tuneGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            tuneGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            tuneGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            tuneGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            tuneGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            tuneGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            tuningModePicker = new Picker { Title = "Tuning Mode" };
            Grid.SetColumnSpan(tuningModePicker, 3);
            tuningModePicker.SelectedIndexChanged += tuningModePicker_SelectedIndexChanged;
            tuningModePicker.ItemsSource = new[] { "Easy Tune Off", "Tune All", "Tune All Left", "Tune All Right", "Initialise" };
            PlaceInGrid(tuneGrid, tuningModePicker, 2, 0);

            PlaceInGrid(tuneGrid, CreateIcon("icon_arrowUp.png", tuneUp_Tapped), 4, 1);
            PlaceInGrid(tuneGrid, CreateIcon("icon_arrowdown.png", tuneDown_Tapped), 5, 1);
            PlaceInGrid(tuneGrid, CreateIcon("icon_arrowleft.png", tuneLeft_Tapped), 5, 0);
            PlaceInGrid(tuneGrid, CreateIcon("icon_arrowright.png", tuneRight_Tapped), 5, 2);

            PlaceInGrid(horizontalGridView, tuneGrid, 0, 1);

            // Portrait layout
            verticalGridView = new Grid
            {
                IsVisible = true,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var rotateLabel = new Label
            {
                Text = "Please switch to horizontal view to have access to the graph!",
                TextColor = ResourceColor("Primary"),
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 25, 0, 0)
            };
            verticalGridView.Children.Add(rotateLabel);

            rotateDeviceImage = new Image
            {
                Source = "gif_rotatedevice.gif",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                IsAnimationPlaying = false,
                HeightRequest = 250
            };
            verticalGridView.Children.Add(rotateDeviceImage);

            var mainLayout = new StackLayout { Margin = new Thickness(5) };
            AbsoluteLayout.SetLayoutBounds(mainLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainLayout, AbsoluteLayoutFlags.All);
            mainLayout.Children.Add(horizontalGridView);
            mainLayout.Children.Add(verticalGridView);

            // Loading overlay
            var loadingOverlay = new StackLayout
            {
                BackgroundColor = Color.Gray,
                Opacity = 0.9
            };
            loadingOverlay.SetBinding(VisualElement.IsVisibleProperty, "ShowLoadingIndicator");
            AbsoluteLayout.SetLayoutBounds(loadingOverlay, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(loadingOverlay, AbsoluteLayoutFlags.All);

            var loadingGrid = new Grid
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            loadingGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            loadingGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var loadingIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Color = ResourceColor("Primary")
            };
            Grid.SetRow(loadingIndicator, 0);
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "ShowLoadingIndicator");
            loadingGrid.Children.Add(loadingIndicator);

            var loadingLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White
            };
            Grid.SetRow(loadingLabel, 1);
            loadingLabel.SetBinding(Label.TextProperty, "LoadingIndicatorMessage");
            loadingGrid.Children.Add(loadingLabel);

            loadingOverlay.Children.Add(loadingGrid);

            var root = new AbsoluteLayout();
            root.Children.Add(mainLayout);
            root.Children.Add(loadingOverlay);

            Content = root;
        }
    }
}
