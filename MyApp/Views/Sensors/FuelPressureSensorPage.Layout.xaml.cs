/*
 * Builds the fuel pressure settings page in code: a title bar, a sensor card with checkboxes and a
 * calibration button, a loading overlay bound to ShowLoadingIndicator, and a hidden calibration
 * dialog, all layered in one full-page AbsoluteLayout.
 */
using MyApp.Models;
using System;
using System.Linq;
using MyApp.Helpers;
using MyApp.Services;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Sensors
{
    public partial class FuelPressureSensorPage : ContentPage
    {
        private Label title;
        private Image connectionStatusImage;
        private ScrollView verticalScroller;
        private CheckBox activeSensorsFuelPressureCheckBox;
        private Label creditLabel;
        private CheckBox activeSensorsFuelPressureShowGraphCheckBox;
        private Image activeSensorsFuelPressureButton;
        /// <summary>
        /// Starts hidden and is added last to the root layout, so it draws above the loading
        /// overlay when shown.
        /// </summary>
        private ContentView fuelPressureCalibrationDialog;
        /// <summary>
        /// Both steppers run from 0 to 255 in steps of 1, and their value labels show the Value
        /// with no decimals.
        /// </summary>
        private Stepper fuelCalibrationRangeGainNumericUpDown;
        private Stepper fuelCalibrationZeroOffsetNumericUpDown;

        public FuelPressureSensorPage()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Color ResourceColor(string key) => (Color)Xamarin.Forms.Application.Current.Resources[key];

            void AddToGrid(Grid grid, View view, int row, int column)
            {
                Grid.SetRow(view, row);
                Grid.SetColumn(view, column);
                grid.Children.Add(view);
            }

            void FollowElement(View target, View source)
            {
                target.SetBinding(View.IsVisibleProperty, new Binding("IsVisible", source: source));
                target.SetBinding(View.IsEnabledProperty, new Binding("IsEnabled", source: source));
            }

            // Page settings
            NavigationPage.SetHasNavigationBar(this, false);
            Shell.SetTabBarIsVisible(this, false);
            SetBinding(Shell.NavBarIsVisibleProperty, new Binding("ShowLoadingIndicator", converter: new InverseBoolConverter()));
            Shell.SetFlyoutBehavior(this, FlyoutBehavior.Disabled);

            // Title bar
            title = new Label
            {
                Text = "Fuel Pressure Sensor Settings",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5)
            };
            title.SetAppThemeColor(Label.TextColorProperty, ResourceColor("LightHeaderLabelColor"), ResourceColor("DarkHeaderLabelColor"));
            title.FontSize = 14;

            connectionStatusImage = new Image();
            connectionStatusImage.SetBinding(Image.SourceProperty, "IconIndicator");
            connectionStatusImage.HorizontalOptions = LayoutOptions.End;
            connectionStatusImage.VerticalOptions = LayoutOptions.Center;
            connectionStatusImage.IsAnimationPlaying = true;
            connectionStatusImage.Margin = new Thickness(5);
            connectionStatusImage.HeightRequest = 35;
            var flashWriteTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            flashWriteTap.Tapped += flashWrite_Tapped;
            connectionStatusImage.GestureRecognizers.Add(flashWriteTap);

            var titleLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            titleLayout.Children.Add(title);
            titleLayout.Children.Add(connectionStatusImage);
            Shell.SetTitleView(this, titleLayout);

            // Sensor card
            var sensorHeaderLabel = new Label
            {
                Text = "Fuel Pressure Sensor",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                TextColor = ResourceColor("Primary")
            };
            var sensorSeparator = new BoxView { Color = Color.Gray, HeightRequest = 2, HorizontalOptions = LayoutOptions.Fill };

            var sensorGrid = new Grid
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

            activeSensorsFuelPressureCheckBox = new CheckBox
            {
                IsChecked = true,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            activeSensorsFuelPressureCheckBox.CheckedChanged += activeSensorsFuelPressureCheckBox_CheckedChanged;
            AddToGrid(sensorGrid, activeSensorsFuelPressureCheckBox, 0, 0);

            activeSensorsFuelPressureShowGraphCheckBox = new CheckBox
            {
                IsChecked = true,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var enableLabel = new Label { Text = "Enable" };
            FollowElement(enableLabel, activeSensorsFuelPressureCheckBox);
            enableLabel.VerticalTextAlignment = TextAlignment.Center;
            enableLabel.HorizontalTextAlignment = TextAlignment.Start;
            AddToGrid(sensorGrid, enableLabel, 0, 1);

            creditLabel = new Label
            {
                Margin = new Thickness(50, 0, 0, 0),
                Text = "2 Cr",
                TextColor = Color.Red
            };
            FollowElement(creditLabel, activeSensorsFuelPressureShowGraphCheckBox);
            creditLabel.VerticalTextAlignment = TextAlignment.Center;
            creditLabel.HorizontalTextAlignment = TextAlignment.Start;
            AddToGrid(sensorGrid, creditLabel, 0, 1);

            activeSensorsFuelPressureShowGraphCheckBox.CheckedChanged += activeSensorsFuelPressureShowGraphCheckBox_CheckedChanged;
            AddToGrid(sensorGrid, activeSensorsFuelPressureShowGraphCheckBox, 1, 0);

            var showGraphLabel = new Label { Text = "Show Fuel Compensation Graph" };
            FollowElement(showGraphLabel, activeSensorsFuelPressureShowGraphCheckBox);
            showGraphLabel.VerticalTextAlignment = TextAlignment.Center;
            showGraphLabel.HorizontalTextAlignment = TextAlignment.Start;
            AddToGrid(sensorGrid, showGraphLabel, 1, 1);

            var calibrationGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(50) },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            activeSensorsFuelPressureButton = new Image
            {
                HeightRequest = 35,
                Source = "icon_calibrate.png",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            FollowElement(activeSensorsFuelPressureButton, activeSensorsFuelPressureCheckBox);
            var calibrateTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            calibrateTap.Tapped += activeSensorsFuelPressureButton_Tapped;
            activeSensorsFuelPressureButton.GestureRecognizers.Add(calibrateTap);
            AddToGrid(calibrationGrid, activeSensorsFuelPressureButton, 0, 0);

            var calibrationLabel = new Label { Text = "Sensor Calibration" };
            FollowElement(calibrationLabel, activeSensorsFuelPressureButton);
            calibrationLabel.VerticalTextAlignment = TextAlignment.Center;
            calibrationLabel.HorizontalTextAlignment = TextAlignment.Start;
            AddToGrid(calibrationGrid, calibrationLabel, 0, 1);

            var sensorNoteLabel = new Label
            {
                TextColor = Color.Red,
                Text = "Note: Start with the value 255 and lower it till your pressure is the same as the barometric pressure of your location. Press OK and press Save."
            };

            var sensorCardLayout = new StackLayout();
            sensorCardLayout.Children.Add(sensorHeaderLabel);
            sensorCardLayout.Children.Add(sensorSeparator);
            sensorCardLayout.Children.Add(sensorGrid);
            sensorCardLayout.Children.Add(calibrationGrid);
            sensorCardLayout.Children.Add(sensorNoteLabel);

            var sensorFrame = new Frame
            {
                BorderColor = Color.Gray,
                CornerRadius = 5,
                Padding = new Thickness(8),
                Content = sensorCardLayout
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
            AbsoluteLayout.SetLayoutBounds(mainLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainLayout, AbsoluteLayoutFlags.All);
            mainLayout.Children.Add(verticalScroller);

            // Loading overlay
            var loadingOverlay = new StackLayout();
            loadingOverlay.SetBinding(View.IsVisibleProperty, "ShowLoadingIndicator");
            AbsoluteLayout.SetLayoutBounds(loadingOverlay, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(loadingOverlay, AbsoluteLayoutFlags.All);
            loadingOverlay.BackgroundColor = Color.Gray;
            loadingOverlay.Opacity = 0.9;

            var loadingGrid = new Grid
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            var loadingIndicator = new ActivityIndicator();
            Grid.SetRow(loadingIndicator, 0);
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "ShowLoadingIndicator");
            loadingIndicator.HorizontalOptions = LayoutOptions.Center;
            loadingIndicator.VerticalOptions = LayoutOptions.Center;
            loadingIndicator.Color = ResourceColor("Primary");
            loadingGrid.Children.Add(loadingIndicator);

            var loadingMessageLabel = new Label();
            Grid.SetRow(loadingMessageLabel, 1);
            loadingMessageLabel.SetBinding(Label.TextProperty, "LoadingIndicatorMessage");
            loadingMessageLabel.HorizontalOptions = LayoutOptions.Center;
            loadingMessageLabel.VerticalOptions = LayoutOptions.Center;
            loadingMessageLabel.TextColor = Color.White;
            loadingGrid.Children.Add(loadingMessageLabel);

            loadingOverlay.Children.Add(loadingGrid);

            // Calibration dialog
            var dialogHeaderGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            var dialogTitleLabel = new Label
            {
                Text = "Fuel Calibration",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = ResourceColor("Primary")
            };
            AddToGrid(dialogHeaderGrid, dialogTitleLabel, 0, 0);

            var closeImage = new Image
            {
                Source = "icon_close.png",
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start
            };
            var closeTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            closeTap.Tapped += closeFuelCalibration_Tapped;
            closeImage.GestureRecognizers.Add(closeTap);
            AddToGrid(dialogHeaderGrid, closeImage, 0, 1);

            var dialogSeparator = new BoxView { Color = Color.Gray, HeightRequest = 2, HorizontalOptions = LayoutOptions.Fill };

            var dialogGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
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

            fuelCalibrationRangeGainNumericUpDown = new Stepper
            {
                Minimum = 0,
                Maximum = 255,
                Increment = 1,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            fuelCalibrationZeroOffsetNumericUpDown = new Stepper
            {
                Minimum = 0,
                Maximum = 255,
                Increment = 1,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };

            var rangeGainLabel = new Label { Text = "Range Gain", VerticalTextAlignment = TextAlignment.Center };
            AddToGrid(dialogGrid, rangeGainLabel, 0, 0);

            var rangeGainValueLabel = new Label
            {
                TextColor = ResourceColor("Primary"),
                BindingContext = fuelCalibrationRangeGainNumericUpDown
            };
            rangeGainValueLabel.SetBinding(Label.TextProperty, new Binding("Value", stringFormat: "{0:F0}"));
            rangeGainValueLabel.VerticalOptions = LayoutOptions.Center;
            rangeGainValueLabel.SetBinding(Label.HorizontalTextAlignmentProperty, "ValueColumnHorizontalTextAlignment");
            AddToGrid(dialogGrid, rangeGainValueLabel, 0, 1);

            fuelCalibrationRangeGainNumericUpDown.ValueChanged += fuelCalibrationRangeGainNumericUpDown_ValueChanged;
            AddToGrid(dialogGrid, fuelCalibrationRangeGainNumericUpDown, 0, 2);

            var zeroOffsetLabel = new Label { Text = "Zero Offset", VerticalTextAlignment = TextAlignment.Center };
            zeroOffsetLabel.SetBinding(View.IsVisibleProperty, new Binding("IsVisible", source: fuelCalibrationZeroOffsetNumericUpDown));
            AddToGrid(dialogGrid, zeroOffsetLabel, 1, 0);

            var zeroOffsetValueLabel = new Label
            {
                TextColor = ResourceColor("Primary"),
                BindingContext = fuelCalibrationZeroOffsetNumericUpDown
            };
            zeroOffsetValueLabel.SetBinding(Label.TextProperty, new Binding("Value", stringFormat: "{0:F0}"));
            zeroOffsetValueLabel.VerticalOptions = LayoutOptions.Center;
            zeroOffsetValueLabel.SetBinding(Label.HorizontalTextAlignmentProperty, "ValueColumnHorizontalTextAlignment");
            zeroOffsetValueLabel.SetBinding(View.IsVisibleProperty, new Binding("IsVisible", source: fuelCalibrationZeroOffsetNumericUpDown));
            AddToGrid(dialogGrid, zeroOffsetValueLabel, 1, 1);

            fuelCalibrationZeroOffsetNumericUpDown.ValueChanged += fuelCalibrationZeroOffsetNumericUpDown_ValueChanged;
            AddToGrid(dialogGrid, fuelCalibrationZeroOffsetNumericUpDown, 1, 2);

            var pressureReadingLabel = new Label { TextColor = Color.Blue };
            Grid.SetColumnSpan(pressureReadingLabel, 3);
            pressureReadingLabel.SetBinding(Label.TextProperty, new Binding("FuelPressure", stringFormat: "Fuel Pressure: {0:F2} Bar"));
            pressureReadingLabel.VerticalOptions = LayoutOptions.Center;
            pressureReadingLabel.HorizontalTextAlignment = TextAlignment.Start;
            AddToGrid(dialogGrid, pressureReadingLabel, 2, 0);

            var doneImage = new Image
            {
                Source = "icon_done.png",
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start
            };
            var doneTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            doneTap.Tapped += doneFuelCalibration_Tapped;
            doneImage.GestureRecognizers.Add(doneTap);
            AddToGrid(dialogGrid, doneImage, 3, 2);

            var dialogNoteLabel = new Label
            {
                TextColor = Color.Red,
                Text = "Note: Start Range Gain with the value 255 and lower it till your pressure is the same as the barometric pressure of your location. Start Zero Offset with the value of zero and increase it if your lowest manifold pressure does not reach a low enough value. See the manual for proper calibration procedure."
            };

            var dialogCardLayout = new StackLayout();
            dialogCardLayout.Children.Add(dialogHeaderGrid);
            dialogCardLayout.Children.Add(dialogSeparator);
            dialogCardLayout.Children.Add(dialogGrid);
            dialogCardLayout.Children.Add(dialogNoteLabel);

            var dialogFrame = new Frame
            {
                BorderColor = Color.Gray,
                CornerRadius = 5,
                Padding = new Thickness(8),
                Content = dialogCardLayout
            };

            var dialogLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 25, 0, 0)
            };
            dialogLayout.Children.Add(dialogFrame);

            fuelPressureCalibrationDialog = new ContentView
            {
                BackgroundColor = Color.FromHex("#C0808080"),
                Padding = new Thickness(10, 0),
                IsVisible = false,
                Content = dialogLayout
            };
            AbsoluteLayout.SetLayoutBounds(fuelPressureCalibrationDialog, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(fuelPressureCalibrationDialog, AbsoluteLayoutFlags.All);

            var rootLayout = new AbsoluteLayout();
            rootLayout.Children.Add(mainLayout);
            rootLayout.Children.Add(loadingOverlay);
            rootLayout.Children.Add(fuelPressureCalibrationDialog);

            Content = rootLayout;
        }
    }
}
