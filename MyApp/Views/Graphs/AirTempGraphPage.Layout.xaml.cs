/*
 * Builds the whole page in code: a title bar with action icons, a landscape chart view that starts
 * hidden, a portrait view asking the user to rotate, and a grey loading overlay. The overlay sits
 * above everything through the AbsoluteLayout. Several title icons copy horizontalGridView's
 * visibility through bindings. Static helpers share the theme backgrounds, tap wiring, resource
 * colours and brush conversion.
 */
using System;
using Infragistics.XamarinForms.Controls.Charts;
using MyApp.Helpers;
using Xamarin.Forms;

namespace MyApp.Views.Graphs
{
    public partial class AirTempGraphPage
    {
        Label title, infoLabel;
        Image showHideImage, connectionStatusImage, fuelingImage, timingImage, rotateDeviceImage;
        Grid horizontalGridView, verticalGridView;
        XamDataChart chart;
        NumericXAxis XAxis;
        NumericYAxis YAxis;
        /// <summary>
        /// Only realTimeOverLay gets data here, by binding to AirTempRealtimeOverlayList; the other
        /// three series get only axes and X/Y member paths.
        /// </summary>
        ScatterLineSeries dataTimingSeries, dataFuelSeries, adjustmentOverLay, realTimeOverLay;
        Picker tuningModePicker;

        // Build the page layout
        private void InitializeComponent()
        {
            // Setup the behaviour for the app page
            NavigationPage.SetHasNavigationBar(this, false);
            Shell.SetTabBarIsVisible(this, false);
            SetBinding(Shell.NavBarIsVisibleProperty, new Binding("ShowLoadingIndicator", converter: new InverseBoolConverter()));
            Shell.SetFlyoutBehavior(this, FlyoutBehavior.Disabled);

            // Create the named elements
            title = new Label();
            showHideImage = new Image();
            connectionStatusImage = new Image();
            horizontalGridView = new Grid();
            infoLabel = new Label();
            fuelingImage = new Image();
            timingImage = new Image();
            chart = new XamDataChart();
            XAxis = new NumericXAxis();
            YAxis = new NumericYAxis();
            dataTimingSeries = new ScatterLineSeries();
            dataFuelSeries = new ScatterLineSeries();
            adjustmentOverLay = new ScatterLineSeries();
            realTimeOverLay = new ScatterLineSeries();
            tuningModePicker = new Picker();
            verticalGridView = new Grid();
            rotateDeviceImage = new Image();

            // Title view
            StackLayout titleLayout = new StackLayout { Orientation = StackOrientation.Horizontal };

            title.Text = "Air Temperature Graph - Fuel Compensation %";
            title.HorizontalOptions = LayoutOptions.StartAndExpand;
            title.VerticalOptions = LayoutOptions.Center;
            title.Margin = new Thickness(5);
            title.SetAppThemeColor(Label.TextColorProperty, GetResourceColor("LightHeaderLabelColor"), GetResourceColor("DarkHeaderLabelColor"));
            title.FontSize = 14;
            titleLayout.Children.Add(title);

            Image resetImage = new Image
            {
                Source = "icon_reset.png",
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5, 5, 100, 5),
                HeightRequest = 35
            };
            resetImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", source: horizontalGridView));
            AddTapGesture(resetImage, initialiseGraph_Tapped);
            titleLayout.Children.Add(resetImage);

            showHideImage.Source = "icon_showall.png";
            showHideImage.HorizontalOptions = LayoutOptions.End;
            showHideImage.VerticalOptions = LayoutOptions.Center;
            showHideImage.Margin = new Thickness(5);
            showHideImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", source: horizontalGridView));
            showHideImage.HeightRequest = 35;
            AddTapGesture(showHideImage, showHideImage_Tapped);
            titleLayout.Children.Add(showHideImage);

            Image tuneMenuImage = new Image
            {
                Source = "icon_tunemenu.png",
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5)
            };
            tuneMenuImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", source: horizontalGridView));
            tuneMenuImage.HeightRequest = 35;
            AddTapGesture(tuneMenuImage, tuneMenu_Tapped);
            titleLayout.Children.Add(tuneMenuImage);

            connectionStatusImage.SetBinding(Image.SourceProperty, "IconIndicator");
            connectionStatusImage.HorizontalOptions = LayoutOptions.End;
            connectionStatusImage.VerticalOptions = LayoutOptions.Center;
            connectionStatusImage.IsAnimationPlaying = true;
            connectionStatusImage.Margin = new Thickness(5);
            connectionStatusImage.HeightRequest = 35;
            AddTapGesture(connectionStatusImage, flashWrite_Tapped);
            titleLayout.Children.Add(connectionStatusImage);

            Shell.SetTitleView(this, titleLayout);

            // Main content layout
            StackLayout mainLayout = new StackLayout { Margin = new Thickness(5) };
            AbsoluteLayout.SetLayoutBounds(mainLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainLayout, AbsoluteLayoutFlags.All);

            // Landscape graph view
            horizontalGridView.IsVisible = false;
            horizontalGridView.VerticalOptions = LayoutOptions.FillAndExpand;
            horizontalGridView.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            horizontalGridView.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            horizontalGridView.ColumnDefinitions.Add(new ColumnDefinition());
            ColumnDefinition tuneOptionsColumn = new ColumnDefinition();
            tuneOptionsColumn.SetBinding(ColumnDefinition.WidthProperty, "GraphTuneOptionsSize");
            horizontalGridView.ColumnDefinitions.Add(tuneOptionsColumn);

            BoxView infoBackground = CreateBackgroundBox();
            Grid.SetRow(infoBackground, 1);
            horizontalGridView.Children.Add(infoBackground);

            // Information bar
            Grid infoGrid = new Grid { HorizontalOptions = LayoutOptions.Fill };
            Grid.SetRow(infoGrid, 1);
            infoGrid.RowDefinitions.Add(new RowDefinition());
            infoGrid.ColumnDefinitions.Add(new ColumnDefinition());
            infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35) });

            Grid.SetRow(infoLabel, 0);
            Grid.SetColumn(infoLabel, 0);
            infoLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
            infoLabel.VerticalOptions = LayoutOptions.Center;
            infoLabel.FontSize = 10;
            infoGrid.Children.Add(infoLabel);

            Grid.SetColumn(fuelingImage, 2);
            Grid.SetRow(fuelingImage, 0);
            fuelingImage.Source = "icon_chartfueling.png";
            fuelingImage.HorizontalOptions = LayoutOptions.End;
            fuelingImage.VerticalOptions = LayoutOptions.Center;
            AddTapGesture(fuelingImage, fuelingImage_Tapped);
            infoGrid.Children.Add(fuelingImage);

            Grid.SetColumn(timingImage, 3);
            Grid.SetRow(timingImage, 0);
            timingImage.Source = "icon_charttimer.png";
            timingImage.HorizontalOptions = LayoutOptions.End;
            timingImage.VerticalOptions = LayoutOptions.Center;
            AddTapGesture(timingImage, timingImage_Tapped);
            infoGrid.Children.Add(timingImage);

            horizontalGridView.Children.Add(infoGrid);

            BoxView chartBackground = CreateBackgroundBox();
            Grid.SetColumn(chartBackground, 0);
            Grid.SetRow(chartBackground, 0);
            horizontalGridView.Children.Add(chartBackground);

            // Graph
            Grid.SetColumn(chart, 0);
            Grid.SetRow(chart, 0);

            XAxis.MaximumValue = 140;
            XAxis.MinimumValue = -40;
            XAxis.Interval = 10;
            XAxis.CrossingValue = "0";
            XAxis.CrossingAxis = YAxis;
            XAxis.SetValue(Axis.StrokeProperty, ToBrush("Black"));
            XAxis.Title = "Temperature °C";
            XAxis.SetValue(Axis.TitleTextColorProperty, ToBrush("Blue"));
            chart.Axes.Add(XAxis);

            YAxis.MaximumValue = 100;
            YAxis.MinimumValue = -50;
            YAxis.Interval = 10;
            YAxis.Title = "Fuel Compensation %";
            YAxis.SetValue(Axis.TitleTextColorProperty, ToBrush("Blue"));
            chart.Axes.Add(YAxis);

            dataTimingSeries.XAxis = XAxis;
            dataTimingSeries.YAxis = YAxis;
            dataTimingSeries.SetValue(MarkerSeries.MarkerBrushProperty, ToBrush("Red"));
            dataTimingSeries.SetValue(Series.BrushProperty, ToBrush("Red"));
            dataTimingSeries.SetValue(MarkerSeries.MarkerOutlineProperty, ToBrush("Red"));
            dataTimingSeries.MarkerType = MarkerType.Circle;
            dataTimingSeries.XMemberPath = "X";
            dataTimingSeries.YMemberPath = "Y";
            dataTimingSeries.Thickness = 1;
            chart.Series.Add(dataTimingSeries);

            dataFuelSeries.XAxis = XAxis;
            dataFuelSeries.YAxis = YAxis;
            dataFuelSeries.SetValue(MarkerSeries.MarkerBrushProperty, ToBrush("Blue"));
            dataFuelSeries.SetValue(Series.BrushProperty, ToBrush("Blue"));
            dataFuelSeries.SetValue(MarkerSeries.MarkerOutlineProperty, ToBrush("Blue"));
            dataFuelSeries.MarkerType = MarkerType.Circle;
            dataFuelSeries.XMemberPath = "X";
            dataFuelSeries.YMemberPath = "Y";
            dataFuelSeries.Thickness = 1;
            chart.Series.Add(dataFuelSeries);

            adjustmentOverLay.XAxis = XAxis;
            adjustmentOverLay.YAxis = YAxis;
            adjustmentOverLay.XMemberPath = "X";
            adjustmentOverLay.SetValue(Series.BrushProperty, ToBrush("LimeGreen"));
            adjustmentOverLay.YMemberPath = "Y";
            adjustmentOverLay.Thickness = 4;
            chart.Series.Add(adjustmentOverLay);

            realTimeOverLay.XAxis = XAxis;
            realTimeOverLay.YAxis = YAxis;
            realTimeOverLay.XMemberPath = "X";
            realTimeOverLay.SetValue(Series.BrushProperty, ToBrush("Blue"));
            realTimeOverLay.YMemberPath = "Y";
            realTimeOverLay.Thickness = 4;
            realTimeOverLay.SetBinding(Series.ItemsSourceProperty, "AirTempRealtimeOverlayList");
            chart.Series.Add(realTimeOverLay);

            horizontalGridView.Children.Add(chart);

            BoxView tuneBackground = CreateBackgroundBox();
            Grid.SetColumn(tuneBackground, 1);
            Grid.SetRow(tuneBackground, 0);
            Grid.SetRowSpan(tuneBackground, 2);
            horizontalGridView.Children.Add(tuneBackground);

            // Tune options
            Grid tuneGrid = new Grid { Margin = new Thickness(5, 5, 5, 5) };
            Grid.SetColumn(tuneGrid, 1);
            Grid.SetRow(tuneGrid, 0);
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

            Grid.SetRow(tuningModePicker, 2);
            Grid.SetColumnSpan(tuningModePicker, 3);
            tuningModePicker.Title = "Tuning Mode";
            tuningModePicker.SelectedIndexChanged += tuningModePicker_SelectedIndexChanged;
            tuningModePicker.ItemsSource = new string[] { "Easy Tune Off", "Tune All", "Tune All Left", "Tune All Right", "Initialise" };
            tuneGrid.Children.Add(tuningModePicker);

            tuneGrid.Children.Add(CreateArrowImage("icon_arrowUp.png", 1, 4, tuneUp_Tapped));
            tuneGrid.Children.Add(CreateArrowImage("icon_arrowdown.png", 1, 5, tuneDown_Tapped));
            tuneGrid.Children.Add(CreateArrowImage("icon_arrowleft.png", 0, 5, tuneLeft_Tapped));
            tuneGrid.Children.Add(CreateArrowImage("icon_arrowright.png", 2, 5, tuneRight_Tapped));

            horizontalGridView.Children.Add(tuneGrid);
            mainLayout.Children.Add(horizontalGridView);

            // Portrait view
            verticalGridView.IsVisible = true;
            verticalGridView.VerticalOptions = LayoutOptions.FillAndExpand;

            Label rotateLabel = new Label
            {
                Text = "Please switch to horizontal view to have access to the graph!",
                TextColor = GetResourceColor("Primary"),
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 25, 0, 0)
            };
            verticalGridView.Children.Add(rotateLabel);

            rotateDeviceImage.Source = "gif_rotatedevice.gif";
            rotateDeviceImage.HorizontalOptions = LayoutOptions.Center;
            rotateDeviceImage.VerticalOptions = LayoutOptions.Center;
            rotateDeviceImage.IsAnimationPlaying = false;
            rotateDeviceImage.HeightRequest = 250;
            verticalGridView.Children.Add(rotateDeviceImage);

            mainLayout.Children.Add(verticalGridView);

            // Loading overlay
            StackLayout loadingLayout = new StackLayout();
            loadingLayout.SetBinding(VisualElement.IsVisibleProperty, "ShowLoadingIndicator");
            AbsoluteLayout.SetLayoutBounds(loadingLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(loadingLayout, AbsoluteLayoutFlags.All);
            loadingLayout.BackgroundColor = Color.Gray;
            loadingLayout.Opacity = 0.9;

            Grid loadingGrid = new Grid
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            loadingGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            loadingGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            ActivityIndicator loadingIndicator = new ActivityIndicator();
            Grid.SetRow(loadingIndicator, 0);
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "ShowLoadingIndicator");
            loadingIndicator.HorizontalOptions = LayoutOptions.Center;
            loadingIndicator.VerticalOptions = LayoutOptions.Center;
            loadingIndicator.Color = GetResourceColor("Primary");
            loadingGrid.Children.Add(loadingIndicator);

            Label loadingLabel = new Label();
            Grid.SetRow(loadingLabel, 1);
            loadingLabel.SetBinding(Label.TextProperty, "LoadingIndicatorMessage");
            loadingLabel.HorizontalOptions = LayoutOptions.Center;
            loadingLabel.VerticalOptions = LayoutOptions.Center;
            loadingLabel.TextColor = Color.White;
            loadingGrid.Children.Add(loadingLabel);

            loadingLayout.Children.Add(loadingGrid);

            // Page content
            AbsoluteLayout pageLayout = new AbsoluteLayout();
            pageLayout.Children.Add(mainLayout);
            pageLayout.Children.Add(loadingLayout);
            Content = pageLayout;
        }

        // Create a rounded background box that follows the app theme
        private static BoxView CreateBackgroundBox()
        {
            BoxView box = new BoxView { CornerRadius = 5 };
            box.SetAppThemeColor(VisualElement.BackgroundColorProperty, GetResourceColor("LightBackgroundColor"), GetResourceColor("DarkBackgroundColor"));
            return box;
        }

        // Create a tune arrow image placed in the tune grid
        private static Image CreateArrowImage(string source, int column, int row, EventHandler handler)
        {
            Image image = new Image
            {
                Source = source,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // Positions index tuneGrid's three columns and six rows; for example, the up arrow
            // goes to column 1, row 4.
            Grid.SetColumn(image, column);
            Grid.SetRow(image, row);
            AddTapGesture(image, handler);
            return image;
        }

        // Attach a single tap handler to a view
        private static void AddTapGesture(View view, EventHandler handler)
        {
            // One tap is enough to raise the handler.
            TapGestureRecognizer tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tap.Tapped += handler;
            view.GestureRecognizers.Add(tap);
        }

        // Look up a colour from the application resources
        private static Color GetResourceColor(string key)
        {
            // The cast throws if the key is missing or its value is not a Color.
            return (Color)Application.Current.Resources[key];
        }

        // Convert a colour name to a chart brush
        private static object ToBrush(string name)
        {
            return new Infragistics.XamarinForms.BrushTypeConverter().ConvertFromInvariantString(name);
        }
    }
}
