/*
 * Handles taps and picker changes on the air temperature graph page. The timing and fueling images
 * act as a two-way toggle: the one with a LimeGreen background marks the active series, and
 * switching rebinds the graph. Exceptions in most handlers are reported with Crashes.TrackError
 * rather than rethrown.
 */
using Microsoft.AppCenter.Crashes;
using MyApp.Models;
using MyApp.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs
{
    public partial class AirTempGraphPage : ContentPage
    {
        private async void initialiseGraph_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Series 0 is edited unless the fueling image is active, in which case series 1
                // is.
                int index = 0;
                if (fuelingImage.BackgroundColor == Color.LimeGreen)
                {
                    index = 1;
                }
                var dataPoints = (List<ChartDataPoint>)chart.Series[index].ItemsSource;
                // The first point of series 2 gives the X position whose value is spread across
                // the curve.
                var baseX = ((List<ChartDataPoint>)chart.Series[2].ItemsSource)[0].X;
                // Only the first point at baseX is used; if none matches, the series is left
                // unchanged.
                foreach (var item in dataPoints)
                {
                    if (item.X == baseX)
                    {
                        foreach (var item2 in dataPoints)
                        {
                            // For example, if the point at baseX has Y = 12, every point in the
                            // series becomes 12.
                            item2.Y = item.Y;
                        }
                        break;
                    }
                }
                chart.Series[index].ItemsSource = dataPoints;
                SetGraphInfoLabel();
                // The label is refreshed before the change is written.
                await WriteGraphChange();
            }
            catch (Exception ex) { Crashes.TrackError(ex); }
        }

        private void timingImage_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Tapping the already active image does nothing, so the graph is not rebound
                // needlessly.
                if (timingImage.BackgroundColor == Color.Transparent)
                {
                    fuelingImage.BackgroundColor = Color.Transparent;
                    timingImage.BackgroundColor = Color.LimeGreen;
                    BindGraph();
                }
            }
            catch (Exception ex) { Crashes.TrackError(ex); }
        }

        private void fuelingImage_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (fuelingImage.BackgroundColor == Color.Transparent)
                {
                    fuelingImage.BackgroundColor = Color.LimeGreen;
                    timingImage.BackgroundColor = Color.Transparent;
                    BindGraph();
                }
            }
            catch (Exception ex) { Crashes.TrackError(ex); }
        }

        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            FlashWriteCallback();
        }

        private void tuningModePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                ((BaseViewModel)BindingContext).GraphTuningModeIndex = tuningModePicker.SelectedIndex;
            }
            catch (Exception ex) { Crashes.TrackError(ex); }
        }

        private void tuneMenu_Tapped(object sender, EventArgs e)
        {
            try
            {
                var bindingContext = ((BaseViewModel)BindingContext);
                // Any size other than 0 collapses the options to 0; 0 expands them to 175.
                if (bindingContext.GraphTuneOptionsSize == 0)
                {
                    bindingContext.GraphTuneOptionsSize = 175;
                }
                else
                {
                    bindingContext.GraphTuneOptionsSize = 0;
                }
            }
            catch (Exception ex) { Crashes.TrackError(ex); }
        }
    }
}
