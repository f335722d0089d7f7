/*
 * Raises one chosen point of the gear shift profile chart by one, then stores the new value in the
 * shared setup data and passes it to ThreePartWrite. The text of tunePointPicker's selected item
 * picks one of twelve tune points: five on the downshift curve, five on the upshift curve and two
 * on the lockup curve. A point may rise only while it stays at or below the next point of its own
 * curve, or at or below EngineMaxRPM when it is the last tuned point, so no point can move past
 * the one after it. selectedGearNo then picks which of ten gear data objects in
 * App.SharedConnectedDevice.SetupTableData receives the value, and which pair of numbers goes to
 * ThreePartWrite. The chart lists, the shared table data and selectedGearNo are all read or
 * changed in place, and any exception ends in a single alert.
 */
using System;
using System.Collections.Generic;
using MyApp.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs
{
    public partial class GearShiftProfileGraphPage : ContentPage
    {
        /// <summary>
        /// Every case runs the same four steps in this order. It tests the guard, raises the
        /// point's X by one and assigns the list back to its series. Then, for gears 1 to 10 only,
        /// it sets one int field on that gear's data and calls ThreePartWrite with two fixed
        /// numbers and the new value. A tap that fails the guard, or picker text that matches no
        /// case, changes nothing and shows nothing.
        /// </summary>
        private void tuneRight_Tapped(object sender, EventArgs e)
        {
            // Every exception in this handler ends up in the catch below, which shows an alert.
            // Steps that already ran are not undone.
            // A chart point that was already incremented stays incremented, and a stored table
            // field stays set even if the device write after it throws.
            try
            {
                // Each cast requires the series ItemsSource to be a List<ChartDataPoint>. Any
                // other source type throws InvalidCastException, which the catch reports. Series
                // 0 holds the downshift curve, series 1 the upshift curve and series 2 the lockup
                // curve. The indices used below assume at least seven downshift points, seven
                // upshift points and two lockup points. Shorter lists throw
                // ArgumentOutOfRangeException and the tap only shows the alert.
                List<ChartDataPoint> downData = (List<ChartDataPoint>)chart.Series[0].ItemsSource;
                // Series 1 is cast before the switch even when a downshift or lockup point is
                // chosen. A series 1 source of any other type therefore makes every tune point
                // fail, not only the upshift ones.
                List<ChartDataPoint> upData = (List<ChartDataPoint>)chart.Series[1].ItemsSource;
                // The same applies to series 2. The lockup list is indexed only at 0 and 1, and
                // unlike the other two curves neither of its points is copied into a neighbour.
                List<ChartDataPoint> lockupData = (List<ChartDataPoint>)chart.Series[2].ItemsSource;

                // Tune Right Button Pressed
                string tunePoint = tunePointPicker.SelectedItem.ToString();

                // adjust the RPM value for the desired tune point
                switch (tunePoint)
                {
                    // C# string switches compare with ordinal, case-sensitive equality, so each
                    // label must match the picker item's ToString text exactly, spaces and hyphen
                    // included. Text matching no label skips the whole switch. With no selection,
                    // SelectedItem is null and the ToString call above throws, which leads to the
                    // alert.
                    case "Downshift - Low":
                        // Point 1 may rise only while it stays at or below point 2, so it can meet
                        // point 2 but never pass it. Trace: with downData[1].X = 1500 and
                        // downData[2].X = 1501, the test 1501 <= 1501 holds and point 1 becomes
                        // 1501. The next tap tests 1502 <= 1501, which fails, so nothing moves
                        // until point 2 is raised.
                        if (downData[1].X + 1 <= downData[2].X)
                        {
                            // Setting X through the list indexer changes the stored element
                            // itself, because ChartDataPoint is a class. The List object that
                            // series 0 still holds therefore already carries the raised value.
                            downData[1].X = downData[1].X + 1;
                            // Point 0 takes point 1's new X, so the two are equal after every Low
                            // tap. No case in this handler guards or tunes downshift point 0 on
                            // its own.
                            downData[0].X = downData[1].X;
                            // This is the same List instance that was read from ItemsSource at the
                            // top; no new list is built.
                            chart.Series[0].ItemsSource = downData;

                            // Only gears 1 to 10 have a branch. For any other selectedGearNo the
                            // chart point has already moved and been assigned back, but no table
                            // field is set and ThreePartWrite is not called.
                            if (selectedGearNo == 1)
                            {
                                // The table field and the write both take Convert.ToInt32 of the
                                // same X, so the stored value and the sent value match. If X held
                                // a number outside the int range, Convert.ToInt32 would throw
                                // OverflowException and the tap would end in the alert.
                                App.SharedConnectedDevice.SetupTableData.Gear1Data.DLR = Convert.ToInt32(downData[1].X);
                                // The two fixed arguments follow one pattern in every case. The
                                // first is 233 for gears 1 to 4, 234 for gears 5 to 8 and 235 for
                                // gears 9 and 10. The second is the tune point's gear 1 number
                                // plus 64 for each step within that group of four. For Downshift -
                                // Low the gear 1 number is 0, so gear 7 sends 234 and 0 + 128 =
                                // 128.
                                ThreePartWrite(233, 0, Convert.ToInt32(downData[1].X));
                            }
                            else if (selectedGearNo == 2)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear2Data.DLR = Convert.ToInt32(downData[1].X);
                                // Gear 2 is one step into the first group: 233 and 0 + 64.
                                ThreePartWrite(233, 64, Convert.ToInt32(downData[1].X));
                            }
                            else if (selectedGearNo == 3)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear3Data.DLR = Convert.ToInt32(downData[1].X);
                                // Gear 3 is two steps in: 233 and 0 + 128.
                                ThreePartWrite(233, 128, Convert.ToInt32(downData[1].X));
                            }
                            else if (selectedGearNo == 4)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear4Data.DLR = Convert.ToInt32(downData[1].X);
                                // Gear 4 closes the first group with 0 + 192.
                                ThreePartWrite(233, 192, Convert.ToInt32(downData[1].X));
                            }
                            else if (selectedGearNo == 5)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear5Data.DLR = Convert.ToInt32(downData[1].X);
                                // Gear 5 opens the second group, so the first argument moves to
                                // 234 and the offset restarts at 0.
                                ThreePartWrite(234, 0, Convert.ToInt32(downData[1].X));
                            }
                            else if (selectedGearNo == 6)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear6Data.DLR = Convert.ToInt32(downData[1].X);
                                // Gear 6 sends 234 and 64.
                                ThreePartWrite(234, 64, Convert.ToInt32(downData[1].X));
                            }
                            else if (selectedGearNo == 7)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear7Data.DLR = Convert.ToInt32(downData[1].X);
                                ThreePartWrite(234, 128, Convert.ToInt32(downData[1].X));
                            }
                            else if (selectedGearNo == 8)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear8Data.DLR = Convert.ToInt32(downData[1].X);
                                // Gear 8 closes the second group: 234 and 192.
                                ThreePartWrite(234, 192, Convert.ToInt32(downData[1].X));
                            }
                            else if (selectedGearNo == 9)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear9Data.DLR = Convert.ToInt32(downData[1].X);
                                // Gear 9 opens the third group with 235 and 0. Only gears 9 and 10
                                // use 235, so in this handler it is never paired with a second
                                // argument of 128 or more.
                                ThreePartWrite(235, 0, Convert.ToInt32(downData[1].X));
                            }
                            else if (selectedGearNo == 10)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear10Data.DLR = Convert.ToInt32(downData[1].X);
                                // Gear 10 is the highest gear handled: 235 and 0 + 64.
                                ThreePartWrite(235, 64, Convert.ToInt32(downData[1].X));
                            }
                        }
                        // A failed guard also reaches this break, so a point already at its limit
                        // leaves the chart, the table data and the device as they were.
                        break;

                    // Moves downshift point 2. It is an inner point, so unlike the Low case no
                    // neighbouring point copies it.
                    case "Downshift - Low/Medium":
                        // Only the upper neighbour is checked, because raising point 2 can only
                        // widen its gap to point 1. With point 2 at 2200 and point 3 at 2200, the
                        // test 2201 <= 2200 fails and the tap is ignored.
                        if (downData[2].X + 1 <= downData[3].X)
                        {
                            downData[2].X = downData[2].X + 1;
                            chart.Series[0].ItemsSource = downData;

                            // The gear chain here has the same shape as in the Low case; only the
                            // field name and the gear 1 number differ.
                            if (selectedGearNo == 1)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear1Data.DLMR = Convert.ToInt32(downData[2].X);
                                // For this tune point the gear 1 number is 29. By the pattern,
                                // gear 4 sends 29 + 192 = 221 and gear 6 sends 234 with 29 + 64 =
                                // 93.
                                ThreePartWrite(233, 29, Convert.ToInt32(downData[2].X));
                            }
                            else if (selectedGearNo == 2)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear2Data.DLMR = Convert.ToInt32(downData[2].X);
                                ThreePartWrite(233, 93, Convert.ToInt32(downData[2].X));
                            }
                            else if (selectedGearNo == 3)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear3Data.DLMR = Convert.ToInt32(downData[2].X);
                                ThreePartWrite(233, 157, Convert.ToInt32(downData[2].X));
                            }
                            else if (selectedGearNo == 4)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear4Data.DLMR = Convert.ToInt32(downData[2].X);
                                ThreePartWrite(233, 221, Convert.ToInt32(downData[2].X));
                            }
                            else if (selectedGearNo == 5)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear5Data.DLMR = Convert.ToInt32(downData[2].X);
                                // Gear 5 sends 234 and 29, since the offset restarts for the
                                // second group.
                                ThreePartWrite(234, 29, Convert.ToInt32(downData[2].X));
                            }
                            else if (selectedGearNo == 6)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear6Data.DLMR = Convert.ToInt32(downData[2].X);
                                ThreePartWrite(234, 93, Convert.ToInt32(downData[2].X));
                            }
                            else if (selectedGearNo == 7)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear7Data.DLMR = Convert.ToInt32(downData[2].X);
                                ThreePartWrite(234, 157, Convert.ToInt32(downData[2].X));
                            }
                            else if (selectedGearNo == 8)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear8Data.DLMR = Convert.ToInt32(downData[2].X);
                                ThreePartWrite(234, 221, Convert.ToInt32(downData[2].X));
                            }
                            else if (selectedGearNo == 9)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear9Data.DLMR = Convert.ToInt32(downData[2].X);
                                // Gear 9 sends 235 and 29.
                                ThreePartWrite(235, 29, Convert.ToInt32(downData[2].X));
                            }
                            else if (selectedGearNo == 10)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear10Data.DLMR = Convert.ToInt32(downData[2].X);
                                ThreePartWrite(235, 93, Convert.ToInt32(downData[2].X));
                            }
                        }
                        break;

                    // Moves downshift point 3, the middle of the seven downshift points, which
                    // sits between point 2 below and point 4 above.
                    case "Downshift - Medium":
                        // As with the other inner points, only the point above, here point 4,
                        // bounds the move.
                        if (downData[3].X + 1 <= downData[4].X)
                        {
                            downData[3].X = downData[3].X + 1;
                            chart.Series[0].ItemsSource = downData;

                            if (selectedGearNo == 1)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear1Data.DMR = Convert.ToInt32(downData[3].X);
                                // The gear 1 number for this tune point is 1. Gear 3 sends 128 + 1
                                // = 129 and gear 8 sends 234 with 192 + 1 = 193.
                                ThreePartWrite(233, 1, Convert.ToInt32(downData[3].X));
                            }
                            else if (selectedGearNo == 2)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear2Data.DMR = Convert.ToInt32(downData[3].X);
                                ThreePartWrite(233, 65, Convert.ToInt32(downData[3].X));
                            }
                            else if (selectedGearNo == 3)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear3Data.DMR = Convert.ToInt32(downData[3].X);
                                ThreePartWrite(233, 129, Convert.ToInt32(downData[3].X));
                            }
                            else if (selectedGearNo == 4)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear4Data.DMR = Convert.ToInt32(downData[3].X);
                                ThreePartWrite(233, 193, Convert.ToInt32(downData[3].X));
                            }
                            else if (selectedGearNo == 5)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear5Data.DMR = Convert.ToInt32(downData[3].X);
                                ThreePartWrite(234, 1, Convert.ToInt32(downData[3].X));
                            }
                            else if (selectedGearNo == 6)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear6Data.DMR = Convert.ToInt32(downData[3].X);
                                ThreePartWrite(234, 65, Convert.ToInt32(downData[3].X));
                            }
                            else if (selectedGearNo == 7)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear7Data.DMR = Convert.ToInt32(downData[3].X);
                                ThreePartWrite(234, 129, Convert.ToInt32(downData[3].X));
                            }
                            else if (selectedGearNo == 8)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear8Data.DMR = Convert.ToInt32(downData[3].X);
                                ThreePartWrite(234, 193, Convert.ToInt32(downData[3].X));
                            }
                            else if (selectedGearNo == 9)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear9Data.DMR = Convert.ToInt32(downData[3].X);
                                ThreePartWrite(235, 1, Convert.ToInt32(downData[3].X));
                            }
                            else if (selectedGearNo == 10)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear10Data.DMR = Convert.ToInt32(downData[3].X);
                                ThreePartWrite(235, 65, Convert.ToInt32(downData[3].X));
                            }
                        }
                        break;

                    // Moves downshift point 4, the last inner point. Its upper bound is point 5,
                    // the point that Downshift - High tunes.
                    case "Downshift - Medium/High":
                        // Trace: with point 4 at 3000 and point 5 at 3400, the test 3001 <= 3400
                        // passes and point 4 becomes 3001.
                        if (downData[4].X + 1 <= downData[5].X)
                        {
                            downData[4].X = downData[4].X + 1;
                            chart.Series[0].ItemsSource = downData;

                            if (selectedGearNo == 1)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear1Data.DMHR = Convert.ToInt32(downData[4].X);
                                // The gear 1 number is 31. Gear 2 sends 31 + 64 = 95 and gear 9
                                // sends 235 with 31.
                                ThreePartWrite(233, 31, Convert.ToInt32(downData[4].X));
                            }
                            else if (selectedGearNo == 2)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear2Data.DMHR = Convert.ToInt32(downData[4].X);
                                ThreePartWrite(233, 95, Convert.ToInt32(downData[4].X));
                            }
                            else if (selectedGearNo == 3)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear3Data.DMHR = Convert.ToInt32(downData[4].X);
                                ThreePartWrite(233, 159, Convert.ToInt32(downData[4].X));
                            }
                            else if (selectedGearNo == 4)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear4Data.DMHR = Convert.ToInt32(downData[4].X);
                                ThreePartWrite(233, 223, Convert.ToInt32(downData[4].X));
                            }
                            else if (selectedGearNo == 5)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear5Data.DMHR = Convert.ToInt32(downData[4].X);
                                ThreePartWrite(234, 31, Convert.ToInt32(downData[4].X));
                            }
                            else if (selectedGearNo == 6)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear6Data.DMHR = Convert.ToInt32(downData[4].X);
                                ThreePartWrite(234, 95, Convert.ToInt32(downData[4].X));
                            }
                            else if (selectedGearNo == 7)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear7Data.DMHR = Convert.ToInt32(downData[4].X);
                                ThreePartWrite(234, 159, Convert.ToInt32(downData[4].X));
                            }
                            else if (selectedGearNo == 8)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear8Data.DMHR = Convert.ToInt32(downData[4].X);
                                ThreePartWrite(234, 223, Convert.ToInt32(downData[4].X));
                            }
                            else if (selectedGearNo == 9)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear9Data.DMHR = Convert.ToInt32(downData[4].X);
                                ThreePartWrite(235, 31, Convert.ToInt32(downData[4].X));
                            }
                            else if (selectedGearNo == 10)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear10Data.DMHR = Convert.ToInt32(downData[4].X);
                                ThreePartWrite(235, 95, Convert.ToInt32(downData[4].X));
                            }
                        }
                        break;

                    // Moves downshift point 5, the last tuned downshift point, which has no tuned
                    // point above it.
                    case "Downshift - High":
                        // The cap here is EngineMaxRPM from the shared table data rather than a
                        // neighbouring point, and it is read on each tap. With EngineMaxRPM = 6000
                        // and point 5 at 5999, one tap moves it to 6000. The next tap tests 6001
                        // <= 6000 and does nothing.
                        if (downData[5].X + 1 <= App.SharedConnectedDevice.SetupTableData.EngineMaxRPM)
                        {
                            downData[5].X = downData[5].X + 1;
                            // Point 6 copies point 5, just as point 0 copies point 1 at the low
                            // end, so the last two downshift points stay equal.
                            downData[6].X = downData[5].X;
                            chart.Series[0].ItemsSource = downData;

                            if (selectedGearNo == 1)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear1Data.DHR = Convert.ToInt32(downData[5].X);
                                // The gear 1 number is 3. Gear 4 sends 192 + 3 = 195 and gear 10
                                // sends 235 with 64 + 3 = 67.
                                ThreePartWrite(233, 3, Convert.ToInt32(downData[5].X));
                            }
                            else if (selectedGearNo == 2)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear2Data.DHR = Convert.ToInt32(downData[5].X);
                                ThreePartWrite(233, 67, Convert.ToInt32(downData[5].X));
                            }
                            else if (selectedGearNo == 3)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear3Data.DHR = Convert.ToInt32(downData[5].X);
                                ThreePartWrite(233, 131, Convert.ToInt32(downData[5].X));
                            }
                            else if (selectedGearNo == 4)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear4Data.DHR = Convert.ToInt32(downData[5].X);
                                ThreePartWrite(233, 195, Convert.ToInt32(downData[5].X));
                            }
                            else if (selectedGearNo == 5)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear5Data.DHR = Convert.ToInt32(downData[5].X);
                                ThreePartWrite(234, 3, Convert.ToInt32(downData[5].X));
                            }
                            else if (selectedGearNo == 6)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear6Data.DHR = Convert.ToInt32(downData[5].X);
                                ThreePartWrite(234, 67, Convert.ToInt32(downData[5].X));
                            }
                            else if (selectedGearNo == 7)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear7Data.DHR = Convert.ToInt32(downData[5].X);
                                ThreePartWrite(234, 131, Convert.ToInt32(downData[5].X));
                            }
                            else if (selectedGearNo == 8)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear8Data.DHR = Convert.ToInt32(downData[5].X);
                                ThreePartWrite(234, 195, Convert.ToInt32(downData[5].X));
                            }
                            else if (selectedGearNo == 9)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear9Data.DHR = Convert.ToInt32(downData[5].X);
                                ThreePartWrite(235, 3, Convert.ToInt32(downData[5].X));
                            }
                            else if (selectedGearNo == 10)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear10Data.DHR = Convert.ToInt32(downData[5].X);
                                ThreePartWrite(235, 67, Convert.ToInt32(downData[5].X));
                            }
                        }
                        break;

                    // The upshift cases repeat the downshift steps on upData and series 1, with
                    // their own table fields and numbers.
                    case "Upshift - Low":
                        // The guards compare points only within upData. This handler does not keep
                        // upshift and downshift points in any order relative to each other.
                        if (upData[1].X + 1 <= upData[2].X)
                        {
                            upData[1].X = upData[1].X + 1;
                            // Upshift point 0 mirrors point 1, matching the downshift Low case.
                            upData[0].X = upData[1].X;
                            // The list goes back to series 1, the series it was read from.
                            chart.Series[1].ItemsSource = upData;

                            if (selectedGearNo == 1)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear1Data.ULR = Convert.ToInt32(upData[1].X);
                                // The gear 1 number is 6. Gear 2 sends 64 + 6 = 70 and gear 5
                                // sends 234 with 6.
                                ThreePartWrite(233, 6, Convert.ToInt32(upData[1].X));
                            }
                            else if (selectedGearNo == 2)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear2Data.ULR = Convert.ToInt32(upData[1].X);
                                ThreePartWrite(233, 70, Convert.ToInt32(upData[1].X));
                            }
                            else if (selectedGearNo == 3)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear3Data.ULR = Convert.ToInt32(upData[1].X);
                                ThreePartWrite(233, 134, Convert.ToInt32(upData[1].X));
                            }
                            else if (selectedGearNo == 4)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear4Data.ULR = Convert.ToInt32(upData[1].X);
                                ThreePartWrite(233, 198, Convert.ToInt32(upData[1].X));
                            }
                            else if (selectedGearNo == 5)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear5Data.ULR = Convert.ToInt32(upData[1].X);
                                ThreePartWrite(234, 6, Convert.ToInt32(upData[1].X));
                            }
                            else if (selectedGearNo == 6)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear6Data.ULR = Convert.ToInt32(upData[1].X);
                                ThreePartWrite(234, 70, Convert.ToInt32(upData[1].X));
                            }
                            else if (selectedGearNo == 7)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear7Data.ULR = Convert.ToInt32(upData[1].X);
                                ThreePartWrite(234, 134, Convert.ToInt32(upData[1].X));
                            }
                            else if (selectedGearNo == 8)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear8Data.ULR = Convert.ToInt32(upData[1].X);
                                ThreePartWrite(234, 198, Convert.ToInt32(upData[1].X));
                            }
                            else if (selectedGearNo == 9)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear9Data.ULR = Convert.ToInt32(upData[1].X);
                                ThreePartWrite(235, 6, Convert.ToInt32(upData[1].X));
                            }
                            else if (selectedGearNo == 10)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear10Data.ULR = Convert.ToInt32(upData[1].X);
                                ThreePartWrite(235, 70, Convert.ToInt32(upData[1].X));
                            }
                        }
                        break;

                    // Moves inner upshift point 2.
                    case "Upshift - Low/Medium":
                        // The only bound is upshift point 3. With point 2 at 1800 and point 3 at
                        // 1802, two taps bring it to 1802 and a third tap is ignored.
                        if (upData[2].X + 1 <= upData[3].X)
                        {
                            upData[2].X = upData[2].X + 1;
                            chart.Series[1].ItemsSource = upData;

                            if (selectedGearNo == 1)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear1Data.ULMR = Convert.ToInt32(upData[2].X);
                                // The gear 1 number is 35. Gear 3 sends 128 + 35 = 163 and gear 8
                                // sends 234 with 192 + 35 = 227.
                                ThreePartWrite(233, 35, Convert.ToInt32(upData[2].X));
                            }
                            else if (selectedGearNo == 2)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear2Data.ULMR = Convert.ToInt32(upData[2].X);
                                ThreePartWrite(233, 99, Convert.ToInt32(upData[2].X));
                            }
                            else if (selectedGearNo == 3)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear3Data.ULMR = Convert.ToInt32(upData[2].X);
                                ThreePartWrite(233, 163, Convert.ToInt32(upData[2].X));
                            }
                            else if (selectedGearNo == 4)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear4Data.ULMR = Convert.ToInt32(upData[2].X);
                                ThreePartWrite(233, 227, Convert.ToInt32(upData[2].X));
                            }
                            else if (selectedGearNo == 5)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear5Data.ULMR = Convert.ToInt32(upData[2].X);
                                ThreePartWrite(234, 35, Convert.ToInt32(upData[2].X));
                            }
                            else if (selectedGearNo == 6)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear6Data.ULMR = Convert.ToInt32(upData[2].X);
                                ThreePartWrite(234, 99, Convert.ToInt32(upData[2].X));
                            }
                            else if (selectedGearNo == 7)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear7Data.ULMR = Convert.ToInt32(upData[2].X);
                                ThreePartWrite(234, 163, Convert.ToInt32(upData[2].X));
                            }
                            else if (selectedGearNo == 8)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear8Data.ULMR = Convert.ToInt32(upData[2].X);
                                ThreePartWrite(234, 227, Convert.ToInt32(upData[2].X));
                            }
                            else if (selectedGearNo == 9)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear9Data.ULMR = Convert.ToInt32(upData[2].X);
                                ThreePartWrite(235, 35, Convert.ToInt32(upData[2].X));
                            }
                            else if (selectedGearNo == 10)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear10Data.ULMR = Convert.ToInt32(upData[2].X);
                                ThreePartWrite(235, 99, Convert.ToInt32(upData[2].X));
                            }
                        }
                        break;

                    // Moves the middle upshift point, point 3.
                    case "Upshift - Medium":
                        // The upper bound is upshift point 4.
                        if (upData[3].X + 1 <= upData[4].X)
                        {
                            upData[3].X = upData[3].X + 1;
                            chart.Series[1].ItemsSource = upData;

                            if (selectedGearNo == 1)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear1Data.UMR = Convert.ToInt32(upData[3].X);
                                // The gear 1 number is 7. Gear 4 sends 192 + 7 = 199 and gear 10
                                // sends 235 with 64 + 7 = 71.
                                ThreePartWrite(233, 7, Convert.ToInt32(upData[3].X));
                            }
                            else if (selectedGearNo == 2)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear2Data.UMR = Convert.ToInt32(upData[3].X);
                                ThreePartWrite(233, 71, Convert.ToInt32(upData[3].X));
                            }
                            else if (selectedGearNo == 3)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear3Data.UMR = Convert.ToInt32(upData[3].X);
                                ThreePartWrite(233, 135, Convert.ToInt32(upData[3].X));
                            }
                            else if (selectedGearNo == 4)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear4Data.UMR = Convert.ToInt32(upData[3].X);
                                ThreePartWrite(233, 199, Convert.ToInt32(upData[3].X));
                            }
                            else if (selectedGearNo == 5)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear5Data.UMR = Convert.ToInt32(upData[3].X);
                                ThreePartWrite(234, 7, Convert.ToInt32(upData[3].X));
                            }
                            else if (selectedGearNo == 6)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear6Data.UMR = Convert.ToInt32(upData[3].X);
                                ThreePartWrite(234, 71, Convert.ToInt32(upData[3].X));
                            }
                            else if (selectedGearNo == 7)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear7Data.UMR = Convert.ToInt32(upData[3].X);
                                ThreePartWrite(234, 135, Convert.ToInt32(upData[3].X));
                            }
                            else if (selectedGearNo == 8)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear8Data.UMR = Convert.ToInt32(upData[3].X);
                                ThreePartWrite(234, 199, Convert.ToInt32(upData[3].X));
                            }
                            else if (selectedGearNo == 9)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear9Data.UMR = Convert.ToInt32(upData[3].X);
                                ThreePartWrite(235, 7, Convert.ToInt32(upData[3].X));
                            }
                            else if (selectedGearNo == 10)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear10Data.UMR = Convert.ToInt32(upData[3].X);
                                ThreePartWrite(235, 71, Convert.ToInt32(upData[3].X));
                            }
                        }
                        break;

                    // Moves upshift point 4. Its cap is point 5, which Upshift - High tunes.
                    case "Upshift - Medium/High":
                        if (upData[4].X + 1 <= upData[5].X)
                        {
                            upData[4].X = upData[4].X + 1;
                            chart.Series[1].ItemsSource = upData;

                            if (selectedGearNo == 1)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear1Data.UMHR = Convert.ToInt32(upData[4].X);
                                // The gear 1 number is 37. Gear 4 sends 192 + 37 = 229, the
                                // largest second argument in this handler, and gear 6 sends 234
                                // with 64 + 37 = 101.
                                ThreePartWrite(233, 37, Convert.ToInt32(upData[4].X));
                            }
                            else if (selectedGearNo == 2)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear2Data.UMHR = Convert.ToInt32(upData[4].X);
                                ThreePartWrite(233, 101, Convert.ToInt32(upData[4].X));
                            }
                            else if (selectedGearNo == 3)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear3Data.UMHR = Convert.ToInt32(upData[4].X);
                                ThreePartWrite(233, 165, Convert.ToInt32(upData[4].X));
                            }
                            else if (selectedGearNo == 4)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear4Data.UMHR = Convert.ToInt32(upData[4].X);
                                ThreePartWrite(233, 229, Convert.ToInt32(upData[4].X));
                            }
                            else if (selectedGearNo == 5)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear5Data.UMHR = Convert.ToInt32(upData[4].X);
                                ThreePartWrite(234, 37, Convert.ToInt32(upData[4].X));
                            }
                            else if (selectedGearNo == 6)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear6Data.UMHR = Convert.ToInt32(upData[4].X);
                                ThreePartWrite(234, 101, Convert.ToInt32(upData[4].X));
                            }
                            else if (selectedGearNo == 7)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear7Data.UMHR = Convert.ToInt32(upData[4].X);
                                ThreePartWrite(234, 165, Convert.ToInt32(upData[4].X));
                            }
                            else if (selectedGearNo == 8)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear8Data.UMHR = Convert.ToInt32(upData[4].X);
                                ThreePartWrite(234, 229, Convert.ToInt32(upData[4].X));
                            }
                            else if (selectedGearNo == 9)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear9Data.UMHR = Convert.ToInt32(upData[4].X);
                                ThreePartWrite(235, 37, Convert.ToInt32(upData[4].X));
                            }
                            else if (selectedGearNo == 10)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear10Data.UMHR = Convert.ToInt32(upData[4].X);
                                ThreePartWrite(235, 101, Convert.ToInt32(upData[4].X));
                            }
                        }
                        break;

                    // Moves upshift point 5, the last tuned upshift point.
                    case "Upshift - High":
                        // The cap is the same EngineMaxRPM as in Downshift - High, so both high
                        // shift points share one ceiling.
                        if (upData[5].X + 1 <= App.SharedConnectedDevice.SetupTableData.EngineMaxRPM)
                        {
                            upData[5].X = upData[5].X + 1;
                            // Upshift point 6 mirrors point 5, as in the downshift High case.
                            upData[6].X = upData[5].X;
                            chart.Series[1].ItemsSource = upData;

                            if (selectedGearNo == 1)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear1Data.UHR = Convert.ToInt32(upData[5].X);
                                // The gear 1 number is 9. Gear 3 sends 128 + 9 = 137 and gear 9
                                // sends 235 with 9.
                                ThreePartWrite(233, 9, Convert.ToInt32(upData[5].X));
                            }
                            else if (selectedGearNo == 2)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear2Data.UHR = Convert.ToInt32(upData[5].X);
                                ThreePartWrite(233, 73, Convert.ToInt32(upData[5].X));
                            }
                            else if (selectedGearNo == 3)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear3Data.UHR = Convert.ToInt32(upData[5].X);
                                ThreePartWrite(233, 137, Convert.ToInt32(upData[5].X));
                            }
                            else if (selectedGearNo == 4)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear4Data.UHR = Convert.ToInt32(upData[5].X);
                                ThreePartWrite(233, 201, Convert.ToInt32(upData[5].X));
                            }
                            else if (selectedGearNo == 5)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear5Data.UHR = Convert.ToInt32(upData[5].X);
                                ThreePartWrite(234, 9, Convert.ToInt32(upData[5].X));
                            }
                            else if (selectedGearNo == 6)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear6Data.UHR = Convert.ToInt32(upData[5].X);
                                ThreePartWrite(234, 73, Convert.ToInt32(upData[5].X));
                            }
                            else if (selectedGearNo == 7)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear7Data.UHR = Convert.ToInt32(upData[5].X);
                                ThreePartWrite(234, 137, Convert.ToInt32(upData[5].X));
                            }
                            else if (selectedGearNo == 8)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear8Data.UHR = Convert.ToInt32(upData[5].X);
                                ThreePartWrite(234, 201, Convert.ToInt32(upData[5].X));
                            }
                            else if (selectedGearNo == 9)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear9Data.UHR = Convert.ToInt32(upData[5].X);
                                ThreePartWrite(235, 9, Convert.ToInt32(upData[5].X));
                            }
                            else if (selectedGearNo == 10)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear10Data.UHR = Convert.ToInt32(upData[5].X);
                                ThreePartWrite(235, 73, Convert.ToInt32(upData[5].X));
                            }
                        }
                        break;

                    // Moves lockupData[0]. The lockup list has no end copies, so index 0 is itself
                    // the tuned point.
                    case "Lockup - Low":
                        // The low lockup point can reach the high one but not pass it. With both
                        // at 1400, the test 1401 <= 1400 fails.
                        if (lockupData[0].X + 1 <= lockupData[1].X)
                        {
                            lockupData[0].X = lockupData[0].X + 1;
                            // The list goes back to series 2.
                            chart.Series[2].ItemsSource = lockupData;

                            if (selectedGearNo == 1)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear1Data.LL = Convert.ToInt32(lockupData[0].X);
                                // The gear 1 number is 13. Gear 2 sends 64 + 13 = 77 and gear 7
                                // sends 234 with 128 + 13 = 141.
                                ThreePartWrite(233, 13, Convert.ToInt32(lockupData[0].X));
                            }
                            else if (selectedGearNo == 2)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear2Data.LL = Convert.ToInt32(lockupData[0].X);
                                ThreePartWrite(233, 77, Convert.ToInt32(lockupData[0].X));
                            }
                            else if (selectedGearNo == 3)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear3Data.LL = Convert.ToInt32(lockupData[0].X);
                                ThreePartWrite(233, 141, Convert.ToInt32(lockupData[0].X));
                            }
                            else if (selectedGearNo == 4)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear4Data.LL = Convert.ToInt32(lockupData[0].X);
                                ThreePartWrite(233, 205, Convert.ToInt32(lockupData[0].X));
                            }
                            else if (selectedGearNo == 5)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear5Data.LL = Convert.ToInt32(lockupData[0].X);
                                ThreePartWrite(234, 13, Convert.ToInt32(lockupData[0].X));
                            }
                            else if (selectedGearNo == 6)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear6Data.LL = Convert.ToInt32(lockupData[0].X);
                                ThreePartWrite(234, 77, Convert.ToInt32(lockupData[0].X));
                            }
                            else if (selectedGearNo == 7)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear7Data.LL = Convert.ToInt32(lockupData[0].X);
                                ThreePartWrite(234, 141, Convert.ToInt32(lockupData[0].X));
                            }
                            else if (selectedGearNo == 8)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear8Data.LL = Convert.ToInt32(lockupData[0].X);
                                ThreePartWrite(234, 205, Convert.ToInt32(lockupData[0].X));
                            }
                            else if (selectedGearNo == 9)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear9Data.LL = Convert.ToInt32(lockupData[0].X);
                                ThreePartWrite(235, 13, Convert.ToInt32(lockupData[0].X));
                            }
                            else if (selectedGearNo == 10)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear10Data.LL = Convert.ToInt32(lockupData[0].X);
                                ThreePartWrite(235, 77, Convert.ToInt32(lockupData[0].X));
                            }
                        }
                        break;

                    // Moves lockupData[1], the upper lockup point.
                    case "Lockup - High":
                        // The cap is EngineMaxRPM, as for the other high points. Nothing here ties
                        // the lockup points to either shift curve.
                        if (lockupData[1].X + 1 <= App.SharedConnectedDevice.SetupTableData.EngineMaxRPM)
                        {
                            // No neighbour is copied, since index 1 is the last lockup point.
                            lockupData[1].X = lockupData[1].X + 1;
                            chart.Series[2].ItemsSource = lockupData;

                            if (selectedGearNo == 1)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear1Data.LHR = Convert.ToInt32(lockupData[1].X);
                                // The gear 1 number is 14, one above Lockup - Low's 13. Gear 4
                                // sends 192 + 14 = 206 and gear 10 sends 235 with 64 + 14 = 78.
                                ThreePartWrite(233, 14, Convert.ToInt32(lockupData[1].X));
                            }
                            else if (selectedGearNo == 2)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear2Data.LHR = Convert.ToInt32(lockupData[1].X);
                                ThreePartWrite(233, 78, Convert.ToInt32(lockupData[1].X));
                            }
                            else if (selectedGearNo == 3)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear3Data.LHR = Convert.ToInt32(lockupData[1].X);
                                ThreePartWrite(233, 142, Convert.ToInt32(lockupData[1].X));
                            }
                            else if (selectedGearNo == 4)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear4Data.LHR = Convert.ToInt32(lockupData[1].X);
                                ThreePartWrite(233, 206, Convert.ToInt32(lockupData[1].X));
                            }
                            else if (selectedGearNo == 5)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear5Data.LHR = Convert.ToInt32(lockupData[1].X);
                                ThreePartWrite(234, 14, Convert.ToInt32(lockupData[1].X));
                            }
                            else if (selectedGearNo == 6)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear6Data.LHR = Convert.ToInt32(lockupData[1].X);
                                ThreePartWrite(234, 78, Convert.ToInt32(lockupData[1].X));
                            }
                            else if (selectedGearNo == 7)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear7Data.LHR = Convert.ToInt32(lockupData[1].X);
                                ThreePartWrite(234, 142, Convert.ToInt32(lockupData[1].X));
                            }
                            else if (selectedGearNo == 8)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear8Data.LHR = Convert.ToInt32(lockupData[1].X);
                                ThreePartWrite(234, 206, Convert.ToInt32(lockupData[1].X));
                            }
                            else if (selectedGearNo == 9)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear9Data.LHR = Convert.ToInt32(lockupData[1].X);
                                ThreePartWrite(235, 14, Convert.ToInt32(lockupData[1].X));
                            }
                            else if (selectedGearNo == 10)
                            {
                                App.SharedConnectedDevice.SetupTableData.Gear10Data.LHR = Convert.ToInt32(lockupData[1].X);
                                ThreePartWrite(235, 78, Convert.ToInt32(lockupData[1].X));
                            }
                        }
                        // The switch has no default label, so leaving it after this last case ends
                        // the try block with no alert.
                        break;
                }
            }
            catch { DisplayAlert("Gear Profile", "Could not update Gear Profile.", "OK"); }
        }
    }
}
