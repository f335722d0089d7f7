using Infragistics.XamarinForms.Controls.Charts;
using Microsoft.AppCenter.Crashes;
using MyApp.Models;
using MyApp.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs
{
    public partial class FuelLoadGraphPage : ContentPage
    {
        /// <summary>
        /// Sends the whole selected graph to the device on a worker thread. Every point is sent,
        /// not just the one that changed.
        /// </summary>
        public async Task WriteGraphChange()
        {
            // Exceptions are reported to App Center here and never reach the awaiting caller.
            await Task.Run(() =>
            {
                try
                {
                    // Nothing is written while the device is selected for calibration reset.
                    if (App.SharedConnectedDevice.IsSelectedForCalibrationReset == false)
                    {
                        var tuningModeIndex = this.tuningModePicker.SelectedIndex;

                        byte mode1 = 0;
                        byte mode2 = 0;
                        byte mode3 = 0;

                        // Turns the tuning mode picker into three control bytes. Only mode3 goes
                        // out with micro values. The fuel graph also uses mode1 to pick the write
                        // sequence and sends mode2 as a flag. Indexes 1 and 4 differ only in
                        // mode2. The default matches index 0.
                        switch (tuningModeIndex)
                        {
                            case 0: // current only
                                mode1 = 1;
                                mode2 = 0;
                                mode3 = 0;
                                break;
                            case 1: // all
                                mode1 = 0;
                                mode2 = 0;
                                mode3 = 1;
                                break;
                            case 2:
                                mode1 = 1;
                                mode2 = 0;
                                mode3 = 1;
                                break;
                            case 3:
                                mode1 = 2;
                                mode2 = 0;
                                mode3 = 1;
                                break;
                            case 4: // = all
                                mode1 = 0;
                                mode2 = 1;
                                mode3 = 1;
                                break;
                            default:
                                mode1 = 1;
                                mode2 = 0;
                                mode3 = 0;
                                break;
                        }


                        // Series 0 is the micro graph and series 1 the fuel graph. The fueling
                        // image's LimeGreen background is the only record of which one is
                        // selected. Series 2 to 6 hold the split-fuel markers SF1 to SF5. Series 7
                        // is the cursor line, and its first point's X is the cursor position.
                        int graphSelected = 0;

                        if (this.fuelingImage.BackgroundColor == Color.LimeGreen)
                        {
                            graphSelected = 1;
                        }

                        var selectedGraphPoints = ((List<ChartDataPoint>)chart.Series[graphSelected].ItemsSource);

                        uint discoValue = 0;
                        int pointsWritten = 0;

                        for (int i = 0; i < selectedGraphPoints.Count; i++)
                        {

                            var point = selectedGraphPoints[i];

                            if (graphSelected == 0)
                            {

                                // Convert.ToInt32 rounds halves to even, so 12.5 gives 12. The
                                // byte cast keeps only the low 8 bits, so 256 becomes 0 and 511
                                // becomes 255.
                                var value = (byte)((Convert.ToInt32(selectedGraphPoints[i].Y)));

                                // A value of 255 after the cast is never written, and that point
                                // is skipped.
                                if (value != 255)
                                {

                                    if (App.SharedConnectedDevice.SDCard == false)
                                    {
                                        // The address byte is 18 plus the point index, and the
                                        // byte cast wraps past index 237.
                                        this.ThreePartWriteCallback.Invoke((Byte)(18 + i), mode3, value);
                                    }
                                    else
                                    {
                                        uint newAddress = (uint)(18 + i);

                                        // With an SD card the 24-bit address goes out first,
                                        // lowest byte first. The value follows in a separate write
                                        // tagged 0xE6.
                                        this.ThreePartWriteCallback.Invoke((byte)(newAddress & 0xFF), (byte)((newAddress >> 8) & 0xFF), (byte)((newAddress >> 16) & 0xFF));
                                        this.ThreePartWriteCallback.Invoke((byte)0xE6, mode3, value);
                                    }
                                }

                            }
                            else
                            {
                                byte fuelValue = (byte)(Convert.ToInt32(selectedGraphPoints[i].Y));
                                byte[] fuelBytes = Converters.RPMConvertBackFourBytes(fuelValue);
                                // X is scaled by 525 / 100, then by 10, then rounded. X = 2.0
                                // gives 10.5, then 105. Math.Round on a decimal rounds halves to
                                // even, so 52.5 becomes 52.
                                decimal doubleValue = (Convert.ToDecimal(point.X) * Convert.ToDecimal(525)) / Convert.ToDecimal(100);

                                var result = Convert.ToInt32(Math.Round(doubleValue * 10, 0));

                                // mode1 is 1 for picker index 0, index 2 and the default. mode2 is
                                // 0 in all of those, so the OR below leaves fuelBytes[0]
                                // unchanged.
                                if (mode1 == 1)
                                {
                                    this.ThreePartWriteCallback.Invoke((byte)(240 + fuelBytes[3]), (byte)fuelBytes[2], (byte)(fuelBytes[0] | mode2));
                                    // The rounded X value goes high byte first.
                                    this.ThreePartWriteCallback.Invoke((byte)232, (byte)((result >> 8) & 0xFF), (byte)(result & 0xFF));
                                    this.ThreePartWriteCallback.Invoke((byte)235, (byte)fuelBytes[1], (byte)mode3);
                                }
                                else if (mode1 == 0 && mode2 == 0)
                                {
                                    // Only "all" mode (picker index 1, the one case where mode1
                                    // and mode2 are both 0) sends points from index 50 onward
                                    // through this grouping path. discoValue holds the result that
                                    // started the current group, and pointsWritten counts the
                                    // points sent since that group started.
                                    if (i > 49)
                                    {
                                        // A point starts a new group when its X is 0 or when its
                                        // rounded X value differs from the one that started the
                                        // current group. Otherwise it is sent as part of the
                                        // current group.
                                        if (point.X == 0 || discoValue != result)
                                        {
                                            // The zero write that closes the previous group goes
                                            // out only when X is 0, a group with a nonzero value
                                            // exists, and that value is neither 65534 nor equal to
                                            // the current result.
                                            if ((point.X == 0 && discoValue != 0) && discoValue != 65534 && discoValue != result)
                                            {
                                                // The address reduces to 50 plus (i / 50) times
                                                // pointsWritten. At i = 60 with 3 points written it
                                                // is 53.
                                                this.ThreePartWriteCallback.Invoke((Byte)(50 + (((i / 50) - 1) * pointsWritten + pointsWritten)), 0, 0);
                                            }

                                            // Integer division truncates, so a result of 105 gives
                                            // 10500 / 655 = 16.
                                            uint scaled = (uint)(result * 100 / 655);
                                            // The header byte is 50 plus (i / 50) minus 1, so
                                            // every index from 50 to 99 shares byte 50. The scaled
                                            // value goes high byte first.
                                            this.ThreePartWriteCallback.Invoke((byte)((50 + ((i / 50) - 1)) & 0xFF), (byte)((scaled >> 8) & 0xFF), (byte)(scaled & 0xFF));
                                            pointsWritten = 0;
                                            int pointsLeft = (int)discoValue / 50 == 0 ? 50 - i : 50 - (i % 50);
                                            // The pointsWritten check caps this loop at 50 point
                                            // writes per group.
                                            for (int j = (int)discoValue; j <= result; j = j + pointsLeft)
                                            {
                                                if (pointsWritten < 50)
                                                {
                                                    pointsWritten++;
                                                    this.ThreePartWriteCallback.Invoke((byte)(241 + fuelBytes[3]), (byte)fuelBytes[2], (byte)(fuelBytes[0]));

                                                    this.ThreePartWriteCallback.Invoke((byte)230, (byte)(18 + i), mode3);
                                                }
                                            }

                                            // Later points with the same result join this group
                                            // instead of starting another.
                                            discoValue = (uint)result;
                                        }
                                        else
                                        {
                                            pointsWritten++;
                                            this.ThreePartWriteCallback.Invoke((byte)(241 + fuelBytes[3]), (byte)fuelBytes[2], (byte)(fuelBytes[0]));

                                            this.ThreePartWriteCallback.Invoke((byte)230, (byte)(18 + i), mode3);
                                        }
                                    }
                                    else
                                    {
                                        this.ThreePartWriteCallback.Invoke((byte)(241 + fuelBytes[3]), (byte)fuelBytes[2], (byte)(fuelBytes[0]));

                                        this.ThreePartWriteCallback.Invoke((byte)230, (byte)(18 + i), mode3);
                                    }
                                }
                                else
                                {
                                    this.ThreePartWriteCallback.Invoke((byte)(241 + fuelBytes[3]), (byte)fuelBytes[2], (byte)(fuelBytes[0]));
                                    this.ThreePartWriteCallback.Invoke((byte)230, (byte)(18 + i), mode3);
                                }
                            }

                        }

                        // Sent once after all points, and only when the device has an SD card.
                        if (App.SharedConnectedDevice.SDCard != false)
                        {
                            this.ThreePartWriteCallback.Invoke((byte)230, 0, 0);
                        }

                    }

                }
                catch (Exception ex)
                {
            Crashes.TrackError(ex);
                }
            });
        }

        public void SetGraphInfoLabel()
        {
            try
            {
                int graphSelected = 0;

                if (this.fuelingImage.BackgroundColor == Color.LimeGreen)
                {
                    graphSelected = 1;
                }

                var selectedGraphPoints = ((List<ChartDataPoint>)chart.Series[graphSelected].ItemsSource);

                var adjustmentPoints = ((List<ChartDataPoint>)this.chart.Series[7].ItemsSource);

                // Picks the first point at or right of the cursor. If the cursor lies past the
                // last point, First throws, the error is tracked and the label keeps its old text.
                var selectedMapPoint = selectedGraphPoints.First(x => x.X >= adjustmentPoints[0].X);

                this.infoLabel.Text = "Map: " + Math.Round(selectedMapPoint.X, 2) + " Bar; Milliseconds: " + Math.Round(selectedMapPoint.Y, 1);
            }
            catch(Exception exception)
            {
            Crashes.TrackError(exception);
            }

        }

        /// <summary>
        /// Raises the selected graph by the current step according to the tuning mode, refreshes
        /// the label, then sends the whole graph.
        /// </summary>
        private async void tuneUp_Tapped(object sender, EventArgs e)
        {
            try
            {
                int graphSelected = 0;

                if (this.fuelingImage.BackgroundColor == Color.LimeGreen)
                {
                    graphSelected = 1;
                }

                var selectedGraphPoints = ((List<ChartDataPoint>)chart.Series[graphSelected].ItemsSource);

                var MAPPoint = ((List<ChartDataPoint>)chart.Series[7].ItemsSource)[0].X;

                var maxValue = ((NumericYAxis)this.chart.Axes[1]).MaximumValue;

                double tune = 1;

                // The step size lives only in the icon. This compares against the text a file
                // image source gives for the decimal-decrease icon, so renaming that file makes
                // every step 1.
                if (this.incrementModeImage.Source.ToString() == "File: icon_decimaldecrease.png")
                {
                    tune = Convert.ToDouble(0.1);
                }

                var index = this.tuningModePicker.SelectedIndex;

                // Index 0 acts on the point at the cursor, index 1 on all points, index 2 on
                // points at or left of the cursor and index 3 on points at or right of it. Each
                // result is clamped to the Y axis maximum. Index 4 copies the cursor point's value
                // to every point without adding the step, so up and down behave the same there.
                switch (index)
                {
                    case 0: // current only
                        foreach (var point in selectedGraphPoints)
                        {
                            // This is an exact double comparison. tuneLeft and tuneRight set the
                            // cursor X from a graph point's X, so it matches. If no point matches,
                            // nothing changes.
                            if (point.X == MAPPoint)
                            {
                                if ((point.Y + tune) <= maxValue)
                                {
                                    point.Y += tune;
                                }
                                else
                                {
                                    point.Y = maxValue;
                                }
                                break;
                            }
                        }

                        break;
                    case 1: // all
                        foreach (var point in selectedGraphPoints)
                        {
                            if (point.Y + tune <= maxValue)
                            {
                                point.Y += tune;
                            }
                            else
                            {
                                point.Y = maxValue;
                            }
                        }

                        break;
                    case 2:
                        foreach (var point in selectedGraphPoints)
                        {
                            if (point.X <= MAPPoint)
                            {
                                if ((point.Y + tune) <= maxValue)
                                {
                                    point.Y += tune;
                                }
                                else
                                {
                                    point.Y = maxValue;
                                }
                            }
                        }

                        break;
                    case 3:
                        foreach (var point in selectedGraphPoints)
                        {
                            if (point.X >= MAPPoint)
                            {
                                if ((point.Y + tune) <= maxValue)
                                {
                                    point.Y += tune;
                                }
                                else
                                {
                                    point.Y = maxValue;
                                }
                            }
                        }

                        break;
                    case 4: // = all
                        foreach (var point in selectedGraphPoints)
                        {
                            if (point.X == MAPPoint)
                            {
                                foreach (var selectedPoint in selectedGraphPoints)
                                    selectedPoint.Y = point.Y;
                                break;
                            }
                        }

                        break;
                }


                this.chart.Series[graphSelected].ItemsSource = selectedGraphPoints;

                // The label is refreshed before the device writes, so it shows the new value while
                // they run.
                this.SetGraphInfoLabel();

                await this.WriteGraphChange();

            }
            catch (Exception ex)
            {
            Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Mirrors tuneUp_Tapped, clamping at the Y axis minimum instead of the maximum. Index 4 is
        /// identical in both.
        /// </summary>
        private async void tuneDown_Tapped(object sender, EventArgs e)
        {
            try
            {
                int graphSelected = 0;

                if (this.fuelingImage.BackgroundColor == Color.LimeGreen)
                {
                    graphSelected = 1;
                }

                var selectedGraphPoints = ((List<ChartDataPoint>)chart.Series[graphSelected].ItemsSource);

                var MAPPoint = ((List<ChartDataPoint>)chart.Series[7].ItemsSource)[0].X;

                var minValue = ((NumericYAxis)this.chart.Axes[1]).MinimumValue;

                double tune = 1;

                if (this.incrementModeImage.Source.ToString() == "File: icon_decimaldecrease.png")
                {
                    tune = Convert.ToDouble(0.1);
                }

                var index = this.tuningModePicker.SelectedIndex;

                switch (index)
                {
                    case 0: // current only
                        foreach (var point in selectedGraphPoints)
                        {
                            if (point.X == MAPPoint)
                            {
                                if ((point.Y - tune) >= minValue)
                                {
                                    point.Y -= tune;
                                }
                                else
                                {
                                    point.Y = minValue;
                                }
                                break;
                            }
                        }

                        break;
                    case 1: // all
                        foreach (var point in selectedGraphPoints)
                        {
                            if (point.Y - tune >= minValue)
                            {
                                point.Y -= tune;
                            }
                            else
                            {
                                point.Y = minValue;
                            }
                        }

                        break;
                    case 2:
                        foreach (var point in selectedGraphPoints)
                        {
                            if (point.X <= MAPPoint)
                            {
                                if ((point.Y - tune) >= minValue)
                                {
                                    point.Y -= tune;
                                }
                                else
                                {
                                    point.Y = minValue;
                                }
                            }
                        }

                        break;
                    case 3:
                        foreach (var point in selectedGraphPoints)
                        {
                            if (point.X >= MAPPoint)
                            {
                                if ((point.Y - tune) >= minValue)
                                {
                                    point.Y -= tune;
                                }
                                else
                                {
                                    point.Y = minValue;
                                }
                            }
                        }

                        break;
                    case 4: // = all
                        foreach (var point in selectedGraphPoints)
                        {
                            if (point.X == MAPPoint)
                            {
                                foreach (var selectedPoint in selectedGraphPoints)
                                    selectedPoint.Y = point.Y;
                                break;
                            }
                        }


                        break;
                }

                this.chart.Series[graphSelected].ItemsSource = selectedGraphPoints;

                this.SetGraphInfoLabel();

                await this.WriteGraphChange();

            }
            catch (Exception ex)
            {
            Crashes.TrackError(ex);
            }
        }

        private void tuneLeft_Tapped(object sender, EventArgs e)
        {
            try
            {
                int graphSelected = 0;

                if (this.fuelingImage.BackgroundColor == Color.LimeGreen)
                {
                    graphSelected = 1;
                }

                var selectedAdjustmentGraphPoints = new List<ChartDataPoint>();

                var selectedGraphPoints = ((List<ChartDataPoint>)chart.Series[graphSelected].ItemsSource);

                var adjustmentPoints = ((List<ChartDataPoint>)this.chart.Series[7].ItemsSource);

                // Find returns null when no point sits exactly at the cursor X. IndexOf(null) is
                // then -1, and the cursor stays where it is.
                var pointMAP = selectedGraphPoints.Find(p => p.X == adjustmentPoints[0].X);

                var tableIndex = selectedGraphPoints.IndexOf(pointMAP);

                // The cursor cannot move left of the first point. It is redrawn as a vertical line
                // from the Y axis minimum to the maximum. Moving the cursor sends nothing to the
                // device.
                if (tableIndex >= 1)
                {
                    selectedAdjustmentGraphPoints.Add(new ChartDataPoint(selectedGraphPoints[tableIndex - 1].X, ((NumericYAxis)this.chart.Axes[1]).MinimumValue));
                    selectedAdjustmentGraphPoints.Add(new ChartDataPoint(selectedGraphPoints[tableIndex - 1].X, ((NumericYAxis)this.chart.Axes[1]).MaximumValue));

                    this.chart.Series[7].ItemsSource = selectedAdjustmentGraphPoints;

                    this.SetGraphInfoLabel();
                }
            }
            catch (Exception ex)
            {
            Crashes.TrackError(ex);
            }
        }

        private void tuneRight_Tapped(object sender, EventArgs e)
        {
            try
            {
                int graphSelected = 0;

                if (this.fuelingImage.BackgroundColor == Color.LimeGreen)
                {
                    graphSelected = 1;
                }

                var selectedAdjustmentGraphPoints = new List<ChartDataPoint>();

                var selectedGraphPoints = ((List<ChartDataPoint>)chart.Series[graphSelected].ItemsSource);

                var adjustmentPoints = ((List<ChartDataPoint>)this.chart.Series[7].ItemsSource);

                var pointMAP = selectedGraphPoints.Find(p => p.X == adjustmentPoints[0].X);

                var tableIndex = selectedGraphPoints.IndexOf(pointMAP);

                // At the last point the cursor stays. If no point matched the cursor, the index is
                // -1 and the cursor jumps to the first point.
                if (tableIndex < selectedGraphPoints.Count - 1)
                {
                    selectedAdjustmentGraphPoints.Add(new ChartDataPoint(selectedGraphPoints[tableIndex + 1].X, ((NumericYAxis)this.chart.Axes[1]).MinimumValue));
                    selectedAdjustmentGraphPoints.Add(new ChartDataPoint(selectedGraphPoints[tableIndex + 1].X, ((NumericYAxis)this.chart.Axes[1]).MaximumValue));

                    this.chart.Series[7].ItemsSource = selectedAdjustmentGraphPoints;

                    this.SetGraphInfoLabel();
                }
            }
            catch (Exception ex)
            {
            Crashes.TrackError(ex);
            }
        }

        private void showHideImage_Tapped(object sender, EventArgs e)
        {
            try
            {
                // BindingContext must be a BaseViewModel. Otherwise the cast throws and is
                // tracked, and nothing changes.
                var viewModel = (BaseViewModel)BindingContext;

                if (this.showHideImage.BackgroundColor == Color.Transparent)
                {
                    this.showHideImage.BackgroundColor = Color.LimeGreen;
                    viewModel.ShowAllGraphLines = true;
                }
                else
                {
                    this.showHideImage.BackgroundColor = Color.Transparent;
                    viewModel.ShowAllGraphLines = false;
                }

                this.BindGraph();
            }
            catch (Exception ex)
            {
            Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Levels the whole selected graph to the value at the cursor, the same as mode index 4 in
        /// tuneUp and tuneDown, then sends it.
        /// </summary>
        private async void initialiseGraph_Tapped(object sender, EventArgs e)
        {
            try
            {
                int graphSelected = 0;

                if (this.fuelingImage.BackgroundColor == Color.LimeGreen)
                {
                    graphSelected = 1;
                }

                var selectedGraphPoints = ((List<ChartDataPoint>)chart.Series[graphSelected].ItemsSource);

                var MAPPoint = ((List<ChartDataPoint>)chart.Series[7].ItemsSource)[0].X;

                foreach (var point in selectedGraphPoints)
                {
                    if (point.X == MAPPoint)
                    {
                        foreach (var selectedPoint in selectedGraphPoints)
                            selectedPoint.Y = point.Y;
                        break;
                    }
                }

                this.chart.Series[graphSelected].ItemsSource = selectedGraphPoints;


                this.SetGraphInfoLabel();

                await this.WriteGraphChange();

            }
            catch (Exception ex)
            {
            Crashes.TrackError(ex);
            }
        }

        private void microImage_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Tapping the graph that is already selected does nothing. Switching clears the
                // other image's highlight, so the two highlights stay exclusive.
                if (this.microImage.BackgroundColor == Color.Transparent)
                {
                    this.fuelingImage.BackgroundColor = Color.Transparent;
                    this.microImage.BackgroundColor = Color.LimeGreen;

                    this.BindGraph();
                }

            }
            catch (Exception ex)
            {
            Crashes.TrackError(ex);
            }
        }

        private void fuelingImage_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (this.fuelingImage.BackgroundColor == Color.Transparent)
                {
                    this.fuelingImage.BackgroundColor = Color.LimeGreen;
                    this.microImage.BackgroundColor = Color.Transparent;

                    this.BindGraph();
                }

            }
            catch (Exception ex)
            {
            Crashes.TrackError(ex);
            }
        }

        private void incrementMode_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The icon is the step state. The decimal-decrease icon means steps of 0.1 in
                // tuneUp and tuneDown, and the other icon means steps of 1.
                if (this.incrementModeImage.Source.ToString() == "File: icon_decimaldecrease.png")
                {
                    this.incrementModeImage.Source = ImageSource.FromFile("icon_decimalincrease.png");
                }
                else
                {
                    this.incrementModeImage.Source = ImageSource.FromFile("icon_decimaldecrease.png");
                }

            }
            catch (Exception ex)
            {
            Crashes.TrackError(ex);
            }
        }

        private void tuneSplitFuelLeft_Tapped(object sender, EventArgs e)
        {
            try
            {
                int mainGraphSelected = 0;

                if (this.fuelingImage.BackgroundColor == Color.LimeGreen)
                {
                    mainGraphSelected = 1;
                }

                // The step is a quarter of the spacing between the first two points of the
                // selected graph. The X axis interval is used only when that graph has no points.
                double increment = ((NumericXAxis)this.chart.Axes[0]).Interval;

                if (((List<ChartDataPoint>)this.chart.Series[mainGraphSelected].ItemsSource).Count > 0)
                {
                    increment = ((List<ChartDataPoint>)this.chart.Series[mainGraphSelected].ItemsSource)[1].X - ((List<ChartDataPoint>)this.chart.Series[mainGraphSelected].ItemsSource)[0].X;
                }

                increment = increment / 4;

                double selectedPoint1 = 0;
                double selectedPoint2 = 0;
                double selectedPoint3 = 0;
                double selectedPoint4 = 0;
                double selectedPoint5 = 0;

                var selectedFuelPoint = new List<ChartDataPoint>();

                // Split-fuel markers only move left here, and each stops at the one before it: SF1
                // at the X axis minimum, SF2 at SF1, and so on. An existing SF1 to SF5 order is
                // therefore kept.
                switch (this.splitFuelPicker.SelectedIndex)
                {

                    case 0: // SF1
                        selectedPoint1 = ((List<ChartDataPoint>)this.chart.Series[2].ItemsSource)[0].X;

                        if ((selectedPoint1 - increment) > ((NumericXAxis)this.chart.Axes[0]).MinimumValue)
                        {
                            selectedPoint1 -= increment;
                        }
                        else
                        {
                            selectedPoint1 = ((NumericXAxis)this.chart.Axes[0]).MinimumValue;
                        }


                        selectedFuelPoint.Add(new ChartDataPoint(selectedPoint1, 0));
                        // Each marker is a vertical line from Y 0 to 20.
                        selectedFuelPoint.Add(new ChartDataPoint(selectedPoint1, 20));

                        // The marker moves before the device value is computed. A failure there,
                        // such as a MapScale of 0, leaves the marker moved but nothing written.
                        this.chart.Series[2].ItemsSource = selectedFuelPoint;

                        // Stored as X times 255 over MapScale, times 10, rounded with halves to
                        // even. X = 2 with MapScale 250 gives 2.04, then 20.
                        App.SharedConnectedDevice.SetupTableData.FirstSplitFuel = Convert.ToInt32(Math.Round((Convert.ToDecimal(Convert.ToDecimal(selectedPoint1) * Convert.ToDecimal(255)) / Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.MapScale))* 10, 0));

                        // Each split point has its own second byte: 93, 40, 57, 41 and 96 for SF1
                        // to SF5. The byte cast sends only the low 8 bits of the stored value.
                        this.ThreePartWriteCallback.Invoke(230, 93, (Byte)App.SharedConnectedDevice.SetupTableData.FirstSplitFuel);

                        break;
                    case 1: // SF2

                        selectedPoint2 = ((List<ChartDataPoint>)this.chart.Series[3].ItemsSource)[0].X;
                        // SF2 is bounded by SF1's current X.
                        selectedPoint1 = ((List<ChartDataPoint>)this.chart.Series[2].ItemsSource)[0].X;

                        if ((selectedPoint2 - increment) > selectedPoint1)
                        {
                            selectedPoint2 -= increment;
                        }
                        else
                        {
                            selectedPoint2 = selectedPoint1;
                        }

                        selectedFuelPoint.Add(new ChartDataPoint(selectedPoint2, 0));
                        selectedFuelPoint.Add(new ChartDataPoint(selectedPoint2, 20));

                        this.chart.Series[3].ItemsSource = selectedFuelPoint;


                        App.SharedConnectedDevice.SetupTableData.SecondSplitFuel = Convert.ToInt32(Math.Round((Convert.ToDecimal(Convert.ToDecimal(selectedPoint2) * Convert.ToDecimal(255)) / Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.MapScale))* 10, 0));

                        this.ThreePartWriteCallback.Invoke(230, 40, (Byte)App.SharedConnectedDevice.SetupTableData.SecondSplitFuel);

                        break;
                    case 2: // SF3

                        selectedPoint3 = ((List<ChartDataPoint>)this.chart.Series[4].ItemsSource)[0].X;
                        selectedPoint2 = ((List<ChartDataPoint>)this.chart.Series[3].ItemsSource)[0].X;

                        if ((selectedPoint3 - increment) > selectedPoint2)
                        {
                            selectedPoint3 -= increment;
                        }
                        else
                        {
                            selectedPoint3 = selectedPoint2;
                        }

                        selectedFuelPoint.Add(new ChartDataPoint(selectedPoint3, 0));
                        selectedFuelPoint.Add(new ChartDataPoint(selectedPoint3, 20));

                        this.chart.Series[4].ItemsSource = selectedFuelPoint;

                        App.SharedConnectedDevice.SetupTableData.ThirdSplitFuel = Convert.ToInt32(Math.Round((Convert.ToDecimal(Convert.ToDecimal(selectedPoint3) * Convert.ToDecimal(255)) / Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.MapScale))* 10, 0));

                        this.ThreePartWriteCallback.Invoke(230, 57, (Byte)App.SharedConnectedDevice.SetupTableData.ThirdSplitFuel);


                        break;
                    case 3: // SF4

                        selectedPoint4 = ((List<ChartDataPoint>)this.chart.Series[5].ItemsSource)[0].X;
                        selectedPoint3 = ((List<ChartDataPoint>)this.chart.Series[4].ItemsSource)[0].X;

                        if ((selectedPoint4 - increment) > selectedPoint3)
                        {
                            selectedPoint4 -= increment;
                        }
                        else
                        {
                            selectedPoint4 = selectedPoint3;
                        }

                        selectedFuelPoint.Add(new ChartDataPoint(selectedPoint4, 0));
                        selectedFuelPoint.Add(new ChartDataPoint(selectedPoint4, 20));

                        this.chart.Series[5].ItemsSource = selectedFuelPoint;

                        App.SharedConnectedDevice.SetupTableData.FourthSplitFuel = Convert.ToInt32(Math.Round((Convert.ToDecimal(Convert.ToDecimal(selectedPoint4) * Convert.ToDecimal(255)) / Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.MapScale))* 10, 0));

                        this.ThreePartWriteCallback.Invoke(230, 41, (Byte)App.SharedConnectedDevice.SetupTableData.FourthSplitFuel);


                        break;
                    case 4: // SF5
                        selectedPoint5 = ((List<ChartDataPoint>)this.chart.Series[6].ItemsSource)[0].X;
                        selectedPoint4 = ((List<ChartDataPoint>)this.chart.Series[5].ItemsSource)[0].X;

                        if ((selectedPoint5 - increment) > selectedPoint4)
                        {
                            selectedPoint5 -= increment;
                        }
                        else
                        {
                            selectedPoint5 = selectedPoint4;
                        }

                        selectedFuelPoint.Add(new ChartDataPoint(selectedPoint5, 0));
                        selectedFuelPoint.Add(new ChartDataPoint(selectedPoint5, 20));

                        this.chart.Series[6].ItemsSource = selectedFuelPoint;

                        App.SharedConnectedDevice.SetupTableData.FifthSplitFuel = Convert.ToInt32(Math.Round((Convert.ToDecimal(Convert.ToDecimal(selectedPoint5) * Convert.ToDecimal(255)) / Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.MapScale))* 10, 0));

                        this.ThreePartWriteCallback.Invoke(230, 96, (Byte)App.SharedConnectedDevice.SetupTableData.FifthSplitFuel);

                        break;

                }

            }
            catch (Exception ex)
            {
            Crashes.TrackError(ex);
            }

        }
    }
}
