/*
 * Handles taps and picker changes on a chart page that shows a primary and a secondary series. A
 * LimeGreen background on one of two images marks the active series: index 0 for primary and 1 for
 * secondary. The two toggle handlers swap those colours and rebind the graph. The initialise
 * handler flattens the active series, then refreshes the info label and writes the change. Every
 * handler except the flash-write one sends exceptions to App Center Crashes instead of letting
 * them escape.
 */
using MyApp.Models;
using MyApp.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Microsoft.AppCenter.Crashes;
using Infragistics.XamarinForms.Controls.Charts;

namespace MyApp.Views.Graphs
{
    public partial class InjectionDegreesGraphPage : ContentPage
    {
        private async void initialiseGraph_Tapped(object sender, EventArgs e)
        {
            try
            {
                var index = 0;
                // Any colour other than LimeGreen on the secondary image falls back to the primary
                // series.
                if (injectionDegreesSecondaryImage.BackgroundColor == Xamarin.Forms.Color.LimeGreen)
                {
                    index = 1;
                }
                var currentItems = (List<ChartDataPoint>)chart.Series[index].ItemsSource;
                // The reference X comes from the first point of series 2; if that list is empty,
                // indexing throws and the error is tracked.
                var firstItemXValue = ((List<ChartDataPoint>)chart.Series[2].ItemsSource)[0].X;
                foreach (var item in currentItems)
                {
                    if (item.X == firstItemXValue)
                    {
                        // Every point takes the matching point's Y. For example, with Y values 5,
                        // 7 and 9 at X values 0, 1 and 2 and a reference X of 1, all three become
                        // 7. With no match, nothing changes.
                        foreach (var itemToUpdate in currentItems)
                        {
                            itemToUpdate.Y = item.Y;
                        }
                        break;
                    }
                }
                chart.Series[index].ItemsSource = currentItems;
                SetGraphInfoLabel();
                await WriteGraphChange();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void injectionDegreesPrimary_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Acts only when primary is not already selected, so repeated taps do not rebind.
                if (injectionDegreesPrimaryImage.BackgroundColor == Xamarin.Forms.Color.Transparent)
                {
                    injectionDegreesSecondaryImage.BackgroundColor = Xamarin.Forms.Color.Transparent;
                    injectionDegreesPrimaryImage.BackgroundColor = Xamarin.Forms.Color.LimeGreen;
                    BindGraph();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void injectionDegreesSecondary_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (injectionDegreesSecondaryImage.BackgroundColor == Xamarin.Forms.Color.Transparent)
                {
                    injectionDegreesSecondaryImage.BackgroundColor = Xamarin.Forms.Color.LimeGreen;
                    injectionDegreesPrimaryImage.BackgroundColor = Xamarin.Forms.Color.Transparent;
                    BindGraph();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            FlashWriteCallback();
        }

        private void tuningModePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The cast throws if BindingContext is not a BaseViewModel, leaving the index unset.
            try
            {
                ((BaseViewModel)BindingContext).GraphTuningModeIndex = tuningModePicker.SelectedIndex;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void tuneMenu_Tapped(object sender, EventArgs e)
        {
            try
            {
                var viewModel = (BaseViewModel)BindingContext;
                // Toggles between collapsed (0) and 175; any nonzero size collapses to 0.
                if (viewModel.GraphTuneOptionsSize == 0)
                {
                    viewModel.GraphTuneOptionsSize = 175;
                }
                else
                {
                    viewModel.GraphTuneOptionsSize = 0;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
