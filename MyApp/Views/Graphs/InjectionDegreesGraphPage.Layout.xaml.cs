/*
 * Builds the page's whole interface in code: a shell title bar of tappable icons, a landscape grid
 * with a scatter-line chart and a tuning panel, a portrait grid asking the user to rotate, and a
 * loading overlay. Most elements bind to binding-context properties such as ShowLoadingIndicator,
 * IconIndicator, GraphTuneOptionsSize and RPMRealtimeOverlayList. The reset, show/hide and
 * tune-menu icons copy horizontalGridView's visibility, so they appear only with the landscape
 * grid. The overlay is added to the AbsoluteLayout after mainLayout, so it draws on top.
 */
using Infragistics.XamarinForms.Controls.Charts;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MyApp.Helpers;
using System;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs
{
    public partial class InjectionDegreesGraphPage : ContentPage
    {
        private Label title;
        private Image showHideImage;
        private Image connectionStatusImage;
        private Grid horizontalGridView;
        private Label infoLabel;
        private Image injectionDegreesPrimaryImage;
        private Image injectionDegreesSecondaryImage;
        private XamDataChart chart;
        /// <summary>
        /// Both axes are shared by every series, so the fields must be set before CreateDataSeries
        /// runs.
        /// </summary>
        private NumericXAxis XAxis;
        private NumericYAxis YAxis;
        private ScatterLineSeries dataPrimarySeries;
        private ScatterLineSeries dataSecondarySeries;
        private ScatterLineSeries adjustmentOverLay;
        private ScatterLineSeries realTimeOverLay;
        private Picker tuningModePicker;
        private Grid verticalGridView;
        private Image rotateDeviceImage;

        public InjectionDegreesGraphPage()
        {
            InitializeComponent();
        }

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
            var titleView = new StackLayout { Orientation = StackOrientation.Horizontal };

            title = new Label
            {
                Text = "Injection Degrees Graph",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5),
                FontSize = 14
            };
            title.SetAppThemeColor(Label.TextColorProperty, GetResourceColor("LightHeaderLabelColor"), GetResourceColor("DarkHeaderLabelColor"));
            titleView.Children.Add(title);

            var resetImage = new Image
            {
                Source = "icon_reset.png",
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5, 5, 100, 5),
                HeightRequest = 35
            };
            resetImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", source: horizontalGridView));
            AddTapHandler(resetImage, initialiseGraph_Tapped);
            titleView.Children.Add(resetImage);

            showHideImage = new Image
            {
                Source = "icon_showall.png",
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5),
                HeightRequest = 35
            };
            showHideImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", source: horizontalGridView));
            AddTapHandler(showHideImage, showHideImage_Tapped);
            titleView.Children.Add(showHideImage);

            var tuneMenuImage = new Image
            {
                Source = "icon_tunemenu.png",
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5),
                HeightRequest = 35
            };
            tuneMenuImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", source: horizontalGridView));
            AddTapHandler(tuneMenuImage, tuneMenu_Tapped);
            titleView.Children.Add(tuneMenuImage);

            connectionStatusImage = new Image
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                IsAnimationPlaying = true,
                Margin = new Thickness(5),
                HeightRequest = 35
            };
            connectionStatusImage.SetBinding(Image.SourceProperty, "IconIndicator");
            AddTapHandler(connectionStatusImage, flashWrite_Tapped);
            titleView.Children.Add(connectionStatusImage);

            Shell.SetTitleView(this, titleView);

            // Landscape layout with the graph
            horizontalGridView.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            horizontalGridView.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            horizontalGridView.ColumnDefinitions.Add(new ColumnDefinition());
            var tuneOptionsColumn = new ColumnDefinition();
            tuneOptionsColumn.SetBinding(ColumnDefinition.WidthProperty, "GraphTuneOptionsSize");
            horizontalGridView.ColumnDefinitions.Add(tuneOptionsColumn);

            var infoBackground = CreateBackgroundBox();
            Grid.SetRow(infoBackground, 1);
            horizontalGridView.Children.Add(infoBackground);

            var infoGrid = new Grid();
            Grid.SetRow(infoGrid, 1);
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
            Grid.SetRow(infoLabel, 0);
            Grid.SetColumn(infoLabel, 0);
            infoGrid.Children.Add(infoLabel);

            injectionDegreesPrimaryImage = new Image
            {
                Source = "icon_bluedot.png",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(injectionDegreesPrimaryImage, 2);
            Grid.SetRow(injectionDegreesPrimaryImage, 0);
            AddTapHandler(injectionDegreesPrimaryImage, injectionDegreesPrimary_Tapped);
            infoGrid.Children.Add(injectionDegreesPrimaryImage);

            injectionDegreesSecondaryImage = new Image
            {
                Source = "icon_reddot.png",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(injectionDegreesSecondaryImage, 3);
            Grid.SetRow(injectionDegreesSecondaryImage, 0);
            AddTapHandler(injectionDegreesSecondaryImage, injectionDegreesSecondary_Tapped);
            infoGrid.Children.Add(injectionDegreesSecondaryImage);

            horizontalGridView.Children.Add(infoGrid);

            var chartBackground = CreateBackgroundBox();
            Grid.SetColumn(chartBackground, 0);
            Grid.SetRow(chartBackground, 0);
            horizontalGridView.Children.Add(chartBackground);

            chart = new XamDataChart();
            Grid.SetColumn(chart, 0);
            Grid.SetRow(chart, 0);

            YAxis = new NumericYAxis
            {
                MaximumValue = 50,
                MinimumValue = -50,
                Interval = 5,
                Title = "Injection Degrees BTDC °",
                TitleTextColor = ToBrush("Brown")
            };

            XAxis = new NumericXAxis
            {
                MaximumValue = 100,
                MinimumValue = 0,
                Interval = 5,
                CrossingValue = "0",
                CrossingAxis = YAxis,
                Stroke = ToBrush("Black"),
                Title = "RPM x 100",
                TitleTextColor = ToBrush("Brown")
            };

            chart.Axes.Add(XAxis);
            chart.Axes.Add(YAxis);

            dataPrimarySeries = CreateDataSeries("Blue");
            chart.Series.Add(dataPrimarySeries);

            dataSecondarySeries = CreateDataSeries("Red");
            chart.Series.Add(dataSecondarySeries);

            adjustmentOverLay = new ScatterLineSeries
            {
                XAxis = XAxis,
                YAxis = YAxis,
                XMemberPath = "X",
                Brush = ToBrush("LimeGreen"),
                YMemberPath = "Y",
                Thickness = 4
            };
            chart.Series.Add(adjustmentOverLay);

            realTimeOverLay = new ScatterLineSeries
            {
                XAxis = XAxis,
                YAxis = YAxis,
                XMemberPath = "X",
                Brush = ToBrush("Green"),
                YMemberPath = "Y",
                Thickness = 4
            };
            realTimeOverLay.SetBinding(Series.ItemsSourceProperty, "RPMRealtimeOverlayList");
            chart.Series.Add(realTimeOverLay);

            horizontalGridView.Children.Add(chart);

            var tuneBackground = CreateBackgroundBox();
            Grid.SetColumn(tuneBackground, 1);
            Grid.SetRow(tuneBackground, 0);
            Grid.SetRowSpan(tuneBackground, 2);
            horizontalGridView.Children.Add(tuneBackground);

            var tuneGrid = new Grid { Margin = new Thickness(5, 5, 5, 5) };
            Grid.SetColumn(tuneGrid, 1);
            Grid.SetRow(tuneGrid, 0);
            Grid.SetRowSpan(tuneGrid, 2);
            tuneGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            tuneGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            tuneGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            tuneGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            tuneGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            tuneGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            tuneGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            tuneGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            tuneGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            tuningModePicker = new Picker { Title = "Tuning Mode" };
            Grid.SetRow(tuningModePicker, 2);
            Grid.SetColumnSpan(tuningModePicker, 3);
            tuningModePicker.SelectedIndexChanged += tuningModePicker_SelectedIndexChanged;
            tuningModePicker.ItemsSource = new string[]
            {
                "Easy Tune Off",
                "Tune All",
                "Tune All Left",
                "Tune All Right",
                "Initialise"
            };
            tuneGrid.Children.Add(tuningModePicker);

            tuneGrid.Children.Add(CreateArrowImage("icon_arrowUp.png", 1, 4, tuneUp_Tapped));
            tuneGrid.Children.Add(CreateArrowImage("icon_arrowdown.png", 1, 5, tuneDown_Tapped));
            tuneGrid.Children.Add(CreateArrowImage("icon_arrowleft.png", 0, 5, tuneLeft_Tapped));
            tuneGrid.Children.Add(CreateArrowImage("icon_arrowright.png", 2, 5, tuneRight_Tapped));

            horizontalGridView.Children.Add(tuneGrid);

            // Portrait layout asking to rotate the device
            verticalGridView = new Grid
            {
                IsVisible = true,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var rotateLabel = new Label
            {
                Text = "Please switch to horizontal view to have access to the graph!",
                TextColor = GetResourceColor("Primary"),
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
            var loadingLayout = new StackLayout
            {
                BackgroundColor = Color.Gray,
                Opacity = 0.9
            };
            loadingLayout.SetBinding(VisualElement.IsVisibleProperty, "ShowLoadingIndicator");
            AbsoluteLayout.SetLayoutBounds(loadingLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(loadingLayout, AbsoluteLayoutFlags.All);

            var loadingGrid = new Grid
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            loadingGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            loadingGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var activityIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Color = GetResourceColor("Primary")
            };
            Grid.SetRow(activityIndicator, 0);
            activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "ShowLoadingIndicator");
            loadingGrid.Children.Add(activityIndicator);

            var loadingLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White
            };
            Grid.SetRow(loadingLabel, 1);
            loadingLabel.SetBinding(Label.TextProperty, "LoadingIndicatorMessage");
            loadingGrid.Children.Add(loadingLabel);

            loadingLayout.Children.Add(loadingGrid);

            var rootLayout = new AbsoluteLayout();
            rootLayout.Children.Add(mainLayout);
            rootLayout.Children.Add(loadingLayout);

            Content = rootLayout;
        }

        /// <summary>
        /// Reads the XAxis and YAxis fields, so calling it before they are assigned leaves the
        /// series without axes.
        /// </summary>
        private ScatterLineSeries CreateDataSeries(string color)
        {
            return new ScatterLineSeries
            {
                XAxis = XAxis,
                YAxis = YAxis,
                MarkerBrush = ToBrush(color),
                Brush = ToBrush(color),
                MarkerOutline = ToBrush(color),
                MarkerType = MarkerType.Circle,
                XMemberPath = "X",
                YMemberPath = "Y",
                Thickness = 1
            };
        }

        private static Image CreateArrowImage(string source, int column, int row, EventHandler handler)
        {
            var image = new Image
            {
                Source = source,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // The column and row refer to tuneGrid's three-column layout, so (1, 4) places the up
            // arrow in the middle of the row under the picker.
            Grid.SetColumn(image, column);
            Grid.SetRow(image, row);
            AddTapHandler(image, handler);
            return image;
        }

        private static BoxView CreateBackgroundBox()
        {
            var box = new BoxView { CornerRadius = new CornerRadius(5) };
            box.SetAppThemeColor(VisualElement.BackgroundColorProperty, GetResourceColor("LightBackgroundColor"), GetResourceColor("DarkBackgroundColor"));
            return box;
        }

        private static void AddTapHandler(View view, EventHandler handler)
        {
            var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tap.Tapped += handler;
            view.GestureRecognizers.Add(tap);
        }

        private static Color GetResourceColor(string key)
        {
            // Throws if the key is missing from the application resources or if its value is not a
            // Color.
            return (Color)Application.Current.Resources[key];
        }

        private static Infragistics.XamarinForms.Brush ToBrush(string color)
        {
            // Converts a color name such as "Brown" into the chart library's own brush type, which
            // its series and axes require.
            return (Infragistics.XamarinForms.Brush)new Infragistics.XamarinForms.BrushTypeConverter().ConvertFromInvariantString(color);
        }
    }
}
