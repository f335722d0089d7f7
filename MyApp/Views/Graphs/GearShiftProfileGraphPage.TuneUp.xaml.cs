/*
 * Raises one point of a gear shift profile chart by one step on each tap, then passes the new
 * whole-number value to the shared setup table and to ThreePartWrite. The picker text chooses
 * which of three chart series and which point in it moves. The field selectedGearNo chooses which
 * gear's setup fields and which pair of ThreePartWrite addresses get the value. Each move is
 * guarded so a point cannot rise above the point after it, or above a fixed cap for the last
 * tunable point. Inside every branch the steps run in one order: edit the chart list, store into
 * App.SharedConnectedDevice.SetupTableData, then write.
 */
using Infragistics.XamarinForms.Controls.Charts;
using Microsoft.AppCenter.Crashes;
using MyApp.Helpers;
using MyApp.Models;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace MyApp.Views.Graphs
{
    public partial class GearShiftProfileGraphPage : ContentPage
    {
        /// <summary>
        /// Handles a tap on the tune-up control, and one tap changes at most one value. It finds
        /// the point named by the picker and raises its Y by exactly 1 if the guard allows. For
        /// gears 1 to 10 it then copies Convert.ToInt32 of that Y into the matching GearNData field
        /// and into ThreePartWrite. A refused guard or a picker text that matches no label ends the
        /// tap with no change and no alert. A gear number outside 1 to 10 also shows no alert, but
        /// the chart point has already been raised by then. Only thrown exceptions reach the catch.
        /// </summary>
        private void tuneUp_Tapped(object sender, EventArgs e)
        {
            // The catch below shows an alert for every failure. This covers a picker with nothing
            // selected, a series whose ItemsSource is not a List<ChartDataPoint>, a series with
            // too few points, or a failing write. Because the point is raised before the store and
            // the write, a failure partway through can leave the chart raised while the setup
            // table or the controller still holds the old value.
            try
            {
                // All three casts run before the picker is read, so the chart needs at least three
                // series, each castable to List<ChartDataPoint>, even when the picked point
                // belongs to only one of them. A failing cast on any series sends every tap to the
                // alert. A reference cast makes no copy, so raising Y below edits the very list
                // object this getter returned.
                List<ChartDataPoint> fnsDownshiftshif = (List<ChartDataPoint>)chart.Series[0].ItemsSource;
                // Series 1 is the list the Upshift cases edit. They index points 1 to 5, so it
                // needs at least six entries for those cases, and point 0 is never read or moved
                // here.
                List<ChartDataPoint> fnsUpshiftshif = (List<ChartDataPoint>)chart.Series[1].ItemsSource;
                // Series 2 is edited only by the Lockup - High case, which touches point 1 alone,
                // so two entries are enough for it.
                List<ChartDataPoint> fnLockup = (List<ChartDataPoint>)chart.Series[2].ItemsSource;
                // SelectedItem is null until the user picks a point. Calling ToString on it then
                // throws, and the tap only shows the alert.
                string pointAsString = tunePointPicker.SelectedItem.ToString();
                // The picker text must match a label exactly, spacing and case included. Text that
                // matches none of the eleven labels falls through, so the tap changes nothing and
                // shows no alert. Within a group the labels map to fixed indices: Low to 1,
                // Low/Medium to 2, Medium to 3, Medium/High to 4 and High to 5. Lockup - High maps
                // to point 1 of the third list.
                switch (pointAsString)
                {
                    #region Downshift
                    // Raises downshift point 1, stored as DLT. Its only ceiling is point 2, so it
                    // can climb until the two are equal. The lower neighbour, point 0, needs no
                    // check because a point only moves away from it here.
                    case "Downshift - Low":

                        // With point 1 at 20 and point 2 at 22, the first tap gives 21 because 21
                        // <= 22. The second tap gives 22 because 22 <= 22. A third tap is refused
                        // because 23 > 22, and a refused tap leaves the chart, the setup table and
                        // the write untouched.
                        if (fnsDownshiftshif[1].Y + 1 <= fnsDownshiftshif[2].Y)
                        {
                            // Only Y is assigned; X and the point's place in the list stay as they
                            // were, so point 1 still sits before point 2.
                            fnsDownshiftshif[1].Y += 1;
                            // Assigns the reference read at the top of the method back to the
                            // series' ItemsSource after the in-place edit; no new list is built.
                            chart.Series[0].ItemsSource = fnsDownshiftshif;
                            // Picks the gear whose setup fields receive the value. Each gear case
                            // does the same two steps with the same number: update the in-memory
                            // table, then call ThreePartWrite. A selectedGearNo outside 1 to 10
                            // matches no case, so the chart shows the raised point while the table
                            // and the write keep the old one.
                            switch (selectedGearNo)
                            {
                                case 1:
                                    // Y is not changed between the two conversions on these
                                    // adjacent lines, so the table field and the write get the
                                    // same integer. Readers of SetupTableData see the new DLT as
                                    // soon as this line runs, before ThreePartWrite is called.
                                    App.SharedConnectedDevice.SetupTableData.Gear1Data.DLT = Convert.ToInt32(fnsDownshiftshif[1].Y);
                                    // Every field follows one layout. The first argument is 233 +
                                    // (gear - 1) / 4 with integer division. The second is the
                                    // field offset + 64 * ((gear - 1) % 4). DLT's offset is 5, so
                                    // gear 1 gives (233, 5), gear 2 gives (233, 69) and gear 4
                                    // gives (233, 197). Checking a new or edited case against this
                                    // layout catches a mistyped pair.
                                    ThreePartWrite(233, 5, Convert.ToInt32(fnsDownshiftshif[1].Y));
                                    break;
                                case 2:
                                    App.SharedConnectedDevice.SetupTableData.Gear2Data.DLT = Convert.ToInt32(fnsDownshiftshif[1].Y);
                                    ThreePartWrite(233, 69, Convert.ToInt32(fnsDownshiftshif[1].Y));
                                    break;
                                case 3:
                                    App.SharedConnectedDevice.SetupTableData.Gear3Data.DLT = Convert.ToInt32(fnsDownshiftshif[1].Y);
                                    ThreePartWrite(233, 133, Convert.ToInt32(fnsDownshiftshif[1].Y));
                                    break;
                                case 4:
                                    App.SharedConnectedDevice.SetupTableData.Gear4Data.DLT = Convert.ToInt32(fnsDownshiftshif[1].Y);
                                    ThreePartWrite(233, 197, Convert.ToInt32(fnsDownshiftshif[1].Y));
                                    break;
                                case 5:
                                    App.SharedConnectedDevice.SetupTableData.Gear5Data.DLT = Convert.ToInt32(fnsDownshiftshif[1].Y);
                                    // Gear 5 starts the next group of four. (5 - 1) / 4 = 1 gives
                                    // 234, and (5 - 1) % 4 = 0 gives the bare offset 5, the same
                                    // second argument as gear 1.
                                    ThreePartWrite(234, 5, Convert.ToInt32(fnsDownshiftshif[1].Y));
                                    break;
                                case 6:
                                    App.SharedConnectedDevice.SetupTableData.Gear6Data.DLT = Convert.ToInt32(fnsDownshiftshif[1].Y);
                                    ThreePartWrite(234, 69, Convert.ToInt32(fnsDownshiftshif[1].Y));
                                    break;
                                case 7:
                                    App.SharedConnectedDevice.SetupTableData.Gear7Data.DLT = Convert.ToInt32(fnsDownshiftshif[1].Y);
                                    ThreePartWrite(234, 133, Convert.ToInt32(fnsDownshiftshif[1].Y));
                                    break;
                                case 8:
                                    App.SharedConnectedDevice.SetupTableData.Gear8Data.DLT = Convert.ToInt32(fnsDownshiftshif[1].Y);
                                    ThreePartWrite(234, 197, Convert.ToInt32(fnsDownshiftshif[1].Y));
                                    break;
                                case 9:
                                    App.SharedConnectedDevice.SetupTableData.Gear9Data.DLT = Convert.ToInt32(fnsDownshiftshif[1].Y);
                                    // Gear 9 starts a third group, since (9 - 1) / 4 = 2 gives
                                    // 235, and gear 10 adds 64 to give 69. Only two gears use 235,
                                    // so in this method no second argument above 102 is ever
                                    // paired with 235.
                                    ThreePartWrite(235, 5, Convert.ToInt32(fnsDownshiftshif[1].Y));
                                    break;
                                case 10:
                                    App.SharedConnectedDevice.SetupTableData.Gear10Data.DLT = Convert.ToInt32(fnsDownshiftshif[1].Y);
                                    ThreePartWrite(235, 69, Convert.ToInt32(fnsDownshiftshif[1].Y));
                                    break;
                            }
                        }
                        break;
                    // Raises downshift point 2, stored as DLMT, with point 3 as its ceiling. As
                    // with point 1, raising only moves it away from point 1, so the lower side is
                    // not checked.
                    case "Downshift - Low/Medium":
                        // With point 2 at 30 and point 3 at 31, one tap gives 31 and the next is
                        // refused. Point 3 must be raised first to make more room.
                        if (fnsDownshiftshif[2].Y + 1 <= fnsDownshiftshif[3].Y)
                        {
                            fnsDownshiftshif[2].Y += 1;
                            chart.Series[0].ItemsSource = fnsDownshiftshif;
                            switch (selectedGearNo)
                            {
                                case 1:
                                    App.SharedConnectedDevice.SetupTableData.Gear1Data.DLMT = Convert.ToInt32(fnsDownshiftshif[2].Y);
                                    // DLMT sits at offset 30 in each 64-wide block, so gear 1
                                    // sends (233, 30) and gear 4 sends 30 + 3 * 64 = 222. The
                                    // largest offset used in this method is 38, below 64, so the
                                    // blocks of different gears never share a second argument
                                    // under the same first argument.
                                    ThreePartWrite(233, 30, Convert.ToInt32(fnsDownshiftshif[2].Y));
                                    break;
                                case 2:
                                    App.SharedConnectedDevice.SetupTableData.Gear2Data.DLMT = Convert.ToInt32(fnsDownshiftshif[2].Y);
                                    ThreePartWrite(233, 94, Convert.ToInt32(fnsDownshiftshif[2].Y));
                                    break;
                                case 3:
                                    App.SharedConnectedDevice.SetupTableData.Gear3Data.DLMT = Convert.ToInt32(fnsDownshiftshif[2].Y);
                                    ThreePartWrite(233, 158, Convert.ToInt32(fnsDownshiftshif[2].Y));
                                    break;
                                case 4:
                                    App.SharedConnectedDevice.SetupTableData.Gear4Data.DLMT = Convert.ToInt32(fnsDownshiftshif[2].Y);
                                    ThreePartWrite(233, 222, Convert.ToInt32(fnsDownshiftshif[2].Y));
                                    break;
                                case 5:
                                    App.SharedConnectedDevice.SetupTableData.Gear5Data.DLMT = Convert.ToInt32(fnsDownshiftshif[2].Y);
                                    ThreePartWrite(234, 30, Convert.ToInt32(fnsDownshiftshif[2].Y));
                                    break;
                                case 6:
                                    App.SharedConnectedDevice.SetupTableData.Gear6Data.DLMT = Convert.ToInt32(fnsDownshiftshif[2].Y);
                                    ThreePartWrite(234, 94, Convert.ToInt32(fnsDownshiftshif[2].Y));
                                    break;
                                case 7:
                                    App.SharedConnectedDevice.SetupTableData.Gear7Data.DLMT = Convert.ToInt32(fnsDownshiftshif[2].Y);
                                    ThreePartWrite(234, 158, Convert.ToInt32(fnsDownshiftshif[2].Y));
                                    break;
                                case 8:
                                    App.SharedConnectedDevice.SetupTableData.Gear8Data.DLMT = Convert.ToInt32(fnsDownshiftshif[2].Y);
                                    ThreePartWrite(234, 222, Convert.ToInt32(fnsDownshiftshif[2].Y));
                                    break;
                                case 9:
                                    App.SharedConnectedDevice.SetupTableData.Gear9Data.DLMT = Convert.ToInt32(fnsDownshiftshif[2].Y);
                                    ThreePartWrite(235, 30, Convert.ToInt32(fnsDownshiftshif[2].Y));
                                    break;
                                case 10:
                                    App.SharedConnectedDevice.SetupTableData.Gear10Data.DLMT = Convert.ToInt32(fnsDownshiftshif[2].Y);
                                    ThreePartWrite(235, 94, Convert.ToInt32(fnsDownshiftshif[2].Y));
                                    break;
                            }
                        }
                        break;
                    // Raises downshift point 3, stored as DMT, bounded by point 4. DMT's offset of
                    // 2 is the lowest of all the fields. The offsets therefore do not follow the
                    // point order: DMT at 2 comes before DLT at 5.
                    case "Downshift - Medium":
                        // If point 3 and point 4 are both at 45, then 46 <= 45 fails and the tap
                        // is ignored. Equal neighbours block the lower one until the upper one
                        // moves.
                        if (fnsDownshiftshif[3].Y + 1 <= fnsDownshiftshif[4].Y)
                        {
                            fnsDownshiftshif[3].Y += 1;
                            chart.Series[0].ItemsSource = fnsDownshiftshif;
                            switch (selectedGearNo)
                            {
                                case 1:
                                    App.SharedConnectedDevice.SetupTableData.Gear1Data.DMT = Convert.ToInt32(fnsDownshiftshif[3].Y);
                                    ThreePartWrite(233, 2, Convert.ToInt32(fnsDownshiftshif[3].Y));
                                    break;
                                case 2:
                                    App.SharedConnectedDevice.SetupTableData.Gear2Data.DMT = Convert.ToInt32(fnsDownshiftshif[3].Y);
                                    ThreePartWrite(233, 66, Convert.ToInt32(fnsDownshiftshif[3].Y));
                                    break;
                                case 3:
                                    App.SharedConnectedDevice.SetupTableData.Gear3Data.DMT = Convert.ToInt32(fnsDownshiftshif[3].Y);
                                    // Gear 3 gives (3 - 1) / 4 = 0 and (3 - 1) % 4 = 2, so it
                                    // sends 233 with 2 + 128 = 130.
                                    ThreePartWrite(233, 130, Convert.ToInt32(fnsDownshiftshif[3].Y));
                                    break;
                                case 4:
                                    App.SharedConnectedDevice.SetupTableData.Gear4Data.DMT = Convert.ToInt32(fnsDownshiftshif[3].Y);
                                    ThreePartWrite(233, 194, Convert.ToInt32(fnsDownshiftshif[3].Y));
                                    break;
                                case 5:
                                    App.SharedConnectedDevice.SetupTableData.Gear5Data.DMT = Convert.ToInt32(fnsDownshiftshif[3].Y);
                                    ThreePartWrite(234, 2, Convert.ToInt32(fnsDownshiftshif[3].Y));
                                    break;
                                case 6:
                                    App.SharedConnectedDevice.SetupTableData.Gear6Data.DMT = Convert.ToInt32(fnsDownshiftshif[3].Y);
                                    ThreePartWrite(234, 66, Convert.ToInt32(fnsDownshiftshif[3].Y));
                                    break;
                                case 7:
                                    App.SharedConnectedDevice.SetupTableData.Gear7Data.DMT = Convert.ToInt32(fnsDownshiftshif[3].Y);
                                    ThreePartWrite(234, 130, Convert.ToInt32(fnsDownshiftshif[3].Y));
                                    break;
                                case 8:
                                    App.SharedConnectedDevice.SetupTableData.Gear8Data.DMT = Convert.ToInt32(fnsDownshiftshif[3].Y);
                                    ThreePartWrite(234, 194, Convert.ToInt32(fnsDownshiftshif[3].Y));
                                    break;
                                case 9:
                                    App.SharedConnectedDevice.SetupTableData.Gear9Data.DMT = Convert.ToInt32(fnsDownshiftshif[3].Y);
                                    ThreePartWrite(235, 2, Convert.ToInt32(fnsDownshiftshif[3].Y));
                                    break;
                                case 10:
                                    App.SharedConnectedDevice.SetupTableData.Gear10Data.DMT = Convert.ToInt32(fnsDownshiftshif[3].Y);
                                    ThreePartWrite(235, 66, Convert.ToInt32(fnsDownshiftshif[3].Y));
                                    break;
                            }
                        }
                        break;
                    // Raises downshift point 4, stored as DMHT, bounded by downshift point 5.
                    case "Downshift - Medium/High":
                        // Point 4 can reach point 5 but never pass it. Since point 5 cannot be
                        // raised above 100 here, point 4 can be raised no further than 100 either.
                        if (fnsDownshiftshif[4].Y + 1 <= fnsDownshiftshif[5].Y)
                        {
                            fnsDownshiftshif[4].Y += 1;
                            chart.Series[0].ItemsSource = fnsDownshiftshif;
                            switch (selectedGearNo)
                            {
                                case 1:
                                    App.SharedConnectedDevice.SetupTableData.Gear1Data.DMHT = Convert.ToInt32(fnsDownshiftshif[4].Y);
                                    // DMHT uses offset 32. Gear 2 sends (233, 96) and gear 6 sends
                                    // (234, 96), because both have (gear - 1) % 4 = 1.
                                    ThreePartWrite(233, 32, Convert.ToInt32(fnsDownshiftshif[4].Y));
                                    break;
                                case 2:
                                    App.SharedConnectedDevice.SetupTableData.Gear2Data.DMHT = Convert.ToInt32(fnsDownshiftshif[4].Y);
                                    ThreePartWrite(233, 96, Convert.ToInt32(fnsDownshiftshif[4].Y));
                                    break;
                                case 3:
                                    App.SharedConnectedDevice.SetupTableData.Gear3Data.DMHT = Convert.ToInt32(fnsDownshiftshif[4].Y);
                                    ThreePartWrite(233, 160, Convert.ToInt32(fnsDownshiftshif[4].Y));
                                    break;
                                case 4:
                                    App.SharedConnectedDevice.SetupTableData.Gear4Data.DMHT = Convert.ToInt32(fnsDownshiftshif[4].Y);
                                    ThreePartWrite(233, 224, Convert.ToInt32(fnsDownshiftshif[4].Y));
                                    break;
                                case 5:
                                    App.SharedConnectedDevice.SetupTableData.Gear5Data.DMHT = Convert.ToInt32(fnsDownshiftshif[4].Y);
                                    ThreePartWrite(234, 32, Convert.ToInt32(fnsDownshiftshif[4].Y));
                                    break;
                                case 6:
                                    App.SharedConnectedDevice.SetupTableData.Gear6Data.DMHT = Convert.ToInt32(fnsDownshiftshif[4].Y);
                                    ThreePartWrite(234, 96, Convert.ToInt32(fnsDownshiftshif[4].Y));
                                    break;
                                case 7:
                                    App.SharedConnectedDevice.SetupTableData.Gear7Data.DMHT = Convert.ToInt32(fnsDownshiftshif[4].Y);
                                    ThreePartWrite(234, 160, Convert.ToInt32(fnsDownshiftshif[4].Y));
                                    break;
                                case 8:
                                    App.SharedConnectedDevice.SetupTableData.Gear8Data.DMHT = Convert.ToInt32(fnsDownshiftshif[4].Y);
                                    ThreePartWrite(234, 224, Convert.ToInt32(fnsDownshiftshif[4].Y));
                                    break;
                                case 9:
                                    App.SharedConnectedDevice.SetupTableData.Gear9Data.DMHT = Convert.ToInt32(fnsDownshiftshif[4].Y);
                                    ThreePartWrite(235, 32, Convert.ToInt32(fnsDownshiftshif[4].Y));
                                    break;
                                case 10:
                                    App.SharedConnectedDevice.SetupTableData.Gear10Data.DMHT = Convert.ToInt32(fnsDownshiftshif[4].Y);
                                    ThreePartWrite(235, 96, Convert.ToInt32(fnsDownshiftshif[4].Y));
                                    break;
                            }
                        }
                        break;
                    // Raises the last downshift point, stored as DHT. It has no point after it, so
                    // the fixed cap of 100 acts as its ceiling instead.
                    case "Downshift - High":
                        // A Y of 99 rises to 100 because 100 <= 100, and at 100 the next tap is
                        // refused. A Y already above 100 is left where it is, since every tap is
                        // refused and nothing in this method lowers it.
                        if (fnsDownshiftshif[5].Y + 1 <= 100)
                        {
                            fnsDownshiftshif[5].Y += 1;
                            chart.Series[0].ItemsSource = fnsDownshiftshif;
                            switch (selectedGearNo)
                            {
                                case 1:
                                    App.SharedConnectedDevice.SetupTableData.Gear1Data.DHT = Convert.ToInt32(fnsDownshiftshif[5].Y);
                                    // DHT uses offset 4, giving pairs from (233, 4) for gear 1
                                    // through (235, 68) for gear 10.
                                    ThreePartWrite(233, 4, Convert.ToInt32(fnsDownshiftshif[5].Y));
                                    break;
                                case 2:
                                    App.SharedConnectedDevice.SetupTableData.Gear2Data.DHT = Convert.ToInt32(fnsDownshiftshif[5].Y);
                                    ThreePartWrite(233, 68, Convert.ToInt32(fnsDownshiftshif[5].Y));
                                    break;
                                case 3:
                                    App.SharedConnectedDevice.SetupTableData.Gear3Data.DHT = Convert.ToInt32(fnsDownshiftshif[5].Y);
                                    ThreePartWrite(233, 132, Convert.ToInt32(fnsDownshiftshif[5].Y));
                                    break;
                                case 4:
                                    App.SharedConnectedDevice.SetupTableData.Gear4Data.DHT = Convert.ToInt32(fnsDownshiftshif[5].Y);
                                    ThreePartWrite(233, 196, Convert.ToInt32(fnsDownshiftshif[5].Y));
                                    break;
                                case 5:
                                    App.SharedConnectedDevice.SetupTableData.Gear5Data.DHT = Convert.ToInt32(fnsDownshiftshif[5].Y);
                                    ThreePartWrite(234, 4, Convert.ToInt32(fnsDownshiftshif[5].Y));
                                    break;
                                case 6:
                                    App.SharedConnectedDevice.SetupTableData.Gear6Data.DHT = Convert.ToInt32(fnsDownshiftshif[5].Y);
                                    ThreePartWrite(234, 68, Convert.ToInt32(fnsDownshiftshif[5].Y));
                                    break;
                                case 7:
                                    App.SharedConnectedDevice.SetupTableData.Gear7Data.DHT = Convert.ToInt32(fnsDownshiftshif[5].Y);
                                    ThreePartWrite(234, 132, Convert.ToInt32(fnsDownshiftshif[5].Y));
                                    break;
                                case 8:
                                    App.SharedConnectedDevice.SetupTableData.Gear8Data.DHT = Convert.ToInt32(fnsDownshiftshif[5].Y);
                                    ThreePartWrite(234, 196, Convert.ToInt32(fnsDownshiftshif[5].Y));
                                    break;
                                case 9:
                                    App.SharedConnectedDevice.SetupTableData.Gear9Data.DHT = Convert.ToInt32(fnsDownshiftshif[5].Y);
                                    ThreePartWrite(235, 4, Convert.ToInt32(fnsDownshiftshif[5].Y));
                                    break;
                                case 10:
                                    App.SharedConnectedDevice.SetupTableData.Gear10Data.DHT = Convert.ToInt32(fnsDownshiftshif[5].Y);
                                    ThreePartWrite(235, 68, Convert.ToInt32(fnsDownshiftshif[5].Y));
                                    break;
                            }
                        }
                        break;
                    #endregion
                    #region Upshift
                    // The Upshift cases repeat the downshift rules on series 1. Points 1 to 4 are
                    // each bounded by the next point of the same upshift list, and point 5 is
                    // capped at 100. Nothing here compares an upshift point with a downshift
                    // point.
                    case "Upshift - Low":
                        // With upshift point 1 at 10 and point 2 at 30, twenty taps raise it to 30
                        // and the twenty-first tap is refused.
                        if (fnsUpshiftshif[1].Y + 1 <= fnsUpshiftshif[2].Y)
                        {
                            fnsUpshiftshif[1].Y += 1;
                            // The list goes back to series 1, the series it was read from, not to
                            // series 0.
                            chart.Series[1].ItemsSource = fnsUpshiftshif;
                            switch (selectedGearNo)
                            {
                                case 1:
                                    App.SharedConnectedDevice.SetupTableData.Gear1Data.ULT = Convert.ToInt32(fnsUpshiftshif[1].Y);
                                    // ULT uses offset 11. Gear 7 gives (7 - 1) / 4 = 1 and (7 - 1)
                                    // % 4 = 2, so it sends (234, 11 + 128), which is (234, 139).
                                    ThreePartWrite(233, 11, Convert.ToInt32(fnsUpshiftshif[1].Y));
                                    break;
                                case 2:
                                    App.SharedConnectedDevice.SetupTableData.Gear2Data.ULT = Convert.ToInt32(fnsUpshiftshif[1].Y);
                                    ThreePartWrite(233, 75, Convert.ToInt32(fnsUpshiftshif[1].Y));
                                    break;
                                case 3:
                                    App.SharedConnectedDevice.SetupTableData.Gear3Data.ULT = Convert.ToInt32(fnsUpshiftshif[1].Y);
                                    ThreePartWrite(233, 139, Convert.ToInt32(fnsUpshiftshif[1].Y));
                                    break;
                                case 4:
                                    App.SharedConnectedDevice.SetupTableData.Gear4Data.ULT = Convert.ToInt32(fnsUpshiftshif[1].Y);
                                    ThreePartWrite(233, 203, Convert.ToInt32(fnsUpshiftshif[1].Y));
                                    break;
                                case 5:
                                    App.SharedConnectedDevice.SetupTableData.Gear5Data.ULT = Convert.ToInt32(fnsUpshiftshif[1].Y);
                                    ThreePartWrite(234, 11, Convert.ToInt32(fnsUpshiftshif[1].Y));
                                    break;
                                case 6:
                                    App.SharedConnectedDevice.SetupTableData.Gear6Data.ULT = Convert.ToInt32(fnsUpshiftshif[1].Y);
                                    ThreePartWrite(234, 75, Convert.ToInt32(fnsUpshiftshif[1].Y));
                                    break;
                                case 7:
                                    App.SharedConnectedDevice.SetupTableData.Gear7Data.ULT = Convert.ToInt32(fnsUpshiftshif[1].Y);
                                    ThreePartWrite(234, 139, Convert.ToInt32(fnsUpshiftshif[1].Y));
                                    break;
                                case 8:
                                    App.SharedConnectedDevice.SetupTableData.Gear8Data.ULT = Convert.ToInt32(fnsUpshiftshif[1].Y);
                                    ThreePartWrite(234, 203, Convert.ToInt32(fnsUpshiftshif[1].Y));
                                    break;
                                case 9:
                                    App.SharedConnectedDevice.SetupTableData.Gear9Data.ULT = Convert.ToInt32(fnsUpshiftshif[1].Y);
                                    ThreePartWrite(235, 11, Convert.ToInt32(fnsUpshiftshif[1].Y));
                                    break;
                                case 10:
                                    App.SharedConnectedDevice.SetupTableData.Gear10Data.ULT = Convert.ToInt32(fnsUpshiftshif[1].Y);
                                    ThreePartWrite(235, 75, Convert.ToInt32(fnsUpshiftshif[1].Y));
                                    break;
                            }
                        }
                        break;
                    // Raises upshift point 2, stored as ULMT, bounded by upshift point 3.
                    case "Upshift - Low/Medium":
                        if (fnsUpshiftshif[2].Y + 1 <= fnsUpshiftshif[3].Y)
                        {
                            fnsUpshiftshif[2].Y += 1;
                            chart.Series[1].ItemsSource = fnsUpshiftshif;
                            switch (selectedGearNo)
                            {
                                case 1:
                                    App.SharedConnectedDevice.SetupTableData.Gear1Data.ULMT = Convert.ToInt32(fnsUpshiftshif[2].Y);
                                    // ULMT uses offset 36. The highest pair it produces is gear
                                    // 4's (233, 228) and the lowest is (233, 36) for gear 1.
                                    ThreePartWrite(233, 36, Convert.ToInt32(fnsUpshiftshif[2].Y));
                                    break;
                                case 2:
                                    App.SharedConnectedDevice.SetupTableData.Gear2Data.ULMT = Convert.ToInt32(fnsUpshiftshif[2].Y);
                                    ThreePartWrite(233, 100, Convert.ToInt32(fnsUpshiftshif[2].Y));
                                    break;
                                case 3:
                                    App.SharedConnectedDevice.SetupTableData.Gear3Data.ULMT = Convert.ToInt32(fnsUpshiftshif[2].Y);
                                    ThreePartWrite(233, 164, Convert.ToInt32(fnsUpshiftshif[2].Y));
                                    break;
                                case 4:
                                    App.SharedConnectedDevice.SetupTableData.Gear4Data.ULMT = Convert.ToInt32(fnsUpshiftshif[2].Y);
                                    ThreePartWrite(233, 228, Convert.ToInt32(fnsUpshiftshif[2].Y));
                                    break;
                                case 5:
                                    App.SharedConnectedDevice.SetupTableData.Gear5Data.ULMT = Convert.ToInt32(fnsUpshiftshif[2].Y);
                                    ThreePartWrite(234, 36, Convert.ToInt32(fnsUpshiftshif[2].Y));
                                    break;
                                case 6:
                                    App.SharedConnectedDevice.SetupTableData.Gear6Data.ULMT = Convert.ToInt32(fnsUpshiftshif[2].Y);
                                    ThreePartWrite(234, 100, Convert.ToInt32(fnsUpshiftshif[2].Y));
                                    break;
                                case 7:
                                    App.SharedConnectedDevice.SetupTableData.Gear7Data.ULMT = Convert.ToInt32(fnsUpshiftshif[2].Y);
                                    ThreePartWrite(234, 164, Convert.ToInt32(fnsUpshiftshif[2].Y));
                                    break;
                                case 8:
                                    App.SharedConnectedDevice.SetupTableData.Gear8Data.ULMT = Convert.ToInt32(fnsUpshiftshif[2].Y);
                                    ThreePartWrite(234, 228, Convert.ToInt32(fnsUpshiftshif[2].Y));
                                    break;
                                case 9:
                                    App.SharedConnectedDevice.SetupTableData.Gear9Data.ULMT = Convert.ToInt32(fnsUpshiftshif[2].Y);
                                    ThreePartWrite(235, 36, Convert.ToInt32(fnsUpshiftshif[2].Y));
                                    break;
                                case 10:
                                    App.SharedConnectedDevice.SetupTableData.Gear10Data.ULMT = Convert.ToInt32(fnsUpshiftshif[2].Y);
                                    ThreePartWrite(235, 100, Convert.ToInt32(fnsUpshiftshif[2].Y));
                                    break;
                            }
                        }
                        break;
                    // Raises upshift point 3, stored as UMT, bounded by upshift point 4.
                    case "Upshift - Medium":
                        if (fnsUpshiftshif[3].Y + 1 <= fnsUpshiftshif[4].Y)
                        {
                            fnsUpshiftshif[3].Y += 1;
                            chart.Series[1].ItemsSource = fnsUpshiftshif;
                            switch (selectedGearNo)
                            {
                                case 1:
                                    App.SharedConnectedDevice.SetupTableData.Gear1Data.UMT = Convert.ToInt32(fnsUpshiftshif[3].Y);
                                    // UMT uses offset 8, so gear 8 sends 8 + 3 * 64 = 200 with
                                    // 234, and gear 9 falls back to the bare 8 with 235.
                                    ThreePartWrite(233, 8, Convert.ToInt32(fnsUpshiftshif[3].Y));
                                    break;
                                case 2:
                                    App.SharedConnectedDevice.SetupTableData.Gear2Data.UMT = Convert.ToInt32(fnsUpshiftshif[3].Y);
                                    ThreePartWrite(233, 72, Convert.ToInt32(fnsUpshiftshif[3].Y));
                                    break;
                                case 3:
                                    App.SharedConnectedDevice.SetupTableData.Gear3Data.UMT = Convert.ToInt32(fnsUpshiftshif[3].Y);
                                    ThreePartWrite(233, 136, Convert.ToInt32(fnsUpshiftshif[3].Y));
                                    break;
                                case 4:
                                    App.SharedConnectedDevice.SetupTableData.Gear4Data.UMT = Convert.ToInt32(fnsUpshiftshif[3].Y);
                                    ThreePartWrite(233, 200, Convert.ToInt32(fnsUpshiftshif[3].Y));
                                    break;
                                case 5:
                                    App.SharedConnectedDevice.SetupTableData.Gear5Data.UMT = Convert.ToInt32(fnsUpshiftshif[3].Y);
                                    ThreePartWrite(234, 8, Convert.ToInt32(fnsUpshiftshif[3].Y));
                                    break;
                                case 6:
                                    App.SharedConnectedDevice.SetupTableData.Gear6Data.UMT = Convert.ToInt32(fnsUpshiftshif[3].Y);
                                    ThreePartWrite(234, 72, Convert.ToInt32(fnsUpshiftshif[3].Y));
                                    break;
                                case 7:
                                    App.SharedConnectedDevice.SetupTableData.Gear7Data.UMT = Convert.ToInt32(fnsUpshiftshif[3].Y);
                                    ThreePartWrite(234, 136, Convert.ToInt32(fnsUpshiftshif[3].Y));
                                    break;
                                case 8:
                                    App.SharedConnectedDevice.SetupTableData.Gear8Data.UMT = Convert.ToInt32(fnsUpshiftshif[3].Y);
                                    ThreePartWrite(234, 200, Convert.ToInt32(fnsUpshiftshif[3].Y));
                                    break;
                                case 9:
                                    App.SharedConnectedDevice.SetupTableData.Gear9Data.UMT = Convert.ToInt32(fnsUpshiftshif[3].Y);
                                    ThreePartWrite(235, 8, Convert.ToInt32(fnsUpshiftshif[3].Y));
                                    break;
                                case 10:
                                    App.SharedConnectedDevice.SetupTableData.Gear10Data.UMT = Convert.ToInt32(fnsUpshiftshif[3].Y);
                                    ThreePartWrite(235, 72, Convert.ToInt32(fnsUpshiftshif[3].Y));
                                    break;
                            }
                        }
                        break;
                    // Raises upshift point 4, stored as UMHT, bounded by upshift point 5, the last
                    // upshift point.
                    case "Upshift - Medium/High":
                        if (fnsUpshiftshif[4].Y + 1 <= fnsUpshiftshif[5].Y)
                        {
                            fnsUpshiftshif[4].Y += 1;
                            chart.Series[1].ItemsSource = fnsUpshiftshif;

                            switch (selectedGearNo)
                            {
                                case 1:
                                    App.SharedConnectedDevice.SetupTableData.Gear1Data.UMHT = Convert.ToInt32(fnsUpshiftshif[4].Y);
                                    // UMHT's offset of 38 is the largest in the block. Gears 4 and
                                    // 8 therefore send 230, the highest second argument in the
                                    // method.
                                    ThreePartWrite(233, 38, Convert.ToInt32(fnsUpshiftshif[4].Y));
                                    break;
                                case 2:
                                    App.SharedConnectedDevice.SetupTableData.Gear2Data.UMHT = Convert.ToInt32(fnsUpshiftshif[4].Y);
                                    ThreePartWrite(233, 102, Convert.ToInt32(fnsUpshiftshif[4].Y));
                                    break;
                                case 3:
                                    App.SharedConnectedDevice.SetupTableData.Gear3Data.UMHT = Convert.ToInt32(fnsUpshiftshif[4].Y);
                                    ThreePartWrite(233, 166, Convert.ToInt32(fnsUpshiftshif[4].Y));
                                    break;
                                case 4:
                                    App.SharedConnectedDevice.SetupTableData.Gear4Data.UMHT = Convert.ToInt32(fnsUpshiftshif[4].Y);
                                    ThreePartWrite(233, 230, Convert.ToInt32(fnsUpshiftshif[4].Y));
                                    break;
                                case 5:
                                    App.SharedConnectedDevice.SetupTableData.Gear5Data.UMHT = Convert.ToInt32(fnsUpshiftshif[4].Y);
                                    ThreePartWrite(234, 38, Convert.ToInt32(fnsUpshiftshif[4].Y));
                                    break;
                                case 6:
                                    App.SharedConnectedDevice.SetupTableData.Gear6Data.UMHT = Convert.ToInt32(fnsUpshiftshif[4].Y);
                                    ThreePartWrite(234, 102, Convert.ToInt32(fnsUpshiftshif[4].Y));
                                    break;
                                case 7:
                                    App.SharedConnectedDevice.SetupTableData.Gear7Data.UMHT = Convert.ToInt32(fnsUpshiftshif[4].Y);
                                    ThreePartWrite(234, 166, Convert.ToInt32(fnsUpshiftshif[4].Y));
                                    break;
                                case 8:
                                    App.SharedConnectedDevice.SetupTableData.Gear8Data.UMHT = Convert.ToInt32(fnsUpshiftshif[4].Y);
                                    ThreePartWrite(234, 230, Convert.ToInt32(fnsUpshiftshif[4].Y));
                                    break;
                                case 9:
                                    App.SharedConnectedDevice.SetupTableData.Gear9Data.UMHT = Convert.ToInt32(fnsUpshiftshif[4].Y);
                                    ThreePartWrite(235, 38, Convert.ToInt32(fnsUpshiftshif[4].Y));
                                    break;
                                case 10:
                                    App.SharedConnectedDevice.SetupTableData.Gear10Data.UMHT = Convert.ToInt32(fnsUpshiftshif[4].Y);
                                    ThreePartWrite(235, 102, Convert.ToInt32(fnsUpshiftshif[4].Y));
                                    break;
                            }
                        }
                        break;
                    // Raises the last upshift point, stored as UHT, under the same cap of 100 as
                    // the last downshift point.
                    case "Upshift - High":
                        if (fnsUpshiftshif[5].Y + 1 <= 100)
                        {
                            fnsUpshiftshif[5].Y += 1;
                            chart.Series[1].ItemsSource = fnsUpshiftshif;
                            switch (selectedGearNo)
                            {
                                case 1:
                                    App.SharedConnectedDevice.SetupTableData.Gear1Data.UHT = Convert.ToInt32(fnsUpshiftshif[5].Y);
                                    // UHT uses offset 10, one below ULT's 11. So for gear 1 this
                                    // case sends (233, 10), while Upshift - Low sends (233, 11).
                                    ThreePartWrite(233, 10, Convert.ToInt32(fnsUpshiftshif[5].Y));
                                    break;
                                case 2:
                                    App.SharedConnectedDevice.SetupTableData.Gear2Data.UHT = Convert.ToInt32(fnsUpshiftshif[5].Y);
                                    ThreePartWrite(233, 74, Convert.ToInt32(fnsUpshiftshif[5].Y));
                                    break;
                                case 3:
                                    App.SharedConnectedDevice.SetupTableData.Gear3Data.UHT = Convert.ToInt32(fnsUpshiftshif[5].Y);
                                    ThreePartWrite(233, 138, Convert.ToInt32(fnsUpshiftshif[5].Y));
                                    break;
                                case 4:
                                    App.SharedConnectedDevice.SetupTableData.Gear4Data.UHT = Convert.ToInt32(fnsUpshiftshif[5].Y);
                                    ThreePartWrite(233, 202, Convert.ToInt32(fnsUpshiftshif[5].Y));
                                    break;
                                case 5:
                                    App.SharedConnectedDevice.SetupTableData.Gear5Data.UHT = Convert.ToInt32(fnsUpshiftshif[5].Y);
                                    ThreePartWrite(234, 10, Convert.ToInt32(fnsUpshiftshif[5].Y));
                                    break;
                                case 6:
                                    App.SharedConnectedDevice.SetupTableData.Gear6Data.UHT = Convert.ToInt32(fnsUpshiftshif[5].Y);
                                    ThreePartWrite(234, 74, Convert.ToInt32(fnsUpshiftshif[5].Y));
                                    break;
                                case 7:
                                    App.SharedConnectedDevice.SetupTableData.Gear7Data.UHT = Convert.ToInt32(fnsUpshiftshif[5].Y);
                                    ThreePartWrite(234, 138, Convert.ToInt32(fnsUpshiftshif[5].Y));
                                    break;
                                case 8:
                                    App.SharedConnectedDevice.SetupTableData.Gear8Data.UHT = Convert.ToInt32(fnsUpshiftshif[5].Y);
                                    ThreePartWrite(234, 202, Convert.ToInt32(fnsUpshiftshif[5].Y));
                                    break;
                                case 9:
                                    App.SharedConnectedDevice.SetupTableData.Gear9Data.UHT = Convert.ToInt32(fnsUpshiftshif[5].Y);
                                    ThreePartWrite(235, 10, Convert.ToInt32(fnsUpshiftshif[5].Y));
                                    break;
                                case 10:
                                    App.SharedConnectedDevice.SetupTableData.Gear10Data.UHT = Convert.ToInt32(fnsUpshiftshif[5].Y);
                                    ThreePartWrite(235, 74, Convert.ToInt32(fnsUpshiftshif[5].Y));
                                    break;
                            }
                        }
                        break;
                    #endregion
                    #region Lockup
                    // The lockup list has one tunable point, index 1, stored as LHT. Its ceiling
                    // is 0 rather than another point, so this case can only move a negative Y
                    // toward zero.
                    case "Lockup - High":
                        // A Y of -2 becomes -1, then 0, since 0 <= 0. At 0 every further tap is
                        // refused, and a Y already above 0 is never changed here.
                        if (fnLockup[1].Y + 1 <= 0)
                        {
                            // Raising toward the cap makes the value less negative, for example -5
                            // becomes -4.
                            fnLockup[1].Y += 1;
                            // Series 2 gets back its own list, as the other groups do with theirs.
                            chart.Series[2].ItemsSource = fnLockup;
                            switch (selectedGearNo)
                            {
                                case 1:
                                    App.SharedConnectedDevice.SetupTableData.Gear1Data.LHT = Convert.ToInt32(fnLockup[1].Y);
                                    // LHT uses offset 15, giving (233, 15) for gear 1, (234, 79)
                                    // for gear 6 and (235, 79) for gear 10.
                                    ThreePartWrite(233, 15, Convert.ToInt32(fnLockup[1].Y));
                                    break;
                                case 2:
                                    App.SharedConnectedDevice.SetupTableData.Gear2Data.LHT = Convert.ToInt32(fnLockup[1].Y);
                                    ThreePartWrite(233, 79, Convert.ToInt32(fnLockup[1].Y));
                                    break;
                                case 3:
                                    App.SharedConnectedDevice.SetupTableData.Gear3Data.LHT = Convert.ToInt32(fnLockup[1].Y);
                                    ThreePartWrite(233, 143, Convert.ToInt32(fnLockup[1].Y));
                                    break;
                                case 4:
                                    App.SharedConnectedDevice.SetupTableData.Gear4Data.LHT = Convert.ToInt32(fnLockup[1].Y);
                                    ThreePartWrite(233, 207, Convert.ToInt32(fnLockup[1].Y));
                                    break;
                                case 5:
                                    App.SharedConnectedDevice.SetupTableData.Gear5Data.LHT = Convert.ToInt32(fnLockup[1].Y);
                                    ThreePartWrite(234, 15, Convert.ToInt32(fnLockup[1].Y));
                                    break;
                                case 6:
                                    App.SharedConnectedDevice.SetupTableData.Gear6Data.LHT = Convert.ToInt32(fnLockup[1].Y);
                                    ThreePartWrite(234, 79, Convert.ToInt32(fnLockup[1].Y));
                                    break;
                                case 7:
                                    App.SharedConnectedDevice.SetupTableData.Gear7Data.LHT = Convert.ToInt32(fnLockup[1].Y);
                                    ThreePartWrite(234, 143, Convert.ToInt32(fnLockup[1].Y));
                                    break;
                                case 8:
                                    App.SharedConnectedDevice.SetupTableData.Gear8Data.LHT = Convert.ToInt32(fnLockup[1].Y);
                                    ThreePartWrite(234, 207, Convert.ToInt32(fnLockup[1].Y));
                                    break;
                                case 9:
                                    App.SharedConnectedDevice.SetupTableData.Gear9Data.LHT = Convert.ToInt32(fnLockup[1].Y);
                                    ThreePartWrite(235, 15, Convert.ToInt32(fnLockup[1].Y));
                                    break;
                                case 10:
                                    App.SharedConnectedDevice.SetupTableData.Gear10Data.LHT = Convert.ToInt32(fnLockup[1].Y);
                                    ThreePartWrite(235, 79, Convert.ToInt32(fnLockup[1].Y));
                                    break;
                            }
                        }
                        // This is the last case. A successful tap leaves the switch and the method
                        // without any message, so the alert appears only when an exception is
                        // thrown.
                        break;
                        #endregion
                }
            }
            catch
            {
                // Every exception ends here with the same message. That includes the casts, the
                // picker, list indexing, the setup table and ThreePartWrite. The alert does not
                // say which step failed, and the exception is neither rethrown nor recorded in
                // this method.
                DisplayAlert("Gear Profile", "Could not update Gear Profile.", "OK");
            }
        }
    }
}
