/*
 * Lowers one tune point of the shift profile chart by one step for the gear chosen on the page.
 * The picker's label decides which series and point move. Downshift items edit points 1 to 5 of
 * the first series, upshift items edit points 1 to 5 of the second, and the lockup item edits
 * point 1 of the third. A step is taken only while the point stays at or above its lower neighbour
 * in the same series, or at or above 0 for point 1. Each accepted step changes the chart list,
 * then sets the matching field of the shared device's setup table for the selected gear, then
 * calls ThreePartWrite with two numbers chosen by tune point and gear, plus the new value.
 */
using System;
using System.Collections.Generic;
using MyApp.Models;
using Xamarin.Forms;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using MyApp.Services;
using System.Timers;
using Xamarin.CommunityToolkit.Extensions;

namespace MyApp.Views.Graphs
{
    public partial class GearShiftProfileGraphPage : ContentPage
    {
        /// <summary>
        /// Handles the tune-down tap. It reads the three series lists, picks the case from the
        /// picker label and the gear from selectedGearNo, and changes at most one point per tap, by
        /// exactly one unit.
        /// </summary>
        private void tuneDown_Tapped(object sender, EventArgs e) {
            // Any exception ends the handler with an alert. This includes no picker selection,
            // a series that is not a List<ChartDataPoint>, too few points, or a failed write. A
            // point already lowered before the failure stays lowered on the chart and in the
            // table.
            try
            {
                // The cast yields the series' own list object, so the point edits below act on the
                // data the chart already holds. Point 0 of each series is never read or changed
                // here; only points from index 1 up can be tuned.
                List<ChartDataPoint> LowData = (List<ChartDataPoint>)chart.Series[0].ItemsSource;
                // All three lists are read before the label is checked, whatever item is chosen.
                // The chart therefore needs at least three series, or every tap ends in the alert.
                List<ChartDataPoint> MedData = (List<ChartDataPoint>)chart.Series[1].ItemsSource;
                // Only point 1 of the third series is ever touched, and only by the lockup item.
                List<ChartDataPoint> HighData = (List<ChartDataPoint>)chart.Series[2].ItemsSource;


                // The selected item is turned into text, and that text picks the case. A label not
                // listed in the switch matches nothing, so the tap ends with no change to the
                // chart, the table or the device.
                string tunePoint = tunePointPicker.SelectedItem.ToString();

                // Each case keeps its series in non-decreasing order. Point k may drop only while
                // the new value stays at or above point k-1. Only the lower neighbour is checked,
                // because lowering a point can never push it above the next one. Example: with
                // points 1 to 3 at 2, 5 and 5, a tap on point 3 is refused, since 5 - 1 = 4 is
                // below 5.
                switch (tunePoint)
                {
                    // Point 1 of the first series is the lowest downshift point, so its only floor
                    // is 0. A value of 1 may step to 0, but a value of 0 stays where it is.
                    case "Downshift - Low":
                        // The test subtracts first and compares the would-be value. A refused step
                        // leaves the chart, the table field and the device all untouched, and no
                        // alert is shown.
                        if (LowData[1].Y - 1 >= 0)
                        {
                            
                    // Y is changed on the list item itself. Every gear case below reads
                    // LowData[1].Y again, so the table field and the write both get this lowered
                    // value.
                    LowData[1].Y -= 1;
                    // The series is given back the same list it was read from, and the lowered
                    // point is already in it.
                    chart.Series[0].ItemsSource = LowData;
                            // selectedGearNo picks both the gear's record in the setup table and
                            // the two numbers passed to ThreePartWrite. A value outside 1 to 10
                            // matches no case: the chart point is still lowered, but no field is
                            // set and no write is made.
                            switch (selectedGearNo)
                            {
                                // Each gear case sets the table field before the write, and both
                                // use the same converted Y. The first number is 233 for gears 1 to
                                // 4, 234 for gears 5 to 8 and 235 for gears 9 and 10. The second
                                // is this tune point's base, 5, plus 64 times the gear's place
                                // within its group of four.
                                case 1:
                                    App.SharedConnectedDevice.SetupTableData.Gear1Data.DLT = Convert.ToInt32(LowData[1].Y);
                                    ThreePartWrite(233, 5, Convert.ToInt32(LowData[1].Y));
                                    break;
                                // Gear 2 is place 1 in its group: 5 + 64 = 69, under 233.
                                case 2:
                                    App.SharedConnectedDevice.SetupTableData.Gear2Data.DLT = Convert.ToInt32(LowData[1].Y);
                                    ThreePartWrite(233, 69, Convert.ToInt32(LowData[1].Y));
                                    break;
                                // Gear 3 is place 2 in its group: 5 + 128 = 133.
                                case 3:
                                    App.SharedConnectedDevice.SetupTableData.Gear3Data.DLT = Convert.ToInt32(LowData[1].Y);
                                    ThreePartWrite(233, 133, Convert.ToInt32(LowData[1].Y));
                                    break;
                                // Gear 4 is the last of the first group: 5 + 192 = 197.
                                case 4:
                                    App.SharedConnectedDevice.SetupTableData.Gear4Data.DLT = Convert.ToInt32(LowData[1].Y);
                                    ThreePartWrite(233, 197, Convert.ToInt32(LowData[1].Y));
                                    break;
                                // Gear 5 starts the second group, so the second number drops back
                                // to the base 5 while the first becomes 234.
                                case 5:
                                    App.SharedConnectedDevice.SetupTableData.Gear5Data.DLT = Convert.ToInt32(LowData[1].Y);
                                    ThreePartWrite(234, 5, Convert.ToInt32(LowData[1].Y));
                                    break;
                                // Gears 6 to 8 repeat the 69, 133, 197 steps of gears 2 to 4, now
                                // under 234.
                                case 6:
                                    App.SharedConnectedDevice.SetupTableData.Gear6Data.DLT = Convert.ToInt32(LowData[1].Y);
                                    ThreePartWrite(234, 69, Convert.ToInt32(LowData[1].Y));
                                    break;
                                case 7:
                                    App.SharedConnectedDevice.SetupTableData.Gear7Data.DLT = Convert.ToInt32(LowData[1].Y);
                                    ThreePartWrite(234, 133, Convert.ToInt32(LowData[1].Y));
                                    break;
                                case 8:
                                    App.SharedConnectedDevice.SetupTableData.Gear8Data.DLT = Convert.ToInt32(LowData[1].Y);
                                    ThreePartWrite(234, 197, Convert.ToInt32(LowData[1].Y));
                                    break;
                                // Gears 9 and 10 make the last, half-filled group under 235, with
                                // 5 and 69 as for gears 1 and 2.
                                case 9:
                                    App.SharedConnectedDevice.SetupTableData.Gear9Data.DLT = Convert.ToInt32(LowData[1].Y);
                                    ThreePartWrite(235, 5, Convert.ToInt32(LowData[1].Y));
                                    break;
                                case 10:
                                    App.SharedConnectedDevice.SetupTableData.Gear10Data.DLT = Convert.ToInt32(LowData[1].Y);
                                    ThreePartWrite(235, 69, Convert.ToInt32(LowData[1].Y));
                                    break;
                            }
                        }
                        break;
                    // Point 2 of the first series sits between points 1 and 3. Its floor is the
                    // current value of point 1, not 0.
                    case "Downshift - Low/Medium":
                        // Example: with point 1 at 3 and point 2 at 4, the step to 3 is allowed
                        // and the two points then share a value. A further tap is refused, because
                        // 2 would fall below 3.
                        if (LowData[2].Y - 1 >= LowData[1].Y)
                        {
                     // The lowered value feeds both the DLMT field and the write in the gear case
                     // chosen below.
                     LowData[2].Y -= 1;
                    chart.Series[0].ItemsSource = LowData;
                            // This tune point's base second number is 30, rising by 64 per place
                            // within each group of four. Gear 2 gives 233 with 94, and gear 6
                            // gives 234 with 94.
                            switch (selectedGearNo) {
                                case 1:
                                    App.SharedConnectedDevice.SetupTableData.Gear1Data.DLMT = Convert.ToInt32(LowData[2].Y);
                                    ThreePartWrite(233, 30, Convert.ToInt32(LowData[2].Y));
                                    break;
                                case 2:
                                    App.SharedConnectedDevice.SetupTableData.Gear2Data.DLMT = Convert.ToInt32(LowData[2].Y);
                                    ThreePartWrite(233, 94, Convert.ToInt32(LowData[2].Y));
                                    break;
                                case 3:
                                    App.SharedConnectedDevice.SetupTableData.Gear3Data.DLMT = Convert.ToInt32(LowData[2].Y);
                                    ThreePartWrite(233, 158, Convert.ToInt32(LowData[2].Y));
                                    break;
                                // Gear 4 ends the first group: 30 + 192 = 222.
                                case 4:
                                    App.SharedConnectedDevice.SetupTableData.Gear4Data.DLMT = Convert.ToInt32(LowData[2].Y);
                                    ThreePartWrite(233, 222, Convert.ToInt32(LowData[2].Y));
                                    break;
                                case 5:
                                    App.SharedConnectedDevice.SetupTableData.Gear5Data.DLMT = Convert.ToInt32(LowData[2].Y);
                                    ThreePartWrite(234, 30, Convert.ToInt32(LowData[2].Y));
                                    break;
                                case 6:
                                    App.SharedConnectedDevice.SetupTableData.Gear6Data.DLMT = Convert.ToInt32(LowData[2].Y);
                                    ThreePartWrite(234, 94, Convert.ToInt32(LowData[2].Y));
                                    break;
                                case 7:
                                    App.SharedConnectedDevice.SetupTableData.Gear7Data.DLMT = Convert.ToInt32(LowData[2].Y);
                                    ThreePartWrite(234, 158, Convert.ToInt32(LowData[2].Y));
                                    break;
                                case 8:
                                    App.SharedConnectedDevice.SetupTableData.Gear8Data.DLMT = Convert.ToInt32(LowData[2].Y);
                                    ThreePartWrite(234, 222, Convert.ToInt32(LowData[2].Y));
                                    break;
                                case 9:
                                    App.SharedConnectedDevice.SetupTableData.Gear9Data.DLMT = Convert.ToInt32(LowData[2].Y);
                                    ThreePartWrite(235, 30, Convert.ToInt32(LowData[2].Y));
                                    break;
                                // Gear 10 is place 1 of the last group: 235 with 30 + 64 = 94.
                                case 10:
                                    App.SharedConnectedDevice.SetupTableData.Gear10Data.DLMT = Convert.ToInt32(LowData[2].Y);
                                    ThreePartWrite(235, 94, Convert.ToInt32(LowData[2].Y));
                                    break;
                            }
                        }
                        break;
                    // Point 3 of the first series is the middle downshift point. It is bounded
                    // below only by point 2.
                    case "Downshift - Medium":
                        // Example: with point 2 at 6 and point 3 at 8, one tap gives 7 and a
                        // second gives 6. A third tap is refused, since 5 is below 6.
                        if (LowData[3].Y - 1 >= LowData[2].Y)
                        {
                     // As in every case, the chart point changes only after the check has passed.
                     LowData[3].Y -= 1;
                    chart.Series[0].ItemsSource = LowData;
                            // Base second number 2 for DMT, so the sequence runs 2, 66, 130, 194
                            // under 233 and repeats under 234. The bases of the five downshift
                            // points (5, 30, 2, 32, 4) do not follow the order of the points on
                            // the chart.
                            switch (selectedGearNo) {
                                case 1:
                                    App.SharedConnectedDevice.SetupTableData.Gear1Data.DMT = Convert.ToInt32(LowData[3].Y);
                                    ThreePartWrite(233, 2, Convert.ToInt32(LowData[3].Y));
                                    break;
                                case 2:
                                    App.SharedConnectedDevice.SetupTableData.Gear2Data.DMT = Convert.ToInt32(LowData[3].Y);
                                    ThreePartWrite(233, 66, Convert.ToInt32(LowData[3].Y));
                                    break;
                                case 3:
                                    App.SharedConnectedDevice.SetupTableData.Gear3Data.DMT = Convert.ToInt32(LowData[3].Y);
                                    ThreePartWrite(233, 130, Convert.ToInt32(LowData[3].Y));
                                    break;
                                case 4:
                                    App.SharedConnectedDevice.SetupTableData.Gear4Data.DMT = Convert.ToInt32(LowData[3].Y);
                                    ThreePartWrite(233, 194, Convert.ToInt32(LowData[3].Y));
                                    break;
                                case 5:
                                    App.SharedConnectedDevice.SetupTableData.Gear5Data.DMT = Convert.ToInt32(LowData[3].Y);
                                    ThreePartWrite(234, 2, Convert.ToInt32(LowData[3].Y));
                                    break;
                                case 6:
                                    App.SharedConnectedDevice.SetupTableData.Gear6Data.DMT = Convert.ToInt32(LowData[3].Y);
                                    ThreePartWrite(234, 66, Convert.ToInt32(LowData[3].Y));
                                    break;
                                case 7:
                                    App.SharedConnectedDevice.SetupTableData.Gear7Data.DMT = Convert.ToInt32(LowData[3].Y);
                                    ThreePartWrite(234, 130, Convert.ToInt32(LowData[3].Y));
                                    break;
                                case 8:
                                    App.SharedConnectedDevice.SetupTableData.Gear8Data.DMT = Convert.ToInt32(LowData[3].Y);
                                    ThreePartWrite(234, 194, Convert.ToInt32(LowData[3].Y));
                                    break;
                                // Gear 9 restarts at base 2, under 235.
                                case 9:
                                    App.SharedConnectedDevice.SetupTableData.Gear9Data.DMT = Convert.ToInt32(LowData[3].Y);
                                    ThreePartWrite(235, 2, Convert.ToInt32(LowData[3].Y));
                                    break;
                                case 10:
                                    App.SharedConnectedDevice.SetupTableData.Gear10Data.DMT = Convert.ToInt32(LowData[3].Y);
                                    ThreePartWrite(235, 66, Convert.ToInt32(LowData[3].Y));
                                    break;
                            }
                        }
                        break;
                    // Point 4 of the first series is bounded below by point 3.
                    case "Downshift - Medium/High":
                        // Example: with point 3 at 10 and point 4 at 12, the step to 11 passes,
                        // and so does the one to 10. The next is refused.
                        if (LowData[4].Y - 1 >= LowData[3].Y)
                        {
                     // The value set here is the one stored in DMHT and passed to ThreePartWrite
                     // below.
                     LowData[4].Y -= 1;
                    chart.Series[0].ItemsSource = LowData;
                            // Base second number 32 for DMHT. Gear 4 gives 233 with 32 + 192 =
                            // 224, and gear 8 gives the same 224 under 234.
                            switch (selectedGearNo) {
                                case 1:
                                    App.SharedConnectedDevice.SetupTableData.Gear1Data.DMHT = Convert.ToInt32(LowData[4].Y);
                                    ThreePartWrite(233, 32, Convert.ToInt32(LowData[4].Y));
                                    break;
                                case 2:
                                    App.SharedConnectedDevice.SetupTableData.Gear2Data.DMHT = Convert.ToInt32(LowData[4].Y);
                                    ThreePartWrite(233, 96, Convert.ToInt32(LowData[4].Y));
                                    break;
                                case 3:
                                    App.SharedConnectedDevice.SetupTableData.Gear3Data.DMHT = Convert.ToInt32(LowData[4].Y);
                                    ThreePartWrite(233, 160, Convert.ToInt32(LowData[4].Y));
                                    break;
                                case 4:
                                    App.SharedConnectedDevice.SetupTableData.Gear4Data.DMHT = Convert.ToInt32(LowData[4].Y);
                                    ThreePartWrite(233, 224, Convert.ToInt32(LowData[4].Y));
                                    break;
                                case 5:
                                    App.SharedConnectedDevice.SetupTableData.Gear5Data.DMHT = Convert.ToInt32(LowData[4].Y);
                                    ThreePartWrite(234, 32, Convert.ToInt32(LowData[4].Y));
                                    break;
                                case 6:
                                    App.SharedConnectedDevice.SetupTableData.Gear6Data.DMHT = Convert.ToInt32(LowData[4].Y);
                                    ThreePartWrite(234, 96, Convert.ToInt32(LowData[4].Y));
                                    break;
                                case 7:
                                    App.SharedConnectedDevice.SetupTableData.Gear7Data.DMHT = Convert.ToInt32(LowData[4].Y);
                                    ThreePartWrite(234, 160, Convert.ToInt32(LowData[4].Y));
                                    break;
                                case 8:
                                    App.SharedConnectedDevice.SetupTableData.Gear8Data.DMHT = Convert.ToInt32(LowData[4].Y);
                                    ThreePartWrite(234, 224, Convert.ToInt32(LowData[4].Y));
                                    break;
                                // Gear 9 under 235 uses the bare base 32, and gear 10 uses 96.
                                case 9:
                                    App.SharedConnectedDevice.SetupTableData.Gear9Data.DMHT = Convert.ToInt32(LowData[4].Y);
                                    ThreePartWrite(235, 32, Convert.ToInt32(LowData[4].Y));
                                    break;
                                case 10:
                                    App.SharedConnectedDevice.SetupTableData.Gear10Data.DMHT = Convert.ToInt32(LowData[4].Y);
                                    ThreePartWrite(235, 96, Convert.ToInt32(LowData[4].Y));
                                    break;
                            }
                        }
                        break;
                    // Point 5 is the last downshift point. Only its lower neighbour, point 4,
                    // limits it, and no ceiling is checked when lowering.
                    case "Downshift - High":
                        // Example: with point 4 at 20 and point 5 at 21, one tap brings point 5 to
                        // 20. Any further tap is refused until point 4 is itself lowered.
                        if (LowData[5].Y - 1 >= LowData[4].Y)
                        {
                     LowData[5].Y -= 1;
                    chart.Series[0].ItemsSource = LowData;
                            // Base second number 4 for DHT. Gear 7 is place 2 of the second group,
                            // so it passes 234 with 4 + 128 = 132.
                            switch (selectedGearNo) {
                                case 1:
                                    App.SharedConnectedDevice.SetupTableData.Gear1Data.DHT = Convert.ToInt32(LowData[5].Y);
                                    ThreePartWrite(233, 4, Convert.ToInt32(LowData[5].Y));
                                    break;
                                case 2:
                                    App.SharedConnectedDevice.SetupTableData.Gear2Data.DHT = Convert.ToInt32(LowData[5].Y);
                                    ThreePartWrite(233, 68, Convert.ToInt32(LowData[5].Y));
                                    break;
                                case 3:
                                    App.SharedConnectedDevice.SetupTableData.Gear3Data.DHT = Convert.ToInt32(LowData[5].Y);
                                    ThreePartWrite(233, 132, Convert.ToInt32(LowData[5].Y));
                                    break;
                                case 4:
                                    App.SharedConnectedDevice.SetupTableData.Gear4Data.DHT = Convert.ToInt32(LowData[5].Y);
                                    ThreePartWrite(233, 196, Convert.ToInt32(LowData[5].Y));
                                    break;
                                case 5:
                                    App.SharedConnectedDevice.SetupTableData.Gear5Data.DHT = Convert.ToInt32(LowData[5].Y);
                                    ThreePartWrite(234, 4, Convert.ToInt32(LowData[5].Y));
                                    break;
                                case 6:
                                    App.SharedConnectedDevice.SetupTableData.Gear6Data.DHT = Convert.ToInt32(LowData[5].Y);
                                    ThreePartWrite(234, 68, Convert.ToInt32(LowData[5].Y));
                                    break;
                                case 7:
                                    App.SharedConnectedDevice.SetupTableData.Gear7Data.DHT = Convert.ToInt32(LowData[5].Y);
                                    ThreePartWrite(234, 132, Convert.ToInt32(LowData[5].Y));
                                    break;
                                case 8:
                                    App.SharedConnectedDevice.SetupTableData.Gear8Data.DHT = Convert.ToInt32(LowData[5].Y);
                                    ThreePartWrite(234, 196, Convert.ToInt32(LowData[5].Y));
                                    break;
                                case 9:
                                    App.SharedConnectedDevice.SetupTableData.Gear9Data.DHT = Convert.ToInt32(LowData[5].Y);
                                    ThreePartWrite(235, 4, Convert.ToInt32(LowData[5].Y));
                                    break;
                                case 10:
                                    App.SharedConnectedDevice.SetupTableData.Gear10Data.DHT = Convert.ToInt32(LowData[5].Y);
                                    ThreePartWrite(235, 68, Convert.ToInt32(LowData[5].Y));
                                    break;
                            }
                        }
                        break;
                    // Upshift items edit the second series. The checks compare only points of that
                    // series, so upshift values are never held against downshift values. Point 1
                    // again has 0 as its floor.
                    case "Upshift - Low":
                        // Example: MedData[1] at 2 steps to 1, then to 0, and then stays at 0 on
                        // further taps.
                        if (MedData[1].Y - 1 >= 0)
                        {
                     // The change goes into MedData, and the second series, not the first, is
                     // handed back its list.
                     MedData[1].Y -= 1;
                    chart.Series[1].ItemsSource = MedData;
                            // Base second number 11 for ULT, giving 11, 75, 139, 203 within each
                            // group of four gears.
                            switch (selectedGearNo)
                            {
                                case 1:
                                    App.SharedConnectedDevice.SetupTableData.Gear1Data.ULT = Convert.ToInt32(MedData[1].Y);
                                    ThreePartWrite(233, 11, Convert.ToInt32(MedData[1].Y));
                                    break;
                                case 2:
                                    App.SharedConnectedDevice.SetupTableData.Gear2Data.ULT = Convert.ToInt32(MedData[1].Y);
                                    ThreePartWrite(233, 75, Convert.ToInt32(MedData[1].Y));
                                    break;
                                case 3:
                                    App.SharedConnectedDevice.SetupTableData.Gear3Data.ULT = Convert.ToInt32(MedData[1].Y);
                                    ThreePartWrite(233, 139, Convert.ToInt32(MedData[1].Y));
                                    break;
                                case 4:
                                    App.SharedConnectedDevice.SetupTableData.Gear4Data.ULT = Convert.ToInt32(MedData[1].Y);
                                    ThreePartWrite(233, 203, Convert.ToInt32(MedData[1].Y));
                                    break;
                                case 5:
                                    App.SharedConnectedDevice.SetupTableData.Gear5Data.ULT = Convert.ToInt32(MedData[1].Y);
                                    ThreePartWrite(234, 11, Convert.ToInt32(MedData[1].Y));
                                    break;
                                case 6:
                                    App.SharedConnectedDevice.SetupTableData.Gear6Data.ULT = Convert.ToInt32(MedData[1].Y);
                                    ThreePartWrite(234, 75, Convert.ToInt32(MedData[1].Y));
                                    break;
                                case 7:
                                    App.SharedConnectedDevice.SetupTableData.Gear7Data.ULT = Convert.ToInt32(MedData[1].Y);
                                    ThreePartWrite(234, 139, Convert.ToInt32(MedData[1].Y));
                                    break;
                                case 8:
                                    App.SharedConnectedDevice.SetupTableData.Gear8Data.ULT = Convert.ToInt32(MedData[1].Y);
                                    ThreePartWrite(234, 203, Convert.ToInt32(MedData[1].Y));
                                    break;
                                case 9:
                                    App.SharedConnectedDevice.SetupTableData.Gear9Data.ULT = Convert.ToInt32(MedData[1].Y);
                                    ThreePartWrite(235, 11, Convert.ToInt32(MedData[1].Y));
                                    break;
                                case 10:
                                    App.SharedConnectedDevice.SetupTableData.Gear10Data.ULT = Convert.ToInt32(MedData[1].Y);
                                    ThreePartWrite(235, 75, Convert.ToInt32(MedData[1].Y));
                                    break;
                            }
                        }
                        break;
                    // Point 2 of the second series is bounded below by MedData[1].
                    case "Upshift - Low/Medium":
                        // Example: with MedData[1] at 4 and MedData[2] at 5, one step to 4 is
                        // allowed and the next is refused.
                        if (MedData[2].Y - 1 >= MedData[1].Y)
                        {
                     MedData[2].Y -= 1;
                    chart.Series[1].ItemsSource = MedData;
                            // Base second number 36 for ULMT. Gear 4 gives 233 with 36 + 192 =
                            // 228, and gear 9 gives 235 with 36.
                            switch (selectedGearNo) {
                                case 1:
                                    App.SharedConnectedDevice.SetupTableData.Gear1Data.ULMT = Convert.ToInt32(MedData[2].Y);
                                    ThreePartWrite(233, 36, Convert.ToInt32(MedData[2].Y));
                                    break;
                                case 2:
                                    App.SharedConnectedDevice.SetupTableData.Gear2Data.ULMT = Convert.ToInt32(MedData[2].Y);
                                    ThreePartWrite(233, 100, Convert.ToInt32(MedData[2].Y));
                                    break;
                                case 3:
                                    App.SharedConnectedDevice.SetupTableData.Gear3Data.ULMT = Convert.ToInt32(MedData[2].Y);
                                    ThreePartWrite(233, 164, Convert.ToInt32(MedData[2].Y));
                                    break;
                                case 4:
                                    App.SharedConnectedDevice.SetupTableData.Gear4Data.ULMT = Convert.ToInt32(MedData[2].Y);
                                    ThreePartWrite(233, 228, Convert.ToInt32(MedData[2].Y));
                                    break;
                                case 5:
                                    App.SharedConnectedDevice.SetupTableData.Gear5Data.ULMT = Convert.ToInt32(MedData[2].Y);
                                    ThreePartWrite(234, 36, Convert.ToInt32(MedData[2].Y));
                                    break;
                                case 6:
                                    App.SharedConnectedDevice.SetupTableData.Gear6Data.ULMT = Convert.ToInt32(MedData[2].Y);
                                    ThreePartWrite(234, 100, Convert.ToInt32(MedData[2].Y));
                                    break;
                                case 7:
                                    App.SharedConnectedDevice.SetupTableData.Gear7Data.ULMT = Convert.ToInt32(MedData[2].Y);
                                    ThreePartWrite(234, 164, Convert.ToInt32(MedData[2].Y));
                                    break;
                                case 8:
                                    App.SharedConnectedDevice.SetupTableData.Gear8Data.ULMT = Convert.ToInt32(MedData[2].Y);
                                    ThreePartWrite(234, 228, Convert.ToInt32(MedData[2].Y));
                                    break;
                                case 9:
                                    App.SharedConnectedDevice.SetupTableData.Gear9Data.ULMT = Convert.ToInt32(MedData[2].Y);
                                    ThreePartWrite(235, 36, Convert.ToInt32(MedData[2].Y));
                                    break;
                                case 10:
                                    App.SharedConnectedDevice.SetupTableData.Gear10Data.ULMT = Convert.ToInt32(MedData[2].Y);
                                    ThreePartWrite(235, 100, Convert.ToInt32(MedData[2].Y));
                                    break;
                            }
                        }
                        break;
                    // Point 3 of the second series is bounded below by MedData[2].
                    case "Upshift - Medium":
                        if (MedData[3].Y - 1 >= MedData[2].Y)
                        {
                     // The same decremented value is read back in the gear case and converted once
                     // for the field and once for the write.
                     MedData[3].Y -= 1;
                    chart.Series[1].ItemsSource = MedData;
                            // Base second number 8 for UMT. Gear 9 passes 235 with 8, and gear 10
                            // passes 235 with 72.
                            switch (selectedGearNo) {
                                case 1:
                                    App.SharedConnectedDevice.SetupTableData.Gear1Data.UMT = Convert.ToInt32(MedData[3].Y);
                                    ThreePartWrite(233, 8, Convert.ToInt32(MedData[3].Y));
                                    break;
                                case 2:
                                    App.SharedConnectedDevice.SetupTableData.Gear2Data.UMT = Convert.ToInt32(MedData[3].Y);
                                    ThreePartWrite(233, 72, Convert.ToInt32(MedData[3].Y));
                                    break;
                                case 3:
                                    App.SharedConnectedDevice.SetupTableData.Gear3Data.UMT = Convert.ToInt32(MedData[3].Y);
                                    ThreePartWrite(233, 136, Convert.ToInt32(MedData[3].Y));
                                    break;
                                case 4:
                                    App.SharedConnectedDevice.SetupTableData.Gear4Data.UMT = Convert.ToInt32(MedData[3].Y);
                                    ThreePartWrite(233, 200, Convert.ToInt32(MedData[3].Y));
                                    break;
                                case 5:
                                    App.SharedConnectedDevice.SetupTableData.Gear5Data.UMT = Convert.ToInt32(MedData[3].Y);
                                    ThreePartWrite(234, 8, Convert.ToInt32(MedData[3].Y));
                                    break;
                                case 6:
                                    App.SharedConnectedDevice.SetupTableData.Gear6Data.UMT = Convert.ToInt32(MedData[3].Y);
                                    ThreePartWrite(234, 72, Convert.ToInt32(MedData[3].Y));
                                    break;
                                case 7:
                                    App.SharedConnectedDevice.SetupTableData.Gear7Data.UMT = Convert.ToInt32(MedData[3].Y);
                                    ThreePartWrite(234, 136, Convert.ToInt32(MedData[3].Y));
                                    break;
                                case 8:
                                    App.SharedConnectedDevice.SetupTableData.Gear8Data.UMT = Convert.ToInt32(MedData[3].Y);
                                    ThreePartWrite(234, 200, Convert.ToInt32(MedData[3].Y));
                                    break;
                                case 9:
                                    App.SharedConnectedDevice.SetupTableData.Gear9Data.UMT = Convert.ToInt32(MedData[3].Y);
                                    ThreePartWrite(235, 8, Convert.ToInt32(MedData[3].Y));
                                    break;
                                case 10:
                                    App.SharedConnectedDevice.SetupTableData.Gear10Data.UMT = Convert.ToInt32(MedData[3].Y);
                                    ThreePartWrite(235, 72, Convert.ToInt32(MedData[3].Y));
                                    break;
                            }
                        }
                        break;
                    // Point 4 of the second series is bounded below by MedData[3].
                    case "Upshift - Medium/High":
                        // Example: with MedData[3] at 15 and MedData[4] at 17, two taps are
                        // accepted (16, then 15), and the third is refused.
                        if (MedData[4].Y - 1 >= MedData[3].Y)
                        {
                     MedData[4].Y -= 1;
                    chart.Series[1].ItemsSource = MedData;
                            // Base second number 38 for UMHT. Gear 2 gives 233 with 102, and gear
                            // 8 gives 234 with 38 + 192 = 230.
                            switch (selectedGearNo) {
                                case 1:
                                    App.SharedConnectedDevice.SetupTableData.Gear1Data.UMHT = Convert.ToInt32(MedData[4].Y);
                                    ThreePartWrite(233, 38, Convert.ToInt32(MedData[4].Y));
                                    break;
                                case 2:
                                    App.SharedConnectedDevice.SetupTableData.Gear2Data.UMHT = Convert.ToInt32(MedData[4].Y);
                                    ThreePartWrite(233, 102, Convert.ToInt32(MedData[4].Y));
                                    break;
                                case 3:
                                    App.SharedConnectedDevice.SetupTableData.Gear3Data.UMHT = Convert.ToInt32(MedData[4].Y);
                                    ThreePartWrite(233, 166, Convert.ToInt32(MedData[4].Y));
                                    break;
                                case 4:
                                    App.SharedConnectedDevice.SetupTableData.Gear4Data.UMHT = Convert.ToInt32(MedData[4].Y);
                                    ThreePartWrite(233, 230, Convert.ToInt32(MedData[4].Y));
                                    break;
                                case 5:
                                    App.SharedConnectedDevice.SetupTableData.Gear5Data.UMHT = Convert.ToInt32(MedData[4].Y);
                                    ThreePartWrite(234, 38, Convert.ToInt32(MedData[4].Y));
                                    break;
                                case 6:
                                    App.SharedConnectedDevice.SetupTableData.Gear6Data.UMHT = Convert.ToInt32(MedData[4].Y);
                                    ThreePartWrite(234, 102, Convert.ToInt32(MedData[4].Y));
                                    break;
                                case 7:
                                    App.SharedConnectedDevice.SetupTableData.Gear7Data.UMHT = Convert.ToInt32(MedData[4].Y);
                                    ThreePartWrite(234, 166, Convert.ToInt32(MedData[4].Y));
                                    break;
                                case 8:
                                    App.SharedConnectedDevice.SetupTableData.Gear8Data.UMHT = Convert.ToInt32(MedData[4].Y);
                                    ThreePartWrite(234, 230, Convert.ToInt32(MedData[4].Y));
                                    break;
                                case 9:
                                    App.SharedConnectedDevice.SetupTableData.Gear9Data.UMHT = Convert.ToInt32(MedData[4].Y);
                                    ThreePartWrite(235, 38, Convert.ToInt32(MedData[4].Y));
                                    break;
                                case 10:
                                    App.SharedConnectedDevice.SetupTableData.Gear10Data.UMHT = Convert.ToInt32(MedData[4].Y);
                                    ThreePartWrite(235, 102, Convert.ToInt32(MedData[4].Y));
                                    break;
                            }
                        }
                        break;
                    // Point 5 is the last upshift point. It is limited only by MedData[4] when
                    // lowered.
                    case "Upshift - High":
                        // Example: with MedData[4] at 30 and MedData[5] at 30, the step to 29 is
                        // refused at once.
                        if (MedData[5].Y - 1 >= MedData[4].Y)
                        {
                     MedData[5].Y -= 1;
                    chart.Series[1].ItemsSource = MedData;
                            // Base second number 10 for UHT. Gear 8 is the last of the second
                            // group, so it passes 234 with 10 + 192 = 202.
                            switch (selectedGearNo) {
                                case 1:
                                    App.SharedConnectedDevice.SetupTableData.Gear1Data.UHT = Convert.ToInt32(MedData[5].Y);
                                    ThreePartWrite(233, 10, Convert.ToInt32(MedData[5].Y));
                                    break;
                                case 2:
                                    App.SharedConnectedDevice.SetupTableData.Gear2Data.UHT = Convert.ToInt32(MedData[5].Y);
                                    ThreePartWrite(233, 74, Convert.ToInt32(MedData[5].Y));
                                    break;
                                case 3:
                                    App.SharedConnectedDevice.SetupTableData.Gear3Data.UHT = Convert.ToInt32(MedData[5].Y);
                                    ThreePartWrite(233, 138, Convert.ToInt32(MedData[5].Y));
                                    break;
                                case 4:
                                    App.SharedConnectedDevice.SetupTableData.Gear4Data.UHT = Convert.ToInt32(MedData[5].Y);
                                    ThreePartWrite(233, 202, Convert.ToInt32(MedData[5].Y));
                                    break;
                                case 5:
                                    App.SharedConnectedDevice.SetupTableData.Gear5Data.UHT = Convert.ToInt32(MedData[5].Y);
                                    ThreePartWrite(234, 10, Convert.ToInt32(MedData[5].Y));
                                    break;
                                case 6:
                                    App.SharedConnectedDevice.SetupTableData.Gear6Data.UHT = Convert.ToInt32(MedData[5].Y);
                                    ThreePartWrite(234, 74, Convert.ToInt32(MedData[5].Y));
                                    break;
                                case 7:
                                    App.SharedConnectedDevice.SetupTableData.Gear7Data.UHT = Convert.ToInt32(MedData[5].Y);
                                    ThreePartWrite(234, 138, Convert.ToInt32(MedData[5].Y));
                                    break;
                                case 8:
                                    App.SharedConnectedDevice.SetupTableData.Gear8Data.UHT = Convert.ToInt32(MedData[5].Y);
                                    ThreePartWrite(234, 202, Convert.ToInt32(MedData[5].Y));
                                    break;
                                case 9:
                                    App.SharedConnectedDevice.SetupTableData.Gear9Data.UHT = Convert.ToInt32(MedData[5].Y);
                                    ThreePartWrite(235, 10, Convert.ToInt32(MedData[5].Y));
                                    break;
                                case 10:
                                    App.SharedConnectedDevice.SetupTableData.Gear10Data.UHT = Convert.ToInt32(MedData[5].Y);
                                    ThreePartWrite(235, 74, Convert.ToInt32(MedData[5].Y));
                                    break;
                            }
                        }
                        break;
                    // The lockup item edits only point 1 of the third series, with 0 as its floor.
                    // No other point of that series can be lowered by this handler.
                    case "Lockup - High":
                        // Example: HighData[1] at 1 steps to 0, and at 0 the tap changes nothing.
                        if (HighData[1].Y - 1 >= 0)
                        {
                     // The third series is handed back its own list after the point is lowered.
                     HighData[1].Y -= 1;
                    chart.Series[2].ItemsSource = HighData;
                            // Base second number 15 for LHT. Gear 3 gives 233 with 15 + 128 = 143,
                            // and gear 10 gives 235 with 79.
                            switch (selectedGearNo)
                            {
                                case 1:
                                    App.SharedConnectedDevice.SetupTableData.Gear1Data.LHT = Convert.ToInt32(HighData[1].Y);
                                    ThreePartWrite(233, 15, Convert.ToInt32(HighData[1].Y));
                                    break;
                                case 2:
                                    App.SharedConnectedDevice.SetupTableData.Gear2Data.LHT = Convert.ToInt32(HighData[1].Y);
                                    ThreePartWrite(233, 79, Convert.ToInt32(HighData[1].Y));
                                    break;
                                case 3:
                                    App.SharedConnectedDevice.SetupTableData.Gear3Data.LHT = Convert.ToInt32(HighData[1].Y);
                                    ThreePartWrite(233, 143, Convert.ToInt32(HighData[1].Y));
                                    break;
                                case 4:
                                    App.SharedConnectedDevice.SetupTableData.Gear4Data.LHT = Convert.ToInt32(HighData[1].Y);
                                    ThreePartWrite(233, 207, Convert.ToInt32(HighData[1].Y));
                                    break;
                                case 5:
                                    App.SharedConnectedDevice.SetupTableData.Gear5Data.LHT = Convert.ToInt32(HighData[1].Y);
                                    ThreePartWrite(234, 15, Convert.ToInt32(HighData[1].Y));
                                    break;
                                case 6:
                                    App.SharedConnectedDevice.SetupTableData.Gear6Data.LHT = Convert.ToInt32(HighData[1].Y);
                                    ThreePartWrite(234, 79, Convert.ToInt32(HighData[1].Y));
                                    break;
                                case 7:
                                    App.SharedConnectedDevice.SetupTableData.Gear7Data.LHT = Convert.ToInt32(HighData[1].Y);
                                    ThreePartWrite(234, 143, Convert.ToInt32(HighData[1].Y));
                                    break;
                                case 8:
                                    App.SharedConnectedDevice.SetupTableData.Gear8Data.LHT = Convert.ToInt32(HighData[1].Y);
                                    ThreePartWrite(234, 207, Convert.ToInt32(HighData[1].Y));
                                    break;
                                case 9:
                                    App.SharedConnectedDevice.SetupTableData.Gear9Data.LHT = Convert.ToInt32(HighData[1].Y);
                                    ThreePartWrite(235, 15, Convert.ToInt32(HighData[1].Y));
                                    break;
                                case 10:
                                    App.SharedConnectedDevice.SetupTableData.Gear10Data.LHT = Convert.ToInt32(HighData[1].Y);
                                    ThreePartWrite(235, 79, Convert.ToInt32(HighData[1].Y));
                                    break;
                            }
                        }
                        // This is the last case. Any other label leaves the switch without
                        // touching the chart, the table or the device.
                        break;
                }
            }
            catch
            {
                //Could not update Gear Profile.
                DisplayAlert("Gear Profile", "Could not update Gear Profile.", "OK");
            }
        }
    }
}
