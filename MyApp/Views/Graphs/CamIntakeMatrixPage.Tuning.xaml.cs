/*
 * Lets the user tune a matrix of heights shown as lines on a chart, and keeps each change in step
 * with the MatrixData list. Series 0 to 8 hold the editable lines. Series 9 is a two-point
 * vertical marker whose X picks the current column. tuneLeft and tuneRight only move that marker.
 * tuneDown then reads the marker X and the focus line from the combo box, lowers Y values (or
 * flattens them) on the lines and columns the tuning mode selects, copies each new Y into the Z of
 * the matching MatrixData entry, and awaits WriteGraphChange. The tune handlers and the menu
 * toggle catch every exception and report it to Crashes.TrackError instead of letting it escape.
 */
using Infragistics.XamarinForms.Controls.Charts;
using MyApp.Models;
using MyApp.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace MyApp.Views.Graphs
{
    public partial class CamIntakeMatrixPage : ContentPage
    {
        // Tune Start

        /// <summary>Using focus & selected line, this method will adjust an individual point or area, below that point. (depending on tune type selected)</summary>
        private async void tuneDown_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The focus index picks the line that the single-line modes (Point, Load, Load
                // Over, Load Snap) edit. It is also the dividing line for the modes that act on
                // the lines above or below it.
                int focusGraphLine = graphFocusLineComboBox.SelectedIndex;
                List<ChartDataPoint> dp = (List<ChartDataPoint>)chart.Series[focusGraphLine].ItemsSource;
                // Both marker points share one X, taken from a real point by tuneLeft or
                // tuneRight, so the first point is enough to know the selected column.
                double selectedGraphPosition = ((List<ChartDataPoint>)chart.Series[9].ItemsSource)[0].X;
                double yAxisMin = ((NumericYAxis)chart.Axes[1]).MinimumValue;
                // Each tap lowers a value by this fixed step of 1; Load Snap ignores it and copies
                // a height instead.
                double adjustment = 1;
                // Modes are chosen by picker position, not by label. A position with no case
                // changes nothing, but WriteGraphChange is still awaited below.
                switch (tuningModePicker.SelectedIndex)
                {
                    // Point mode lowers only the focus-line point in the marker's column.
                    case 0: //Point
                    case 6: //Point (v2)
                        {
                            foreach (ChartDataPoint p in dp)
                            {
                                // Exact double equality works here because the marker X was copied
                                // from a point's own X rather than computed.
                                if (p.X == selectedGraphPosition) // adjust this one
                                {
                                    // Clamps to the Y axis minimum: with Y 0.5 and minimum 0, 0.5
                                    // - 1 = -0.5 is below 0, so Y becomes 0 instead of going off
                                    // the axis.
                                    if (p.Y - adjustment >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                        p.Y = p.Y - adjustment;
                                    else
                                        p.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;

                                    // The new height is written twice: once to the element at list
                                    // position p.Index, and again to the element whose Index
                                    // property equals p.Index. When MatrixData is ordered by
                                    // Index, both writes hit the same entry.
                                    MatrixData[p.Index].Z = p.Y;
                                    DataPoint3D dp3 = MatrixData.Find(item => item.Index == p.Index);
                                    if (dp3 != null)
                                        dp3.Z = Convert.ToDouble(p.Y);
                                    // Leaves the loop at the first match, so one tap changes at
                                    // most one point even if two points share the X.
                                    break;
                                }
                            }
                            // The list was edited in place; it is assigned back to the focus
                            // series after the edit.
                            chart.Series[focusGraphLine].ItemsSource = dp;
                            break;
                        }
                    // Speed mode lowers every point on every editable line by one step, whatever
                    // the marker and focus line are.
                    case 1:// Speed
                        {
                            for (int i = 0; i < chart.Series.Count; i++)
                            {
                                // The i < 9 test keeps the marker series 9, and any series after
                                // it, from being lowered.
                                if (i < 9)
                                {
                                    dp = (List<ChartDataPoint>)chart.Series[i].ItemsSource;
                                    // A series with no ItemsSource is skipped, not treated as an
                                    // error.
                                    if (dp != null)
                                    {
                                        foreach (ChartDataPoint p in dp)
                                        {
                                            
                                            
                                            if (p.Y - adjustment >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                                p.Y = p.Y - adjustment;
                                            else
                                                p.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;


                                                // Unlike Point mode, the positional write to
                                                // MatrixData happens only when an entry with this
                                                // Index exists.
                                                DataPoint3D dp3 = MatrixData.Find(item => item.Index == p.Index);
                                            if (dp3 != null)
                                            {
                                                dp3.Z = Convert.ToDouble(p.Y);
                                                MatrixData[p.Index].Z = p.Y;
                                            }
                                        }
                                        chart.Series[i].ItemsSource = dp;
                                    }
                                }
                            }
                        }
                        break;
                    // Load mode lowers the focus line from its start up to the marker. With points
                    // at X 0 to 4 and the marker at 2, the points at 0, 1 and 2 drop by one.
                    case 2: // Load
                        {

                            foreach (ChartDataPoint p in dp)
                            {
                                if (p.X <= selectedGraphPosition) // adjust this one
                                {
                                    if (p.Y - adjustment >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                        p.Y = p.Y - adjustment;
                                    else
                                        p.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;

                                    DataPoint3D dp3 = MatrixData.Find(item => item.Index == p.Index);
                                    if (dp3 != null)
                                    {
                                        dp3.Z = Convert.ToDouble(p.Y);
                                        MatrixData[p.Index].Z = p.Y;

                                    }
                                }
                            }
                            chart.Series[focusGraphLine].ItemsSource = dp;
                            break;
                        }
                    // Load Over mode is the mirror image of Load: it lowers the focus-line points
                    // at or right of the marker.
                    case 3:// Load Over
                        {
                            foreach (ChartDataPoint p in dp)
                            {
                                if (p.X >= selectedGraphPosition) // adjust this one
                                {
                                    if (p.Y - adjustment >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                        p.Y = p.Y - adjustment;
                                    else
                                        p.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;

                                    DataPoint3D dp3 = MatrixData.Find(item => item.Index == p.Index);
                                    if (dp3 != null)
                                    {
                                        dp3.Z = Convert.ToDouble(p.Y);
                                        MatrixData[p.Index].Z = p.Y;
                                    }
                                }
                            }
                            chart.Series[focusGraphLine].ItemsSource = dp;
                            break;
                        }
                    case 4: //  Speed -
                        {
                            for (int i = 0; i < chart.Series.Count; i++)
                            {
                                if (i < 9)
                                {
                                    // Uses >=, so the focus line itself is included.
                                    if (i >= graphFocusLineComboBox.SelectedIndex) // only adjust the lines highter than selected line
                                    {
                                        dp = (List<ChartDataPoint>)chart.Series[i].ItemsSource;
                                        if (dp != null)
                                        {
                                            foreach (ChartDataPoint p in dp)
                                            {
                                                if (p.X == selectedGraphPosition) // adjust this one
                                                {
                                                    if (p.Y - adjustment >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                                        p.Y = p.Y - adjustment;
                                                    else
                                                        p.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;

                                                    DataPoint3D dp3 = MatrixData.Find(item => item.Index == p.Index);
                                                    if (dp3 != null)
                                                    {
                                                        dp3.Z = Convert.ToDouble(p.Y);
                                                        MatrixData[p.Index].Z = p.Y;
                                                    }
                                                }
                                            }
                                            chart.Series[i].ItemsSource = dp;
                                        }
                                    }
                                }
                            }
                            break;
                        }
                    case 5: // Speed +
                        {
                            for (int i = 0; i < chart.Series.Count; i++)
                            {
                                if (i < 9)
                                {
                                    if (i <= graphFocusLineComboBox.SelectedIndex)
                                    {
                                        dp = (List<ChartDataPoint>)chart.Series[i].ItemsSource;
                                        if (dp != null)
                                        {
                                            foreach (ChartDataPoint p in dp)
                                            {
                                                if (p.X == selectedGraphPosition) // adjust this one
                                                {
                                                    if (p.Y - adjustment >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                                        p.Y = p.Y - adjustment;
                                                    else
                                                        p.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;

                                                    DataPoint3D dp3 = MatrixData.Find(item => item.Index == p.Index);
                                                    if (dp3 != null)
                                                    {
                                                        dp3.Z = Convert.ToDouble(p.Y);
                                                        MatrixData[p.Index].Z = p.Y;
                                                    }
                                                }
                                            }
                                            chart.Series[i].ItemsSource = dp;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Load Snap flattens all nine lines to the height of the focus-line point in
                    // the marker's column.
                    case 7: // Load Snap
                        {

                            // get the index for the point
                            int i = 0;
                            // Finds the position of the selected point. If no X matches, i ends
                            // equal to dp.Count and the indexer below throws. The catch then
                            // reports it and nothing has been changed yet.
                            foreach (var p in dp)
                            {
                                if (p.X == selectedGraphPosition)
                                    break;
                                i++;
                            }
                            // The height is read before any line is rewritten. The focus line is
                            // rewritten too, so it must be captured first.
                            double yy = dp[i].Y;

                            // now, for each line, set the Y value of all its points
                            // to the Y value of the selected point on the focus line
                            for (int i2 = 0; i2 < chart.Series.Count; i2++)
                            {
                                if (i2 < 9)
                                {
                                    dp = (List<ChartDataPoint>)chart.Series[i2].ItemsSource;
                                    if (dp != null)
                                    {
                                        foreach (ChartDataPoint p in dp)
                                        {
                                            // This assignment skips the axis-minimum clamp used by
                                            // the stepping modes; the copied height is set as is.
                                            p.Y = yy;

                                            DataPoint3D dp3 = MatrixData.Find(item => item.Index == p.Index);
                                            if (dp3 != null)
                                            {
                                                dp3.Z = Convert.ToDouble(p.Y);
                                                MatrixData[p.Index].Z = p.Y;
                                            }
                                        }
                                        chart.Series[i2].ItemsSource = dp;
                                    }
                                }
                            }
                        }
                        break;
                    // Load Over - lowers the points at or right of the marker on the focus line
                    // and every line after it.
                    case 8:// Load Over -
                        {

                            for (int i = 0; i < chart.Series.Count; i++)
                            {
                                if (i < 9)
                                {
                                    if (i >= graphFocusLineComboBox.SelectedIndex) // only adjust the lines highter than selected line
                                    {
                                        dp = (List<ChartDataPoint>)chart.Series[i].ItemsSource;
                                        if (dp != null)
                                        {
                                            foreach (ChartDataPoint p in dp)
                                            {
                                                if (p.X >= selectedGraphPosition) // adjust this one
                                                {
                                                    if (p.Y - adjustment >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                                        p.Y = p.Y - adjustment;
                                                    else
                                                        p.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;

                                                    DataPoint3D dp3 = MatrixData.Find(item => item.Index == p.Index);
                                                    if (dp3 != null)
                                                    {
                                                        dp3.Z = Convert.ToDouble(p.Y);
                                                        MatrixData[p.Index].Z = p.Y;
                                                    }
                                                }
                                            }
                                            chart.Series[i].ItemsSource = dp;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case 9: // Load Over +
                        {

                            for (int i = 0; i < chart.Series.Count; i++)
                            {
                                if (i < 9)
                                {
                                    if (i <= graphFocusLineComboBox.SelectedIndex)
                                    {
                                        dp = (List<ChartDataPoint>)chart.Series[i].ItemsSource;
                                        if (dp != null)
                                        {
                                            foreach (ChartDataPoint p in dp)
                                            {
                                                if (p.X <= selectedGraphPosition) // adjust this one
                                                {
                                                    if (p.Y - adjustment >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                                        p.Y = p.Y - adjustment;
                                                    else
                                                        p.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;

                                                    DataPoint3D dp3 = MatrixData.Find(item => item.Index == p.Index);
                                                    if (dp3 != null)
                                                    {
                                                        dp3.Z = Convert.ToDouble(p.Y);
                                                        MatrixData[p.Index].Z = p.Y;
                                                    }
                                                }
                                            }
                                            chart.Series[i].ItemsSource = dp;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                }

                // Awaited only after the whole mode has finished, so it sees every edited point.
                // An exception from it is caught and reported like the others.
                await WriteGraphChange();
            }
            catch (Exception ex)
            {
                // Points changed before an exception are not restored, so a failed tap can leave
                // the chart and MatrixData partly changed.
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Moves the marker one point to the left along the focus line without changing any data.
        /// The next tuneDown acts on the new column.
        /// </summary>
        private void tuneLeft_Tapped(object sender, EventArgs e)
        {
            try
            {
                int focusGraphLine = graphFocusLineComboBox.SelectedIndex;
                List<ChartDataPoint> selectedPoints = new List<ChartDataPoint>();
                List<ChartDataPoint> graphPoints = (List<ChartDataPoint>)chart.Series[focusGraphLine].ItemsSource;
                List<ChartDataPoint> adjustmentPoints = (List<ChartDataPoint>)chart.Series[9].ItemsSource;
                // Finds the focus-line point under the marker. If none matches, Find returns null
                // and IndexOf gives -1.
                ChartDataPoint gp = graphPoints.Find(p => p.X == adjustmentPoints[0].X);
                int gpIndex = graphPoints.IndexOf(gp);
                // At the first point (index 0), or with no match (-1), the marker stays where it
                // is; there is no wrap-around.
                if (gpIndex >= 1)
                {
                    // The new marker is a vertical line at the neighbour's X, running from the Y
                    // axis minimum to its maximum, so it spans the visible plot.
                    ChartDataPoint p111 = new ChartDataPoint(graphPoints[gpIndex - 1].X, ((NumericYAxis)chart.Axes[1]).MinimumValue);
                    selectedPoints.Add(p111);
                    ChartDataPoint p222 = new ChartDataPoint(graphPoints[gpIndex - 1].X, ((NumericYAxis)chart.Axes[1]).MaximumValue);
                    selectedPoints.Add(p222);
                    // A new list replaces the marker's source; the old marker points are not
                    // edited.
                    chart.Series[9].ItemsSource = selectedPoints;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }


        /// <summary>
        /// Moves the marker one point to the right along the focus line, working the same way as
        /// tuneLeft.
        /// </summary>
        private void tuneRight_Tapped(object sender, EventArgs e)
        {
            try
            {
                int focusGraphLine = graphFocusLineComboBox.SelectedIndex;
                List<ChartDataPoint> selectedPoints = new List<ChartDataPoint>();
                List<ChartDataPoint> graphPoints = (List<ChartDataPoint>)chart.Series[focusGraphLine].ItemsSource;
                List<ChartDataPoint> adjustmentPoints = (List<ChartDataPoint>)chart.Series[9].ItemsSource;
                ChartDataPoint gp = graphPoints.Find(p => p.X == adjustmentPoints[0].X);
                int gpIndex = graphPoints.IndexOf(gp);
                // At the last point the marker stays put. If the marker X matches no point,
                // gpIndex is -1 and passes this test, so the marker jumps to the first point.
                if (gpIndex < graphPoints.Count - 1)
                {
                    ChartDataPoint p111 = new ChartDataPoint(graphPoints[gpIndex + 1].X, ((NumericYAxis)chart.Axes[1]).MinimumValue);
                    selectedPoints.Add(p111);
                    ChartDataPoint p222 = new ChartDataPoint(graphPoints[gpIndex + 1].X, ((NumericYAxis)chart.Axes[1]).MaximumValue);
                    selectedPoints.Add(p222);
                    chart.Series[9].ItemsSource = selectedPoints;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }


        /// <summary>Opens the tune up / down & left / right menu</summary>
        private void tuneMenu_Tapped(object sender, EventArgs e)
        {
            try
            {
                // A BindingContext that is not a BaseViewModel makes this cast throw; the catch
                // reports it and the menu stays as it was.
                BaseViewModel bvm = (BaseViewModel)BindingContext;
                // Toggles the tune panel size between 0 and 175. Any value other than 0 counts as
                // open and is set to 0.
                if (bvm.GraphTuneOptionsSize == 0)
                    bvm.GraphTuneOptionsSize = 175;
                else
                    bvm.GraphTuneOptionsSize = 0;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

        }

        /// <summary>Changes the highlighted graph line, depending on the selection box change.</summary>
        private void graphFocusLineComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebinding runs outside any try block, so an exception here is not caught by this
            // handler.
            BindDataGraph();
        }

        // Tune End

        private void matrixSizeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the matrix size calls buildPage with no exception handling of its own.
            buildPage();
        }

    }
}
