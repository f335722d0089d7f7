/*
 * Handles taps, clicks and picker changes on the pressure graph page, passing most of them to the
 * view model bound as BindingContext or to page callbacks. Line visibility and solenoid selection
 * both redraw through BindGraph. Flattening a curve updates the selected series, then writes the
 * change, reporting failures through Crashes.
 */
using Infragistics.XamarinForms.Controls.Charts;
using MyApp.Models;
using MyApp.ViewModels;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using static Microsoft.AppCenter.Analytics.Analytics;

namespace MyApp.Views.Graphs
{
	public partial class PressureGraphPage : ContentPage
	{
		void showHideImage_Tapped(object sender, EventArgs e)
		{
			try
			{
				var viewModel = (BaseViewModel)this.BindingContext;
				// The image's background colour doubles as the toggle state: transparent means
				// lines are hidden, so a tap flips the colour and the view model flag together.
				if (showHideImage.BackgroundColor == Color.Transparent)
				{
					showHideImage.BackgroundColor = Color.LimeGreen;
					viewModel.ShowAllGraphLines = true;
				}
				else
				{
					showHideImage.BackgroundColor = Color.Transparent;
					viewModel.ShowAllGraphLines = false;
				}	
				BindGraph();
            }catch {//do nothing
            }
		}
		async void initialiseGraph_Tapped(object sender, EventArgs e)
		{
			try
			{
				// The solenoid picker index doubles as the series index; with nothing selected it
				// is -1 and the indexing throws into the catch.
				int index = solenoidPicker.SelectedIndex;
				var dataPoints = (List<ChartDataPoint>)chart.Series[index].ItemsSource;
				// The first X of series 3 marks the idle point. The matching point's Y is copied
				// to every point, so an idle Y of 40 flattens the whole curve to 40.
				var idleXValue = ((List<ChartDataPoint>)chart.Series[3].ItemsSource)[0].X;
				foreach (ChartDataPoint point in dataPoints)
				{
					if (point.X == idleXValue)
					{
						foreach (ChartDataPoint point1 in dataPoints)
						{
							point1.Y = point.Y;
						}
						break;
					}
				}
				chart.Series[index].ItemsSource = dataPoints;
				SetGraphInfoLabel();
				await WriteGraphChange();
            }catch (System.Exception ex) {
				Crashes.TrackError(ex);
				await DisplayAlert("Error", "The curve could not be saved.", "OK");
            }
		}
		void flashWrite_Tapped(object sender, EventArgs e)
		{
			FlashWriteCallback();
		}
		void tuningModePicker_SelectedIndexChanged(object sender, EventArgs e)
		{
			var viewModel = (BaseViewModel)this.BindingContext;
			viewModel.GraphTuningModeIndex = (tuningModePicker).SelectedIndex;
		}
		void tuneMenu_Tapped(object sender, EventArgs e)
		{
			var viewModel = (BaseViewModel)this.BindingContext;
			// Toggles the tune options panel size between 0 and 175.
			if (viewModel.GraphTuneOptionsSize == 0)
			{
				viewModel.GraphTuneOptionsSize = 175;
			}
			else
			{
				viewModel.GraphTuneOptionsSize = 0;
			}
		}
		void solenoidPicker_SelectedIndexChanged(object sender, EventArgs e)
		{
			BindGraph();
		}
		void OfflineMode_Clicked(object sender, EventArgs e)
		{
			try
			{
				OfflineModeCallback();
			}catch (System.Exception ex) {
				Crashes.TrackError(ex);
			}
		}
		void ExitThread_Clicked(object sender, EventArgs e)
		{
			try
			{
				ExitCallback();
			}
			catch (System.Exception ex)
			{
				Crashes.TrackError(ex);
			}
		}
	}
}
