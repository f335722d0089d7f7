// Members of another version of FuelLoadGraphPage, moved out of FuelLoadGraphPage.xaml.cs: they use members that exist
// nowhere here (a per-point three-part protocol with SD-card addressing and a calibration-reset flag). The built class replaces them; this file stays out of the build (see the README).
namespace MyApp.Views.Graphs
{
    public partial class FuelLoadGraphPage
    {
        /// <summary>
        /// Sends the selected chart series to the device one point at a time through
        /// ThreePartWriteCallback, three bytes per call, on a thread-pool thread.
        /// </summary>
        public async Task WriteGraphChange()
        {
            await Task.Run(() =>
            {
                try
                {
                    // While the device is selected for calibration reset, nothing is sent.
                    if (App.SharedConnectedDevice.IsSelectedForCalibrationReset == false)
                    {
                        var tuningModeIndex = this.tuningModePicker.SelectedIndex;

                        byte mode1 = 0;
                        byte mode2 = 0;
                        byte mode3 = 0;

                        // Turns the picker index into three flags. mode1 chooses the write path
                        // for series 1, mode2 is OR-ed into a low byte, and mode3 is sent as a
                        // trailing byte. Index 0 and any unknown index both give (1,0,0).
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


                        int graphSelected = 0;

                        // A LimeGreen fuelingImage selects series 1; otherwise series 0 is sent.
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

                                // Y is rounded to an int and only its low 8 bits are kept.
                                var value = (byte)((Convert.ToInt32(selectedGraphPoints[i].Y)));

                                // Points whose value is 255 are not sent.
                                if (value != 255)
                                {

                                    if (App.SharedConnectedDevice.SDCard == false)
                                    {
                                        // Without an SD card, one triple is sent per point, for
                                        // example {21, mode3, value} for i = 3.
                                        this.ThreePartWriteCallback.Invoke((Byte)(18 + i), mode3, value);
                                    }
                                    else
                                    {
                                        uint newAddress = (uint)(18 + i);

                                        // With an SD card, the address 18 + i is sent first as
                                        // three bytes from low to high, then a {0xE6, mode3,
                                        // value} triple.
                                        this.ThreePartWriteCallback.Invoke((byte)(newAddress & 0xFF), (byte)((newAddress >> 8) & 0xFF), (byte)((newAddress >> 16) & 0xFF));
                                        this.ThreePartWriteCallback.Invoke((byte)0xE6, mode3, value);
                                    }
                                }

                            }
                            else
                            {
                                byte fuelValue = (byte)(Convert.ToInt32(selectedGraphPoints[i].Y));
                                // Only bytes 0 to 3 of the converted array are used below.
                                byte[] fuelBytes = Converters.RPMConvertBackFourBytes(fuelValue);
                                // result = round(X · 52.5); for example X = 2 gives 105. Decimal
                                // ties round to even, so X = 1 gives 52.
                                decimal doubleValue = (Convert.ToDecimal(point.X) * Convert.ToDecimal(525)) / Convert.ToDecimal(100);

                                var result = Convert.ToInt32(Math.Round(doubleValue * 10, 0));

                                if (mode1 == 1)
                                {
                                    // Path for picker indices 0 and 2: a header triple, then the
                                    // result as high and low bytes under 232, then fuelBytes[1]
                                    // and mode3 under 235.
                                    this.ThreePartWriteCallback.Invoke((byte)(240 + fuelBytes[3]), (byte)fuelBytes[2], (byte)(fuelBytes[0] | mode2));
                                    this.ThreePartWriteCallback.Invoke((byte)232, (byte)((result >> 8) & 0xFF), (byte)(result & 0xFF));
                                    this.ThreePartWriteCallback.Invoke((byte)235, (byte)fuelBytes[1], (byte)mode3);
                                }
                                else if (mode1 == 0 && mode2 == 0)
                                {
                                    // The first 50 points always send the plain pair of triples.
                                    if (i > 49)
                                    {
                                        // From index 50 on, a new block begins when X is 0 or the
                                        // result differs from discoValue, the last result
                                        // recorded.
                                        if (point.X == 0 || discoValue != result)
                                        {
                                            if ((point.X == 0 && discoValue != 0) && discoValue != 65534 && discoValue != result)
                                            {
                                                // Closes the previous block; with i = 50 and
                                                // pointsWritten p, the first byte is 50 + p.
                                                this.ThreePartWriteCallback.Invoke((Byte)(50 + (((i / 50) - 1) * pointsWritten + pointsWritten)), 0, 0);
                                            }

                                            // Integer division, for example result 1310 gives 200,
                                            // sent under the address 50 + i / 50 - 1 (50 for i =
                                            // 50).
                                            uint scaled = (uint)(result * 100 / 655);
                                            this.ThreePartWriteCallback.Invoke((byte)((50 + ((i / 50) - 1)) & 0xFF), (byte)((scaled >> 8) & 0xFF), (byte)(scaled & 0xFF));
                                            pointsWritten = 0;
                                            // When discoValue is 50 or more this is the room left
                                            // in the current 50-point block, for example i = 53
                                            // gives 47.
                                            int pointsLeft = (int)discoValue / 50 == 0 ? 50 - i : 50 - (i % 50);
                                            // Steps from the old result to the new one, repeating
                                            // this point's pair of triples but writing no more
                                            // than 50 of them.
                                            for (int j = (int)discoValue; j <= result; j = j + pointsLeft)
                                            {
                                                if (pointsWritten < 50)
                                                {
                                                    pointsWritten++;
                                                    this.ThreePartWriteCallback.Invoke((byte)(241 + fuelBytes[3]), (byte)fuelBytes[2], (byte)(fuelBytes[0]));

                                                    this.ThreePartWriteCallback.Invoke((byte)230, (byte)(18 + i), mode3);
                                                }
                                            }

                                            discoValue = (uint)result;
                                        }
                                        else
                                        {
                                            // A point with the same result as the last one adds
                                            // one pair of triples and is counted in the current
                                            // block.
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
                                    // Picker indices 3 and 4 send one pair of triples per point.
                                    this.ThreePartWriteCallback.Invoke((byte)(241 + fuelBytes[3]), (byte)fuelBytes[2], (byte)(fuelBytes[0]));
                                    this.ThreePartWriteCallback.Invoke((byte)230, (byte)(18 + i), mode3);
                                }
                            }

                        }

                        if (App.SharedConnectedDevice.SDCard != false)
                        {
                            // With an SD card, a closing {230, 0, 0} triple follows all the
                            // points.
                            this.ThreePartWriteCallback.Invoke((byte)230, 0, 0);
                        }

                    }

                }
                catch (Exception ex)
                {
            // A failure is logged to App Center; triples already sent are not undone.
            Crashes.TrackError(ex);
                }
            });
        }
    }
}
