/*
 * Draws up to five fuel-compensation curves and lets the user raise them one step per tap. Curve
 * bytes from the connected device's setup table are plotted against RPM. Which curve is selected,
 * and whether all curves are shown, is stored only in the background colours of the selector
 * images: LimeGreen marks the selected curve. BindGraph, SetGraphInfoLabel and tuneUp_Tapped each
 * read those colours, so the colours must be set before any of them runs. A "ReloadPage" message
 * rebuilds the chart while the page is visible, and an orientation change swaps between a
 * landscape grid and a portrait grid.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Infragistics.XamarinForms.Controls.Charts;
using MyApp.ViewModels;
using System.Linq;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System.Threading.Tasks;

namespace MyApp.Views.Graphs
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FuelGraphPage : ContentPage
	{
		/// <summary>
		/// Last size handled by OnSizeAllocated. The constructor seeds it from Width/Height, which
		/// are -1 before layout, so the first real allocation always triggers UpdateLayout.
		/// </summary>
		private double width = 0;
		private double height = 0;
		/// <summary>
		/// Invoked with "ChartsPage" each time this page disappears.
		/// </summary>
		private Action<string> SetActiveRealTimePageCallback;
		private Action FlashWriteCallback;
		private Action<byte[]> GraphWriteCallback;

		public FuelGraphPage(Action flashWriteCallback, Action<byte[]> graphWriteCallback, BaseViewModel vm, Action<string> setActiveRealTimePageCallback, Action exitCallback, Action offlineModeCallback)
		{
			try
			{
				InitializeComponent();
				BindingContext = vm;
				width = Width;
				height = Height;
				SetActiveRealTimePageCallback = setActiveRealTimePageCallback;
				FlashWriteCallback = flashWriteCallback;
				GraphWriteCallback = graphWriteCallback;
				// Low starts as the selected curve. These colours must be set before BindGraph at
				// the end of the constructor, because BindGraph decides what to plot from them.
				fuelRPMCompesationLowImage.BackgroundColor = Color.LimeGreen;
				fuelRPMCompesationLowCruiseImage.BackgroundColor = Color.Transparent;
				fuelRPMCompesationLowCruiseImage.BackgroundColor = Color.Transparent;
				fuelRPMCompesationHighCruiseImage.BackgroundColor = Color.Transparent;
				fuelRPMCompesationWOTImage.BackgroundColor = Color.Transparent;
				// A non-transparent show/hide image makes BindGraph fill all five series, not just
				// the selected one.
				if(vm.ShowAllGraphLines == true)
				{
					showHideImage.BackgroundColor = Color.LimeGreen;
				}
				else
				{
					showHideImage.BackgroundColor = Color.Transparent;
				}
				// The picker index is the tuning mode read by tuneUp_Tapped: 0 changes a single
				// point, 1 all points, 2 points at or below the marker RPM, 3 points at or above
				// it, and 4 flattens the curve.
				tuningModePicker.SelectedIndex = vm.GraphTuningModeIndex;
				BindGraph();
				// The axis colour follows the theme only at construction. A theme change while the
				// page is open does not update it.
				if (Xamarin.Forms.Application.Current.RequestedTheme == OSAppTheme.Dark)
				{
					XAxis.Stroke = new Infragistics.XamarinForms.SolidColorBrush(Color.Yellow);
				}
				else
				{
					XAxis.Stroke = new Infragistics.XamarinForms.SolidColorBrush(Color.Black);
				}
			}
			catch (Exception ex)
			{
				// Any failure is logged to App Center and swallowed, so the page can be left
				// partly initialised.
				Crashes.TrackError(ex);
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Subscribed on every appearance and removed in OnDisappearing, so the page never
			// holds more than one handler. The rebind is marshalled to the main thread so it works
			// whichever thread sends the message.
			MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) =>
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					BindGraph();
				});
			});
		}

		protected override void OnDisappearing()
		{
			try
			{
				SetActiveRealTimePageCallback("ChartsPage");
				MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");
			}
			catch (Exception ex)
			{
				Crashes.TrackError(ex);
			}
		}

		protected override void OnSizeAllocated(double width, double height)
		{
			try
			{
				base.OnSizeAllocated(width, height);
				// Skips re-layout when the platform reallocates the same size.
				if (this.width != width || this.height != height)
				{
					this.width = width;
					this.height = height;
					UpdateLayout();
				}
			}
			catch (Exception ex)
			{
				Crashes.TrackError(ex);
			}
		}

		private void UpdateLayout()
		{
			try
			{
				// Strictly wider than tall counts as landscape. A square or portrait size shows
				// the vertical grid and plays the rotate-device animation.
				if (width > height)
				{
					horizontalGridView.IsVisible = true;
					verticalGridView.IsVisible = false;
					rotateDeviceImage.IsAnimationPlaying = false;
				}
				else
				{
					horizontalGridView.IsVisible = false;
					verticalGridView.IsVisible = true;
					rotateDeviceImage.IsAnimationPlaying = true;
				}
			}
			catch (Exception ex)
			{
				Crashes.TrackError(ex);
			}
		}

		private void BindGraph()
		{
			try
			{
				List<Models.ChartDataPoint> lowFuelPressureChartData = new List<Models.ChartDataPoint>();
				List<Models.ChartDataPoint> lowCruiseFuelPressureChartData = new List<Models.ChartDataPoint>();
				List<Models.ChartDataPoint> cruiseFuelPressureChartData = new List<Models.ChartDataPoint>();
				List<Models.ChartDataPoint> highCruiseFuelPressureChartData = new List<Models.ChartDataPoint>();
				List<Models.ChartDataPoint> wotFuelPressureChartData = new List<Models.ChartDataPoint>();
				// Detaching the old sources first means a failure partway through leaves the
				// series empty rather than half-updated.
				chart.Series[0].ItemsSource = null;
				chart.Series[1].ItemsSource = null;
				chart.Series[2].ItemsSource = null;
				chart.Series[3].ItemsSource = null;
				chart.Series[4].ItemsSource = null;
				((NumericXAxis)chart.Axes[0]).MaximumValue = App.SharedConnectedDevice.SetupTableData.RPMRange;

				bool showLow = false;
				bool showLowCruise = false;
				bool showCruise = false;
				bool showHighCruise = false;
				bool showWOT = false;
				// Show-all wins. Otherwise only the first LimeGreen image in the order Low, Low
				// Cruise, Cruise, High Cruise, WOT is plotted, and the other series get empty
				// lists.
				if (showHideImage.BackgroundColor != Color.Transparent)
				{
					showLow = true;
					showLowCruise = true;
					showCruise = true;
					showHighCruise = true;
					showWOT = true;
				}
				else if(fuelRPMCompesationLowImage.BackgroundColor == Color.LimeGreen)
				{
					showLow = true;
				}
				else if (fuelRPMCompesationLowCruiseImage.BackgroundColor == Color.LimeGreen)
				{
					showLowCruise = true;
				}
				else if (fuelRPMCompesationCruiseImage.BackgroundColor == Color.LimeGreen)
				{
					showCruise = true;
				}
				else if (fuelRPMCompesationHighCruiseImage.BackgroundColor == Color.LimeGreen)
				{
					showHighCruise = true;
				}
				else if (fuelRPMCompesationWOTImage.BackgroundColor == Color.LimeGreen)
				{
					showWOT = true;
				}

				// Title and label colours always follow the selected curve, even when show-all
				// draws every series.
				if (fuelRPMCompesationLowImage.BackgroundColor == Color.LimeGreen)
				{
					YAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Green);
					XAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Green);
					infoLabel.TextColor = Color.Green;
					title.Text = "Fuel Graph (Low) – RPM Compensation";
				}
				else if (fuelRPMCompesationLowCruiseImage.BackgroundColor == Color.LimeGreen)
				{
					YAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Brown);
					XAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Brown);
					infoLabel.TextColor = Color.Brown;
					title.Text = "Fuel Graph (Low Cruise) – RPM Compensation";
				}
				else if (fuelRPMCompesationCruiseImage.BackgroundColor == Color.LimeGreen)
				{
					YAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Blue);
					XAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Blue);
					infoLabel.TextColor = Color.Blue;
					title.Text = "Fuel Graph (Cruise) – RPM Compensation";
				}
				else if (fuelRPMCompesationHighCruiseImage.BackgroundColor == Color.LimeGreen)
				{
					YAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Orange);
					XAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Orange);
					infoLabel.TextColor = Color.Orange;
					title.Text = "Fuel Graph (High Cruise) – RPM Compensation";
				}
				else if (fuelRPMCompesationWOTImage.BackgroundColor == Color.LimeGreen)
				{
					YAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Red);
					XAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Red);
					infoLabel.TextColor = Color.Red;
					title.Text = "Fuel Graph (WOT) – RPM Compensation";
				}

				int i = 0;
				if (showLow)
				{
					foreach (byte b in App.SharedConnectedDevice.SetupTableData.LowCompensationPressureChartData)
					{
						// Each table byte becomes one point spaced RPMRange/32 apart, with Y as
						// the byte minus 100. For example, with RPMRange 8000, index 4 and byte
						// 115, the point is (1000, 15). Byte values 0..255 therefore map to
						// -100..155.
						lowFuelPressureChartData.Add(new Models.ChartDataPoint((Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.RPMRange) / 32) * Convert.ToDouble(i), Convert.ToDouble(b) - 100));
						i = i + 1;
					}
				}
				i = 0;
				if (showLowCruise)
				{
					foreach (byte b in App.SharedConnectedDevice.SetupTableData.LowCruiseCompensationPressureChartData)
					{
						lowCruiseFuelPressureChartData.Add(new Models.ChartDataPoint((Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.RPMRange) / 32) * Convert.ToDouble(i), Convert.ToDouble(b) - 100));
						i = i + 1;
					}
				}
				i = 0;
				if (showCruise)
				{
					foreach (byte b in App.SharedConnectedDevice.SetupTableData.CruiseCompensationPressureChartData)
					{
						cruiseFuelPressureChartData.Add(new Models.ChartDataPoint((Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.RPMRange) / 32) * Convert.ToDouble(i), Convert.ToDouble(b) - 100));
						i = i + 1;
					}
				}
				i = 0;
				if (showHighCruise)
				{
					foreach (byte b in App.SharedConnectedDevice.SetupTableData.HighCruiseCompensationPressureChartData)
					{
						highCruiseFuelPressureChartData.Add(new Models.ChartDataPoint((Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.RPMRange) / 32) * Convert.ToDouble(i), Convert.ToDouble(b) - 100));
						i = i + 1;
					}
				}
				i = 0;
				if (showWOT)
				{
					foreach (byte b in App.SharedConnectedDevice.SetupTableData.WOTCompensationPressureChartData)
					{
						wotFuelPressureChartData.Add(new Models.ChartDataPoint((Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.RPMRange) / 32) * Convert.ToDouble(i), Convert.ToDouble(b) - 100));
						i = i + 1;
					}
				}
				chart.Series[0].ItemsSource = lowFuelPressureChartData;
				chart.Series[1].ItemsSource = lowCruiseFuelPressureChartData;
				chart.Series[2].ItemsSource = cruiseFuelPressureChartData;
				chart.Series[3].ItemsSource = highCruiseFuelPressureChartData;
				chart.Series[4].ItemsSource = wotFuelPressureChartData;
				// The adjustment marker (series 5) is created only once, as a vertical line at the
				// X-axis minimum spanning the Y axis. Later rebinds keep wherever it has been
				// moved.
				if (chart.Series[5].ItemsSource == null)
				{
					List<Models.ChartDataPoint> adjustmentPoints = new List<Models.ChartDataPoint>()
					{
						new Models.ChartDataPoint(((NumericXAxis)chart.Axes[0]).MinimumValue, ((NumericYAxis)chart.Axes[1]).MinimumValue),
						new Models.ChartDataPoint(((NumericXAxis)chart.Axes[0]).MinimumValue, ((NumericYAxis)chart.Axes[1]).MaximumValue)
					};
					chart.Series[5].ItemsSource = adjustmentPoints;
				}
				SetGraphInfoLabel();
			}
			catch (Exception ex)
			{
				Crashes.TrackError(ex);
			}
		}

		// Sent all five tables unchanged with no command byte, then a CRC call no class has and a flash
		// write: the selected curve goes out as {227..223, 32 bytes} (SendSetupTableDataAsync).
		public Task WriteGraphChange() => SendSetupTableDataAsync();

		public void SetGraphInfoLabel()
		{
			try
			{
				// Maps the selected image to its series index and falls back to 0 (Low) when none
				// of the other four is LimeGreen.
				int chartIndex = 0;
				if (fuelRPMCompesationLowCruiseImage.BackgroundColor == Color.LimeGreen)
				{
					chartIndex = 1;
				}
				else if (fuelRPMCompesationCruiseImage.BackgroundColor == Color.LimeGreen)
				{
					chartIndex = 2;
				}
				else if (fuelRPMCompesationHighCruiseImage.BackgroundColor == Color.LimeGreen)
				{
					chartIndex = 3;
				}
				else if (fuelRPMCompesationWOTImage.BackgroundColor == Color.LimeGreen)
				{
					chartIndex = 4;
				}

				List<Models.ChartDataPoint> fuelPressureChartData = chart.Series[chartIndex].ItemsSource as List<Models.ChartDataPoint>;
				List<Models.ChartDataPoint> adjustmentPoints = chart.Series[5].ItemsSource as List<Models.ChartDataPoint>;
				// Picks the first curve point at or right of the marker. An empty series, such as
				// one emptied by BindGraph, makes First throw, and the exception is only logged.
				Models.ChartDataPoint selectedPoint = fuelPressureChartData.First(x => x.X >= adjustmentPoints[0].X);
				// Values are rounded for display, e.g. X 1000.4 and Y 14.6 show as "RPM: 1000;
				// Injection Compensation: 15%".
				infoLabel.Text = "RPM: " + Math.Round(selectedPoint.X).ToString() + "; Injection Compensation: " + Math.Round(selectedPoint.Y).ToString() + "%";
			}
			catch (Exception ex)
			{
				Crashes.TrackError(ex);
			}
		}

		private async void tuneUp_Tapped(object sender, EventArgs e)
		{
			try
			{
				int chartIndex = 0;
				if (fuelRPMCompesationLowCruiseImage.BackgroundColor == Color.LimeGreen)
				{
					chartIndex = 1;
				}
				else if (fuelRPMCompesationCruiseImage.BackgroundColor == Color.LimeGreen)
				{
					chartIndex = 2;
				}
				else if (fuelRPMCompesationHighCruiseImage.BackgroundColor == Color.LimeGreen)
				{
					chartIndex = 3;
				}
				else if (fuelRPMCompesationWOTImage.BackgroundColor == Color.LimeGreen)
				{
					chartIndex = 4;
				}

				List<Models.ChartDataPoint> fuelPressureChartData = chart.Series[chartIndex].ItemsSource as List<Models.ChartDataPoint>;
				List<Models.ChartDataPoint> adjustmentPoints = chart.Series[5].ItemsSource as List<Models.ChartDataPoint>;
				// The marker's X is the reference RPM for the sweep and single-point modes.
				double selectedRPM = adjustmentPoints[0].X;
				double maxY = ((NumericYAxis)chart.Axes[1]).MaximumValue;
				
				// One tap raises values by 1, and any result above the Y-axis maximum is clamped
				// to that maximum.
				double adj = 1;
				int mode = tuningModePicker.SelectedIndex;
				switch(mode)
				{
					case 1:
						foreach (Models.ChartDataPoint p in fuelPressureChartData)
						{
							if(p.Y + adj <= maxY)
							{
								p.Y = p.Y + adj;
							}
							else
							{
								p.Y = maxY;
							}
						}
						break;

					// Down Sweep changes every point at or left of the marker, including the point
					// exactly at it.
					case 2: //Down Sweep
						foreach (Models.ChartDataPoint p in fuelPressureChartData)
						{
							if (p.X <= selectedRPM)
							{
								if (p.Y + adj <= maxY)
								{
									p.Y = p.Y + adj;
								}
								else
								{
									p.Y = maxY;
								}
							}
						}
						break;

					// Up Sweep changes every point at or right of the marker.
					case 3: //Up Sweep
						foreach (Models.ChartDataPoint p in fuelPressureChartData)
						{
							if (p.X >= selectedRPM)
							{
								if (p.Y + adj <= maxY)
								{
									p.Y = p.Y + adj;
								}
								else
								{
									p.Y = maxY;
								}
							}
						}
						break;

					// Uses exact equality, so only a point whose X equals the marker's X is
					// raised, and only the first such point. If the marker sits between points,
					// nothing changes.
					case 0:
						foreach (Models.ChartDataPoint p in fuelPressureChartData)
						{
							if (p.X == selectedRPM)
							{
								if (p.Y + adj <= maxY)
								{
									p.Y = p.Y + adj;
								}
								else
								{
									p.Y = maxY;
								}
								break;
							}
						}
						break;

					// Copies the Y of the point exactly at the marker RPM to every point, without
					// adding the step. If no point matches exactly, the curve is left unchanged.
					case 4: //Horizontal
						foreach (Models.ChartDataPoint p in fuelPressureChartData)
						{
							if (p.X == selectedRPM)
							{
								foreach (Models.ChartDataPoint p2 in fuelPressureChartData)
								{
									p2.Y = p.Y;
								}
								break;
							}
						}
						break;
				}

				// The points were changed in place, so the same list is reassigned to the series
				// to refresh it.
				chart.Series[chartIndex].ItemsSource = fuelPressureChartData;
				SetGraphInfoLabel();
				// Awaited inside the try because the handler is async void, so a failed write is
				// logged here instead of escaping to the UI thread.
				await WriteGraphChange();
			}
			catch (Exception ex)
			{
				Crashes.TrackError(ex);
			}
		}
	}
}
