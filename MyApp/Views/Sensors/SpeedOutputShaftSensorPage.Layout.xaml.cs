/*
 * Builds the speed-sensor settings page in code. A title bar, a scrolling settings frame, a hidden
 * calibration dialog and a loading overlay share one AbsoluteLayout, and later children draw over
 * earlier ones. Bindings resolve against the page's binding context, except value labels, which
 * bind to their own steppers.
 */
using System;
using MyApp.Helpers;
using MyApp.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MyApp.Views.Sensors
{
    public partial class SpeedOutputShaftSensorPage : ContentPage
    {
        Label title;
        Image connectionStatusImage;
        ScrollView verticalScroller;
        CheckBox activeSensorsSpeedCheckBox;
        Image activeSensorsSpeedButton;
        Stepper speedOutputShaftSensorPulsesRevolutionNumericUpDown;
        ContentView speedCalibrationDialog;
        Stepper speedCalibrationValveNumericUpDown;

        void InitializeComponent()
        {
            var inverseBoolConverter = new InverseBoolConverter();

            NavigationPage.SetHasNavigationBar(this, false);
            Shell.SetTabBarIsVisible(this, false);
            SetBinding(Shell.NavBarIsVisibleProperty, new Binding("ShowLoadingIndicator", converter: inverseBoolConverter));
            Shell.SetFlyoutBehavior(this, FlyoutBehavior.Disabled);

            // Title bar
            var titleLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            title = new Label
            {
                Text = "Speed Sensor Settings",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5),
                FontSize = 14
            };
            title.SetAppThemeColor(Label.TextColorProperty, ResourceColor("LightHeaderLabelColor"), ResourceColor("DarkHeaderLabelColor"));
            titleLayout.Children.Add(title);

            connectionStatusImage = new Image
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                IsAnimationPlaying = true,
                Margin = new Thickness(5),
                HeightRequest = 35
            };
            connectionStatusImage.SetBinding(Image.SourceProperty, "IconIndicator");
            connectionStatusImage.GestureRecognizers.Add(Tap(flashWrite_Tapped));
            titleLayout.Children.Add(connectionStatusImage);
            Shell.SetTitleView(this, titleLayout);

            // Named controls
            activeSensorsSpeedCheckBox = new CheckBox
            {
                IsChecked = true,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            activeSensorsSpeedCheckBox.CheckedChanged += activeSensorsSpeedCheckBox_CheckedChanged;

            activeSensorsSpeedButton = new Image
            {
                HeightRequest = 35,
                Source = "icon_calibrate.png",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            FollowState(activeSensorsSpeedButton, activeSensorsSpeedCheckBox);
            activeSensorsSpeedButton.GestureRecognizers.Add(Tap(activeSensorsSpeedButton_Tapped));

            speedOutputShaftSensorPulsesRevolutionNumericUpDown = new Stepper
            {
                Maximum = 255,
                Minimum = 0,
                Increment = 1,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            speedOutputShaftSensorPulsesRevolutionNumericUpDown.ValueChanged += speedOutputShaftSensorPulsesRevolutionNumericUpDown_ValueChanged;

            speedCalibrationValveNumericUpDown = new Stepper
            {
                Maximum = 100,
                Minimum = 0,
                Increment = 1,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            speedCalibrationValveNumericUpDown.ValueChanged += speedCalibrationValveNumericUpDown_ValueChanged;

            // Speed sensor settings
            var enableGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(50) },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            enableGrid.Children.Add(activeSensorsSpeedCheckBox, 0, 0);

            var enableLabel = new Label
            {
                Text = "Enable",
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            FollowState(enableLabel, activeSensorsSpeedCheckBox);
            enableGrid.Children.Add(enableLabel, 1, 0);

            enableGrid.Children.Add(activeSensorsSpeedButton, 0, 1);

            var calibrationLabel = new Label
            {
                Text = "Sensor Calibration",
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            FollowState(calibrationLabel, activeSensorsSpeedButton);
            enableGrid.Children.Add(calibrationLabel, 1, 1);

            var nameColumn = new ColumnDefinition();
            nameColumn.SetBinding(ColumnDefinition.WidthProperty, "NameColumnWidth");
            var valueColumn = new ColumnDefinition();
            valueColumn.SetBinding(ColumnDefinition.WidthProperty, "ValueColumnWidth");
            var pulsesGrid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                ColumnDefinitions = { nameColumn, valueColumn, new ColumnDefinition { Width = GridLength.Star } }
            };

            var pulsesLabel = new Label
            {
                Text = "Speed Output Shaft Sensor Pulses/RPM",
                VerticalTextAlignment = TextAlignment.Center
            };
            FollowState(pulsesLabel, speedOutputShaftSensorPulsesRevolutionNumericUpDown);
            pulsesGrid.Children.Add(pulsesLabel, 0, 0);

            var pulsesWarningImage = new Image
            {
                Source = "icon_warning.png",
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                IsAnimationPlaying = true,
                HeightRequest = 25,
                Margin = new Thickness(0, 0, 0, 0)
            };
            FollowState(pulsesWarningImage, speedOutputShaftSensorPulsesRevolutionNumericUpDown);
            pulsesGrid.Children.Add(pulsesWarningImage, 0, 0);

            var pulsesValueLabel = new Label
            {
                TextColor = ResourceColor("Primary"),
                BindingContext = speedOutputShaftSensorPulsesRevolutionNumericUpDown,
                VerticalOptions = LayoutOptions.Center
            };
            pulsesValueLabel.SetBinding(Label.TextProperty, "Value");
            FollowState(pulsesValueLabel, speedOutputShaftSensorPulsesRevolutionNumericUpDown);
            pulsesValueLabel.SetBinding(Label.HorizontalTextAlignmentProperty, "ValueColumnHorizontalTextAlignment");
            pulsesGrid.Children.Add(pulsesValueLabel, 1, 0);

            pulsesGrid.Children.Add(speedOutputShaftSensorPulsesRevolutionNumericUpDown, 2, 0);

            var sensorLayout = new StackLayout();
            sensorLayout.Children.Add(new Label
            {
                Text = "Speed Sensor",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                TextColor = ResourceColor("Primary")
            });
            sensorLayout.Children.Add(Separator());
            sensorLayout.Children.Add(enableGrid);
            sensorLayout.Children.Add(pulsesGrid);

            var sensorFrame = new Frame
            {
                BorderColor = Color.Gray,
                CornerRadius = 5,
                Padding = new Thickness(8),
                Content = sensorLayout
            };

            var scrollContent = new StackLayout();
            scrollContent.Children.Add(sensorFrame);

            verticalScroller = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                IsClippedToBounds = false,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = scrollContent
            };

            var mainLayout = new StackLayout { Padding = new Thickness(10, 10, 10, 10) };
            FillParent(mainLayout);
            mainLayout.Children.Add(verticalScroller);

            // Speed calibration dialog
            var calibrationHeaderGrid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            calibrationHeaderGrid.Children.Add(new Label
            {
                Text = "Speed Calibration",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = ResourceColor("Primary")
            }, 0, 0);

            var closeImage = new Image
            {
                Source = "icon_close.png",
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start
            };
            closeImage.GestureRecognizers.Add(Tap(closeSpeedCalibration_Tapped));
            calibrationHeaderGrid.Children.Add(closeImage, 1, 0);

            var calibrationGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(115) },
                    new ColumnDefinition { Width = new GridLength(50) },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            calibrationGrid.Children.Add(new Label
            {
                Text = "Calibration Valve",
                VerticalTextAlignment = TextAlignment.Center
            }, 0, 0);

            var valveValueLabel = new Label
            {
                TextColor = ResourceColor("Primary"),
                BindingContext = speedCalibrationValveNumericUpDown,
                VerticalOptions = LayoutOptions.Center
            };
            valveValueLabel.SetBinding(Label.TextProperty, new Binding("Value", stringFormat: "{0:F0}"));
            valveValueLabel.SetBinding(Label.HorizontalTextAlignmentProperty, "ValueColumnHorizontalTextAlignment");
            calibrationGrid.Children.Add(valveValueLabel, 1, 0);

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
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start
            };
            doneImage.GestureRecognizers.Add(Tap(doneSpeedCalibration_Tapped));
            calibrationGrid.Children.Add(doneImage, 2, 2);

            var calibrationLayout = new StackLayout();
            calibrationLayout.Children.Add(calibrationHeaderGrid);
            calibrationLayout.Children.Add(Separator());
            calibrationLayout.Children.Add(calibrationGrid);

            var calibrationFrame = new Frame
            {
                BorderColor = Color.Gray,
                CornerRadius = 5,
                Padding = new Thickness(8),
                Content = calibrationLayout
            };

            var calibrationContainer = new StackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 25, 0, 0)
            };
            calibrationContainer.Children.Add(calibrationFrame);

            speedCalibrationDialog = new ContentView
            {
                BackgroundColor = Color.FromRgba(128, 128, 128, 192),
                Padding = new Thickness(10, 0),
                IsVisible = false,
                Content = calibrationContainer
            };
            FillParent(speedCalibrationDialog);

            // Loading overlay
            var loadingGrid = new Grid
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            var loadingIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Color = ResourceColor("Primary")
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
                WidthRequest = 200
            };
            offlineModeButton.SetBinding(IsVisibleProperty, "ShowOptionsButtons");
            offlineModeButton.Clicked += OfflineMode_Clicked;
            loadingGrid.Children.Add(offlineModeButton, 0, 2);

            var exitButton = new Button
            {
                Text = "Exit",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 200
            };
            exitButton.SetBinding(IsVisibleProperty, "ShowOptionsButtons");
            exitButton.Clicked += ExitThread_Clicked;
            loadingGrid.Children.Add(exitButton, 0, 3);

            var loadingLayout = new StackLayout
            {
                BackgroundColor = Color.Gray,
                Opacity = 0.9
            };
            loadingLayout.SetBinding(IsVisibleProperty, "ShowLoadingIndicator");
            FillParent(loadingLayout);
            loadingLayout.Children.Add(loadingGrid);

            var rootLayout = new AbsoluteLayout();
            rootLayout.Children.Add(mainLayout);
            rootLayout.Children.Add(speedCalibrationDialog);
            rootLayout.Children.Add(loadingLayout);

            Content = rootLayout;
        }

        static Color ResourceColor(string key)
        {
            // Throws if the key is not in the application resources or holds a value that is not a
            // Color.
            return (Color)Application.Current.Resources[key];
        }

        static TapGestureRecognizer Tap(EventHandler handler)
        {
            var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tap.Tapped += handler;
            return tap;
        }

        static BoxView Separator()
        {
            return new BoxView
            {
                Color = Color.Gray,
                HeightRequest = 2,
                HorizontalOptions = LayoutOptions.Fill
            };
        }

        static void FollowState(View view, View source)
        {
            // Mirrors the source's visibility and enabled state, so hiding or disabling a stepper
            // also hides or disables its labels and warning icon.
            view.SetBinding(IsVisibleProperty, new Binding("IsVisible", source: source));
            view.SetBinding(IsEnabledProperty, new Binding("IsEnabled", source: source));
        }

        static void FillParent(View view)
        {
            // Proportional bounds (0,0,1,1) with all flags make the view cover the whole
            // AbsoluteLayout.
            AbsoluteLayout.SetLayoutBounds(view, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(view, AbsoluteLayoutFlags.All);
        }
    }

}
