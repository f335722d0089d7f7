/*
 * Handles taps and picker changes on the cruise timing graph page. The LimeGreen background on the
 * two manifold pressure images records which series is being edited. The low and high handlers
 * swap that highlight and rebind the graph, and the graph tap handler reads it to choose series 0
 * or 1. That handler edits the series' point list in place, then refreshes the info label and
 * writes the change. Most handlers report exceptions to App Center Crashes instead of rethrowing.
 */
using Infragistics.XamarinForms.Controls.Charts;
using MyApp.Models;
using MyApp.Services;
using MyApp.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs
{
    public partial class CruiseTimingGraphPage : ContentPage
    {
        private async void initialiseGraph_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Series 0 is used unless the high-pressure image is highlighted, which selects
                // series 1.
                int selectedSeriesIndex = 0;
                if (manifoldPressureHighImage.BackgroundColor == Color.LimeGreen)
                    selectedSeriesIndex = 1;

                var selectedGraphPoints = (List<ChartDataPoint>)chart.Series[selectedSeriesIndex].ItemsSource;
                // Series 2 holds the cursor, and the X of its first point is the timing degree to
                // match. An empty list throws and is caught below.
                var cursorTimingDegree = ((List<ChartDataPoint>)chart.Series[2].ItemsSource)[0].X;

                foreach (var point in selectedGraphPoints)
                {
                    if (point.X == cursorTimingDegree)
                    {
                        foreach (var innerPoint in selectedGraphPoints)
                        {
                            // Every point takes the matched point's Y. For example, with the
                            // cursor at X 20 and that point's Y at 5, all points become Y 5.
                            innerPoint.Y = point.Y;
                        }
                        // Only the first match is used. If no X matches, the points are unchanged,
                        // but the label update and write still run.
                        break;
                    }
                }

                chart.Series[selectedSeriesIndex].ItemsSource = selectedGraphPoints;

                SetGraphInfoLabel();

                await WriteGraphChange();

            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        private void lowPressure_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Only acts when low is not already selected, so repeated taps do not rebind the
                // graph.
                if (manifoldPressureLowImage.BackgroundColor == Color.Transparent)
                {
                    manifoldPressureHighImage.BackgroundColor = Color.Transparent;
                    manifoldPressureLowImage.BackgroundColor = Color.LimeGreen;
                    BindGraph();
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        private void highPressure_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (manifoldPressureHighImage.BackgroundColor == Color.Transparent)
                {
                    manifoldPressureLowImage.BackgroundColor = Color.Transparent;
                    manifoldPressureHighImage.BackgroundColor = Color.LimeGreen;
                    BindGraph();
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            // Unlike the other handlers, this one catches no exceptions.
            FlashWriteCallback();
        }

        private void tuningModePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var t = (BaseViewModel)BindingContext;
                t.GraphTuningModeIndex = tuningModePicker.SelectedIndex;
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        private void tuneMenu_Tapped(object sender, EventArgs e)
        {
            try
            {
                var t = (BaseViewModel)BindingContext;
                // Toggles the tune options size between 0 and 175.
                if (t.GraphTuneOptionsSize == 0)
                {
                    t.GraphTuneOptionsSize = 175;
                }
                else
                {
                    t.GraphTuneOptionsSize = 0;
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }
    }
}
