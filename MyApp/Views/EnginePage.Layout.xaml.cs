/*
 * Builds the engine settings form in code, with a loading overlay stacked above it.
 */
namespace MyApp.Views
{
    using System;
    using MyApp.Helpers;
    using Xamarin.Forms;

    public partial class EnginePage : ContentPage
    {
        #region Methods

        /// <summary>
        /// Name labels follow their control's visibility and enabled state; value labels show
        /// stepper values.
        /// </summary>
        private void InitializeComponent()
        {
            this.title = new Label();
            this.connectionStatusImage = new Image();
            this.verticalScroller = new ScrollView();
            this.engineTypeComboBox = new Picker();
            this.cylindersTypeComboBox = new Picker();
            this.engineConfigurationLabel = new Label();
            this.engineConfigurationMapTeethNumericUpDown = new Stepper();
            this.engineConfigurationMapRangeNumericUpDown = new Stepper();
            this.engineConfigurationRPMRangeNumericUpDown = new Stepper();
            this.triggerTypeComboBox = new Picker();
            this.twoStrikeEngineCheckbox = new CheckBox();
            this.engineShutdownTypeComboBox = new Picker();

            this.SetValue(NavigationPage.HasNavigationBarProperty, false);
            this.SetValue(Shell.TabBarIsVisibleProperty, false);
            this.SetBinding(Shell.NavBarIsVisibleProperty, new Binding { Path = "ShowLoadingIndicator", Converter = new InverseBoolConverter() });
            this.SetValue(Shell.FlyoutBehaviorProperty, FlyoutBehavior.Disabled);

            StackLayout titleLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
            };

            this.title.Text = "Engine Settings";
            this.title.HorizontalOptions = LayoutOptions.StartAndExpand;
            this.title.VerticalOptions = LayoutOptions.Center;
            this.title.Margin = 5;
            this.title.SetAppThemeColor(
                Label.TextColorProperty,
                (Color)Application.Current.Resources["LightHeaderLabelColor"],
                (Color)Application.Current.Resources["DarkHeaderLabelColor"]);
            this.title.FontSize = 14;

            titleLayout.Children.Add(this.title);

            this.connectionStatusImage.SetBinding(Image.SourceProperty, "IconIndicator");
            this.connectionStatusImage.HorizontalOptions = LayoutOptions.End;
            this.connectionStatusImage.VerticalOptions = LayoutOptions.Center;
            this.connectionStatusImage.IsAnimationPlaying = true;
            this.connectionStatusImage.Margin = 5;
            this.connectionStatusImage.HeightRequest = 35;

            TapGestureRecognizer flashWriteButtonTapGestureRecognizer = new TapGestureRecognizer();
            flashWriteButtonTapGestureRecognizer.Tapped += (s, e) => this.flashWrite_Tapped(s, e);
            flashWriteButtonTapGestureRecognizer.NumberOfTapsRequired = 1;
            this.connectionStatusImage.GestureRecognizers.Add(flashWriteButtonTapGestureRecognizer);

            titleLayout.Children.Add(this.connectionStatusImage);

            this.SetValue(Shell.TitleViewProperty, titleLayout);

            StackLayout verticalScrollerLayout = new StackLayout
            {
                Padding = new Thickness(10, 10, 10, 10),
            };
            AbsoluteLayout.SetLayoutBounds(verticalScrollerLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(verticalScrollerLayout, AbsoluteLayoutFlags.All);

            this.verticalScroller.Orientation = ScrollOrientation.Vertical;
            this.verticalScroller.IsClippedToBounds = false;
            this.verticalScroller.VerticalOptions = LayoutOptions.FillAndExpand;

            Frame frame = new Frame
            {
                BorderColor = Color.Gray,
                CornerRadius = 5.0f,
                Padding = new Thickness(8),
            };

            Label engineConfigurationLabel2 = new Label();
            engineConfigurationLabel2.Text = "Engine Configuration";
            engineConfigurationLabel2.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            engineConfigurationLabel2.FontAttributes = FontAttributes.Bold;
            engineConfigurationLabel2.TextColor = (Color)Application.Current.Resources["Primary"];
            StackLayout stackLayout = new StackLayout();
            stackLayout.Children.Add(engineConfigurationLabel2);
            BoxView boxView = new BoxView();
            boxView.Color = Color.Gray;
            boxView.HeightRequest = 2;
            boxView.HorizontalOptions = LayoutOptions.Fill;
            stackLayout.Children.Add(boxView);

            Grid grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition
            {
                Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto"),
            });
            grid.RowDefinitions.Add(new RowDefinition
            {
                Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto"),
            });
            grid.RowDefinitions.Add(new RowDefinition
            {
                Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto"),
            });
            grid.RowDefinitions.Add(new RowDefinition
            {
                Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto"),
            });
            grid.RowDefinitions.Add(new RowDefinition
            {
                Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto"),
            });
            grid.RowDefinitions.Add(new RowDefinition
            {
                Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto"),
            });
            grid.RowDefinitions.Add(new RowDefinition
            {
                Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto"),
            });
            grid.RowDefinitions.Add(new RowDefinition
            {
                Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto"),
            });

            ColumnDefinition widthColumnDefinition = new ColumnDefinition();
            widthColumnDefinition.SetBinding(ColumnDefinition.WidthProperty, "NameColumnWidth");
            grid.ColumnDefinitions.Add(widthColumnDefinition);

            ColumnDefinition widthColumnDefinition2 = new ColumnDefinition();
            widthColumnDefinition2.SetBinding(ColumnDefinition.WidthProperty, "ValueColumnWidth");
            grid.ColumnDefinitions.Add(widthColumnDefinition2);

            ColumnDefinition widthColumnDefinition3 = new ColumnDefinition();
            widthColumnDefinition3.Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*");
            grid.ColumnDefinitions.Add(widthColumnDefinition3);

            Label engineTypeLabel = new Label();
            Grid.SetRow(engineTypeLabel, 0);
            Grid.SetColumn(engineTypeLabel, 0);
            engineTypeLabel.Text = "Engine Type";
            engineTypeLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding { Source = this.engineTypeComboBox, Path = nameof(VisualElement.IsVisible) });
            engineTypeLabel.SetBinding(VisualElement.IsEnabledProperty, new Binding { Source = this.engineTypeComboBox, Path = nameof(VisualElement.IsEnabled) });
            engineTypeLabel.VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center");
            grid.Children.Add(engineTypeLabel);

            Grid.SetRow(this.engineTypeComboBox, 0);
            Grid.SetColumn(this.engineTypeComboBox, 1);
            Grid.SetColumnSpan(this.engineTypeComboBox, 2);
            this.engineTypeComboBox.IsEnabled = false;
            grid.Children.Add(this.engineTypeComboBox);

            Label cylindersTypeLabel = new Label();
            Grid.SetRow(cylindersTypeLabel, 1);
            Grid.SetColumn(cylindersTypeLabel, 0);
            cylindersTypeLabel.Text = "Cylinders";
            cylindersTypeLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding { Source = this.cylindersTypeComboBox, Path = nameof(VisualElement.IsVisible) });
            cylindersTypeLabel.SetBinding(VisualElement.IsEnabledProperty, new Binding { Source = this.cylindersTypeComboBox, Path = nameof(VisualElement.IsEnabled) });
            cylindersTypeLabel.VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center");
            grid.Children.Add(cylindersTypeLabel);

            Grid.SetRow(this.cylindersTypeComboBox, 1);
            Grid.SetColumn(this.cylindersTypeComboBox, 1);
            Grid.SetColumnSpan(this.cylindersTypeComboBox, 2);
            this.cylindersTypeComboBox.SelectedIndexChanged += new EventHandler(this.cylindersTypeComboBox_SelectedIndexChanged);
            grid.Children.Add(this.cylindersTypeComboBox);

            Grid.SetRow(this.engineConfigurationLabel, 2);
            Grid.SetColumn(this.engineConfigurationLabel, 0);
            this.engineConfigurationLabel.Text = "Map Sync Tooth";
            this.engineConfigurationLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding { Source = this.engineConfigurationMapTeethNumericUpDown, Path = nameof(VisualElement.IsVisible) });
            this.engineConfigurationLabel.SetBinding(VisualElement.IsEnabledProperty, new Binding { Source = this.engineConfigurationMapTeethNumericUpDown, Path = nameof(VisualElement.IsEnabled) });
            this.engineConfigurationLabel.VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center");
            grid.Children.Add(this.engineConfigurationLabel);

            Label engineConfigurationMapTeeth = new Label();
            Grid.SetRow(engineConfigurationMapTeeth, 2);
            Grid.SetColumn(engineConfigurationMapTeeth, 1);
            engineConfigurationMapTeeth.TextColor = (Color)Application.Current.Resources["Primary"];
            engineConfigurationMapTeeth.BindingContext = this.engineConfigurationMapTeethNumericUpDown;
            engineConfigurationMapTeeth.SetBinding(Label.TextProperty, new Binding { Path = "Value" });
            engineConfigurationMapTeeth.SetBinding(VisualElement.IsVisibleProperty, new Binding { Source = this.engineConfigurationMapTeethNumericUpDown, Path = nameof(VisualElement.IsVisible) });
            engineConfigurationMapTeeth.SetBinding(VisualElement.IsEnabledProperty, new Binding { Source = this.engineConfigurationMapTeethNumericUpDown, Path = nameof(VisualElement.IsEnabled) });
            engineConfigurationMapTeeth.VerticalOptions = LayoutOptions.Center;
            engineConfigurationMapTeeth.SetBinding(Label.HorizontalTextAlignmentProperty, new Binding { Path = "ValueColumnHorizontalTextAlignment" });
            grid.Children.Add(engineConfigurationMapTeeth);

            Grid.SetRow(this.engineConfigurationMapTeethNumericUpDown, 2);
            Grid.SetColumn(this.engineConfigurationMapTeethNumericUpDown, 2);
            this.engineConfigurationMapTeethNumericUpDown.Minimum = 0.0d;
            this.engineConfigurationMapTeethNumericUpDown.Maximum = 100.0d;
            this.engineConfigurationMapTeethNumericUpDown.Increment = 1.0d;
            this.engineConfigurationMapTeethNumericUpDown.VerticalOptions = LayoutOptions.Center;
            this.engineConfigurationMapTeethNumericUpDown.HorizontalOptions = LayoutOptions.End;
            this.engineConfigurationMapTeethNumericUpDown.ValueChanged += new EventHandler<ValueChangedEventArgs>(this.engineConfigurationMapTeethNumericUpDown_ValueChanged);
            grid.Children.Add(this.engineConfigurationMapTeethNumericUpDown);

            Label engineConfigurationMapRangeLabel = new Label();
            Grid.SetRow(engineConfigurationMapRangeLabel, 3);
            Grid.SetColumn(engineConfigurationMapRangeLabel, 0);
            engineConfigurationMapRangeLabel.Text = "Map Range";
            engineConfigurationMapRangeLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding { Source = this.engineConfigurationMapRangeNumericUpDown, Path = nameof(VisualElement.IsVisible) });
            engineConfigurationMapRangeLabel.SetBinding(VisualElement.IsEnabledProperty, new Binding { Source = this.engineConfigurationMapRangeNumericUpDown, Path = nameof(VisualElement.IsEnabled) });
            engineConfigurationMapRangeLabel.VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center");
            grid.Children.Add(engineConfigurationMapRangeLabel);

            Label engineConfigurationMapRange = new Label();
            Grid.SetRow(engineConfigurationMapRange, 3);
            Grid.SetColumn(engineConfigurationMapRange, 1);
            engineConfigurationMapRange.TextColor = (Color)Application.Current.Resources["Primary"];
            engineConfigurationMapRange.BindingContext = this.engineConfigurationMapRangeNumericUpDown;
            engineConfigurationMapRange.SetBinding(Label.TextProperty, new Binding { StringFormat = "{0:F1} Bar", Path = "Value" });
            engineConfigurationMapRange.SetBinding(VisualElement.IsVisibleProperty, new Binding { Source = this.engineConfigurationMapRangeNumericUpDown, Path = nameof(VisualElement.IsVisible) });
            engineConfigurationMapRange.SetBinding(VisualElement.IsEnabledProperty, new Binding { Source = this.engineConfigurationMapRangeNumericUpDown, Path = nameof(VisualElement.IsEnabled) });
            engineConfigurationMapRange.VerticalOptions = LayoutOptions.Center;
            engineConfigurationMapRange.SetBinding(Label.HorizontalTextAlignmentProperty, new Binding { Path = "ValueColumnHorizontalTextAlignment" });
            grid.Children.Add(engineConfigurationMapRange);

            Grid.SetRow(this.engineConfigurationMapRangeNumericUpDown, 3);
            Grid.SetColumn(this.engineConfigurationMapRangeNumericUpDown, 2);
            this.engineConfigurationMapRangeNumericUpDown.Minimum = 0.0d;
            this.engineConfigurationMapRangeNumericUpDown.Maximum = 7.0d;
            this.engineConfigurationMapRangeNumericUpDown.Increment = 0.1d;
            this.engineConfigurationMapRangeNumericUpDown.VerticalOptions = LayoutOptions.Center;
            this.engineConfigurationMapRangeNumericUpDown.HorizontalOptions = LayoutOptions.End;
            this.engineConfigurationMapRangeNumericUpDown.ValueChanged += new EventHandler<ValueChangedEventArgs>(this.engineConfigurationMapRangeNumericUpDown_ValueChanged);
            grid.Children.Add(this.engineConfigurationMapRangeNumericUpDown);

            Label engineConfigurationRPMRangeLabel = new Label();
            Grid.SetRow(engineConfigurationRPMRangeLabel, 4);
            Grid.SetColumn(engineConfigurationRPMRangeLabel, 0);
            engineConfigurationRPMRangeLabel.Text = "RPM Range";
            engineConfigurationRPMRangeLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding { Source = this.engineConfigurationRPMRangeNumericUpDown, Path = nameof(VisualElement.IsVisible) });
            engineConfigurationRPMRangeLabel.SetBinding(VisualElement.IsEnabledProperty, new Binding { Source = this.engineConfigurationRPMRangeNumericUpDown, Path = nameof(VisualElement.IsEnabled) });
            engineConfigurationRPMRangeLabel.VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center");
            grid.Children.Add(engineConfigurationRPMRangeLabel);

            Label engineConfigurationRPMRange = new Label();
            Grid.SetRow(engineConfigurationRPMRange, 4);
            Grid.SetColumn(engineConfigurationRPMRange, 1);
            engineConfigurationRPMRange.BindingContext = this.engineConfigurationRPMRangeNumericUpDown;
            engineConfigurationRPMRange.SetBinding(Label.TextProperty, new Binding { StringFormat = "{0:F0} RPM", Path = "Value" });
            engineConfigurationRPMRange.SetBinding(VisualElement.IsVisibleProperty, new Binding { Source = this.engineConfigurationRPMRangeNumericUpDown, Path = nameof(VisualElement.IsVisible) });
            engineConfigurationRPMRange.SetBinding(VisualElement.IsEnabledProperty, new Binding { Source = this.engineConfigurationRPMRangeNumericUpDown, Path = nameof(VisualElement.IsEnabled) });
            engineConfigurationRPMRange.VerticalOptions = LayoutOptions.Center;
            engineConfigurationRPMRange.SetBinding(Label.HorizontalTextAlignmentProperty, new Binding { Path = "ValueColumnHorizontalTextAlignment" });
            grid.Children.Add(engineConfigurationRPMRange);

            Grid.SetRow(this.engineConfigurationRPMRangeNumericUpDown, 4);
            Grid.SetColumn(this.engineConfigurationRPMRangeNumericUpDown, 2);
            this.engineConfigurationRPMRangeNumericUpDown.Minimum = 0.0d;
            this.engineConfigurationRPMRangeNumericUpDown.Maximum = 25500.0d;
            this.engineConfigurationRPMRangeNumericUpDown.Increment = 100.0d;
            this.engineConfigurationRPMRangeNumericUpDown.VerticalOptions = LayoutOptions.Center;
            this.engineConfigurationRPMRangeNumericUpDown.HorizontalOptions = LayoutOptions.End;
            this.engineConfigurationRPMRangeNumericUpDown.ValueChanged += new EventHandler<ValueChangedEventArgs>(this.engineConfigurationRPMRangeNumericUpDown_ValueChanged);
            grid.Children.Add(this.engineConfigurationRPMRangeNumericUpDown);

            Label triggerTypeLabel = new Label();
            Grid.SetRow(triggerTypeLabel, 5);
            Grid.SetColumn(triggerTypeLabel, 0);
            triggerTypeLabel.Text = "Trigger Type";
            triggerTypeLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding { Source = this.triggerTypeComboBox, Path = nameof(VisualElement.IsVisible) });
            triggerTypeLabel.SetBinding(VisualElement.IsEnabledProperty, new Binding { Source = this.triggerTypeComboBox, Path = nameof(VisualElement.IsEnabled) });
            triggerTypeLabel.VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center");
            grid.Children.Add(triggerTypeLabel);

            Grid.SetRow(this.triggerTypeComboBox, 5);
            Grid.SetColumn(this.triggerTypeComboBox, 1);
            Grid.SetColumnSpan(this.triggerTypeComboBox, 2);
            this.triggerTypeComboBox.SelectedIndexChanged += new EventHandler(this.triggerTypeComboBox_SelectedIndexChanged);
            grid.Children.Add(this.triggerTypeComboBox);

            Label twoStrikeEngineLabel = new Label();
            Grid.SetRow(twoStrikeEngineLabel, 6);
            Grid.SetColumn(twoStrikeEngineLabel, 0);
            twoStrikeEngineLabel.Text = "Two Stroke Engine";
            twoStrikeEngineLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding { Source = this.twoStrikeEngineCheckbox, Path = nameof(VisualElement.IsVisible) });
            twoStrikeEngineLabel.SetBinding(VisualElement.IsEnabledProperty, new Binding { Source = this.twoStrikeEngineCheckbox, Path = nameof(VisualElement.IsEnabled) });
            twoStrikeEngineLabel.VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center");
            grid.Children.Add(twoStrikeEngineLabel);

            Grid.SetRow(this.twoStrikeEngineCheckbox, 6);
            Grid.SetColumn(this.twoStrikeEngineCheckbox, 1);
            Grid.SetColumnSpan(this.twoStrikeEngineCheckbox, 2);
            this.twoStrikeEngineCheckbox.IsChecked = true;
            this.twoStrikeEngineCheckbox.HorizontalOptions = LayoutOptions.Start;
            this.twoStrikeEngineCheckbox.VerticalOptions = LayoutOptions.CenterAndExpand;
            this.twoStrikeEngineCheckbox.CheckedChanged += new EventHandler<CheckedChangedEventArgs>(this.twoStrikeEngineCheckbox_CheckedChanged);
            grid.Children.Add(this.twoStrikeEngineCheckbox);

            Label engineShutdownTypeLabel = new Label();
            Grid.SetRow(engineShutdownTypeLabel, 7);
            Grid.SetColumn(engineShutdownTypeLabel, 0);
            engineShutdownTypeLabel.Text = "Engine Shutdown";
            engineShutdownTypeLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding { Source = this.engineShutdownTypeComboBox, Path = nameof(VisualElement.IsVisible) });
            engineShutdownTypeLabel.SetBinding(VisualElement.IsEnabledProperty, new Binding { Source = this.engineShutdownTypeComboBox, Path = nameof(VisualElement.IsEnabled) });
            engineShutdownTypeLabel.VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center");
            grid.Children.Add(engineShutdownTypeLabel);

            Grid.SetRow(this.engineShutdownTypeComboBox, 7);
            Grid.SetColumn(this.engineShutdownTypeComboBox, 1);
            Grid.SetColumnSpan(this.engineShutdownTypeComboBox, 2);
            this.engineShutdownTypeComboBox.SelectedIndexChanged += new EventHandler(this.engineShutdownTypeComboBox_SelectedIndexChanged);
            grid.Children.Add(this.engineShutdownTypeComboBox);

            stackLayout.Children.Add(grid);

            frame.Content = stackLayout;

            StackLayout stackLayout2 = new StackLayout();
            stackLayout2.Children.Add(frame);

            this.verticalScroller.Content = stackLayout2;

            verticalScrollerLayout.Children.Add(this.verticalScroller);

            AbsoluteLayout absoluteContentLayout = new AbsoluteLayout();
            absoluteContentLayout.Children.Add(verticalScrollerLayout);

            // Only display the loading indicator when the MyApp is loading.
            StackLayout loadingLayout = new StackLayout();
            loadingLayout.SetBinding(VisualElement.IsVisibleProperty, "ShowLoadingIndicator");
            AbsoluteLayout.SetLayoutBounds(loadingLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(loadingLayout, AbsoluteLayoutFlags.All);
            loadingLayout.BackgroundColor = Color.Gray;
            loadingLayout.Opacity = 0.9;

            Grid buttonsGrid = new Grid();
            buttonsGrid.VerticalOptions = LayoutOptions.CenterAndExpand;
            buttonsGrid.HorizontalOptions = LayoutOptions.CenterAndExpand;

            buttonsGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto"),
            });

            buttonsGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto"),
            });

            buttonsGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto"),
            });

            buttonsGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto"),
            });

            ActivityIndicator loadingIndicatior = new ActivityIndicator();
            Grid.SetRow(loadingIndicatior, 0);
            loadingIndicatior.SetBinding(ActivityIndicator.IsRunningProperty, "ShowLoadingIndicator");
            loadingIndicatior.HorizontalOptions = LayoutOptions.Center;
            loadingIndicatior.VerticalOptions = LayoutOptions.Center;

            loadingIndicatior.Color = (Color)Application.Current.Resources["Primary"];
            buttonsGrid.Children.Add(loadingIndicatior);

            Label loadingMessage = new Label();
            Grid.SetRow(loadingMessage, 1);
            loadingMessage.SetBinding(Label.TextProperty, "LoadingIndicatorMessage");
            loadingMessage.HorizontalOptions = LayoutOptions.Center;
            loadingMessage.VerticalOptions = LayoutOptions.Center;
            loadingMessage.TextColor = Color.White;

            buttonsGrid.Children.Add(loadingMessage);

            Button writeFlashDataButton = new Button();
            Grid.SetRow(writeFlashDataButton, 2);
            writeFlashDataButton.Text = "Offline Mode";
            writeFlashDataButton.HorizontalOptions = LayoutOptions.Center;
            writeFlashDataButton.VerticalOptions = LayoutOptions.Center;
            writeFlashDataButton.WidthRequest = 200.0d;
            writeFlashDataButton.SetBinding(VisualElement.IsVisibleProperty, "ShowOptionsButtons");
            writeFlashDataButton.Clicked += (s, e) => this.OfflineMode_Clicked(s, e);
            buttonsGrid.Children.Add(writeFlashDataButton);

            Button exitButton = new Button();
            Grid.SetRow(exitButton, 3);
            exitButton.Text = "Exit";
            exitButton.HorizontalOptions = LayoutOptions.Center;
            exitButton.VerticalOptions = LayoutOptions.Center;
            exitButton.WidthRequest = 200.0d;
            exitButton.SetBinding(VisualElement.IsVisibleProperty, "ShowOptionsButtons");
            exitButton.Clicked += (s, e) => this.ExitThread_Clicked(s, e);
            buttonsGrid.Children.Add(exitButton);

            loadingLayout.Children.Add(buttonsGrid);

            absoluteContentLayout.Children.Add(loadingLayout);

            this.Content = absoluteContentLayout;
        }

        #endregion
    }
}
