/*
 * Builds the engine information page entirely in code. The title bar holds a connection icon, and
 * the page has two framed field grids (engine, then tune/map) plus an Android communication row,
 * all inside a vertical scroller. Controls get their event handlers as they are created. Unsourced
 * bindings resolve against the page's inherited binding context. A gray loading overlay and the
 * shell nav bar both bind to ShowLoadingIndicator, so the nav bar hides while the overlay shows.
 */
using System;
using System.Linq;
using Infragistics.Collections;
using Infragistics.Controls.Charts;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MyApp.Helpers;
using MyApp.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Features
{
    public partial class EngineInformationPage : ContentPage
    {
        /// <summary>
        /// Calls of the form Children.Add(view, 1, 3, r, r + 1) span value columns 1 and 2. The RPM
        /// row splits those columns between the value label and the stepper. Both the main layout
        /// and the overlay fill the AbsoluteLayout, and the overlay is added last so it draws on
        /// top.
        /// </summary>
        private void InitializeComponent()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            Shell.SetTabBarIsVisible(this, false);
            SetBinding(Shell.NavBarIsVisibleProperty, new Binding("ShowLoadingIndicator", converter: new InverseBoolConverter()));
            Shell.SetFlyoutBehavior(this, FlyoutBehavior.Disabled);

            // Title bar
            title = new Label
            {
                Text = "Engine Information",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5),
                FontSize = 14
            };
            title.SetAppThemeColor(Label.TextColorProperty, GetResourceColor("LightHeaderLabelColor"), GetResourceColor("DarkHeaderLabelColor"));

            connectionStatusImage = new Image
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                IsAnimationPlaying = true,
                Margin = new Thickness(5),
                HeightRequest = 35
            };
            connectionStatusImage.SetBinding(Image.SourceProperty, "IconIndicator");
            var statusTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            statusTap.Tapped += flashWrite_Tapped;
            connectionStatusImage.GestureRecognizers.Add(statusTap);

            Shell.SetTitleView(this, new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { title, connectionStatusImage }
            });

            // Engine information section
            engineTypeComboBox = new Picker { IsEnabled = false };

            cylindersTypeComboBox = new Picker();
            cylindersTypeComboBox.SelectedIndexChanged += cylindersTypeComboBox_SelectedIndexChanged;

            twoStrikeEngineCheckbox = new CheckBox
            {
                IsChecked = true,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            twoStrikeEngineCheckbox.CheckedChanged += twoStrikeEngineCheckbox_CheckedChanged;

            engineConfigurationRPMRangeNumericUpDown = new Stepper
            {
                Minimum = 0,
                Maximum = 25500,
                Increment = 100,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            engineConfigurationRPMRangeNumericUpDown.ValueChanged += engineConfigurationRPMRangeNumericUpDown_ValueChanged;

            var rpmValueLabel = new Label
            {
                BindingContext = engineConfigurationRPMRangeNumericUpDown,
                VerticalOptions = LayoutOptions.Center
            };
            rpmValueLabel.SetBinding(Label.TextProperty, new Binding("Value", stringFormat: "{0:F0} RPM"));
            BindToControl(rpmValueLabel, engineConfigurationRPMRangeNumericUpDown);
            rpmValueLabel.SetBinding(Label.HorizontalTextAlignmentProperty, "ValueColumnHorizontalTextAlignment");

            engineShutdownTypeComboBox = new Picker();
            engineShutdownTypeComboBox.SelectedIndexChanged += engineShutdownTypeComboBox_SelectedIndexChanged;

            var engineGrid = CreateFieldGrid(8);
            engineGrid.Children.Add(CreateFieldLabel("Engine Type", engineTypeComboBox), 0, 0);
            engineGrid.Children.Add(engineTypeComboBox, 1, 3, 0, 1);
            engineGrid.Children.Add(CreateFieldLabel("Cylinders", cylindersTypeComboBox), 0, 1);
            engineGrid.Children.Add(cylindersTypeComboBox, 1, 3, 1, 2);
            engineGrid.Children.Add(CreateFieldLabel("Two Stroke Engine", twoStrikeEngineCheckbox), 0, 2);
            engineGrid.Children.Add(twoStrikeEngineCheckbox, 1, 3, 2, 3);
            engineGrid.Children.Add(CreateFieldLabel("RPM Range", engineConfigurationRPMRangeNumericUpDown), 0, 3);
            engineGrid.Children.Add(rpmValueLabel, 1, 3);
            engineGrid.Children.Add(engineConfigurationRPMRangeNumericUpDown, 2, 3);
            engineGrid.Children.Add(CreateFieldLabel("Engine Shutdown", engineShutdownTypeComboBox), 0, 5);
            engineGrid.Children.Add(engineShutdownTypeComboBox, 1, 3, 5, 6);

            // Tune/map information section
            nameTextbox = new Entry { Placeholder = "Please enter name" };
            nameTextbox.TextChanged += nameTextbox_TextChanged;
            nameTextbox.MaxLength = 16;

            modelTextbox = new Entry { Placeholder = "Please enter model" };
            modelTextbox.TextChanged += modelTextbox_TextChanged;
            modelTextbox.MaxLength = 16;

            mapNoTextBox = new Entry { IsEnabled = false };

            var tuneGrid = CreateFieldGrid(3);
            tuneGrid.Children.Add(CreateFieldLabel("Name", nameTextbox), 0, 0);
            tuneGrid.Children.Add(nameTextbox, 1, 3, 0, 1);
            tuneGrid.Children.Add(CreateFieldLabel("Model", modelTextbox), 0, 1);
            tuneGrid.Children.Add(modelTextbox, 1, 3, 1, 2);
            tuneGrid.Children.Add(CreateFieldLabel("Map No", mapNoTextBox), 0, 2);
            tuneGrid.Children.Add(mapNoTextBox, 1, 3, 2, 3);

            // Android communication
            enableAndroidCommunicationCheckbox = new CheckBox
            {
                IsChecked = true,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            enableAndroidCommunicationCheckbox.CheckedChanged += enableAndroidCommunicationCheckbox_CheckedChanged;

            var enableAndroidCommunicationLabel = CreateFieldLabel("Enable Android Communication", enableAndroidCommunicationCheckbox);
            enableAndroidCommunicationLabel.HorizontalTextAlignment = TextAlignment.Start;

            enableAndroidCommunicationCreditLabel = new Label
            {
                Margin = new Thickness(125, 0, 0, 0),
                Text = "6 Cr",
                TextColor = Color.Red,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            BindToControl(enableAndroidCommunicationCreditLabel, enableAndroidCommunicationCheckbox);

            var androidGrid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(50) },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            androidGrid.Children.Add(enableAndroidCommunicationCheckbox, 0, 0);
            androidGrid.Children.Add(enableAndroidCommunicationLabel, 1, 0);
            androidGrid.Children.Add(enableAndroidCommunicationCreditLabel, 1, 0);

            verticalScroller = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                IsClippedToBounds = false,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new StackLayout
                {
                    Children =
                    {
                        CreateSectionFrame("Engine Information", engineGrid),
                        CreateSectionFrame("Tune/Map Information", tuneGrid),
                        androidGrid
                    }
                }
            };

            var mainLayout = new StackLayout
            {
                Padding = new Thickness(10, 10, 10, 10),
                Children = { verticalScroller }
            };
            AbsoluteLayout.SetLayoutBounds(mainLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainLayout, AbsoluteLayoutFlags.All);

            // Loading overlay
            var loadingIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Color = GetResourceColor("Primary")
            };
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "ShowLoadingIndicator");

            var loadingMessage = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White
            };
            loadingMessage.SetBinding(Label.TextProperty, "LoadingIndicatorMessage");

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
            loadingGrid.Children.Add(loadingIndicator, 0, 0);
            loadingGrid.Children.Add(loadingMessage, 0, 1);

            var loadingOverlay = new StackLayout
            {
                BackgroundColor = Color.Gray,
                Opacity = 0.9,
                Children = { loadingGrid }
            };
            loadingOverlay.SetBinding(VisualElement.IsVisibleProperty, "ShowLoadingIndicator");
            AbsoluteLayout.SetLayoutBounds(loadingOverlay, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(loadingOverlay, AbsoluteLayoutFlags.All);

            Content = new AbsoluteLayout
            {
                Children = { mainLayout, loadingOverlay }
            };
        }

        private static Color GetResourceColor(string key)
        {
            // Throws if the key is missing from application resources or the stored value is not a
            // Color.
            return (Color)Application.Current.Resources[key];
        }

        private static Grid CreateFieldGrid(int rowCount)
        {
            var grid = new Grid();
            for (int i = 0; i < rowCount; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            var nameColumn = new ColumnDefinition();
            // Width comes from NameColumnWidth, so name columns match across every grid built
            // here.
            nameColumn.SetBinding(ColumnDefinition.WidthProperty, "NameColumnWidth");
            grid.ColumnDefinitions.Add(nameColumn);

            var valueColumn = new ColumnDefinition();
            valueColumn.SetBinding(ColumnDefinition.WidthProperty, "ValueColumnWidth");
            grid.ColumnDefinitions.Add(valueColumn);

            // The third column takes the remaining width.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            return grid;
        }

        private static Frame CreateSectionFrame(string header, Grid content)
        {
            var headerLabel = new Label
            {
                Text = header,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                TextColor = GetResourceColor("Primary")
            };

            var separator = new BoxView
            {
                Color = Color.Gray,
                HeightRequest = 2,
                HorizontalOptions = LayoutOptions.Fill
            };

            return new Frame
            {
                BorderColor = Color.Gray,
                CornerRadius = 5,
                Padding = new Thickness(8),
                Content = new StackLayout
                {
                    Children = { headerLabel, separator, content }
                }
            };
        }

        private static Label CreateFieldLabel(string text, View control)
        {
            var label = new Label
            {
                Text = text,
                VerticalTextAlignment = TextAlignment.Center
            };
            BindToControl(label, control);
            return label;
        }

        // Mirrors the visibility and enabled state of the given control.
        private static void BindToControl(Label label, View control)
        {
            // Hides and disables the label together with its control.
            label.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(VisualElement.IsVisible), source: control));
            label.SetBinding(VisualElement.IsEnabledProperty, new Binding(nameof(VisualElement.IsEnabled), source: control));
        }
    }
}
