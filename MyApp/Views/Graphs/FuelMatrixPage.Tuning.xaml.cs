/*
 * Edits the fuel matrix shown as a chart and sends the result to the connected device. Chart
 * series 0–15 hold the table lines, and series 16 is a two-point vertical marker whose X picks the
 * column to edit. tuneLeft_Tapped and tuneRight_Tapped step that marker one point along the
 * focused line. tuneDown_Tapped then lowers or overwrites Y values according to the tuning-mode
 * picker, mirrors every edited point into MatrixData by its Index, and awaits WriteGraphChange to
 * save the whole table. InterpolateMatrixData expands a 64-byte 8×8 table into 16×16, and the
 * remaining handlers toggle the options panel, rebuild the view or write single setup values.
 */
using MyApp.Models;
using MyApp.ViewModels;
using Infragistics.XamarinForms.Controls.Charts;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Timers;

namespace MyApp.Views.Graphs
{
    public partial class FuelMatrixPage : ContentPage
    {
        /// <summary>
        /// Runs as async void, so this try/catch is the only place where failures from the edits or
        /// from the awaited save are seen. They are reported through Crashes.TrackError and the
        /// page carries on.
        /// </summary>
        private async void tuneDown_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The focused line's index picks the series edited by the single-line modes and is
                // also the boundary line for the all-lines modes.
                int selectedSeries = graphFocusLineComboBox.SelectedIndex;
                // The cast assumes each series' ItemsSource is a List<ChartDataPoint>. Any other
                // source throws InvalidCastException, which reaches the catch below.
                List<ChartDataPoint> FocusPoints = ((List<ChartDataPoint>)((SeriesCollection)chart.Series)[selectedSeries].ItemsSource);
                // Series 16 is the column marker moved by tuneLeft_Tapped and tuneRight_Tapped.
                // Its first point's X is the column the modes below match, using exact double
                // equality.
                double touchLocation = ((List<ChartDataPoint>)((SeriesCollection)chart.Series)[16].ItemsSource)[0].X;
                double chartMin = ((NumericYAxis)chart.Axes[1]).MinimumValue;
                // Each tap moves values by this fixed step, floored at the Y axis minimum. With a
                // minimum of 0, a Y of 12 becomes 11 and a Y of 0.5 becomes 0 rather than -0.5.
                double adjustmentValue = 1.0;
                // Picker indices: 0 and 6 edit a single point, and 1 edits the whole table. 2 and
                // 3 edit the focused line left or right of the marker. 4 and 5 edit the marker
                // column across lines from the focus upward or from 0 up to it. 7 spreads one
                // value, and 8 and 9 edit a block on one side of the marker. Any other index
                // changes nothing but still triggers the save.
                switch (tuningModePicker.SelectedIndex)
                {
                    case 0: // single
                    case 6:
                        foreach (ChartDataPoint currentPoint in FocusPoints)
                        {
                            if (currentPoint.X == touchLocation)
                            {
                                // Lower by the step if the result stays at or above the axis
                                // minimum, otherwise pin the point to that minimum.
                                if (currentPoint.Y - adjustmentValue >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                    currentPoint.Y -= adjustmentValue;
                                else
                                    currentPoint.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;

                                // The new Y is written both at list position currentPoint.Index
                                // and, below, to the element whose Index property matches. Both
                                // receive the same value.
                                MatrixData[currentPoint.Index].Z = currentPoint.Y;

                                var point3d = MatrixData.Find(pp => pp.Index == currentPoint.Index);
                                if (point3d != null)
                                {
                                    point3d.Z = Convert.ToDouble(currentPoint.Y);
                                }
                                // Stops after the first point at the marker X, so only one point
                                // of the focused line changes even if X values repeat.
                                break;
                            }
                        }
                        ((SeriesCollection)chart.Series)[selectedSeries].ItemsSource = FocusPoints;
                        break;
                    case 1: // table
                        // Only series 0–15 are edited, so the marker series 16 and any later
                        // series are skipped. Every point of every table line drops one step,
                        // whatever the marker and focus.
                        for (int i = 0; i < ((SeriesCollection)chart.Series).Count; i++)
                        {
                            if (i < 16)
                            {
                                FocusPoints = ((List<ChartDataPoint>)((SeriesCollection)chart.Series)[i].ItemsSource);
                                // A series without an ItemsSource is skipped rather than failing
                                // the whole table.
                                if (FocusPoints != null)
                                {
                                    foreach (ChartDataPoint currentPoint in FocusPoints)
                                    {
                                        if (currentPoint.Y - adjustmentValue >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                            currentPoint.Y -= adjustmentValue;
                                        else
                                            currentPoint.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;

                                        // Unlike the single mode, here the position write is made
                                        // only when a point with a matching Index property is
                                        // found.
                                        DataPoint3D dp = MatrixData.Find(pp => pp.Index == currentPoint.Index);
                                        if (dp != null)
                                        {
                                            dp.Z = Convert.ToDouble(currentPoint.Y);
                                            MatrixData[currentPoint.Index].Z = currentPoint.Y;
                                        }
                                    }
                                    ((SeriesCollection)chart.Series)[i].ItemsSource = FocusPoints;
                                }
                            }
                        }
                        break;
                    case 2: // leftFollow
                        {
                            foreach (ChartDataPoint currentPoint in FocusPoints)
                            {
                                // Inclusive comparison: the marker column and every column with a
                                // smaller X on the focused line are lowered.
                                if (currentPoint.X <= touchLocation)
                                {
                                    if (currentPoint.Y - adjustmentValue >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                        currentPoint.Y -= adjustmentValue;
                                    else
                                        currentPoint.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;

                                    var point3d = MatrixData.Find(pp => pp.Index == currentPoint.Index);
                                    if (point3d != null)
                                    {
                                        point3d.Z = Convert.ToDouble(currentPoint.Y);
                                        MatrixData[currentPoint.Index].Z = currentPoint.Y;
                                    }
                                }
                            }
                            ((SeriesCollection)chart.Series)[selectedSeries].ItemsSource = FocusPoints;
                            break;
                        }

                    case 3: // rightFollow
                        {
                            foreach (ChartDataPoint currentPoint in FocusPoints)
                            {
                                // The marker column and every column with a larger X on the
                                // focused line are lowered.
                                if (currentPoint.X >= touchLocation)
                                {
                                    if (currentPoint.Y - adjustmentValue >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                        currentPoint.Y -= adjustmentValue;
                                    else
                                        currentPoint.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;

                                    var point3d = MatrixData.Find(pp => pp.Index == currentPoint.Index);
                                    if (point3d != null)
                                    {
                                        point3d.Z = Convert.ToDouble(currentPoint.Y);
                                        MatrixData[currentPoint.Index].Z = currentPoint.Y;
                                    }
                                }
                            }
                            ((SeriesCollection)chart.Series)[selectedSeries].ItemsSource = FocusPoints;
                            break;
                        }

                    case 4: // allLinesLeftFollow
                        {
                            for (int i = 0; i < ((SeriesCollection)chart.Series).Count; i++)
                            {
                                if (i < 16 && i >= graphFocusLineComboBox.SelectedIndex)
                                {
                                    FocusPoints = ((List<ChartDataPoint>)((SeriesCollection)chart.Series)[i].ItemsSource);
                                    if (FocusPoints != null)
                                    {
                                        foreach (ChartDataPoint currentPoint in FocusPoints)
                                        {
                                            if (currentPoint.X == touchLocation)
                                            {
                                                if (currentPoint.Y - adjustmentValue >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                                    currentPoint.Y -= adjustmentValue;
                                                else
                                                    currentPoint.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;

                                                var point3d = MatrixData.Find(pp => pp.Index == currentPoint.Index);
                                                if (point3d != null)
                                                {
                                                    point3d.Z = Convert.ToDouble(currentPoint.Y);
                                                    MatrixData[currentPoint.Index].Z = currentPoint.Y;
                                                }

                                            }
                                        }
                                        ((SeriesCollection)chart.Series)[i].ItemsSource = FocusPoints;
                                    }
                                }
                            }
                            break;
                        }
                    case 5: // allLinesRightFollow
                        {
                            for (int i = 0; i < ((SeriesCollection)chart.Series).Count; i++)
                            {
                                if (i < 16 && i <= graphFocusLineComboBox.SelectedIndex)
                                {
                                    FocusPoints = ((List<ChartDataPoint>)((SeriesCollection)chart.Series)[i].ItemsSource);
                                    if (FocusPoints != null)
                                    {
                                        foreach (ChartDataPoint currentPoint in FocusPoints)
                                        {
                                            if (currentPoint.X == touchLocation)
                                            {
                                                if (currentPoint.Y - adjustmentValue >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                                    currentPoint.Y -= adjustmentValue;
                                                else
                                                    currentPoint.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;

                                                var point3d = MatrixData.Find(pp => pp.Index == currentPoint.Index);
                                                if (point3d != null)
                                                {
                                                    point3d.Z = Convert.ToDouble(currentPoint.Y);
                                                    MatrixData[currentPoint.Index].Z = currentPoint.Y;
                                                }
                                            }
                                        }
                                        ((SeriesCollection)chart.Series)[i].ItemsSource = FocusPoints;
                                    }
                                }
                            }
                            break;
                        }

                    case 7: // spread
                        {
                            // locationIndex counts points until the marker X matches. If none
                            // matches, it ends equal to the list's count, the indexing below
                            // throws, and the catch reports it before any value has changed.
                            int locationIndex = 0;
                            foreach (ChartDataPoint currentPoint in FocusPoints)
                            {
                                if (currentPoint.X == touchLocation)
                                {
                                    //found it
                                    break;
                                }
                                locationIndex++;
                            }
                            double valueToSpreadAll = FocusPoints[locationIndex].Y;

                            for (int i = 0; i < ((SeriesCollection)chart.Series).Count; i++)
                            {
                                if (i < 16)
                                {
                                    FocusPoints = ((List<ChartDataPoint>)((SeriesCollection)chart.Series)[i].ItemsSource);
                                    if (FocusPoints != null)
                                    {
                                        foreach (ChartDataPoint currentPoint in FocusPoints)
                                        {
                                            currentPoint.Y = valueToSpreadAll;

                                            var point3d = MatrixData.Find(pp => pp.Index == currentPoint.Index);
                                            if (point3d != null)
                                            {
                                                point3d.Z = Convert.ToDouble(currentPoint.Y);
                                                MatrixData[currentPoint.Index].Z = currentPoint.Y;
                                            }
                                        }
                                        ((SeriesCollection)chart.Series)[i].ItemsSource = FocusPoints;
                                    }
                                }
                            }
                            break;
                        }
                    case 8: // spreadAllRight
                        {
                            for (int i = 0; i < ((SeriesCollection)chart.Series).Count; i++)
                            {
                                // Lines from the focused index through 15 are affected, and on
                                // each only columns at or right of the marker. That block drops
                                // one step.
                                if (i < 16 && i >= graphFocusLineComboBox.SelectedIndex)
                                {
                                    FocusPoints = ((List<ChartDataPoint>)((SeriesCollection)chart.Series)[i].ItemsSource);
                                    if (FocusPoints != null)
                                    {
                                        foreach (ChartDataPoint currentPoint in FocusPoints)
                                        {
                                            if (currentPoint.X >= touchLocation)
                                            {
                                                if (currentPoint.Y - adjustmentValue >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                                    currentPoint.Y -= adjustmentValue;
                                                else
                                                    currentPoint.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;

                                                var point3d = MatrixData.Find(pp => pp.Index == currentPoint.Index);
                                                if (point3d != null)
                                                {
                                                    point3d.Z = Convert.ToDouble(currentPoint.Y);
                                                    MatrixData[currentPoint.Index].Z = currentPoint.Y;
                                                }
                                            }
                                        }
                                        ((SeriesCollection)chart.Series)[i].ItemsSource = FocusPoints;
                                    }
                                }
                            }
                        }
                        break;
                    case 9: // spreadAllLeft
                        {
                            for (int i = 0; i < ((SeriesCollection)chart.Series).Count; i++)
                            {
                                if (i < 16 && i <= graphFocusLineComboBox.SelectedIndex)
                                {
                                    FocusPoints = ((List<ChartDataPoint>)((SeriesCollection)chart.Series)[i].ItemsSource);
                                    if (FocusPoints != null)
                                    {
                                        foreach (ChartDataPoint currentPoint in FocusPoints)
                                        {
                                            if (currentPoint.X <= touchLocation)
                                            {
                                                if (currentPoint.Y - adjustmentValue >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                                    currentPoint.Y -= adjustmentValue;
                                                else
                                                    currentPoint.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;

                                                var point3d = MatrixData.Find(pp => pp.Index == currentPoint.Index);
                                                if (point3d != null)
                                                {
                                                    point3d.Z = Convert.ToDouble(currentPoint.Y);
                                                    MatrixData[currentPoint.Index].Z = currentPoint.Y;
                                                }
                                            }
                                        }
                                        ((SeriesCollection)chart.Series)[i].ItemsSource = FocusPoints;
                                    }
                                }
                            }
                        }
                        break;
                }

                // The save runs after whichever mode ran, even when nothing changed. Because the
                // await sits inside the try, a failure while saving is caught below.
                await WriteGraphChange(); // write the data changes to the ECU

            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Moves the column marker one point left along the focused line. The marker is rebuilt as
        /// two points at the new X, spanning the Y axis from its minimum to its maximum, so it
        /// draws as a full-height vertical line. Neither MatrixData nor the device is touched.
        /// </summary>
        private void tuneLeft_Tapped(object sender, EventArgs e)
        {
            try
            {
                int selectedSeries = graphFocusLineComboBox.SelectedIndex;
                List<ChartDataPoint> newPoints = new List<ChartDataPoint>();

                //get input ranges for points to compare
                List<ChartDataPoint> inputPoints = ((List<ChartDataPoint>)((SeriesCollection)chart.Series)[selectedSeries].ItemsSource); ;
                List<ChartDataPoint> adjustmentPoints = ((List<ChartDataPoint>)((SeriesCollection)chart.Series)[16].ItemsSource);

                // Exact X equality locates the marker on the focused line. If nothing matches,
                // Find returns null and IndexOf gives -1.
                ChartDataPoint selectedPoint = inputPoints.Find(p => p.X == adjustmentPoints[0].X); //get the selected point
                int selectedIndex = inputPoints.IndexOf(selectedPoint);
                // Index -1 and index 0 both fail this check, so the marker stays put when it is
                // unmatched or already at the first point.
                if (selectedIndex >= 1)
                {
                    //we have space left to work with
                    newPoints.Add(new ChartDataPoint(inputPoints[selectedIndex - 1].X, ((NumericYAxis)chart.Axes[1]).MinimumValue));
                    newPoints.Add(new ChartDataPoint(inputPoints[selectedIndex - 1].X, ((NumericYAxis)chart.Axes[1]).MaximumValue));

                    ((SeriesCollection)chart.Series)[16].ItemsSource = newPoints;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Mirror of tuneLeft_Tapped: the marker is rebuilt one point to the right, spanning the
        /// full Y axis range.
        /// </summary>
        private void tuneRight_Tapped(object sender, EventArgs e)
        {
            try
            {
                //shift the tuning line one bin to the right
                int selectedSeries = graphFocusLineComboBox.SelectedIndex;
                List<ChartDataPoint> newPoints = new List<ChartDataPoint>();

                //get input ranges for points to compare
                List<ChartDataPoint> inputPoints = ((List<ChartDataPoint>)((SeriesCollection)chart.Series)[selectedSeries].ItemsSource); ;
                List<ChartDataPoint> adjustmentPoints = ((List<ChartDataPoint>)((SeriesCollection)chart.Series)[16].ItemsSource);
                
                ChartDataPoint selectedPoint = inputPoints.Find(p => p.X == adjustmentPoints[0].X); //get the selected point
                int selectedIndex = inputPoints.IndexOf(selectedPoint);
                // At the last point the marker stays. When the marker X matches no point,
                // selectedIndex is -1, so this check passes and the marker jumps to the first
                // point.
                if (selectedIndex + 1 < inputPoints.Count)
                {
                    //we have space left to work with
                    newPoints.Add(new ChartDataPoint(inputPoints[selectedIndex + 1].X, ((NumericYAxis)chart.Axes[1]).MinimumValue));
                    newPoints.Add(new ChartDataPoint(inputPoints[selectedIndex + 1].X, ((NumericYAxis)chart.Axes[1]).MaximumValue));

                    ((SeriesCollection)chart.Series)[16].ItemsSource = newPoints;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Awaited at the end of tuneDown_Tapped once all MatrixData edits for the chosen mode are
        /// in place. Exceptions from the save therefore surface in that handler's catch.
        /// </summary>
        public async System.Threading.Tasks.Task WriteGraphChange()
        {
            // The tune handlers keep MatrixData current, so the table goes to the unit as one
            // {221, 256 bytes} packet (SaveFuelMatrixData). The per-cell writes 160/161/162 and
            // (230,5,2) paced by App.ECUOperationDelay came from another firmware version, and the
            // copy back from the series set every line hidden in focus mode to the axis minimum.
            await SaveFuelMatrixData();
        }

        /// <summary>
        /// Expands an 8×8 byte table into a 16×16 one, stored row-major in a new 256-byte array.
        /// data is read but not changed, and it must hold at least 64 bytes or the first pass
        /// throws. Known values land on even rows and even columns, and a horizontal pass fills the
        /// odd columns of even rows. A vertical pass then fills every odd row. Midpoints use right
        /// - diff/2 with integer division, so a .5 result rounds toward the later neighbour.
        /// </summary>
        public byte[] InterpolateMatrixData(byte[] data)
        {
            byte leftByte = 0, rightByte = 0;
            bool hasLeftByte = false, hasRightByte = false;
            int columnCount = 0;
            int rowCount = 0; 
            int diff = 0, intVal; //temp vars
            int notesCnt = 0;

            // double interp
            // (first)space the array with known values ever other position
            byte[] sparceArray = new byte[256];
            // i runs row-major, so i equals rowCount * 16 + columnCount. data is consumed in order
            // at grid positions (0,0), (0,2) … (0,14), (2,0) and so on until 64 values are placed.
            for (int i = 0; i < 256; i++)
            {
                if (rowCount % 2 == 0)
                {
                    if (columnCount % 2 == 0)
                    {
                        sparceArray[i] = data[notesCnt];
                        notesCnt++;
                    }
                    else
                    {
                        sparceArray[i] = 0;
                    }
                }
                else
                {
                    sparceArray[i] = 0;
                }

                if (columnCount == 15)
                {
                    columnCount = 0;
                    rowCount++;
                }
                else
                {
                    columnCount++;
                }
            }

            // (2nd) horizontal interpolation
            columnCount = 0;
            rowCount = 0;
            for (int i = 0; i < 256; i++)
            {
                // interpolate left-right on even rows
                if ((rowCount % 2 == 0) && (columnCount % 2 == 0)) // even
                {
                    // The two flags form a sliding pair along the row. Column 0 seeds leftByte,
                    // and each later even column becomes rightByte, fills the odd column just
                    // before it, then becomes the next leftByte.
                    if (!hasLeftByte)
                    {
                        leftByte = sparceArray[i];
                        hasLeftByte = true;
                    }
                    else if (hasLeftByte && !hasRightByte)
                    {
                        rightByte = sparceArray[i];
                        hasRightByte = true;
                    }

                    if (hasLeftByte & hasRightByte && columnCount < 16)
                    {
                        // inject the data 
                        diff = Convert.ToInt32(rightByte) - Convert.ToInt32(leftByte);
                        // Left 10 and right 20 give diff 10 and 15. Left 10 and right 21 give 21 -
                        // 5 = 16. Left 20 and right 11 give diff -9, -9/2 = -4, and 15.
                        intVal = Convert.ToInt32(rightByte) - (diff / 2);
                        if (intVal < 0) intVal = 0;
                        else if (intVal > 255) intVal = 255;
                        // i - 1 is the odd column between the pair, since the right byte sits at
                        // the current even column.
                        sparceArray[i - 1] = Convert.ToByte(intVal);
                        leftByte = rightByte;
                        hasRightByte = false;
                    }
                }
                // Column 15 has no known right neighbour. The flags are cleared on every row so
                // the pairing restarts at the next row's column 0.
                if (columnCount == 15) // reset counter and extrapolate the last column
                {
                    hasLeftByte = false;
                    hasRightByte = false;
                    columnCount = 0;

                    if (rowCount % 2 == 0)
                    {
                        leftByte = sparceArray[(i - 2)];
                        rightByte = sparceArray[(i - 1)];
                        diff = Convert.ToInt32(rightByte) - Convert.ToInt32(leftByte);
                        // Continues the slope of columns 13 and 14. 30 and 40 give 50, 240 and 250
                        // give 260 clamped to 255, and 20 and 10 give 0.
                        intVal = Convert.ToInt32(rightByte) + diff;
                        if (intVal < 0) intVal = 0;
                        else if (intVal > 255) intVal = 255;
                        sparceArray[i] = Convert.ToByte(intVal);
                    }

                    rowCount++;
                }
                else
                {
                    columnCount++;
                }
            }

            // (3rd) vertical interpolation
            // now fill in the vertical entries
            columnCount = 0;
            rowCount = 0;
            // All even rows are complete before this pass, and odd rows are filled in ascending
            // order. Each odd row therefore sees full rows above and below, including their
            // interpolated and extrapolated columns.
            for (int i = 0; i < 256; i++)
            {
                if (rowCount % 2 == 1)
                {
                    if (rowCount == 15)
                    {
                        // Row 15 has no row below, so it continues the slope from row 13, already
                        // filled earlier in this pass, through row 14. 60 and 70 give 80.
                        leftByte = sparceArray[i - 32];
                        rightByte = sparceArray[i - 16];
                        diff = Convert.ToInt32(rightByte) - Convert.ToInt32(leftByte);
                        intVal = Convert.ToInt32(rightByte) + diff;
                        if (intVal < 0) intVal = 0;
                        else if (intVal > 255) intVal = 255;
                        sparceArray[i] = Convert.ToByte(intVal);
                    }
                    else
                    {
                        // Rows 1–13 take the midpoint of the rows directly above and below, with
                        // the same rounding toward the lower row.
                        leftByte = sparceArray[i -16];
                        rightByte = sparceArray[i + 16];
                        diff = Convert.ToInt32(rightByte) - Convert.ToInt32(leftByte);
                        intVal = Convert.ToInt32(rightByte) - (diff / 2);
                        if (intVal < 0) intVal = 0;
                        else if (intVal > 255) intVal = 255;
                        sparceArray[i] = Convert.ToByte(intVal);
                    }
                }

                if (columnCount == 15)
                {
                    columnCount = 0;
                    rowCount++;
                }
                else
                {
                    columnCount++;
                }
            }
            return sparceArray;
        }

        /// <summary>
        /// Toggles the tune options panel: a size of 0 expands to 175, and any other size collapses
        /// to 0.
        /// </summary>
        private void tuneMenu_Tapped(object sender, EventArgs e)
        {
            try
            {
                // BindingContext must be a BaseViewModel, otherwise the cast throws and the error
                // is reported.
                BaseViewModel content = (BaseViewModel)this.BindingContext;

                if (content.GraphTuneOptionsSize == 0)
                {
                    //expand
                    content.GraphTuneOptionsSize = 175;
                }
                else
                {
                    //collapse
                    content.GraphTuneOptionsSize = 0;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void graphFocusLineComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each change of focused line rebinds the chart. The tune handlers read the focused
            // index fresh on every tap.
            BindDataGraph();
        }

        private void matrixSizeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any change of matrix size rebuilds the page, with no try/catch around the call.
            buildPage();
        }

        private void rpmIncrementNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                // Changes raised before loadCompleted is set update neither the setup data nor the
                // device.
                if (this.loadCompleted)
                {
                    // Stores the value in hundreds: 500 becomes 5. Convert.ToInt32 rounds halves
                    // to even, so 250 becomes 2 and 350 becomes 4. The resolution is stored before
                    // the byte conversion, so a result above 255 still updates SetupTableData
                    // while Convert.ToByte throws and the write is skipped.
                    App.SharedConnectedDevice.SetupTableData.FuelMatrixRPMResolution = Convert.ToInt32((this.rpmIncrementNumericUpDown.Value) / 100.0);
                    // Sends 230, 113 and the resolution byte as three separate values through
                    // ThreePartWriteCallback.
                    this.ThreePartWriteCallback.Invoke(230, 113, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.FuelMatrixRPMResolution));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void fuelOffsetNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (this.loadCompleted)
                {
                    if (this.loadCompleted)
                    {
                        // Stores the offset in tenths: 1.5 becomes 15, and 2.25 becomes 22 because
                        // 22.5 rounds to even. A negative value, or one whose tenths round past
                        // 255, makes Convert.ToByte throw after FuelOffset is already set. Only
                        // the write is skipped in that case.
                        App.SharedConnectedDevice.SetupTableData.FuelOffset = Convert.ToInt32(fuelOffsetNumericUpDown.Value * 10);
                        // Sends 230, 123 and the offset byte through ThreePartWriteCallback.
                        this.ThreePartWriteCallback.Invoke(230, 123, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.FuelOffset));
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
