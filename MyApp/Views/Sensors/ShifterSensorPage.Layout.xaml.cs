/*
 * Builds the shifter sensor page in code: a sensor picker with a calibration button, a hidden
 * calibration overlay and a loading overlay, all stacked in one AbsoluteLayout where later
 * children draw on top.
 */
using MyApp.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace MyApp.Views.Sensors

{

    public partial class ShifterSensorPage : ContentPage
    {
        private Label title;
        private Image connectionStatusImage;
        private ScrollView verticalScroller;
        private Picker shifterSensorComboBox;
        private Image shifterSensorButton;
        private ContentView shifterCalibrationDialog;
        private CheckBox shifterTypeIDPRNDCheckBox, shifterTypeIDPRND21CheckBox, shifterTypeIDPRND321CheckBox, shifterTypeIDPRND4321CheckBox;
        private Image shifterSwitchPPictureBox, shifterSwitchRPictureBox, shifterSwitchNPictureBox, shifterSwitchDPictureBox;
        /// <summary>
        /// Placed in columns 7 down to 4, so the switch row reads P R N D 4 3 2 1.
        /// </summary>
        private Image shifterSwitch1PictureBox, shifterSwitch2PictureBox, shifterSwitch3PictureBox, shifterSwitch4PictureBox;

        /// <summary>
        /// The loading overlay is added last, so it covers the calibration overlay whenever both
        /// are visible.
        /// </summary>
        private void InitializeComponent()
        {
            title = new Label();
            connectionStatusImage = new Image();
            verticalScroller = new ScrollView();
            shifterSensorComboBox = new Picker();
            shifterSensorButton = new Image();
            shifterCalibrationDialog = new ContentView();
            shifterTypeIDPRNDCheckBox = new CheckBox();
            shifterTypeIDPRND21CheckBox = new CheckBox();
            shifterTypeIDPRND321CheckBox = new CheckBox();
            shifterTypeIDPRND4321CheckBox = new CheckBox();
            shifterSwitchPPictureBox = new Image();
            shifterSwitchRPictureBox = new Image();
            shifterSwitchNPictureBox = new Image();
            shifterSwitchDPictureBox = new Image();
            shifterSwitch1PictureBox = new Image();
            shifterSwitch2PictureBox = new Image();
            shifterSwitch3PictureBox = new Image();
            shifterSwitch4PictureBox = new Image();

            NavigationPage.SetHasNavigationBar(this, false);
            Shell.SetTabBarIsVisible(this, false);
            this.SetBinding(Shell.NavBarIsVisibleProperty, new Binding("ShowLoadingIndicator", converter: new InverseBoolConverter()));
            Shell.SetFlyoutBehavior(this, FlyoutBehavior.Disabled);
            StackLayout stackTitleView = new StackLayout();
            stackTitleView.Orientation = StackOrientation.Horizontal;

            title.Text = "Shifter Sensor Settings";
            title.HorizontalOptions = LayoutOptions.StartAndExpand;
            title.VerticalOptions = LayoutOptions.Center;
            title.Margin = new Thickness(5);
            title.SetAppThemeColor(Label.TextColorProperty, (Color)Application.Current.Resources["LightHeaderLabelColor"], (Color)Application.Current.Resources["DarkHeaderLabelColor"]);
            title.FontSize = 14;


            stackTitleView.Children.Add(title);

            connectionStatusImage.SetBinding(Image.SourceProperty, "IconIndicator");
            connectionStatusImage.HorizontalOptions = LayoutOptions.End;
            connectionStatusImage.VerticalOptions = LayoutOptions.Center;
            connectionStatusImage.IsAnimationPlaying = true;
            connectionStatusImage.Margin = new Thickness(5);
            connectionStatusImage.HeightRequest = 35;

            TapGestureRecognizer connectionStatusImageGesture = new TapGestureRecognizer();
            connectionStatusImageGesture.Tapped += flashWrite_Tapped;
            connectionStatusImageGesture.NumberOfTapsRequired = 1;
            connectionStatusImage.GestureRecognizers.Add(connectionStatusImageGesture);

            stackTitleView.Children.Add(connectionStatusImage);
            this.SetValue(Shell.TitleViewProperty, stackTitleView);

            AbsoluteLayout pageLayout = new AbsoluteLayout();

            StackLayout pageStack = new StackLayout();
            pageStack.Padding = new Thickness(10, 10, 10, 10);
            AbsoluteLayout.SetLayoutBounds(pageStack, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(pageStack, AbsoluteLayoutFlags.All);

            verticalScroller.Orientation = ScrollOrientation.Vertical;
            verticalScroller.IsClippedToBounds = false;
            verticalScroller.VerticalOptions = LayoutOptions.FillAndExpand;

            StackLayout pageMainStack = new StackLayout();

            Frame frameStack = new Frame();
            frameStack.BorderColor = Color.Gray;
            frameStack.CornerRadius = 5;
            frameStack.Padding = 8;

            Label deviceModeLabel = new Label();
            deviceModeLabel.Text = "Shifter Sensor";
            deviceModeLabel.FontSize = Device.GetNamedSize(NamedSize.Small, deviceModeLabel);
            deviceModeLabel.FontAttributes = FontAttributes.Bold;
            deviceModeLabel.SetDynamicResource(Label.TextColorProperty, "Primary");

            StackLayout headerStack = new StackLayout();
            headerStack.Children.Add(deviceModeLabel);

            BoxView headerLineLabel = new BoxView();
            headerLineLabel.Color = Color.Gray;
            headerLineLabel.HeightRequest = 2;
            headerLineLabel.HorizontalOptions = LayoutOptions.Fill;

            headerStack.Children.Add(headerLineLabel);

            Grid gridHeader1 = new Grid();
            gridHeader1.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridHeader1.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            shifterSensorComboBox.SetValue(Grid.RowProperty, 0);
            shifterSensorComboBox.SetValue(Grid.ColumnProperty, 0);

            shifterSensorComboBox.SelectedIndexChanged += shifterSensorComboBox_SelectedIndexChanged;

            gridHeader1.Children.Add(shifterSensorComboBox);
            headerStack.Children.Add(gridHeader1);

            Grid gridHeader2 = new Grid();
            gridHeader2.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridHeader2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            gridHeader2.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            shifterSensorButton.SetValue(Grid.RowProperty, 0);
            shifterSensorButton.SetValue(Grid.ColumnProperty, 0);
            shifterSensorButton.HeightRequest = 35;
            shifterSensorButton.Source = "icon_calibrate.png";
            shifterSensorButton.HorizontalOptions = LayoutOptions.Center;
            shifterSensorButton.VerticalOptions = LayoutOptions.Center;
            shifterSensorButton.SetBinding(VisualElement.IsVisibleProperty, new Binding() { Source = shifterSensorComboBox, Path = "IsVisible" });
            shifterSensorButton.SetBinding(VisualElement.IsEnabledProperty, new Binding() { Source = shifterSensorComboBox, Path = "IsEnabled" });

            TapGestureRecognizer shifterSensorButtonGesture = new TapGestureRecognizer();
            shifterSensorButtonGesture.Tapped += shifterSensorButton_Tapped;
            shifterSensorButtonGesture.NumberOfTapsRequired = 1;
            shifterSensorButton.GestureRecognizers.Add(shifterSensorButtonGesture);
            gridHeader2.Children.Add(shifterSensorButton);

            Label calibrationLabel = new Label() { Text = "Sensor Calibration" };
            calibrationLabel.SetValue(Grid.RowProperty, 0);
            calibrationLabel.SetValue(Grid.ColumnProperty, 1);
            calibrationLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding() { Source = shifterSensorButton, Path = "IsVisible" });
            calibrationLabel.SetBinding(VisualElement.IsEnabledProperty, new Binding() { Source = shifterSensorButton, Path = "IsEnabled" });
            calibrationLabel.VerticalTextAlignment = TextAlignment.Center;
            calibrationLabel.HorizontalTextAlignment = TextAlignment.Start;
            gridHeader2.Children.Add(calibrationLabel);

            headerStack.Children.Add(gridHeader2);

            frameStack.Content = headerStack;
            pageMainStack.Children.Add(frameStack);

            verticalScroller.Content = pageMainStack;

            pageStack.Children.Add(verticalScroller);
            pageLayout.Children.Add(pageStack);

            shifterCalibrationDialog.SetValue(VisualElement.BackgroundColorProperty, new Color(0.5019607843137255, 0.5019607843137255, 0.5019607843137255, 0.7529411764705882));
            shifterCalibrationDialog.Padding = new Thickness(10, 0);
            shifterCalibrationDialog.IsVisible = false;
            AbsoluteLayout.SetLayoutBounds(shifterCalibrationDialog, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(shifterCalibrationDialog, AbsoluteLayoutFlags.All);

            StackLayout formStack = new StackLayout();
            formStack.VerticalOptions = LayoutOptions.Start;
            formStack.HorizontalOptions = LayoutOptions.Center;
            formStack.Margin = new Thickness(0, 25, 0, 0);

            Frame calibrateStack = new Frame();
            calibrateStack.BorderColor = Color.Gray;
            calibrateStack.CornerRadius = 5;
            calibrateStack.Padding = 8;

            StackLayout calibrateDialogStack = new StackLayout();

            Grid gridCalibrationHeader = new Grid();
            gridCalibrationHeader.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridCalibrationHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gridCalibrationHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            Label calibrateShifterLabel = new Label() { Text = "Shifter Calibration" };
            calibrateShifterLabel.SetValue(Grid.RowProperty, 0);
            calibrateShifterLabel.SetValue(Grid.ColumnProperty, 0);
            calibrateShifterLabel.FontSize = Device.GetNamedSize(NamedSize.Small, calibrateShifterLabel);
            calibrateShifterLabel.FontAttributes = FontAttributes.Bold;
            calibrateShifterLabel.VerticalTextAlignment = TextAlignment.Center;
            calibrateShifterLabel.SetDynamicResource(Label.TextColorProperty, "Primary");
            gridCalibrationHeader.Children.Add(calibrateShifterLabel);

            Image closeShifterCalibrationBox = new Image();
            closeShifterCalibrationBox.SetValue(Grid.RowProperty, 0);
            closeShifterCalibrationBox.SetValue(Grid.ColumnProperty, 1);
            closeShifterCalibrationBox.Source = "icon_close.png";
            closeShifterCalibrationBox.HeightRequest = 30;
            closeShifterCalibrationBox.HorizontalOptions = LayoutOptions.End;
            closeShifterCalibrationBox.VerticalOptions = LayoutOptions.Start;

            TapGestureRecognizer closeShifterCalibrationBoxGesture = new TapGestureRecognizer();
            closeShifterCalibrationBoxGesture.Tapped += closeShifterCalibration_Tapped;
            closeShifterCalibrationBoxGesture.NumberOfTapsRequired = 1;
            closeShifterCalibrationBox.GestureRecognizers.Add(closeShifterCalibrationBoxGesture);

            gridCalibrationHeader.Children.Add(closeShifterCalibrationBox);
            calibrateDialogStack.Children.Add(gridCalibrationHeader);

            BoxView calibrationHeaderLineLabel = new BoxView();
            calibrationHeaderLineLabel.Color = Color.Gray;
            calibrationHeaderLineLabel.HeightRequest = 2;
            calibrationHeaderLineLabel.HorizontalOptions = LayoutOptions.Fill;

            calibrateDialogStack.Children.Add(calibrationHeaderLineLabel);

            Grid gridDialog = new Grid();
            gridDialog.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridDialog.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridDialog.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });


            ProgressBar shifterPotProgressBar = new ProgressBar();
            shifterPotProgressBar.SetValue(Grid.ColumnProperty, 0);
            shifterPotProgressBar.SetValue(Grid.RowProperty, 0);
            shifterPotProgressBar.SetBinding(ProgressBar.ProgressProperty, "ShifterPotProgressBar");
            shifterPotProgressBar.VerticalOptions = LayoutOptions.StartAndExpand;
            shifterPotProgressBar.BackgroundColor = Color.White;
            shifterPotProgressBar.ProgressColor = Color.LimeGreen;
            shifterPotProgressBar.ScaleY = 1.75;

            gridDialog.Children.Add(shifterPotProgressBar);

            Label realtimeValueLabel = new Label();
            realtimeValueLabel.SetValue(Grid.RowProperty, 1);
            realtimeValueLabel.SetValue(Grid.ColumnProperty, 0);
            realtimeValueLabel.TextColor = Color.Blue;
            realtimeValueLabel.SetBinding(Label.TextProperty, new Binding() { StringFormat = "Realtime Value: {0:F0}", Path = "ShifterPot" });
            realtimeValueLabel.VerticalOptions = LayoutOptions.Center;
            realtimeValueLabel.HorizontalTextAlignment = TextAlignment.Center;

            gridDialog.Children.Add(realtimeValueLabel);
            calibrateDialogStack.Children.Add(gridDialog);

            Frame shifterTypeFrame = new Frame();
            shifterTypeFrame.BorderColor = Color.Gray;
            shifterTypeFrame.CornerRadius = 5;
            shifterTypeFrame.Padding = 8;

            Label shifterTypeHeaderLabel = new Label();
            shifterTypeHeaderLabel.Text = "Shifter Type";
            shifterTypeHeaderLabel.FontSize = Device.GetNamedSize(NamedSize.Small, shifterTypeHeaderLabel);
            shifterTypeHeaderLabel.FontAttributes = FontAttributes.Bold;
            shifterTypeHeaderLabel.SetDynamicResource(Label.TextColorProperty, "Primary");

            StackLayout shifterTypeHeaderStack = new StackLayout();
            shifterTypeHeaderStack.Children.Add(shifterTypeHeaderLabel);

            BoxView shifterTypeHeaderLineLabel = new BoxView();
            shifterTypeHeaderLineLabel.Color = Color.Gray;
            shifterTypeHeaderLineLabel.HeightRequest = 2;
            shifterTypeHeaderLineLabel.HorizontalOptions = LayoutOptions.Fill;

            shifterTypeHeaderStack.Children.Add(shifterTypeHeaderLineLabel);

            Grid gridShifterType = new Grid();
            gridShifterType.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            gridShifterType.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25) });
            gridShifterType.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gridShifterType.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25) });
            gridShifterType.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gridShifterType.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25) });
            gridShifterType.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gridShifterType.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25) });
            gridShifterType.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });


            shifterTypeIDPRNDCheckBox.SetValue(Grid.RowProperty, 0);
            shifterTypeIDPRNDCheckBox.SetValue(Grid.ColumnProperty, 0);
            shifterTypeIDPRNDCheckBox.IsChecked = true;
            shifterTypeIDPRNDCheckBox.HorizontalOptions = LayoutOptions.Start;
            shifterTypeIDPRNDCheckBox.VerticalOptions = LayoutOptions.CenterAndExpand;
            shifterTypeIDPRNDCheckBox.CheckedChanged += shifterTypeIDPRNDCheckBox_CheckedChanged;
            gridShifterType.Children.Add(shifterTypeIDPRNDCheckBox);

            Label shifterTypeIDPRNDCheckBoxLabel = new Label();
            shifterTypeIDPRNDCheckBoxLabel.SetValue(Grid.RowProperty, 0);
            shifterTypeIDPRNDCheckBoxLabel.SetValue(Grid.ColumnProperty, 1);
            shifterTypeIDPRNDCheckBoxLabel.Text = "PRND";
            shifterTypeIDPRNDCheckBoxLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding() { Source = shifterTypeIDPRNDCheckBox, Path = "IsVisible" });
            shifterTypeIDPRNDCheckBoxLabel.SetBinding(VisualElement.IsEnabledProperty, new Binding() { Source = shifterTypeIDPRNDCheckBox, Path = "IsEnabled" });
            shifterTypeIDPRNDCheckBoxLabel.VerticalTextAlignment = TextAlignment.Center;
            shifterTypeIDPRNDCheckBoxLabel.HorizontalTextAlignment = TextAlignment.Start;

            gridShifterType.Children.Add(shifterTypeIDPRNDCheckBoxLabel);

            shifterTypeIDPRND21CheckBox.SetValue(Grid.RowProperty, 0);
            shifterTypeIDPRND21CheckBox.SetValue(Grid.ColumnProperty, 2);
            shifterTypeIDPRND21CheckBox.IsChecked = true;
            shifterTypeIDPRND21CheckBox.HorizontalOptions = LayoutOptions.Start;
            shifterTypeIDPRND21CheckBox.VerticalOptions = LayoutOptions.CenterAndExpand;
            shifterTypeIDPRND21CheckBox.CheckedChanged += shifterTypeIDPRND21CheckBox_CheckedChanged;
            gridShifterType.Children.Add(shifterTypeIDPRND21CheckBox);

            Label shifterTypeIDPRND21CheckBoxLabel = new Label();
            shifterTypeIDPRND21CheckBoxLabel.SetValue(Grid.RowProperty, 0);
            shifterTypeIDPRND21CheckBoxLabel.SetValue(Grid.ColumnProperty, 3);
            shifterTypeIDPRND21CheckBoxLabel.Text = "PRND21";
            shifterTypeIDPRND21CheckBoxLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding() { Source = shifterTypeIDPRND21CheckBox, Path = "IsVisible" });
            shifterTypeIDPRND21CheckBoxLabel.SetBinding(VisualElement.IsEnabledProperty, new Binding() { Source = shifterTypeIDPRND21CheckBox, Path = "IsEnabled" });
            shifterTypeIDPRND21CheckBoxLabel.VerticalTextAlignment = TextAlignment.Center;
            shifterTypeIDPRND21CheckBoxLabel.HorizontalTextAlignment = TextAlignment.Start;
            gridShifterType.Children.Add(shifterTypeIDPRND21CheckBoxLabel);

            shifterTypeIDPRND321CheckBox.SetValue(Grid.RowProperty, 0);
            shifterTypeIDPRND321CheckBox.SetValue(Grid.ColumnProperty, 4);
            shifterTypeIDPRND321CheckBox.IsChecked = true;
            shifterTypeIDPRND321CheckBox.HorizontalOptions = LayoutOptions.Start;
            shifterTypeIDPRND321CheckBox.VerticalOptions = LayoutOptions.CenterAndExpand;
            shifterTypeIDPRND321CheckBox.CheckedChanged += shifterTypeIDPRND321CheckBox_CheckedChanged;
            gridShifterType.Children.Add(shifterTypeIDPRND321CheckBox);

            Label shifterTypeIDPRND321CheckBoxLabel = new Label();
            shifterTypeIDPRND321CheckBoxLabel.SetValue(Grid.RowProperty, 0);
            shifterTypeIDPRND321CheckBoxLabel.SetValue(Grid.ColumnProperty, 5);
            shifterTypeIDPRND321CheckBoxLabel.Text = "PRND321";
            shifterTypeIDPRND321CheckBoxLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding() { Source = shifterTypeIDPRND321CheckBox, Path = "IsVisible" });
            shifterTypeIDPRND321CheckBoxLabel.SetBinding(VisualElement.IsEnabledProperty, new Binding() { Source = shifterTypeIDPRND321CheckBox, Path = "IsEnabled" });
            shifterTypeIDPRND321CheckBoxLabel.VerticalTextAlignment = TextAlignment.Center;
            shifterTypeIDPRND321CheckBoxLabel.HorizontalTextAlignment = TextAlignment.Start;

            gridShifterType.Children.Add(shifterTypeIDPRND321CheckBoxLabel);

            shifterTypeIDPRND4321CheckBox.SetValue(Grid.RowProperty, 0);
            shifterTypeIDPRND4321CheckBox.SetValue(Grid.ColumnProperty, 6);
            shifterTypeIDPRND4321CheckBox.IsChecked = true;
            shifterTypeIDPRND4321CheckBox.HorizontalOptions = LayoutOptions.Start;
            shifterTypeIDPRND4321CheckBox.VerticalOptions = LayoutOptions.CenterAndExpand;
            shifterTypeIDPRND4321CheckBox.CheckedChanged += shifterTypeIDPRND4321CheckBox_CheckedChanged;
            gridShifterType.Children.Add(shifterTypeIDPRND4321CheckBox);

            Label shifterTypeIDPRND4321CheckBoxLabel = new Label();
            shifterTypeIDPRND4321CheckBoxLabel.SetValue(Grid.RowProperty, 0);
            shifterTypeIDPRND4321CheckBoxLabel.SetValue(Grid.ColumnProperty, 7);
            shifterTypeIDPRND4321CheckBoxLabel.Text = "PRND4321";
            shifterTypeIDPRND4321CheckBoxLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding() { Source = shifterTypeIDPRND4321CheckBox, Path = "IsVisible" });
            shifterTypeIDPRND4321CheckBoxLabel.SetBinding(VisualElement.IsEnabledProperty, new Binding() { Source = shifterTypeIDPRND4321CheckBox, Path = "IsEnabled" });
            shifterTypeIDPRND4321CheckBoxLabel.VerticalTextAlignment = TextAlignment.Center;
            shifterTypeIDPRND4321CheckBoxLabel.HorizontalTextAlignment = TextAlignment.Start;

            gridShifterType.Children.Add(shifterTypeIDPRND4321CheckBoxLabel);

            shifterTypeHeaderStack.Children.Add(gridShifterType);
            shifterTypeFrame.Content = shifterTypeHeaderStack;
            calibrateDialogStack.Children.Add(shifterTypeFrame);

            Grid gridShifterTypeSwitches = new Grid();
            gridShifterTypeSwitches.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridShifterTypeSwitches.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gridShifterTypeSwitches.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gridShifterTypeSwitches.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gridShifterTypeSwitches.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gridShifterTypeSwitches.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gridShifterTypeSwitches.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gridShifterTypeSwitches.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gridShifterTypeSwitches.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            shifterSwitchPPictureBox.SetValue(Grid.RowProperty, 0);
            shifterSwitchPPictureBox.SetValue(Grid.ColumnProperty, 0);
            shifterSwitchPPictureBox.Source = "icon_pred.png";
            shifterSwitchPPictureBox.HeightRequest = 30;
            shifterSwitchPPictureBox.HorizontalOptions = LayoutOptions.End;
            shifterSwitchPPictureBox.VerticalOptions = LayoutOptions.Center;

            TapGestureRecognizer shifterSwitchPPictureBoxGesture = new TapGestureRecognizer();
            shifterSwitchPPictureBoxGesture.Tapped += switchPPictureBox_Tapped;
            shifterSwitchPPictureBoxGesture.NumberOfTapsRequired = 1;
            shifterSwitchPPictureBox.GestureRecognizers.Add(shifterSwitchPPictureBoxGesture);
            gridShifterTypeSwitches.Children.Add(shifterSwitchPPictureBox);

            shifterSwitchRPictureBox.SetValue(Grid.RowProperty, 0);
            shifterSwitchRPictureBox.SetValue(Grid.ColumnProperty, 1);
            shifterSwitchRPictureBox.Source = "icon_rred.png";
            shifterSwitchRPictureBox.HeightRequest = 30;
            shifterSwitchRPictureBox.HorizontalOptions = LayoutOptions.End;
            shifterSwitchRPictureBox.VerticalOptions = LayoutOptions.Center;

            TapGestureRecognizer shifterSwitchRPictureBoxGesture = new TapGestureRecognizer();
            shifterSwitchRPictureBoxGesture.Tapped += switchRPictureBox_Tapped;
            shifterSwitchRPictureBoxGesture.NumberOfTapsRequired = 1;
            shifterSwitchRPictureBox.GestureRecognizers.Add(shifterSwitchRPictureBoxGesture);
            gridShifterTypeSwitches.Children.Add(shifterSwitchRPictureBox);

            shifterSwitchNPictureBox.SetValue(Grid.RowProperty, 0);
            shifterSwitchNPictureBox.SetValue(Grid.ColumnProperty, 2);
            shifterSwitchNPictureBox.Source = "icon_nred.png";
            shifterSwitchNPictureBox.HeightRequest = 30;
            shifterSwitchNPictureBox.HorizontalOptions = LayoutOptions.End;
            shifterSwitchNPictureBox.VerticalOptions = LayoutOptions.Center;

            TapGestureRecognizer shifterSwitchNPictureBoxGesture = new TapGestureRecognizer();
            shifterSwitchNPictureBoxGesture.Tapped += switchNPictureBox_Tapped;
            shifterSwitchNPictureBoxGesture.NumberOfTapsRequired = 1;
            shifterSwitchNPictureBox.GestureRecognizers.Add(shifterSwitchNPictureBoxGesture);
            gridShifterTypeSwitches.Children.Add(shifterSwitchNPictureBox);

            shifterSwitchDPictureBox.SetValue(Grid.RowProperty, 0);
            shifterSwitchDPictureBox.SetValue(Grid.ColumnProperty, 3);
            shifterSwitchDPictureBox.Source = "icon_dred.png";
            shifterSwitchDPictureBox.HeightRequest = 30;
            shifterSwitchDPictureBox.HorizontalOptions = LayoutOptions.End;
            shifterSwitchDPictureBox.VerticalOptions = LayoutOptions.Center;

            TapGestureRecognizer shifterSwitchDPictureBoxGesture = new TapGestureRecognizer();
            shifterSwitchDPictureBoxGesture.Tapped += switchDPictureBox_Tapped;
            shifterSwitchDPictureBoxGesture.NumberOfTapsRequired = 1;
            shifterSwitchDPictureBox.GestureRecognizers.Add(shifterSwitchDPictureBoxGesture);
            gridShifterTypeSwitches.Children.Add(shifterSwitchDPictureBox);

            shifterSwitch1PictureBox.SetValue(Grid.RowProperty, 0);
            shifterSwitch1PictureBox.SetValue(Grid.ColumnProperty, 7);
            shifterSwitch1PictureBox.Source = "icon_1red.png";
            shifterSwitch1PictureBox.HeightRequest = 30;
            shifterSwitch1PictureBox.HorizontalOptions = LayoutOptions.End;
            shifterSwitch1PictureBox.VerticalOptions = LayoutOptions.Center;

            TapGestureRecognizer shifterSwitch1PictureBoxGesture = new TapGestureRecognizer();
            shifterSwitch1PictureBoxGesture.Tapped += switch1PictureBox_Tapped;
            shifterSwitch1PictureBoxGesture.NumberOfTapsRequired = 1;
            shifterSwitch1PictureBox.GestureRecognizers.Add(shifterSwitch1PictureBoxGesture);
            gridShifterTypeSwitches.Children.Add(shifterSwitch1PictureBox);

            shifterSwitch2PictureBox.SetValue(Grid.RowProperty, 0);
            shifterSwitch2PictureBox.SetValue(Grid.ColumnProperty, 6);
            shifterSwitch2PictureBox.Source = "icon_2red.png";
            shifterSwitch2PictureBox.HeightRequest = 30;
            shifterSwitch2PictureBox.HorizontalOptions = LayoutOptions.End;
            shifterSwitch2PictureBox.VerticalOptions = LayoutOptions.Center;

            TapGestureRecognizer shifterSwitch2PictureBoxGesture = new TapGestureRecognizer();
            shifterSwitch2PictureBoxGesture.Tapped += switch2PictureBox_Tapped;
            shifterSwitch2PictureBoxGesture.NumberOfTapsRequired = 1;
            shifterSwitch2PictureBox.GestureRecognizers.Add(shifterSwitch2PictureBoxGesture);
            gridShifterTypeSwitches.Children.Add(shifterSwitch2PictureBox);

            shifterSwitch3PictureBox.SetValue(Grid.RowProperty, 0);
            shifterSwitch3PictureBox.SetValue(Grid.ColumnProperty, 5);
            shifterSwitch3PictureBox.Source = "icon_3red.png";
            shifterSwitch3PictureBox.HeightRequest = 30;
            shifterSwitch3PictureBox.HorizontalOptions = LayoutOptions.End;
            shifterSwitch3PictureBox.VerticalOptions = LayoutOptions.Center;

            TapGestureRecognizer shifterSwitch3PictureBoxGesture = new TapGestureRecognizer();
            shifterSwitch3PictureBoxGesture.Tapped += switch3PictureBox_Tapped;
            shifterSwitch3PictureBoxGesture.NumberOfTapsRequired = 1;
            shifterSwitch3PictureBox.GestureRecognizers.Add(shifterSwitch3PictureBoxGesture);
            gridShifterTypeSwitches.Children.Add(shifterSwitch3PictureBox);

            shifterSwitch4PictureBox.SetValue(Grid.RowProperty, 0);
            shifterSwitch4PictureBox.SetValue(Grid.ColumnProperty, 4);
            shifterSwitch4PictureBox.Source = "icon_4red.png";
            shifterSwitch4PictureBox.HeightRequest = 30;
            shifterSwitch4PictureBox.HorizontalOptions = LayoutOptions.End;
            shifterSwitch4PictureBox.VerticalOptions = LayoutOptions.Center;

            TapGestureRecognizer shifterSwitch4PictureBoxGesture = new TapGestureRecognizer();
            shifterSwitch4PictureBoxGesture.Tapped += switch4PictureBox_Tapped;
            shifterSwitch4PictureBoxGesture.NumberOfTapsRequired = 1;
            shifterSwitch4PictureBox.GestureRecognizers.Add(shifterSwitch4PictureBoxGesture);
            gridShifterTypeSwitches.Children.Add(shifterSwitch4PictureBox);

            calibrateDialogStack.Children.Add(gridShifterTypeSwitches);

            StackLayout shifterTypeTooltipStack = new StackLayout();

            Label shifterTypeTooltipLabel = new Label();
            shifterTypeTooltipLabel.Text = "Turn the Profile POT to the desired position and clock on the corresponding button to set the value. Start with P and end with 4 or restart the TCU for the calibration to take effect. Note that the resistance values must increase or decrease progressively to calibrate correctly.";
            shifterTypeTooltipStack.Children.Add(shifterTypeTooltipLabel);
            calibrateDialogStack.Children.Add(shifterTypeTooltipStack);

            Grid gridDoneButton = new Grid();
            gridDoneButton.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridDoneButton.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            Image doneShifterCalibrationBox = new Image();
            doneShifterCalibrationBox.SetValue(Grid.RowProperty, 0);
            doneShifterCalibrationBox.SetValue(Grid.ColumnProperty, 2);
            doneShifterCalibrationBox.Source = "icon_done.png";
            doneShifterCalibrationBox.HeightRequest = 30;
            doneShifterCalibrationBox.HorizontalOptions = LayoutOptions.End;
            doneShifterCalibrationBox.VerticalOptions = LayoutOptions.Center;

            TapGestureRecognizer doneShifterCalibrationBoxGesture = new TapGestureRecognizer();
            doneShifterCalibrationBoxGesture.Tapped += doneShifterCalibration_Tapped;
            doneShifterCalibrationBoxGesture.NumberOfTapsRequired = 1;
            doneShifterCalibrationBox.GestureRecognizers.Add(doneShifterCalibrationBoxGesture);
            gridDoneButton.Children.Add(doneShifterCalibrationBox);

            calibrateDialogStack.Children.Add(gridDoneButton);

            calibrateStack.Content = calibrateDialogStack;
            formStack.Children.Add(calibrateStack);

            shifterCalibrationDialog.Content = formStack;
            pageLayout.Children.Add(shifterCalibrationDialog);

            StackLayout indicatorStack = new StackLayout();
            indicatorStack.SetBinding(VisualElement.IsVisibleProperty, "ShowLoadingIndicator");
            AbsoluteLayout.SetLayoutBounds(indicatorStack, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(indicatorStack, AbsoluteLayoutFlags.All);
            indicatorStack.BackgroundColor = Color.Gray;
            indicatorStack.Opacity = 0.9;

            Grid loadingToolTip = new Grid();
            loadingToolTip.VerticalOptions = LayoutOptions.CenterAndExpand;
            loadingToolTip.HorizontalOptions = LayoutOptions.CenterAndExpand;
            loadingToolTip.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            loadingToolTip.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            loadingToolTip.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            loadingToolTip.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            ActivityIndicator loadingIndicator = new ActivityIndicator();
            loadingIndicator.SetValue(Grid.RowProperty, 0);
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "ShowLoadingIndicator");
            loadingIndicator.HorizontalOptions = LayoutOptions.Center;
            loadingIndicator.VerticalOptions = LayoutOptions.Center;
            loadingIndicator.SetDynamicResource(ActivityIndicator.ColorProperty, "Primary");
            loadingToolTip.Children.Add(loadingIndicator);

            Label loadingAppLabel = new Label();
            loadingAppLabel.SetValue(Grid.RowProperty, 1);
            loadingAppLabel.SetBinding(Label.TextProperty, "LoadingIndicatorMessage");
            loadingAppLabel.HorizontalOptions = LayoutOptions.Center;
            loadingAppLabel.VerticalOptions = LayoutOptions.Center;
            loadingAppLabel.TextColor = Color.White;
            loadingToolTip.Children.Add(loadingAppLabel);

            Button offlineModeButton = new Button();
            offlineModeButton.SetValue(Grid.RowProperty, 2);
            offlineModeButton.SetValue(Button.TextProperty, "Offline Mode");
            offlineModeButton.HorizontalOptions = LayoutOptions.Center;
            offlineModeButton.VerticalOptions = LayoutOptions.Center;
            offlineModeButton.WidthRequest = 200;
            offlineModeButton.SetBinding(VisualElement.IsVisibleProperty, "ShowOptionsButtons");
            offlineModeButton.Clicked += OfflineMode_Clicked;
            loadingToolTip.Children.Add(offlineModeButton);

            Button exitAppButton = new Button();
            exitAppButton.SetValue(Grid.RowProperty, 3);
            exitAppButton.SetValue(Button.TextProperty, "Exit");
            exitAppButton.HorizontalOptions = LayoutOptions.Center;
            exitAppButton.VerticalOptions = LayoutOptions.Center;
            exitAppButton.WidthRequest = 200;
            exitAppButton.SetBinding(VisualElement.IsVisibleProperty, "ShowOptionsButtons");
            exitAppButton.Clicked += ExitThread_Clicked;
            loadingToolTip.Children.Add(exitAppButton);

            indicatorStack.Children.Add(loadingToolTip);
            pageLayout.Children.Add(indicatorStack);

            this.Content = pageLayout;
        }
    }
}
