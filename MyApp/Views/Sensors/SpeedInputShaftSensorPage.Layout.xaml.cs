/*
 * Builds the speed sensor settings page in code: a title bar with a tappable status icon, a
 * scrollable settings frame, a calibration dialog and a loading overlay. All three layers fill one
 * AbsoluteLayout, later children drawing over earlier ones.
 */
using System;
using System.Timers;
using MyApp.Helpers;
using MyApp.Models;
using MyApp.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using MyApp.Views.Sensors;
using Application = Xamarin.Forms.Application;

namespace MyApp.Views.Sensors
{
    public partial class SpeedInputShaftSensorPage : ContentPage
    {
        private Label title;
        private Image connectionStatusImage;
        private ScrollView verticalScroller;
        private CheckBox activeSensorsSpeedCheckBox;
        private Image activeSensorsSpeedButton;
        private Stepper speedInputShaftSensorPulsesRevolutionNumericUpDown;
        private ContentView speedCalibrationDialog;
        private Stepper speedCalibrationValveNumericUpDown;

        private void InitializeComponent()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            Shell.SetTabBarIsVisible(this, false);
            SetBinding(Shell.NavBarIsVisibleProperty, new Binding("ShowLoadingIndicator", converter: new InverseBoolConverter()));
            Shell.SetFlyoutBehavior(this, FlyoutBehavior.Disabled);

            var primaryColor = (Color)GetStaticResource("Primary");

            // Title view
            var titleLayout = new StackLayout { Orientation = StackOrientation.Horizontal };

            title = new Label
            {
                Text = "Speed Sensor Settings",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5),
                FontSize = 14d
            };
            title.SetAppThemeColor(Label.TextColorProperty,
                (Color)GetStaticResource("LightHeaderLabelColor"),
                (Color)GetStaticResource("DarkHeaderLabelColor"));
            titleLayout.Children.Add(title);

            connectionStatusImage = new Image
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                IsAnimationPlaying = true,
                Margin = new Thickness(5),
                HeightRequest = 35d
            };
            connectionStatusImage.SetBinding(Image.SourceProperty, "IconIndicator");
            var flashWriteTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            flashWriteTap.Tapped += flashWrite_Tapped;
            connectionStatusImage.GestureRecognizers.Add(flashWriteTap);
            titleLayout.Children.Add(connectionStatusImage);

            Shell.SetTitleView(this, titleLayout);

            var rootLayout = new AbsoluteLayout();

            // Main content
            var contentLayout = new StackLayout { Padding = new Thickness(10, 10, 10, 10) };
            AbsoluteLayout.SetLayoutBounds(contentLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(contentLayout, AbsoluteLayoutFlags.All);

            verticalScroller = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                IsClippedToBounds = false,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var scrollContent = new StackLayout();

            var speedFrame = new Frame
            {
                BorderColor = Color.Gray,
                CornerRadius = 5f,
                Padding = new Thickness(8)
            };

            var speedFrameLayout = new StackLayout();

            var speedHeaderLabel = new Label
            {
                Text = "Speed Sensor",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                TextColor = primaryColor
            };
            speedFrameLayout.Children.Add(speedHeaderLabel);

            speedFrameLayout.Children.Add(new BoxView
            {
                Color = Color.Gray,
                HeightRequest = 2d,
                HorizontalOptions = LayoutOptions.Fill
            });

            var enableGrid = new Grid();
            enableGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            enableGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            enableGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            enableGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            activeSensorsSpeedCheckBox = new CheckBox
            {
                IsChecked = true,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            activeSensorsSpeedCheckBox.CheckedChanged += activeSensorsSpeedCheckBox_CheckedChanged;
            enableGrid.Children.Add(activeSensorsSpeedCheckBox, 0, 0);

            var enableLabel = new Label
            {
                Text = "Enable",
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            enableLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", source: activeSensorsSpeedCheckBox));
            enableLabel.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEnabled", source: activeSensorsSpeedCheckBox));
            enableGrid.Children.Add(enableLabel, 1, 0);

            activeSensorsSpeedButton = new Image
            {
                HeightRequest = 35d,
                Source = "icon_calibrate.png",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            activeSensorsSpeedButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", source: activeSensorsSpeedCheckBox));
            activeSensorsSpeedButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEnabled", source: activeSensorsSpeedCheckBox));
            var calibrateTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            calibrateTap.Tapped += activeSensorsSpeedButton_Tapped;
            activeSensorsSpeedButton.GestureRecognizers.Add(calibrateTap);
            enableGrid.Children.Add(activeSensorsSpeedButton, 0, 1);

            var sensorCalibrationLabel = new Label
            {
                Text = "Sensor Calibration",
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            sensorCalibrationLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", source: activeSensorsSpeedButton));
            sensorCalibrationLabel.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEnabled", source: activeSensorsSpeedButton));
            enableGrid.Children.Add(sensorCalibrationLabel, 1, 1);

            speedFrameLayout.Children.Add(enableGrid);

            var pulsesGrid = new Grid();
            pulsesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var nameColumn = new ColumnDefinition();
            nameColumn.SetBinding(ColumnDefinition.WidthProperty, "NameColumnWidth");
            pulsesGrid.ColumnDefinitions.Add(nameColumn);
            var valueColumn = new ColumnDefinition();
            valueColumn.SetBinding(ColumnDefinition.WidthProperty, "ValueColumnWidth");
            pulsesGrid.ColumnDefinitions.Add(valueColumn);
            pulsesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            speedInputShaftSensorPulsesRevolutionNumericUpDown = new Stepper
            {
                Minimum = 0d,
                Maximum = 255d,
                Increment = 1d,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };

            var pulsesLabel = new Label
            {
                Text = "Speed Input Shaft Sensor Pulses/RPM",
                VerticalTextAlignment = TextAlignment.Center
            };
            pulsesLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", source: speedInputShaftSensorPulsesRevolutionNumericUpDown));
            pulsesLabel.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEnabled", source: speedInputShaftSensorPulsesRevolutionNumericUpDown));
            pulsesGrid.Children.Add(pulsesLabel, 0, 0);

            var pulsesWarningImage = new Image
            {
                Source = "icon_warning.png",
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                IsAnimationPlaying = true,
                HeightRequest = 25d,
                Margin = new Thickness(0, 0, 0, 0)
            };
            pulsesWarningImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", source: speedInputShaftSensorPulsesRevolutionNumericUpDown));
            pulsesWarningImage.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEnabled", source: speedInputShaftSensorPulsesRevolutionNumericUpDown));
            pulsesGrid.Children.Add(pulsesWarningImage, 0, 0);

            var pulsesValueLabel = new Label
            {
                TextColor = primaryColor,
                BindingContext = speedInputShaftSensorPulsesRevolutionNumericUpDown,
                VerticalOptions = LayoutOptions.Center
            };
            pulsesValueLabel.SetBinding(Label.TextProperty, "Value");
            pulsesValueLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", source: speedInputShaftSensorPulsesRevolutionNumericUpDown));
            pulsesValueLabel.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEnabled", source: speedInputShaftSensorPulsesRevolutionNumericUpDown));
            pulsesValueLabel.SetBinding(Label.HorizontalTextAlignmentProperty, "ValueColumnHorizontalTextAlignment");
            pulsesGrid.Children.Add(pulsesValueLabel, 1, 0);

            speedInputShaftSensorPulsesRevolutionNumericUpDown.ValueChanged += speedInputShaftSensorPulsesRevolutionNumericUpDown_ValueChanged;
            pulsesGrid.Children.Add(speedInputShaftSensorPulsesRevolutionNumericUpDown, 2, 0);

            speedFrameLayout.Children.Add(pulsesGrid);

            speedFrame.Content = speedFrameLayout;
            scrollContent.Children.Add(speedFrame);
            verticalScroller.Content = scrollContent;
            contentLayout.Children.Add(verticalScroller);
            rootLayout.Children.Add(contentLayout);

            // Calibration dialog
            speedCalibrationDialog = new ContentView
            {
                BackgroundColor = Color.FromRgba(128, 128, 128, 192),
                Padding = new Thickness(10, 0),
                IsVisible = false
            };
            AbsoluteLayout.SetLayoutBounds(speedCalibrationDialog, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(speedCalibrationDialog, AbsoluteLayoutFlags.All);

            var dialogLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 25, 0, 0)
            };

            var dialogFrame = new Frame
            {
                BorderColor = Color.Gray,
                CornerRadius = 5f,
                Padding = new Thickness(8)
            };

            var dialogFrameLayout = new StackLayout();

            var dialogHeaderGrid = new Grid();
            dialogHeaderGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            dialogHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            dialogHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var dialogTitleLabel = new Label
            {
                Text = "Speed Calibration",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = primaryColor
            };
            dialogHeaderGrid.Children.Add(dialogTitleLabel, 0, 0);

            var closeImage = new Image
            {
                Source = "icon_close.png",
                HeightRequest = 30d,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start
            };
            var closeTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            closeTap.Tapped += closeSpeedCalibration_Tapped;
            closeImage.GestureRecognizers.Add(closeTap);
            dialogHeaderGrid.Children.Add(closeImage, 1, 0);

            dialogFrameLayout.Children.Add(dialogHeaderGrid);

            dialogFrameLayout.Children.Add(new BoxView
            {
                Color = Color.Gray,
                HeightRequest = 2d,
                HorizontalOptions = LayoutOptions.Fill
            });

            var calibrationGrid = new Grid();
            calibrationGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            calibrationGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            calibrationGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            calibrationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(115) });
            calibrationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            calibrationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            calibrationGrid.Children.Add(new Label
            {
                Text = "Calibration Valve",
                VerticalTextAlignment = TextAlignment.Center
            }, 0, 0);

            speedCalibrationValveNumericUpDown = new Stepper
            {
                Minimum = 0d,
                Maximum = 100d,
                Increment = 1d,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };

            var valveValueLabel = new Label
            {
                TextColor = primaryColor,
                BindingContext = speedCalibrationValveNumericUpDown,
                VerticalOptions = LayoutOptions.Center
            };
            valveValueLabel.SetBinding(Label.TextProperty, new Binding("Value", stringFormat: "{0:F0}"));
            valveValueLabel.SetBinding(Label.HorizontalTextAlignmentProperty, "ValueColumnHorizontalTextAlignment");
            calibrationGrid.Children.Add(valveValueLabel, 1, 0);

            speedCalibrationValveNumericUpDown.ValueChanged += speedCalibrationValveNumericUpDown_ValueChanged;
            calibrationGrid.Children.Add(speedCalibrationValveNumericUpDown, 2, 0);

            var speedLabel = new Label
            {
                TextColor = Color.Blue,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            speedLabel.SetBinding(Label.TextProperty, new Binding("Speed", stringFormat: "Speed {0:F0} kph"));
            calibrationGrid.Children.Add(speedLabel, 0, 3, 1, 2);

            var doneImage = new Image
            {
                Source = "icon_done.png",
                HeightRequest = 30d,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start
            };
            var doneTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            doneTap.Tapped += doneSpeedCalibration_Tapped;
            doneImage.GestureRecognizers.Add(doneTap);
            calibrationGrid.Children.Add(doneImage, 2, 2);

            dialogFrameLayout.Children.Add(calibrationGrid);
            dialogFrame.Content = dialogFrameLayout;
            dialogLayout.Children.Add(dialogFrame);
            speedCalibrationDialog.Content = dialogLayout;
            rootLayout.Children.Add(speedCalibrationDialog);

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
            loadingGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            loadingGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var loadingIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Color = primaryColor
            };
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "ShowLoadingIndicator");
            loadingGrid.Children.Add(loadingIndicator, 0, 0);

            var loadingMessageLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White
            };
            loadingMessageLabel.SetBinding(Label.TextProperty, "LoadingIndicatorMessage");
            loadingGrid.Children.Add(loadingMessageLabel, 0, 1);

            var offlineModeButton = new Button
            {
                Text = "Offline Mode",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 200d
            };
            offlineModeButton.SetBinding(VisualElement.IsVisibleProperty, "ShowOptionsButtons");
            offlineModeButton.Clicked += OfflineMode_Clicked;
            loadingGrid.Children.Add(offlineModeButton, 0, 2);

            var exitButton = new Button
            {
                Text = "Exit",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 200d
            };
            exitButton.SetBinding(VisualElement.IsVisibleProperty, "ShowOptionsButtons");
            exitButton.Clicked += ExitThread_Clicked;
            loadingGrid.Children.Add(exitButton, 0, 3);

            loadingLayout.Children.Add(loadingGrid);
            rootLayout.Children.Add(loadingLayout);

            Content = rootLayout;
        }

        /// <summary>
        /// Page resources win over application ones; a key found in neither makes the application
        /// dictionary indexer throw.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }
    }
}
