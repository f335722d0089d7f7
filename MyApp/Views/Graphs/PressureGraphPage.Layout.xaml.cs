/*
 * Builds the pressure graph page in code: a title bar whose reset and tune-menu icons show only
 * while the graph grid is visible, a chart grid with tuning controls that starts hidden, a
 * rotate-device prompt that starts visible, and a loading overlay bound to ShowLoadingIndicator.
 */
using Infragistics.XamarinForms.Controls.Charts;
using MyApp.Helpers;
using Xamarin.Forms;
using ChartBrush = Infragistics.XamarinForms.Brush;
using ChartBrushConverter = Infragistics.XamarinForms.BrushTypeConverter;

namespace MyApp.Views.Graphs
{
    public partial class PressureGraphPage : ContentPage
    {
        private Label title;
        private Image connectionStatusImage;
        private Grid horizontalGridView;
        private Label infoLabel;
        private XamDataChart chart;
        private NumericXAxis XAxis;
        private NumericYAxis YAxis;
        private ScatterLineSeries dataSolenoid1Series;
        private ScatterLineSeries dataSolenoid2Series;
        private ScatterLineSeries dataSolenoid3Series;
        private ScatterLineSeries dataSolenoid4Series;
        private ScatterLineSeries adjustmentOverLay;
        /// <summary>
        /// Bound to DutyCycleRealtimeOverlayList; the other five series get no ItemsSource in this
        /// method.
        /// </summary>
        private ScatterLineSeries realTimeOverLay;
        private Image showHideImage;
        private Picker solenoidPicker;
        private Picker tuningModePicker;
        private Grid verticalGridView;
        private Image rotateDeviceImage;

        private void InitializeComponent()
        {
            title = new Label();
            connectionStatusImage = new Image();
            horizontalGridView = new Grid();
            infoLabel = new Label();
            chart = new XamDataChart();
            XAxis = new NumericXAxis();
            YAxis = new NumericYAxis();
            dataSolenoid1Series = new ScatterLineSeries();
            dataSolenoid2Series = new ScatterLineSeries();
            dataSolenoid3Series = new ScatterLineSeries();
            dataSolenoid4Series = new ScatterLineSeries();
            adjustmentOverLay = new ScatterLineSeries();
            realTimeOverLay = new ScatterLineSeries();
            showHideImage = new Image();
            solenoidPicker = new Picker();
            tuningModePicker = new Picker();
            verticalGridView = new Grid();
            rotateDeviceImage = new Image();

            // Hide the Shell Navbar so we can only see our own Navbar
            NavigationPage.SetHasNavigationBar(this, false);
            Shell.SetTabBarIsVisible(this, false);
            SetBinding(Shell.NavBarIsVisibleProperty, new Binding("ShowLoadingIndicator", converter: new InverseBoolConverter()));
            Shell.SetFlyoutBehavior(this, FlyoutBehavior.Disabled);

            StackLayout stackOuter = new StackLayout();
            stackOuter.Orientation = StackOrientation.Horizontal;
            title.Text = "Oil Pressure Graph - Fuel Compensation %";

            title.HorizontalOptions = LayoutOptions.StartAndExpand;
            title.VerticalOptions = LayoutOptions.Center;
            title.Margin = new Thickness(5);
            title.SetAppThemeColor(Label.TextColorProperty,
                (Color)Application.Current.Resources["LightHeaderLabelColor"],
                (Color)Application.Current.Resources["DarkHeaderLabelColor"]);
            title.FontSize = 14;
            stackOuter.Children.Add(title);

            Image initialiseGraphImage = new Image();
            initialiseGraphImage.Source = "icon_reset.png";
            initialiseGraphImage.HorizontalOptions = LayoutOptions.End;
            initialiseGraphImage.VerticalOptions = LayoutOptions.Center;
            initialiseGraphImage.Margin = new Thickness(5, 5, 100, 5);
            initialiseGraphImage.HeightRequest = 35;
            initialiseGraphImage.SetBinding(VisualElement.IsVisibleProperty, new Binding { Source = horizontalGridView, Path = "IsVisible" });

            // Create the tap command to initialize the graph
            TapGestureRecognizer initialiseGraphTapGesture = new TapGestureRecognizer();
            initialiseGraphTapGesture.Tapped += initialiseGraph_Tapped;
            initialiseGraphTapGesture.NumberOfTapsRequired = 1;
            initialiseGraphImage.GestureRecognizers.Add(initialiseGraphTapGesture);

            stackOuter.Children.Add(initialiseGraphImage);

            Image latestGraphData = new Image();
            latestGraphData.Source = "icon_tunemenu.png";
            latestGraphData.HorizontalOptions = LayoutOptions.End;
            latestGraphData.VerticalOptions = LayoutOptions.Center;
            latestGraphData.Margin = new Thickness(5);
            latestGraphData.SetBinding(VisualElement.IsVisibleProperty, new Binding { Source = horizontalGridView, Path = "IsVisible" });
            latestGraphData.HeightRequest = 35;

            // Create the tap command to select graph
            TapGestureRecognizer lastGraphDataViewedTapGesture = new TapGestureRecognizer();
            lastGraphDataViewedTapGesture.Tapped += tuneMenu_Tapped;
            lastGraphDataViewedTapGesture.NumberOfTapsRequired = 1;
            latestGraphData.GestureRecognizers.Add(lastGraphDataViewedTapGesture);

            stackOuter.Children.Add(latestGraphData);

            connectionStatusImage.SetBinding(Image.SourceProperty, new Binding("IconIndicator"));
            connectionStatusImage.HorizontalOptions = LayoutOptions.End;
            connectionStatusImage.VerticalOptions = LayoutOptions.Center;
            connectionStatusImage.IsAnimationPlaying = true;
            connectionStatusImage.Margin = new Thickness(5);
            connectionStatusImage.HeightRequest = 35;

            // Create the tap command to open the flash write page
            TapGestureRecognizer graphUpdatingTapGesture = new TapGestureRecognizer();
            graphUpdatingTapGesture.Tapped += flashWrite_Tapped;
            graphUpdatingTapGesture.NumberOfTapsRequired = 1;
            connectionStatusImage.GestureRecognizers.Add(graphUpdatingTapGesture);

            stackOuter.Children.Add(connectionStatusImage);

            Shell.SetTitleView(this, stackOuter);

            StackLayout renderStack = new StackLayout();
            renderStack.Margin = new Thickness(5);
            AbsoluteLayout.SetLayoutBounds(renderStack, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(renderStack, AbsoluteLayoutFlags.All);

            horizontalGridView.IsVisible = false;
            horizontalGridView.VerticalOptions = LayoutOptions.FillAndExpand;

            RowDefinition rowOuter1 = new RowDefinition();
            rowOuter1.Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1*");
            horizontalGridView.RowDefinitions.Add(rowOuter1);

            RowDefinition rowOuter2 = new RowDefinition();
            rowOuter2.Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("25");
            horizontalGridView.RowDefinitions.Add(rowOuter2);

            ColumnDefinition columnOuter0 = new ColumnDefinition();
            horizontalGridView.ColumnDefinitions.Add(columnOuter0);

            //OPTIONS MENU
            ColumnDefinition columnOuter1 = new ColumnDefinition();
            columnOuter1.SetBinding(ColumnDefinition.WidthProperty, new Binding("GraphTuneOptionsSize"));
            horizontalGridView.ColumnDefinitions.Add(columnOuter1);

            BoxView optionsMenuBackground = new BoxView();
            Grid.SetRow(optionsMenuBackground, 1);
            optionsMenuBackground.CornerRadius = new CornerRadius(5);

            horizontalGridView.Children.Add(optionsMenuBackground);

            Grid gridOptionsMenu = new Grid();
            Grid.SetRow(gridOptionsMenu, 1);
            gridOptionsMenu.HorizontalOptions = LayoutOptions.Fill;

            RowDefinition rowInnerMenu = new RowDefinition();
            gridOptionsMenu.RowDefinitions.Add(rowInnerMenu);
            ColumnDefinition columnInnerMenu0 = new ColumnDefinition();
            gridOptionsMenu.ColumnDefinitions.Add(columnInnerMenu0);

            ColumnDefinition columnInnerMenu1 = new ColumnDefinition();
            columnInnerMenu1.Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*");
            gridOptionsMenu.ColumnDefinitions.Add(columnInnerMenu1);
            ColumnDefinition columnInnerMenu2 = new ColumnDefinition();
            columnInnerMenu2.Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("25");
            gridOptionsMenu.ColumnDefinitions.Add(columnInnerMenu2);
            ColumnDefinition columnInnerMenu3 = new ColumnDefinition();
            columnInnerMenu3.Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("25");
            gridOptionsMenu.ColumnDefinitions.Add(columnInnerMenu3);

            Grid.SetRow(infoLabel, 0);
            Grid.SetColumn(infoLabel, 0);
            infoLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
            infoLabel.VerticalOptions = LayoutOptions.Center;
            infoLabel.FontSize = 10;

            gridOptionsMenu.Children.Add(infoLabel);

            horizontalGridView.Children.Add(gridOptionsMenu);

            BoxView chartBackground = new BoxView();
            Grid.SetColumn(chartBackground, 0);
            Grid.SetRow(chartBackground, 0);
            chartBackground.CornerRadius = new CornerRadius(5);
            horizontalGridView.Children.Add(chartBackground);

            // Graph: Create a graph, setting the axes and adding the series to the graph

            Grid.SetColumn(chart, 0);
            Grid.SetRow(chart, 0);
            XAxis.MaximumValue = 100;
            XAxis.MinimumValue = 0;
            XAxis.Interval = 5;
            XAxis.CrossingValue = "0";
            XAxis.CrossingAxis = YAxis;
            XAxis.Stroke = (ChartBrush)new ChartBrushConverter().ConvertFromInvariantString("Black");
            XAxis.Title = "TPS %";
            XAxis.TitleTextColor = (ChartBrush)new ChartBrushConverter().ConvertFromInvariantString("Blue");
            chart.Axes.Add(XAxis);
            YAxis.MaximumValue = 100;
            YAxis.MinimumValue = 0;
            YAxis.Interval = 5;
            YAxis.Title = "Duty Cycle %";
            YAxis.TitleTextColor = (ChartBrush)new ChartBrushConverter().ConvertFromInvariantString("Blue");
            chart.Axes.Add(YAxis);

            dataSolenoid1Series.XAxis = XAxis;
            dataSolenoid1Series.YAxis = YAxis;
            dataSolenoid1Series.MarkerBrush = (ChartBrush)new ChartBrushConverter().ConvertFromInvariantString("Blue");
            dataSolenoid1Series.Brush = (ChartBrush)new ChartBrushConverter().ConvertFromInvariantString("Blue");
            dataSolenoid1Series.MarkerOutline = (ChartBrush)new ChartBrushConverter().ConvertFromInvariantString("Blue");
            dataSolenoid1Series.MarkerType = MarkerType.Circle;
            dataSolenoid1Series.XMemberPath = "X";
            dataSolenoid1Series.YMemberPath = "Y";
            dataSolenoid1Series.Thickness = 1;
            chart.Series.Add(dataSolenoid1Series);
            dataSolenoid2Series.XAxis = XAxis;
            dataSolenoid2Series.YAxis = YAxis;
            dataSolenoid2Series.MarkerBrush = (ChartBrush)new ChartBrushConverter().ConvertFromInvariantString("Orange");
            dataSolenoid2Series.Brush = (ChartBrush)new ChartBrushConverter().ConvertFromInvariantString("Orange");
            dataSolenoid2Series.MarkerOutline = (ChartBrush)new ChartBrushConverter().ConvertFromInvariantString("Orange");
            dataSolenoid2Series.MarkerType = MarkerType.Circle;
            dataSolenoid2Series.XMemberPath = "X";
            dataSolenoid2Series.YMemberPath = "Y";
            dataSolenoid2Series.Thickness = 1;
            chart.Series.Add(dataSolenoid2Series);
            dataSolenoid3Series.XAxis = XAxis;
            dataSolenoid3Series.YAxis = YAxis;
            dataSolenoid3Series.MarkerBrush = (ChartBrush)new ChartBrushConverter().ConvertFromInvariantString("Green");
            dataSolenoid3Series.Brush = (ChartBrush)new ChartBrushConverter().ConvertFromInvariantString("Green");
            dataSolenoid3Series.MarkerOutline = (ChartBrush)new ChartBrushConverter().ConvertFromInvariantString("Green");
            dataSolenoid3Series.MarkerType = MarkerType.Circle;
            dataSolenoid3Series.XMemberPath = "X";
            dataSolenoid3Series.YMemberPath = "Y";
            dataSolenoid3Series.Thickness = 1;
            chart.Series.Add(dataSolenoid3Series);
            dataSolenoid4Series.XAxis = XAxis;
            dataSolenoid4Series.YAxis = YAxis;
            dataSolenoid4Series.MarkerBrush = (ChartBrush)new ChartBrushConverter().ConvertFromInvariantString("Green");
            dataSolenoid4Series.Brush = (ChartBrush)new ChartBrushConverter().ConvertFromInvariantString("Red");
            dataSolenoid4Series.MarkerOutline = (ChartBrush)new ChartBrushConverter().ConvertFromInvariantString("Red");
            dataSolenoid4Series.MarkerType = MarkerType.Circle;
            dataSolenoid4Series.XMemberPath = "X";
            dataSolenoid4Series.YMemberPath = "Y";
            dataSolenoid4Series.Thickness = 1;
            chart.Series.Add(dataSolenoid4Series);
            adjustmentOverLay.XAxis = XAxis;
            adjustmentOverLay.YAxis = YAxis;
            adjustmentOverLay.XMemberPath = "X";
            adjustmentOverLay.Brush = (ChartBrush)new ChartBrushConverter().ConvertFromInvariantString("LimeGreen");
            adjustmentOverLay.YMemberPath = "Y";
            adjustmentOverLay.Thickness = 4;
            chart.Series.Add(adjustmentOverLay);
            realTimeOverLay.XAxis = XAxis;
            realTimeOverLay.YAxis = YAxis;
            realTimeOverLay.XMemberPath = "X";
            realTimeOverLay.Brush = (ChartBrush)new ChartBrushConverter().ConvertFromInvariantString("Blue");
            realTimeOverLay.YMemberPath = "Y";
            realTimeOverLay.Thickness = 4;
            realTimeOverLay.SetBinding(Series.ItemsSourceProperty, new Binding("DutyCycleRealtimeOverlayList"));
            chart.Series.Add(realTimeOverLay);

            horizontalGridView.Children.Add(chart);

            BoxView plotAreaBackground = new BoxView();
            Grid.SetColumn(plotAreaBackground, 1);
            Grid.SetRow(plotAreaBackground, 0);
            plotAreaBackground.CornerRadius = new CornerRadius(5);
            Grid.SetRowSpan(plotAreaBackground, 2);
            plotAreaBackground.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                (Color)Application.Current.Resources["LightBackgroundColor"],
                (Color)Application.Current.Resources["DarkBackgroundColor"]);

            horizontalGridView.Children.Add(plotAreaBackground);

            Grid verticalContentCellGrid = new Grid();
            verticalContentCellGrid.Margin = new Thickness(5, 5, 5, 5);

            Grid.SetColumn(verticalContentCellGrid, 1);
            Grid.SetRow(verticalContentCellGrid, 0);
            Grid.SetRowSpan(verticalContentCellGrid, 2);

            RowDefinition verticalRowOuter0 = new RowDefinition();
            verticalRowOuter0.Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*");
            verticalContentCellGrid.RowDefinitions.Add(verticalRowOuter0);

            RowDefinition verticalRowOuter1 = new RowDefinition();
            verticalRowOuter1.Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*");
            verticalContentCellGrid.RowDefinitions.Add(verticalRowOuter1);

            RowDefinition verticalRowOuter2 = new RowDefinition();
            verticalRowOuter2.Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*");
            verticalContentCellGrid.RowDefinitions.Add(verticalRowOuter2);

            RowDefinition verticalRowOuter3 = new RowDefinition();
            verticalRowOuter3.Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto");
            verticalContentCellGrid.RowDefinitions.Add(verticalRowOuter3);

            RowDefinition verticalRowOuter4 = new RowDefinition();
            verticalRowOuter4.Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*");
            verticalContentCellGrid.RowDefinitions.Add(verticalRowOuter4);

            RowDefinition verticalRowOuter5 = new RowDefinition();
            verticalRowOuter5.Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*");
            verticalContentCellGrid.RowDefinitions.Add(verticalRowOuter5);

            ColumnDefinition verticalColumnOuter0 = new ColumnDefinition();
            verticalColumnOuter0.Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*");
            verticalContentCellGrid.ColumnDefinitions.Add(verticalColumnOuter0);

            ColumnDefinition verticalColumnOuter1 = new ColumnDefinition();
            verticalColumnOuter1.Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*");
            verticalContentCellGrid.ColumnDefinitions.Add(verticalColumnOuter1);

            ColumnDefinition verticalColumnOuter2 = new ColumnDefinition();
            verticalColumnOuter2.Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*");
            verticalContentCellGrid.ColumnDefinitions.Add(verticalColumnOuter2);

            Grid toggleButtonControlGrid = new Grid();
            Grid.SetRow(toggleButtonControlGrid, 0);
            Grid.SetColumnSpan(toggleButtonControlGrid, 3);

            toggleButtonControlGrid.RowDefinitions.Add(new RowDefinition());

            toggleButtonControlGrid.ColumnDefinitions.Add(new ColumnDefinition());

            toggleButtonControlGrid.ColumnDefinitions.Add(new ColumnDefinition());

            toggleButtonControlGrid.ColumnDefinitions.Add(new ColumnDefinition());

            Grid.SetColumn(showHideImage, 0);
            Grid.SetRow(showHideImage, 0);
            showHideImage.Source = "icon_showall.png";
            showHideImage.HorizontalOptions = LayoutOptions.Center;
            showHideImage.VerticalOptions = LayoutOptions.Center;

            // Create the tap command to toggle solenoid on / off
            TapGestureRecognizer showHideTapGesture = new TapGestureRecognizer();
            showHideTapGesture.Tapped += showHideImage_Tapped;
            showHideTapGesture.NumberOfTapsRequired = 1;
            showHideImage.GestureRecognizers.Add(showHideTapGesture);
            toggleButtonControlGrid.Children.Add(showHideImage);
            verticalContentCellGrid.Children.Add(toggleButtonControlGrid);

            Grid.SetRow(solenoidPicker, 1);
            solenoidPicker.Title = "Duty Solenoid";
            solenoidPicker.SelectedIndexChanged += solenoidPicker_SelectedIndexChanged;
            Grid.SetColumnSpan(solenoidPicker, 3);
            verticalContentCellGrid.Children.Add(solenoidPicker);

            Grid.SetRow(tuningModePicker, 2);
            Grid.SetColumnSpan(tuningModePicker, 3);
            tuningModePicker.Title = "Tuning Mode";
            tuningModePicker.SelectedIndexChanged += tuningModePicker_SelectedIndexChanged;
            tuningModePicker.ItemsSource = new string[] { "Easy Tune Off", "Tune All", "Tune All Left", "Tune All Right", "Initialise" };
            verticalContentCellGrid.Children.Add(tuningModePicker);

            Image tuneUpImage = new Image();
            Grid.SetColumn(tuneUpImage, 1);
            Grid.SetRow(tuneUpImage, 4);
            tuneUpImage.Source = "icon_arrowUp.png";
            tuneUpImage.HorizontalOptions = LayoutOptions.Center;
            tuneUpImage.VerticalOptions = LayoutOptions.Center;

            // Create the tap command to tune the solenoid
            TapGestureRecognizer tuneUpTapGesture = new TapGestureRecognizer();
            tuneUpTapGesture.Tapped += tuneUp_Tapped;
            tuneUpTapGesture.NumberOfTapsRequired = 1;
            tuneUpImage.GestureRecognizers.Add(tuneUpTapGesture);

            verticalContentCellGrid.Children.Add(tuneUpImage);

            Image tuneDownImage = new Image();
            Grid.SetColumn(tuneDownImage, 1);
            Grid.SetRow(tuneDownImage, 5);
            tuneDownImage.Source = "icon_arrowdown.png";
            tuneDownImage.HorizontalOptions = LayoutOptions.Center;
            tuneDownImage.VerticalOptions = LayoutOptions.Center;

            TapGestureRecognizer tuneDownTapGesture = new TapGestureRecognizer();
            tuneDownTapGesture.Tapped += tuneDown_Tapped;
            tuneDownTapGesture.NumberOfTapsRequired = 1;
            tuneDownImage.GestureRecognizers.Add(tuneDownTapGesture);

            verticalContentCellGrid.Children.Add(tuneDownImage);

            Image tuneLeftImage = new Image();
            Grid.SetColumn(tuneLeftImage, 0);
            Grid.SetRow(tuneLeftImage, 5);
            tuneLeftImage.Source = "icon_arrowleft.png";
            tuneLeftImage.HorizontalOptions = LayoutOptions.Center;
            tuneLeftImage.VerticalOptions = LayoutOptions.Center;

            TapGestureRecognizer tuneLeftTapGesture = new TapGestureRecognizer();
            tuneLeftTapGesture.Tapped += tuneLeft_Tapped;
            tuneLeftTapGesture.NumberOfTapsRequired = 1;
            tuneLeftImage.GestureRecognizers.Add(tuneLeftTapGesture);

            verticalContentCellGrid.Children.Add(tuneLeftImage);

            Image tuneRightImage = new Image();
            Grid.SetColumn(tuneRightImage, 2);
            Grid.SetRow(tuneRightImage, 5);
            tuneRightImage.Source = "icon_arrowright.png";
            tuneRightImage.HorizontalOptions = LayoutOptions.Center;
            tuneRightImage.VerticalOptions = LayoutOptions.Center;

            // Create the tap command to tune the solenoids
            TapGestureRecognizer tuneRightTapGesture = new TapGestureRecognizer();
            tuneRightTapGesture.Tapped += tuneRight_Tapped;
            tuneRightTapGesture.NumberOfTapsRequired = 1;
            tuneRightImage.GestureRecognizers.Add(tuneRightTapGesture);

            verticalContentCellGrid.Children.Add(tuneRightImage);

            horizontalGridView.Children.Add(verticalContentCellGrid);

            renderStack.Children.Add(horizontalGridView);

            verticalGridView.IsVisible = true;
            verticalGridView.VerticalOptions = LayoutOptions.FillAndExpand;

            Label rotateInfoLabel = new Label();
            rotateInfoLabel.Text = "Please switch to horizontal view to have access to the graph!";
            rotateInfoLabel.TextColor = (Color)Application.Current.Resources["Primary"];
            rotateInfoLabel.HorizontalTextAlignment = TextAlignment.Center;
            rotateInfoLabel.Margin = new Thickness(0, 25, 0, 0);
            verticalGridView.Children.Add(rotateInfoLabel);

            rotateDeviceImage.Source = "gif_rotatedevice.gif";
            rotateDeviceImage.HorizontalOptions = LayoutOptions.Center;
            rotateDeviceImage.VerticalOptions = LayoutOptions.Center;
            rotateDeviceImage.IsAnimationPlaying = false;
            rotateDeviceImage.HeightRequest = 250;
            verticalGridView.Children.Add(rotateDeviceImage);

            renderStack.Children.Add(verticalGridView);

            AbsoluteLayout outerStack = new AbsoluteLayout();
            outerStack.Children.Add(renderStack);

            StackLayout showLoadingIndicator = new StackLayout();
            showLoadingIndicator.SetBinding(IsVisibleProperty, new Binding("ShowLoadingIndicator"));
            AbsoluteLayout.SetLayoutBounds(showLoadingIndicator, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(showLoadingIndicator, AbsoluteLayoutFlags.All);
            showLoadingIndicator.BackgroundColor = Color.Gray;
            showLoadingIndicator.Opacity = 0.9;

            Grid innerGrid = new Grid();
            innerGrid.VerticalOptions = LayoutOptions.CenterAndExpand;
            innerGrid.HorizontalOptions = LayoutOptions.CenterAndExpand;

            innerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            innerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            innerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            innerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            ActivityIndicator pageLoadIndicator = new ActivityIndicator();
            Grid.SetRow(pageLoadIndicator, 0);
            pageLoadIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("ShowLoadingIndicator"));
            pageLoadIndicator.HorizontalOptions = LayoutOptions.Center;
            pageLoadIndicator.VerticalOptions = LayoutOptions.Center;
            pageLoadIndicator.Color = (Color)Application.Current.Resources["Primary"];
            innerGrid.Children.Add(pageLoadIndicator);

            Label loadingMessage = new Label();
            Grid.SetRow(loadingMessage, 1);
            loadingMessage.SetBinding(Label.TextProperty, new Binding("LoadingIndicatorMessage"));
            loadingMessage.HorizontalOptions = LayoutOptions.Center;
            loadingMessage.VerticalOptions = LayoutOptions.Center;
            loadingMessage.TextColor = Color.White;
            innerGrid.Children.Add(loadingMessage);

            Button showIndicator = new Button();
            Grid.SetRow(showIndicator, 2);
            showIndicator.Text = "Offline Mode";
            showIndicator.HorizontalOptions = LayoutOptions.Center;
            showIndicator.VerticalOptions = LayoutOptions.Center;
            showIndicator.WidthRequest = 200;
            showIndicator.SetBinding(IsVisibleProperty, new Binding("ShowOptionsButtons"));
            showIndicator.Clicked += OfflineMode_Clicked;
            innerGrid.Children.Add(showIndicator);

            Button showThread = new Button();
            Grid.SetRow(showThread, 3);
            showThread.Text = "Exit";
            showThread.HorizontalOptions = LayoutOptions.Center;
            showThread.VerticalOptions = LayoutOptions.Center;
            showThread.WidthRequest = 200;
            showThread.SetBinding(IsVisibleProperty, new Binding("ShowOptionsButtons"));
            showThread.Clicked += ExitThread_Clicked;
            innerGrid.Children.Add(showThread);

            showLoadingIndicator.Children.Add(innerGrid);
            outerStack.Children.Add(showLoadingIndicator);
            Content = outerStack;
        }
    }
}
