/*
 * Builds this page's whole UI in code: a title bar of tap icons, a landscape layout with a scatter
 * chart and a tuning panel, a portrait prompt to rotate the device, and a loading overlay on top.
 * Several controls bind to BindingContext properties such as ShowLoadingIndicator, IconIndicator,
 * GraphTuneOptionsSize and WaterTempRealtimeOverlayList. The title-bar icons take their visibility
 * from horizontalGridView, so they appear only while the graph layout is shown. The static helpers
 * read Application.Current resources, so the named keys must exist before InitializeComponent
 * runs.
 */
using MyApp.Helpers;
using Infragistics.XamarinForms.Controls.Charts;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs
{
    public partial class WaterTempCompGraphPage : ContentPage
    {
        private Label title;
        private Image showHideImage;
        private Image connectionStatusImage;
        private Grid horizontalGridView;
        private Label infoLabel;
        private Image fuelingImage;
        private Image timingImage;
        private XamDataChart chart;
        /// <summary>
        /// Shared by all four series, which copy these references when they are created.
        /// </summary>
        private NumericXAxis XAxis;
        private NumericYAxis YAxis;
        private ScatterLineSeries dataTimingSeries;
        private ScatterLineSeries dataFuelSeries;
        private ScatterLineSeries adjustmentOverLay;
        private ScatterLineSeries realTimeOverLay;
        private Picker tuningModePicker;
        private Grid verticalGridView;
        private Image rotateDeviceImage;

        /// <summary>
        /// horizontalGridView is created first because the title icons bind to it as their source.
        /// The axes are assigned before CreateMarkerSeries, which reads them.
        /// </summary>
        private void InitializeComponent()
        {
            horizontalGridView = new Grid
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            NavigationPage.SetHasNavigationBar(this, false);
            Shell.SetTabBarIsVisible(this, false);
            SetBinding(Shell.NavBarIsVisibleProperty, new Binding("ShowLoadingIndicator", converter: new InverseBoolConverter()));
            Shell.SetFlyoutBehavior(this, FlyoutBehavior.Disabled);

            // Title bar
            title = new Label
            {
                Text = "Water Temperature Compensation Graph",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5),
                FontSize = 14
            };
            title.SetOnAppTheme<object>(Label.TextColorProperty, ResourceValue("LightHeaderLabelColor"), ResourceValue("DarkHeaderLabelColor"));

            var resetImage = new Image
            {
                Source = "icon_reset.png",
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5, 5, 100, 5),
                HeightRequest = 35
            };
            resetImage.SetBinding(IsVisibleProperty, new Binding("IsVisible", source: horizontalGridView));
            AddTap(resetImage, initialiseGraph_Tapped);

            showHideImage = new Image
            {
                Source = "icon_showall.png",
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5),
                HeightRequest = 35
            };
            showHideImage.SetBinding(IsVisibleProperty, new Binding("IsVisible", source: horizontalGridView));
            AddTap(showHideImage, showHideImage_Tapped);

            var tuneMenuImage = new Image
            {
                Source = "icon_tunemenu.png",
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5),
                HeightRequest = 35
            };
            tuneMenuImage.SetBinding(IsVisibleProperty, new Binding("IsVisible", source: horizontalGridView));
            AddTap(tuneMenuImage, tuneMenu_Tapped);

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

            var titleView = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { title, resetImage, showHideImage, tuneMenuImage, connectionStatusImage }
            };
            Shell.SetTitleView(this, titleView);

            // Horizontal (graph) view
            horizontalGridView.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            horizontalGridView.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            horizontalGridView.ColumnDefinitions.Add(new ColumnDefinition());
            var tuneOptionsColumn = new ColumnDefinition();
            tuneOptionsColumn.SetBinding(ColumnDefinition.WidthProperty, "GraphTuneOptionsSize");
            horizontalGridView.ColumnDefinitions.Add(tuneOptionsColumn);

            var infoBox = new BoxView { CornerRadius = 5 };
            SetBackgroundTheme(infoBox);
            horizontalGridView.Children.Add(infoBox);
            Grid.SetRow(infoBox, 1);

            var infoGrid = new Grid();
            infoGrid.RowDefinitions.Add(new RowDefinition());
            infoGrid.ColumnDefinitions.Add(new ColumnDefinition());
            infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35) });

            infoLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 10
            };
            infoGrid.Children.Add(infoLabel, 0, 0);

            fuelingImage = new Image
            {
                Source = "icon_chartfueling.png",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            AddTap(fuelingImage, fuelingImage_Tapped);
            infoGrid.Children.Add(fuelingImage, 2, 0);

            timingImage = new Image
            {
                Source = "icon_charttimer.png",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            AddTap(timingImage, timingImage_Tapped);
            infoGrid.Children.Add(timingImage, 3, 0);

            horizontalGridView.Children.Add(infoGrid);
            Grid.SetRow(infoGrid, 1);

            var chartBox = new BoxView { CornerRadius = 5 };
            SetBackgroundTheme(chartBox);
            horizontalGridView.Children.Add(chartBox, 0, 0);

            chart = new XamDataChart();

            XAxis = new NumericXAxis
            {
                MaximumValue = 140,
                MinimumValue = -40,
                Interval = 10,
                Title = "Temperature °C"
            };
            XAxis.SetValue(Axis.CrossingValueProperty, "0");

            YAxis = new NumericYAxis
            {
                MaximumValue = 100,
                MinimumValue = -50,
                Interval = 10,
                Title = "Fuel Timing Compensation"
            };

            XAxis.CrossingAxis = YAxis;
            XAxis.SetValue(Axis.StrokeProperty, BrushFromName("Black"));
            chart.Axes.Add(XAxis);
            chart.Axes.Add(YAxis);

            dataTimingSeries = CreateMarkerSeries("Red");
            chart.Series.Add(dataTimingSeries);

            dataFuelSeries = CreateMarkerSeries("Blue");
            chart.Series.Add(dataFuelSeries);

            adjustmentOverLay = new ScatterLineSeries
            {
                XAxis = this.XAxis,
                YAxis = this.YAxis,
                XMemberPath = "X",
                YMemberPath = "Y",
                Thickness = 4
            };
            adjustmentOverLay.SetValue(Series.BrushProperty, BrushFromName("LimeGreen"));
            chart.Series.Add(adjustmentOverLay);

            realTimeOverLay = new ScatterLineSeries
            {
                XAxis = this.XAxis,
                YAxis = this.YAxis,
                XMemberPath = "X",
                YMemberPath = "Y",
                Thickness = 4
            };
            realTimeOverLay.SetValue(Series.BrushProperty, BrushFromName("Teal"));
            realTimeOverLay.SetBinding(Series.ItemsSourceProperty, "WaterTempRealtimeOverlayList");
            chart.Series.Add(realTimeOverLay);

            horizontalGridView.Children.Add(chart, 0, 0);

            var tuneBox = new BoxView { CornerRadius = 5 };
            SetBackgroundTheme(tuneBox);
            horizontalGridView.Children.Add(tuneBox, 1, 0);
            Grid.SetRowSpan(tuneBox, 2);

            var tuneGrid = new Grid { Margin = new Thickness(5, 5, 5, 5) };
            tuneGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            tuneGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            tuneGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            tuneGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            tuneGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            tuneGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            tuneGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            tuneGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            tuneGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var tuneHeaderGrid = new Grid();
            tuneHeaderGrid.RowDefinitions.Add(new RowDefinition());
            tuneHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition());
            tuneHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition());
            tuneHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition());
            tuneGrid.Children.Add(tuneHeaderGrid, 0, 0);
            Grid.SetColumnSpan(tuneHeaderGrid, 3);

            tuningModePicker = new Picker
            {
                Title = "Tuning Mode",
                ItemsSource = new[] { "Easy Tune Off", "Tune All", "Tune All Left", "Tune All Right", "Initialise" }
            };
            tuningModePicker.SelectedIndexChanged += tuningModePicker_SelectedIndexChanged;
            tuneGrid.Children.Add(tuningModePicker, 0, 2);
            Grid.SetColumnSpan(tuningModePicker, 3);

            tuneGrid.Children.Add(CreateArrowImage("icon_arrowUp.png", tuneUp_Tapped), 1, 4);
            tuneGrid.Children.Add(CreateArrowImage("icon_arrowdown.png", tuneDown_Tapped), 1, 5);
            tuneGrid.Children.Add(CreateArrowImage("icon_arrowleft.png", tuneLeft_Tapped), 0, 5);
            tuneGrid.Children.Add(CreateArrowImage("icon_arrowright.png", tuneRight_Tapped), 2, 5);

            horizontalGridView.Children.Add(tuneGrid, 1, 0);
            Grid.SetRowSpan(tuneGrid, 2);

            // Vertical (rotate device) view
            verticalGridView = new Grid
            {
                IsVisible = true,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var rotateLabel = new Label
            {
                Text = "Please switch to horizontal view to have access to the graph!",
                TextColor = (Color)ResourceValue("Primary"),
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

            var mainLayout = new StackLayout
            {
                Margin = new Thickness(5),
                Children = { horizontalGridView, verticalGridView }
            };
            AbsoluteLayout.SetLayoutBounds(mainLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainLayout, AbsoluteLayoutFlags.All);

            // Loading overlay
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
                Color = (Color)ResourceValue("Primary")
            };
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "ShowLoadingIndicator");
            loadingGrid.Children.Add(loadingIndicator, 0, 0);

            var loadingLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White
            };
            loadingLabel.SetBinding(Label.TextProperty, "LoadingIndicatorMessage");
            loadingGrid.Children.Add(loadingLabel, 0, 1);

            var loadingLayout = new StackLayout
            {
                BackgroundColor = Color.Gray,
                Opacity = 0.9,
                Children = { loadingGrid }
            };
            loadingLayout.SetBinding(IsVisibleProperty, "ShowLoadingIndicator");
            AbsoluteLayout.SetLayoutBounds(loadingLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(loadingLayout, AbsoluteLayoutFlags.All);

            Content = new AbsoluteLayout
            {
                Children = { mainLayout, loadingLayout }
            };
        }

        private ScatterLineSeries CreateMarkerSeries(string colorName)
        {
            // Must be called after XAxis and YAxis are assigned, or the series gets no axes.
            var series = new ScatterLineSeries
            {
                XAxis = this.XAxis,
                YAxis = this.YAxis,
                MarkerType = MarkerType.Circle,
                XMemberPath = "X",
                YMemberPath = "Y",
                Thickness = 1
            };
            // One colour for line, marker fill and outline, e.g. "Red" for the timing series.
            series.SetValue(MarkerSeries.MarkerBrushProperty, BrushFromName(colorName));
            series.SetValue(Series.BrushProperty, BrushFromName(colorName));
            series.SetValue(MarkerSeries.MarkerOutlineProperty, BrushFromName(colorName));
            return series;
        }

        private static Image CreateArrowImage(string source, EventHandler tapped)
        {
            var image = new Image
            {
                Source = source,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            AddTap(image, tapped);
            return image;
        }

        private static void AddTap(View view, EventHandler tapped)
        {
            var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tap.Tapped += tapped;
            view.GestureRecognizers.Add(tap);
        }

        private static void SetBackgroundTheme(VisualElement element)
        {
            element.SetOnAppTheme<object>(BackgroundColorProperty, ResourceValue("LightBackgroundColor"), ResourceValue("DarkBackgroundColor"));
        }

        private static object ResourceValue(string key)
        {
            return Application.Current.Resources[key];
        }

        private static object BrushFromName(string name)
        {
            // Turns a colour name such as "LimeGreen" into an Infragistics brush object.
            return new Infragistics.XamarinForms.BrushTypeConverter().ConvertFromInvariantString(name);
        }
    }
}
