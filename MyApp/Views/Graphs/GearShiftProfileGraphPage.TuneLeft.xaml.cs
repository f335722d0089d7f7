/*
 * Lowers one point of the shift or lockup chart by a single X step, then copies the new value into
 * the device's setup table and passes it to ThreePartWrite. Three pieces of state are shared. The
 * chart's three series lists are edited in place, selectedGearNo picks one of ten per-gear
 * records, and App.SharedConnectedDevice.SetupTableData holds those records. Control runs from the
 * picker label to the neighbour guard, then the chart edit, then the table field, then the write.
 * The first exception in that chain ends the run in the catch. Each later step reads the X that
 * the chart edit left behind, which is how the chart, the table field and the sent value come to
 * agree.
 */
using System;
using System.Collections.Generic;
using MyApp.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class GearShiftProfileGraphPage : ContentPage
{
    /// <summary>
    /// Moves the point chosen in tunePointPicker one unit to the left on the chart for the selected
    /// gear. It then stores the new value in the setup table and sends it to the controller. A tap
    /// that would push a point below its left neighbour, or below 0 for the first point, changes
    /// nothing.
    /// </summary>
    private void tuneLeft_Tapped(object sender, EventArgs e)
    {
        // Every exception ends the handler with an alert. This includes a
        // null picker selection, an ItemsSource that is not a List<ChartDataPoint>, a series index
        // that is not there, or a throw from ThreePartWrite. Any point already moved or field
        // already set before the throw keeps its new value.
        try
        {
            // Series order is fixed: 0 is downshift, 1 is upshift, 2 is converter lockup. The
            // casts only succeed if each ItemsSource was set as a List<ChartDataPoint>. The points
            // are edited in place through these references.
            var downshiftData = (List<ChartDataPoint>)((Infragistics.XamarinForms.Controls.Charts.SeriesViewer)chart).Series[0].ItemsSource;
            // The upshift list is cast here even when a downshift or lockup point is chosen. An
            // upshift ItemsSource of another type therefore stops every tap, not just upshift
            // ones.
            var upshiftData = (List<ChartDataPoint>)((Infragistics.XamarinForms.Controls.Charts.SeriesViewer)chart).Series[1].ItemsSource;
            // Series[2] must exist before the picker is even read. A chart with fewer than three
            // series throws here for every label.
            var tcLockupData = (List<ChartDataPoint>)((Infragistics.XamarinForms.Controls.Charts.SeriesViewer)chart).Series[2].ItemsSource;

            // With nothing selected, SelectedItem is null and ToString throws; the catch below
            // shows the alert, so the tap changes nothing.
            string tunePoint = tunePointPicker.SelectedItem.ToString();

            // These labels must match the picker items character for character. An unmatched label
            // falls through the switch and does nothing.
            switch (tunePoint)
            {
                // The point moved is index 1, not index 0, because index 0 only copies index 1.
                // The downshift list needs at least seven entries, since the High case reaches
                // index 6.
                case "Downshift - Low":
                    // The first downshift point has no left neighbour, so 0 is its floor. Example:
                    // X = 1 moves to 0, and X = 0 stays put.
                    if (downshiftData[1].X - 1.0 >= 0)
                    {
                        // The guard has already made sure the result is at least 0. X can be
                        // fractional: 1.5 becomes 0.5, and the next tap is refused because 0.5 − 1
                        // = −0.5.
                        downshiftData[1].X -= 1.0;
                        // Index 0 is set after the subtraction so it takes the lowered value.
                        // Example: [1].X = 4 becomes 3, and [0].X becomes 3 as well. Without this
                        // copy, [0] would keep its old X and the two would drift apart.
                        downshiftData[0].X = downshiftData[1].X;
                        ((Infragistics.XamarinForms.Controls.Charts.SeriesViewer)chart).Series[0].ItemsSource = downshiftData;
                        // The chart point is moved before this switch, so a gear number outside
                        // 1–10 changes the chart only. Nothing is stored and nothing is sent. In
                        // each case the setup table is updated before the write, so a throwing
                        // write leaves the table holding the new value.
                        switch (selectedGearNo)
                        {
                            // Gear 1 is the base of the pattern: (1 − 1) / 4 = 0 keeps 0xE9, and
                            // (1 − 1) % 4 = 0 adds nothing to the per-point 0x00.
                            case 1:
                                // Convert.ToInt32(double) rounds to the nearest integer, with
                                // halves going to the even number, rather than truncating. Whole X
                                // values pass through unchanged, and 2.5 would become 2.
                                App.SharedConnectedDevice.SetupTableData.Gear1Data.DLR = Convert.ToInt32(downshiftData[1].X);
                                // The first two arguments follow one pattern for all gears. The
                                // first byte is 0xE9 plus (gear − 1) / 4. The second byte is
                                // ((gear − 1) % 4) × 0x40 plus a fixed per-point value, which is
                                // 0x00 here. Example for gear 6: (6 − 1) / 4 = 1 gives 0xEA, and
                                // (6 − 1) % 4 = 1 gives 0x40.
                                ThreePartWrite(0xE9, 0x00, Convert.ToInt32(downshiftData[1].X));
                                break;
                            // Gear 2: (2 − 1) % 4 = 1 puts 0x40 in the second byte, while the
                            // first stays 0xE9.
                            case 2:
                                // The table field and the third write argument are both
                                // Convert.ToInt32 of the same X, so they always carry the same
                                // number.
                                App.SharedConnectedDevice.SetupTableData.Gear2Data.DLR = Convert.ToInt32(downshiftData[1].X);
                                ThreePartWrite(0xE9, 0x40, Convert.ToInt32(downshiftData[1].X));
                                break;
                            // Gear 3: (3 − 1) % 4 = 2 gives 2 × 0x40 = 0x80.
                            case 3:
                                App.SharedConnectedDevice.SetupTableData.Gear3Data.DLR = Convert.ToInt32(downshiftData[1].X);
                                ThreePartWrite(0xE9, 0x80, Convert.ToInt32(downshiftData[1].X));
                                break;
                            // Gear 4: 3 × 0x40 = 0xC0, the last step before the first byte
                            // changes.
                            case 4:
                                App.SharedConnectedDevice.SetupTableData.Gear4Data.DLR = Convert.ToInt32(downshiftData[1].X);
                                ThreePartWrite(0xE9, 0xC0, Convert.ToInt32(downshiftData[1].X));
                                break;
                            // Gear 5: (5 − 1) / 4 = 1 moves the first byte to 0xEA, and the
                            // remainder 0 resets the second byte to 0x00. Every fourth gear starts
                            // a new group this way.
                            case 5:
                                App.SharedConnectedDevice.SetupTableData.Gear5Data.DLR = Convert.ToInt32(downshiftData[1].X);
                                ThreePartWrite(0xEA, 0x00, Convert.ToInt32(downshiftData[1].X));
                                break;
                            case 6:
                                App.SharedConnectedDevice.SetupTableData.Gear6Data.DLR = Convert.ToInt32(downshiftData[1].X);
                                ThreePartWrite(0xEA, 0x40, Convert.ToInt32(downshiftData[1].X));
                                break;
                            // Gear 7: 0xEA with 2 × 0x40 = 0x80.
                            case 7:
                                App.SharedConnectedDevice.SetupTableData.Gear7Data.DLR = Convert.ToInt32(downshiftData[1].X);
                                ThreePartWrite(0xEA, 0x80, Convert.ToInt32(downshiftData[1].X));
                                break;
                            // Gear 8: 0xEA with 3 × 0x40 = 0xC0, which closes the 0xEA group.
                            case 8:
                                App.SharedConnectedDevice.SetupTableData.Gear8Data.DLR = Convert.ToInt32(downshiftData[1].X);
                                ThreePartWrite(0xEA, 0xC0, Convert.ToInt32(downshiftData[1].X));
                                break;
                            // Gear 9: (9 − 1) / 4 = 2 gives 0xEB, and (9 − 1) % 4 = 0 gives 0x00.
                            case 9:
                                App.SharedConnectedDevice.SetupTableData.Gear9Data.DLR = Convert.ToInt32(downshiftData[1].X);
                                ThreePartWrite(0xEB, 0x00, Convert.ToInt32(downshiftData[1].X));
                                break;
                            // Gear 10: 0xEB with 0x40. Only the first two of the four steps in the
                            // 0xEB group are used by the ten gears.
                            case 10:
                                App.SharedConnectedDevice.SetupTableData.Gear10Data.DLR = Convert.ToInt32(downshiftData[1].X);
                                ThreePartWrite(0xEB, 0x40, Convert.ToInt32(downshiftData[1].X));
                                break;
                        }
                    }
                    // This break leaves the outer switch whether or not the guard passed. A
                    // refused tap therefore reaches neither the setup table nor ThreePartWrite.
                    break;
                // Index 2 is the first downshift point with a left neighbour to compare against.
                // This case never touches index 0 or index 1.
                case "Downshift - Low/Medium":
                    // Each inner point may only move down to its left neighbour's X, so the series
                    // keeps non-decreasing X. Only the left neighbour is checked, because a step
                    // left can never pass the right one. Example: [1].X = 4 and [2].X = 5 gives 4
                    // ≥ 4, so [2] moves to 4. On the next tap 3 ≥ 4 fails and it stays.
                    if (downshiftData[2].X - 1.0 >= downshiftData[1].X)
                    {
                        // Only this one point moves. No companion index copies it, unlike the Low
                        // and High points.
                        downshiftData[2].X -= 1.0;
                        ((Infragistics.XamarinForms.Controls.Charts.SeriesViewer)chart).Series[0].ItemsSource = downshiftData;
                        // selectedGearNo is read after the move, so the gear selected when the tap
                        // lands decides which GearNData record gets the value.
                        switch (selectedGearNo)
                        {
                            case 1:
                                // Convert.ToInt32 throws OverflowException for an X outside the
                                // int range. The catch then shows the alert, but the chart point
                                // has already been lowered.
                                App.SharedConnectedDevice.SetupTableData.Gear1Data.DLMR = Convert.ToInt32(downshiftData[2].X);
                                // The per-point value for this point is 0x1D, and it is added to
                                // the gear's 0x40 step. Example for gear 4: 3 × 0x40 + 0x1D =
                                // 0xDD. Per-point values are not in chart order (0x00, 0x1D, 0x01,
                                // 0x1F, 0x03), so each must be kept with its own point. They must
                                // also stay below 0x40 so they don't run into the next gear's
                                // range.
                                ThreePartWrite(0xE9, 0x1D, Convert.ToInt32(downshiftData[2].X));
                                break;
                            // Gear 2: 0x40 + 0x1D = 0x5D.
                            case 2:
                                App.SharedConnectedDevice.SetupTableData.Gear2Data.DLMR = Convert.ToInt32(downshiftData[2].X);
                                ThreePartWrite(0xE9, 0x5D, Convert.ToInt32(downshiftData[2].X));
                                break;
                            // Gear 3: 0x80 + 0x1D = 0x9D.
                            case 3:
                                App.SharedConnectedDevice.SetupTableData.Gear3Data.DLMR = Convert.ToInt32(downshiftData[2].X);
                                ThreePartWrite(0xE9, 0x9D, Convert.ToInt32(downshiftData[2].X));
                                break;
                            case 4:
                                App.SharedConnectedDevice.SetupTableData.Gear4Data.DLMR = Convert.ToInt32(downshiftData[2].X);
                                ThreePartWrite(0xE9, 0xDD, Convert.ToInt32(downshiftData[2].X));
                                break;
                            // Gear 5 starts the 0xEA group again, so the second byte is the bare
                            // 0x1D.
                            case 5:
                                App.SharedConnectedDevice.SetupTableData.Gear5Data.DLMR = Convert.ToInt32(downshiftData[2].X);
                                ThreePartWrite(0xEA, 0x1D, Convert.ToInt32(downshiftData[2].X));
                                break;
                            case 6:
                                App.SharedConnectedDevice.SetupTableData.Gear6Data.DLMR = Convert.ToInt32(downshiftData[2].X);
                                ThreePartWrite(0xEA, 0x5D, Convert.ToInt32(downshiftData[2].X));
                                break;
                            case 7:
                                App.SharedConnectedDevice.SetupTableData.Gear7Data.DLMR = Convert.ToInt32(downshiftData[2].X);
                                ThreePartWrite(0xEA, 0x9D, Convert.ToInt32(downshiftData[2].X));
                                break;
                            // Gear 8: 0xEA with 0xC0 + 0x1D = 0xDD.
                            case 8:
                                App.SharedConnectedDevice.SetupTableData.Gear8Data.DLMR = Convert.ToInt32(downshiftData[2].X);
                                ThreePartWrite(0xEA, 0xDD, Convert.ToInt32(downshiftData[2].X));
                                break;
                            case 9:
                                App.SharedConnectedDevice.SetupTableData.Gear9Data.DLMR = Convert.ToInt32(downshiftData[2].X);
                                ThreePartWrite(0xEB, 0x1D, Convert.ToInt32(downshiftData[2].X));
                                break;
                            // Gear 10: 0xEB with 0x40 + 0x1D = 0x5D.
                            case 10:
                                App.SharedConnectedDevice.SetupTableData.Gear10Data.DLMR = Convert.ToInt32(downshiftData[2].X);
                                ThreePartWrite(0xEB, 0x5D, Convert.ToInt32(downshiftData[2].X));
                                break;
                        }
                    }
                    // A refused guard falls straight to this break with no alert, so the user sees
                    // no change and no message.
                    break;
                // The guard assumes the list is already ordered. If [2].X were above [3].X, every
                // tap here would be refused until [2] moved.
                case "Downshift - Medium":
                    // The same neighbour rule applies here: [3] may fall to [2].X but not below
                    // it.
                    if (downshiftData[3].X - 1.0 >= downshiftData[2].X)
                    {
                        // Example: [2].X = 10 and [3].X = 12. First, 11 ≥ 10, so [3] becomes 11.
                        // Next, 10 ≥ 10, so it becomes 10. Then 9 ≥ 10 fails and it stays at 10.
                        downshiftData[3].X -= 1.0;
                        ((Infragistics.XamarinForms.Controls.Charts.SeriesViewer)chart).Series[0].ItemsSource = downshiftData;
                        switch (selectedGearNo)
                        {
                            case 1:
                                App.SharedConnectedDevice.SetupTableData.Gear1Data.DMR = Convert.ToInt32(downshiftData[3].X);
                                // The per-point value for this point is 0x01. Example for gear 3:
                                // 2 × 0x40 + 0x01 = 0x81.
                                ThreePartWrite(0xE9, 0x01, Convert.ToInt32(downshiftData[3].X));
                                break;
                            // Gear 2: 0x40 + 0x01 = 0x41.
                            case 2:
                                App.SharedConnectedDevice.SetupTableData.Gear2Data.DMR = Convert.ToInt32(downshiftData[3].X);
                                ThreePartWrite(0xE9, 0x41, Convert.ToInt32(downshiftData[3].X));
                                break;
                            case 3:
                                App.SharedConnectedDevice.SetupTableData.Gear3Data.DMR = Convert.ToInt32(downshiftData[3].X);
                                ThreePartWrite(0xE9, 0x81, Convert.ToInt32(downshiftData[3].X));
                                break;
                            // Gear 4: 0xC0 + 0x01 = 0xC1.
                            case 4:
                                App.SharedConnectedDevice.SetupTableData.Gear4Data.DMR = Convert.ToInt32(downshiftData[3].X);
                                ThreePartWrite(0xE9, 0xC1, Convert.ToInt32(downshiftData[3].X));
                                break;
                            // Gear 5: 0xEA with the bare per-point 0x01.
                            case 5:
                                App.SharedConnectedDevice.SetupTableData.Gear5Data.DMR = Convert.ToInt32(downshiftData[3].X);
                                ThreePartWrite(0xEA, 0x01, Convert.ToInt32(downshiftData[3].X));
                                break;
                            case 6:
                                App.SharedConnectedDevice.SetupTableData.Gear6Data.DMR = Convert.ToInt32(downshiftData[3].X);
                                ThreePartWrite(0xEA, 0x41, Convert.ToInt32(downshiftData[3].X));
                                break;
                            case 7:
                                App.SharedConnectedDevice.SetupTableData.Gear7Data.DMR = Convert.ToInt32(downshiftData[3].X);
                                ThreePartWrite(0xEA, 0x81, Convert.ToInt32(downshiftData[3].X));
                                break;
                            // Gear 8: 0xEA with 0xC0 + 0x01 = 0xC1.
                            case 8:
                                App.SharedConnectedDevice.SetupTableData.Gear8Data.DMR = Convert.ToInt32(downshiftData[3].X);
                                ThreePartWrite(0xEA, 0xC1, Convert.ToInt32(downshiftData[3].X));
                                break;
                            case 9:
                                App.SharedConnectedDevice.SetupTableData.Gear9Data.DMR = Convert.ToInt32(downshiftData[3].X);
                                ThreePartWrite(0xEB, 0x01, Convert.ToInt32(downshiftData[3].X));
                                break;
                            // Gear 10: 0xEB with 0x40 + 0x01 = 0x41.
                            case 10:
                                App.SharedConnectedDevice.SetupTableData.Gear10Data.DMR = Convert.ToInt32(downshiftData[3].X);
                                ThreePartWrite(0xEB, 0x41, Convert.ToInt32(downshiftData[3].X));
                                break;
                        }
                    }
                    break;
                // The guard allows equality, so two neighbours can end up on the same X. The
                // series is kept non-decreasing, not strictly increasing.
                case "Downshift - Medium/High":
                    // [4] may fall to [3].X but not below it.
                    if (downshiftData[4].X - 1.0 >= downshiftData[3].X)
                    {
                        // Index 6 is not touched here; only the High case copies into it.
                        downshiftData[4].X -= 1.0;
                        ((Infragistics.XamarinForms.Controls.Charts.SeriesViewer)chart).Series[0].ItemsSource = downshiftData;
                        switch (selectedGearNo)
                        {
                            case 1:
                                App.SharedConnectedDevice.SetupTableData.Gear1Data.DMHR = Convert.ToInt32(downshiftData[4].X);
                                // The per-point value for this point is 0x1F. Example for gear 9:
                                // 0xEB with 0 × 0x40 + 0x1F = 0x1F.
                                ThreePartWrite(0xE9, 0x1F, Convert.ToInt32(downshiftData[4].X));
                                break;
                            // Gear 2: 0x40 + 0x1F = 0x5F.
                            case 2:
                                App.SharedConnectedDevice.SetupTableData.Gear2Data.DMHR = Convert.ToInt32(downshiftData[4].X);
                                ThreePartWrite(0xE9, 0x5F, Convert.ToInt32(downshiftData[4].X));
                                break;
                            case 3:
                                App.SharedConnectedDevice.SetupTableData.Gear3Data.DMHR = Convert.ToInt32(downshiftData[4].X);
                                ThreePartWrite(0xE9, 0x9F, Convert.ToInt32(downshiftData[4].X));
                                break;
                            // Gear 4: 0xC0 + 0x1F = 0xDF.
                            case 4:
                                App.SharedConnectedDevice.SetupTableData.Gear4Data.DMHR = Convert.ToInt32(downshiftData[4].X);
                                ThreePartWrite(0xE9, 0xDF, Convert.ToInt32(downshiftData[4].X));
                                break;
                            // Gear 5: 0xEA with the bare per-point 0x1F.
                            case 5:
                                App.SharedConnectedDevice.SetupTableData.Gear5Data.DMHR = Convert.ToInt32(downshiftData[4].X);
                                ThreePartWrite(0xEA, 0x1F, Convert.ToInt32(downshiftData[4].X));
                                break;
                            case 6:
                                App.SharedConnectedDevice.SetupTableData.Gear6Data.DMHR = Convert.ToInt32(downshiftData[4].X);
                                ThreePartWrite(0xEA, 0x5F, Convert.ToInt32(downshiftData[4].X));
                                break;
                            case 7:
                                App.SharedConnectedDevice.SetupTableData.Gear7Data.DMHR = Convert.ToInt32(downshiftData[4].X);
                                ThreePartWrite(0xEA, 0x9F, Convert.ToInt32(downshiftData[4].X));
                                break;
                            // Gear 8: 0xEA with 0xC0 + 0x1F = 0xDF.
                            case 8:
                                App.SharedConnectedDevice.SetupTableData.Gear8Data.DMHR = Convert.ToInt32(downshiftData[4].X);
                                ThreePartWrite(0xEA, 0xDF, Convert.ToInt32(downshiftData[4].X));
                                break;
                            case 9:
                                App.SharedConnectedDevice.SetupTableData.Gear9Data.DMHR = Convert.ToInt32(downshiftData[4].X);
                                ThreePartWrite(0xEB, 0x1F, Convert.ToInt32(downshiftData[4].X));
                                break;
                            // Gear 10: 0xEB with 0x40 + 0x1F = 0x5F.
                            case 10:
                                App.SharedConnectedDevice.SetupTableData.Gear10Data.DMHR = Convert.ToInt32(downshiftData[4].X);
                                ThreePartWrite(0xEB, 0x5F, Convert.ToInt32(downshiftData[4].X));
                                break;
                        }
                    }
                    break;
                // The guard compares only with [4], because index 6 follows [5] instead of
                // bounding it from the right.
                case "Downshift - High":
                    // [5] is the last adjustable downshift point, and it may fall to [4].X but not
                    // below it.
                    if (downshiftData[5].X - 1.0 >= downshiftData[4].X)
                    {
                        // The subtraction comes before the copy into [6], so both end with the
                        // lowered X. Example: [5].X = 20 becomes 19, and [6].X becomes 19.
                        downshiftData[5].X -= 1.0;
                        // Point [6] always takes the same X as [5], so the end of the downshift
                        // line follows [5]. It is not stored or sent on its own.
                        downshiftData[6].X = downshiftData[5].X;
                        ((Infragistics.XamarinForms.Controls.Charts.SeriesViewer)chart).Series[0].ItemsSource = downshiftData;
                        switch (selectedGearNo)
                        {
                            case 1:
                                // DHR takes the X of [5]. Since [6] now equals it, either index
                                // would give the same number.
                                App.SharedConnectedDevice.SetupTableData.Gear1Data.DHR = Convert.ToInt32(downshiftData[5].X);
                                // The per-point value for this point is 0x03. Example for gear 10:
                                // 0xEB with 1 × 0x40 + 0x03 = 0x43.
                                ThreePartWrite(0xE9, 0x03, Convert.ToInt32(downshiftData[5].X));
                                break;
                            // Gear 2: 0x40 + 0x03 = 0x43.
                            case 2:
                                App.SharedConnectedDevice.SetupTableData.Gear2Data.DHR = Convert.ToInt32(downshiftData[5].X);
                                ThreePartWrite(0xE9, 0x43, Convert.ToInt32(downshiftData[5].X));
                                break;
                            case 3:
                                App.SharedConnectedDevice.SetupTableData.Gear3Data.DHR = Convert.ToInt32(downshiftData[5].X);
                                ThreePartWrite(0xE9, 0x83, Convert.ToInt32(downshiftData[5].X));
                                break;
                            // Gear 4: 0xC0 + 0x03 = 0xC3.
                            case 4:
                                App.SharedConnectedDevice.SetupTableData.Gear4Data.DHR = Convert.ToInt32(downshiftData[5].X);
                                ThreePartWrite(0xE9, 0xC3, Convert.ToInt32(downshiftData[5].X));
                                break;
                            // Gear 5: 0xEA with the bare per-point 0x03.
                            case 5:
                                App.SharedConnectedDevice.SetupTableData.Gear5Data.DHR = Convert.ToInt32(downshiftData[5].X);
                                ThreePartWrite(0xEA, 0x03, Convert.ToInt32(downshiftData[5].X));
                                break;
                            case 6:
                                App.SharedConnectedDevice.SetupTableData.Gear6Data.DHR = Convert.ToInt32(downshiftData[5].X);
                                ThreePartWrite(0xEA, 0x43, Convert.ToInt32(downshiftData[5].X));
                                break;
                            case 7:
                                App.SharedConnectedDevice.SetupTableData.Gear7Data.DHR = Convert.ToInt32(downshiftData[5].X);
                                ThreePartWrite(0xEA, 0x83, Convert.ToInt32(downshiftData[5].X));
                                break;
                            // Gear 8: 0xEA with 0xC0 + 0x03 = 0xC3.
                            case 8:
                                App.SharedConnectedDevice.SetupTableData.Gear8Data.DHR = Convert.ToInt32(downshiftData[5].X);
                                ThreePartWrite(0xEA, 0xC3, Convert.ToInt32(downshiftData[5].X));
                                break;
                            // Gear 9: 0xEB with the bare per-point 0x03.
                            case 9:
                                App.SharedConnectedDevice.SetupTableData.Gear9Data.DHR = Convert.ToInt32(downshiftData[5].X);
                                ThreePartWrite(0xEB, 0x03, Convert.ToInt32(downshiftData[5].X));
                                break;
                            case 10:
                                App.SharedConnectedDevice.SetupTableData.Gear10Data.DHR = Convert.ToInt32(downshiftData[5].X);
                                ThreePartWrite(0xEB, 0x43, Convert.ToInt32(downshiftData[5].X));
                                break;
                        }
                    }
                    break;
                // Upshift edits touch only Series[1] and the upshift list. No downshift point is
                // compared, so the guard here does not relate an upshift point to the downshift
                // line.
                case "Upshift - Low":
                    // The first upshift point has 0 as its floor, the same as the first downshift
                    // point.
                    if (upshiftData[1].X - 1.0 >= 0)
                    {
                        // Example: [1].X = 3 becomes 2, and [0].X follows to 2. At [1].X = 0.4 the
                        // guard's −0.6 fails and nothing moves.
                        upshiftData[1].X -= 1.0;
                        // Point [0] always takes the same X as [1], so the start of the upshift
                        // line follows [1]. Only [1] is stored and sent.
                        upshiftData[0].X = upshiftData[1].X;
                        ((Infragistics.XamarinForms.Controls.Charts.SeriesViewer)chart).Series[1].ItemsSource = upshiftData;
                        switch (selectedGearNo)
                        {
                            case 1:
                                // Rounding goes to the nearest even integer on halves: 2.5 is
                                // stored as 2 and 3.5 as 4.
                                App.SharedConnectedDevice.SetupTableData.Gear1Data.ULR = Convert.ToInt32(upshiftData[1].X);
                                // Upshift points use per-point values 0x06, 0x23, 0x07, 0x25 and
                                // 0x09, inside the same 0x40-per-gear layout as downshift.
                                ThreePartWrite(0xE9, 0x06, Convert.ToInt32(upshiftData[1].X));
                                break;
                            // Gear 2: 0x40 + 0x06 = 0x46.
                            case 2:
                                App.SharedConnectedDevice.SetupTableData.Gear2Data.ULR = Convert.ToInt32(upshiftData[1].X);
                                ThreePartWrite(0xE9, 0x46, Convert.ToInt32(upshiftData[1].X));
                                break;
                            case 3:
                                App.SharedConnectedDevice.SetupTableData.Gear3Data.ULR = Convert.ToInt32(upshiftData[1].X);
                                ThreePartWrite(0xE9, 0x86, Convert.ToInt32(upshiftData[1].X));
                                break;
                            // Gear 4: 0xC0 + 0x06 = 0xC6.
                            case 4:
                                App.SharedConnectedDevice.SetupTableData.Gear4Data.ULR = Convert.ToInt32(upshiftData[1].X);
                                ThreePartWrite(0xE9, 0xC6, Convert.ToInt32(upshiftData[1].X));
                                break;
                            // Gear 5: 0xEA with the bare per-point 0x06.
                            case 5:
                                App.SharedConnectedDevice.SetupTableData.Gear5Data.ULR = Convert.ToInt32(upshiftData[1].X);
                                ThreePartWrite(0xEA, 0x06, Convert.ToInt32(upshiftData[1].X));
                                break;
                            case 6:
                                App.SharedConnectedDevice.SetupTableData.Gear6Data.ULR = Convert.ToInt32(upshiftData[1].X);
                                ThreePartWrite(0xEA, 0x46, Convert.ToInt32(upshiftData[1].X));
                                break;
                            case 7:
                                App.SharedConnectedDevice.SetupTableData.Gear7Data.ULR = Convert.ToInt32(upshiftData[1].X);
                                ThreePartWrite(0xEA, 0x86, Convert.ToInt32(upshiftData[1].X));
                                break;
                            // Gear 8: 0xEA with 0xC0 + 0x06 = 0xC6.
                            case 8:
                                App.SharedConnectedDevice.SetupTableData.Gear8Data.ULR = Convert.ToInt32(upshiftData[1].X);
                                ThreePartWrite(0xEA, 0xC6, Convert.ToInt32(upshiftData[1].X));
                                break;
                            case 9:
                                App.SharedConnectedDevice.SetupTableData.Gear9Data.ULR = Convert.ToInt32(upshiftData[1].X);
                                ThreePartWrite(0xEB, 0x06, Convert.ToInt32(upshiftData[1].X));
                                break;
                            // Gear 10: 0xEB with 0x40 + 0x06 = 0x46.
                            case 10:
                                App.SharedConnectedDevice.SetupTableData.Gear10Data.ULR = Convert.ToInt32(upshiftData[1].X);
                                ThreePartWrite(0xEB, 0x46, Convert.ToInt32(upshiftData[1].X));
                                break;
                        }
                    }
                    break;
                // The floor is whatever index 1 holds after any earlier Upshift - Low taps.
                // Lowering [1] first gives [2] more room to move.
                case "Upshift - Low/Medium":
                    // [2] may fall to [1].X but not below it, so the upshift series keeps
                    // non-decreasing X.
                    if (upshiftData[2].X - 1.0 >= upshiftData[1].X)
                    {
                        // Example: [1].X = 6 and [2].X = 8. First, 7 ≥ 6, so [2] becomes 7. Next,
                        // 6 ≥ 6, so it becomes 6. A third tap fails.
                        upshiftData[2].X -= 1.0;
                        ((Infragistics.XamarinForms.Controls.Charts.SeriesViewer)chart).Series[1].ItemsSource = upshiftData;
                        switch (selectedGearNo)
                        {
                            case 1:
                                App.SharedConnectedDevice.SetupTableData.Gear1Data.ULMR = Convert.ToInt32(upshiftData[2].X);
                                // The per-point value for this point is 0x23. Example for gear 2:
                                // 1 × 0x40 + 0x23 = 0x63.
                                ThreePartWrite(0xE9, 0x23, Convert.ToInt32(upshiftData[2].X));
                                break;
                            case 2:
                                App.SharedConnectedDevice.SetupTableData.Gear2Data.ULMR = Convert.ToInt32(upshiftData[2].X);
                                ThreePartWrite(0xE9, 0x63, Convert.ToInt32(upshiftData[2].X));
                                break;
                            // Gear 3: 0x80 + 0x23 = 0xA3.
                            case 3:
                                App.SharedConnectedDevice.SetupTableData.Gear3Data.ULMR = Convert.ToInt32(upshiftData[2].X);
                                ThreePartWrite(0xE9, 0xA3, Convert.ToInt32(upshiftData[2].X));
                                break;
                            // Gear 4: 0xC0 + 0x23 = 0xE3.
                            case 4:
                                App.SharedConnectedDevice.SetupTableData.Gear4Data.ULMR = Convert.ToInt32(upshiftData[2].X);
                                ThreePartWrite(0xE9, 0xE3, Convert.ToInt32(upshiftData[2].X));
                                break;
                            // Gear 5: 0xEA with the bare per-point 0x23.
                            case 5:
                                App.SharedConnectedDevice.SetupTableData.Gear5Data.ULMR = Convert.ToInt32(upshiftData[2].X);
                                ThreePartWrite(0xEA, 0x23, Convert.ToInt32(upshiftData[2].X));
                                break;
                            case 6:
                                App.SharedConnectedDevice.SetupTableData.Gear6Data.ULMR = Convert.ToInt32(upshiftData[2].X);
                                ThreePartWrite(0xEA, 0x63, Convert.ToInt32(upshiftData[2].X));
                                break;
                            case 7:
                                App.SharedConnectedDevice.SetupTableData.Gear7Data.ULMR = Convert.ToInt32(upshiftData[2].X);
                                ThreePartWrite(0xEA, 0xA3, Convert.ToInt32(upshiftData[2].X));
                                break;
                            // Gear 8: 0xEA with 0xC0 + 0x23 = 0xE3.
                            case 8:
                                App.SharedConnectedDevice.SetupTableData.Gear8Data.ULMR = Convert.ToInt32(upshiftData[2].X);
                                ThreePartWrite(0xEA, 0xE3, Convert.ToInt32(upshiftData[2].X));
                                break;
                            // Gear 9: 0xEB with the bare per-point 0x23.
                            case 9:
                                App.SharedConnectedDevice.SetupTableData.Gear9Data.ULMR = Convert.ToInt32(upshiftData[2].X);
                                ThreePartWrite(0xEB, 0x23, Convert.ToInt32(upshiftData[2].X));
                                break;
                            case 10:
                                App.SharedConnectedDevice.SetupTableData.Gear10Data.ULMR = Convert.ToInt32(upshiftData[2].X);
                                ThreePartWrite(0xEB, 0x63, Convert.ToInt32(upshiftData[2].X));
                                break;
                        }
                    }
                    break;
                // Like its downshift twin, index 3 has no companion point, and only its left
                // neighbour limits it.
                case "Upshift - Medium":
                    // [3] may fall to [2].X but not below it.
                    if (upshiftData[3].X - 1.0 >= upshiftData[2].X)
                    {
                        // Moving [3] left only widens its gap to [4], so [4] needs no check.
                        upshiftData[3].X -= 1.0;
                        ((Infragistics.XamarinForms.Controls.Charts.SeriesViewer)chart).Series[1].ItemsSource = upshiftData;
                        switch (selectedGearNo)
                        {
                            // The per-point value here is 0x07. Gear 1 sends 0xE9 with 0x07, and
                            // gear 4 sends 0xE9 with 3 × 0x40 + 0x07 = 0xC7.
                            case 1:
                                App.SharedConnectedDevice.SetupTableData.Gear1Data.UMR = Convert.ToInt32(upshiftData[3].X);
                                ThreePartWrite(0xE9, 0x07, Convert.ToInt32(upshiftData[3].X));
                                break;
                            // Gear 2: 0x40 + 0x07 = 0x47.
                            case 2:
                                App.SharedConnectedDevice.SetupTableData.Gear2Data.UMR = Convert.ToInt32(upshiftData[3].X);
                                ThreePartWrite(0xE9, 0x47, Convert.ToInt32(upshiftData[3].X));
                                break;
                            case 3:
                                App.SharedConnectedDevice.SetupTableData.Gear3Data.UMR = Convert.ToInt32(upshiftData[3].X);
                                ThreePartWrite(0xE9, 0x87, Convert.ToInt32(upshiftData[3].X));
                                break;
                            case 4:
                                App.SharedConnectedDevice.SetupTableData.Gear4Data.UMR = Convert.ToInt32(upshiftData[3].X);
                                ThreePartWrite(0xE9, 0xC7, Convert.ToInt32(upshiftData[3].X));
                                break;
                            // Gear 5: 0xEA with the bare per-point 0x07.
                            case 5:
                                App.SharedConnectedDevice.SetupTableData.Gear5Data.UMR = Convert.ToInt32(upshiftData[3].X);
                                ThreePartWrite(0xEA, 0x07, Convert.ToInt32(upshiftData[3].X));
                                break;
                            case 6:
                                App.SharedConnectedDevice.SetupTableData.Gear6Data.UMR = Convert.ToInt32(upshiftData[3].X);
                                ThreePartWrite(0xEA, 0x47, Convert.ToInt32(upshiftData[3].X));
                                break;
                            case 7:
                                App.SharedConnectedDevice.SetupTableData.Gear7Data.UMR = Convert.ToInt32(upshiftData[3].X);
                                ThreePartWrite(0xEA, 0x87, Convert.ToInt32(upshiftData[3].X));
                                break;
                            // Gear 8: 0xEA with 0xC0 + 0x07 = 0xC7.
                            case 8:
                                App.SharedConnectedDevice.SetupTableData.Gear8Data.UMR = Convert.ToInt32(upshiftData[3].X);
                                ThreePartWrite(0xEA, 0xC7, Convert.ToInt32(upshiftData[3].X));
                                break;
                            case 9:
                                App.SharedConnectedDevice.SetupTableData.Gear9Data.UMR = Convert.ToInt32(upshiftData[3].X);
                                ThreePartWrite(0xEB, 0x07, Convert.ToInt32(upshiftData[3].X));
                                break;
                            // Gear 10: 0xEB with 0x40 + 0x07 = 0x47.
                            case 10:
                                App.SharedConnectedDevice.SetupTableData.Gear10Data.UMR = Convert.ToInt32(upshiftData[3].X);
                                ThreePartWrite(0xEB, 0x47, Convert.ToInt32(upshiftData[3].X));
                                break;
                        }
                    }
                    break;
                // Index 4 of the upshift list. Only index 3 bounds it here.
                case "Upshift - Medium/High":
                    // [4] may fall to [3].X but not below it.
                    if (upshiftData[4].X - 1.0 >= upshiftData[3].X)
                    {
                        // Index 5 is not rechecked, since lowering [4] cannot carry it past [5].
                        upshiftData[4].X -= 1.0;
                        ((Infragistics.XamarinForms.Controls.Charts.SeriesViewer)chart).Series[1].ItemsSource = upshiftData;
                        switch (selectedGearNo)
                        {
                            case 1:
                                App.SharedConnectedDevice.SetupTableData.Gear1Data.UMHR = Convert.ToInt32(upshiftData[4].X);
                                // The per-point value for this point is 0x25. Example for gear 8:
                                // 0xEA with 3 × 0x40 + 0x25 = 0xE5.
                                ThreePartWrite(0xE9, 0x25, Convert.ToInt32(upshiftData[4].X));
                                break;
                            // Gear 2: 0x40 + 0x25 = 0x65.
                            case 2:
                                App.SharedConnectedDevice.SetupTableData.Gear2Data.UMHR = Convert.ToInt32(upshiftData[4].X);
                                ThreePartWrite(0xE9, 0x65, Convert.ToInt32(upshiftData[4].X));
                                break;
                            // Gear 3: 0x80 + 0x25 = 0xA5.
                            case 3:
                                App.SharedConnectedDevice.SetupTableData.Gear3Data.UMHR = Convert.ToInt32(upshiftData[4].X);
                                ThreePartWrite(0xE9, 0xA5, Convert.ToInt32(upshiftData[4].X));
                                break;
                            // Gear 4: 0xC0 + 0x25 = 0xE5. This is the largest second byte sent
                            // here, since 0x25 is the largest per-point value and 0xC0 the largest
                            // gear step.
                            case 4:
                                App.SharedConnectedDevice.SetupTableData.Gear4Data.UMHR = Convert.ToInt32(upshiftData[4].X);
                                ThreePartWrite(0xE9, 0xE5, Convert.ToInt32(upshiftData[4].X));
                                break;
                            // Gear 5: 0xEA with the bare per-point 0x25.
                            case 5:
                                App.SharedConnectedDevice.SetupTableData.Gear5Data.UMHR = Convert.ToInt32(upshiftData[4].X);
                                ThreePartWrite(0xEA, 0x25, Convert.ToInt32(upshiftData[4].X));
                                break;
                            case 6:
                                App.SharedConnectedDevice.SetupTableData.Gear6Data.UMHR = Convert.ToInt32(upshiftData[4].X);
                                ThreePartWrite(0xEA, 0x65, Convert.ToInt32(upshiftData[4].X));
                                break;
                            case 7:
                                App.SharedConnectedDevice.SetupTableData.Gear7Data.UMHR = Convert.ToInt32(upshiftData[4].X);
                                ThreePartWrite(0xEA, 0xA5, Convert.ToInt32(upshiftData[4].X));
                                break;
                            case 8:
                                App.SharedConnectedDevice.SetupTableData.Gear8Data.UMHR = Convert.ToInt32(upshiftData[4].X);
                                ThreePartWrite(0xEA, 0xE5, Convert.ToInt32(upshiftData[4].X));
                                break;
                            // Gear 9: 0xEB with the bare per-point 0x25.
                            case 9:
                                App.SharedConnectedDevice.SetupTableData.Gear9Data.UMHR = Convert.ToInt32(upshiftData[4].X);
                                ThreePartWrite(0xEB, 0x25, Convert.ToInt32(upshiftData[4].X));
                                break;
                            // Gear 10: 0xEB with 0x40 + 0x25 = 0x65.
                            case 10:
                                App.SharedConnectedDevice.SetupTableData.Gear10Data.UMHR = Convert.ToInt32(upshiftData[4].X);
                                ThreePartWrite(0xEB, 0x65, Convert.ToInt32(upshiftData[4].X));
                                break;
                        }
                    }
                    break;
                // This is the last adjustable upshift point. The upshift list must also reach
                // index 6 for the copy below.
                case "Upshift - High":
                    // [5] may fall to [4].X but not below it.
                    if (upshiftData[5].X - 1.0 >= upshiftData[4].X)
                    {
                        // Example: [4].X = 30 and [5].X = 31. Since 30 ≥ 30, [5] drops to 30 and
                        // [6] copies 30. The next tap fails.
                        upshiftData[5].X -= 1.0;
                        // Point [6] mirrors [5] here as well, and only [5] is stored and sent.
                        upshiftData[6].X = upshiftData[5].X;
                        ((Infragistics.XamarinForms.Controls.Charts.SeriesViewer)chart).Series[1].ItemsSource = upshiftData;
                        switch (selectedGearNo)
                        {
                            // The per-point value here is 0x09, which gear 1 sends with 0xE9 and
                            // no gear step added.
                            case 1:
                                // UHR takes the X of [5], which [6] now equals.
                                App.SharedConnectedDevice.SetupTableData.Gear1Data.UHR = Convert.ToInt32(upshiftData[5].X);
                                ThreePartWrite(0xE9, 0x09, Convert.ToInt32(upshiftData[5].X));
                                break;
                            // Gear 2: 0x40 + 0x09 = 0x49.
                            case 2:
                                App.SharedConnectedDevice.SetupTableData.Gear2Data.UHR = Convert.ToInt32(upshiftData[5].X);
                                ThreePartWrite(0xE9, 0x49, Convert.ToInt32(upshiftData[5].X));
                                break;
                            case 3:
                                App.SharedConnectedDevice.SetupTableData.Gear3Data.UHR = Convert.ToInt32(upshiftData[5].X);
                                ThreePartWrite(0xE9, 0x89, Convert.ToInt32(upshiftData[5].X));
                                break;
                            // Gear 4: 0xC0 + 0x09 = 0xC9.
                            case 4:
                                App.SharedConnectedDevice.SetupTableData.Gear4Data.UHR = Convert.ToInt32(upshiftData[5].X);
                                ThreePartWrite(0xE9, 0xC9, Convert.ToInt32(upshiftData[5].X));
                                break;
                            // Gear 5: 0xEA with the bare per-point 0x09.
                            case 5:
                                App.SharedConnectedDevice.SetupTableData.Gear5Data.UHR = Convert.ToInt32(upshiftData[5].X);
                                ThreePartWrite(0xEA, 0x09, Convert.ToInt32(upshiftData[5].X));
                                break;
                            case 6:
                                App.SharedConnectedDevice.SetupTableData.Gear6Data.UHR = Convert.ToInt32(upshiftData[5].X);
                                ThreePartWrite(0xEA, 0x49, Convert.ToInt32(upshiftData[5].X));
                                break;
                            case 7:
                                App.SharedConnectedDevice.SetupTableData.Gear7Data.UHR = Convert.ToInt32(upshiftData[5].X);
                                ThreePartWrite(0xEA, 0x89, Convert.ToInt32(upshiftData[5].X));
                                break;
                            // Gear 8: 0xEA with 0xC0 + 0x09 = 0xC9.
                            case 8:
                                App.SharedConnectedDevice.SetupTableData.Gear8Data.UHR = Convert.ToInt32(upshiftData[5].X);
                                ThreePartWrite(0xEA, 0xC9, Convert.ToInt32(upshiftData[5].X));
                                break;
                            case 9:
                                App.SharedConnectedDevice.SetupTableData.Gear9Data.UHR = Convert.ToInt32(upshiftData[5].X);
                                ThreePartWrite(0xEB, 0x09, Convert.ToInt32(upshiftData[5].X));
                                break;
                            // Gear 10: 0xEB with 0x40 + 0x09 = 0x49.
                            case 10:
                                App.SharedConnectedDevice.SetupTableData.Gear10Data.UHR = Convert.ToInt32(upshiftData[5].X);
                                ThreePartWrite(0xEB, 0x49, Convert.ToInt32(upshiftData[5].X));
                                break;
                        }
                    }
                    break;
                // The lockup cases read only indices 0 and 1, so a two-point lockup list is enough
                // for them.
                case "Lockup - Low":
                    // The lockup series uses indices 0 and 1 directly, with no mirrored end
                    // points. This is unlike the shift series, so "Low" here is index 0 with a
                    // floor of 0.
                    if (tcLockupData[0].X - 1.0 >= 0)
                    {
                        // There is no right-neighbour check, since moving left cannot pass [1].
                        tcLockupData[0].X -= 1.0;
                        ((Infragistics.XamarinForms.Controls.Charts.SeriesViewer)chart).Series[2].ItemsSource = tcLockupData;
                        switch (selectedGearNo)
                        {
                            case 1:
                                // Example: [0].X = 1.5 lowers to 0.5, and LL gets
                                // Convert.ToInt32(0.5) = 0, because the half rounds to the even 0.
                                App.SharedConnectedDevice.SetupTableData.Gear1Data.LL = Convert.ToInt32(tcLockupData[0].X);
                                // Lockup points use per-point values 0x0D and 0x0E. Example for
                                // gear 5: 0xEA with 0 × 0x40 + 0x0D = 0x0D.
                                ThreePartWrite(0xE9, 0x0D, Convert.ToInt32(tcLockupData[0].X));
                                break;
                            // Gear 2: 0x40 + 0x0D = 0x4D.
                            case 2:
                                App.SharedConnectedDevice.SetupTableData.Gear2Data.LL = Convert.ToInt32(tcLockupData[0].X);
                                ThreePartWrite(0xE9, 0x4D, Convert.ToInt32(tcLockupData[0].X));
                                break;
                            case 3:
                                App.SharedConnectedDevice.SetupTableData.Gear3Data.LL = Convert.ToInt32(tcLockupData[0].X);
                                ThreePartWrite(0xE9, 0x8D, Convert.ToInt32(tcLockupData[0].X));
                                break;
                            // Gear 4: 0xC0 + 0x0D = 0xCD.
                            case 4:
                                App.SharedConnectedDevice.SetupTableData.Gear4Data.LL = Convert.ToInt32(tcLockupData[0].X);
                                ThreePartWrite(0xE9, 0xCD, Convert.ToInt32(tcLockupData[0].X));
                                break;
                            case 5:
                                App.SharedConnectedDevice.SetupTableData.Gear5Data.LL = Convert.ToInt32(tcLockupData[0].X);
                                ThreePartWrite(0xEA, 0x0D, Convert.ToInt32(tcLockupData[0].X));
                                break;
                            case 6:
                                App.SharedConnectedDevice.SetupTableData.Gear6Data.LL = Convert.ToInt32(tcLockupData[0].X);
                                ThreePartWrite(0xEA, 0x4D, Convert.ToInt32(tcLockupData[0].X));
                                break;
                            // Gear 7: 0xEA with 0x80 + 0x0D = 0x8D.
                            case 7:
                                App.SharedConnectedDevice.SetupTableData.Gear7Data.LL = Convert.ToInt32(tcLockupData[0].X);
                                ThreePartWrite(0xEA, 0x8D, Convert.ToInt32(tcLockupData[0].X));
                                break;
                            case 8:
                                App.SharedConnectedDevice.SetupTableData.Gear8Data.LL = Convert.ToInt32(tcLockupData[0].X);
                                ThreePartWrite(0xEA, 0xCD, Convert.ToInt32(tcLockupData[0].X));
                                break;
                            // Gear 9: 0xEB with the bare per-point 0x0D.
                            case 9:
                                App.SharedConnectedDevice.SetupTableData.Gear9Data.LL = Convert.ToInt32(tcLockupData[0].X);
                                ThreePartWrite(0xEB, 0x0D, Convert.ToInt32(tcLockupData[0].X));
                                break;
                            // Gear 10: 0xEB with 0x40 + 0x0D = 0x4D.
                            case 10:
                                App.SharedConnectedDevice.SetupTableData.Gear10Data.LL = Convert.ToInt32(tcLockupData[0].X);
                                ThreePartWrite(0xEB, 0x4D, Convert.ToInt32(tcLockupData[0].X));
                                break;
                        }
                    }
                    break;
                // Lockup - High is index 1, bounded below only by index 0.
                case "Lockup - High":
                    // [1] may fall to [0].X but not below it, so lockup high never ends up left of
                    // lockup low.
                    if (tcLockupData[1].X - 1.0 >= tcLockupData[0].X)
                    {
                        // Example: [0].X = 5 and [1].X = 7. First, 6 ≥ 5, so [1] becomes 6. Next,
                        // 5 ≥ 5, so it becomes 5. Then 4 ≥ 5 fails.
                        tcLockupData[1].X -= 1.0;
                        ((Infragistics.XamarinForms.Controls.Charts.SeriesViewer)chart).Series[2].ItemsSource = tcLockupData;
                        switch (selectedGearNo)
                        {
                            case 1:
                                App.SharedConnectedDevice.SetupTableData.Gear1Data.LHR = Convert.ToInt32(tcLockupData[1].X);
                                // The per-point value for this point is 0x0E. Example for gear 4:
                                // 0xE9 with 3 × 0x40 + 0x0E = 0xCE.
                                ThreePartWrite(0xE9, 0x0E, Convert.ToInt32(tcLockupData[1].X));
                                break;
                            // Gear 2: 0x40 + 0x0E = 0x4E.
                            case 2:
                                App.SharedConnectedDevice.SetupTableData.Gear2Data.LHR = Convert.ToInt32(tcLockupData[1].X);
                                ThreePartWrite(0xE9, 0x4E, Convert.ToInt32(tcLockupData[1].X));
                                break;
                            // Gear 3: 0x80 + 0x0E = 0x8E.
                            case 3:
                                App.SharedConnectedDevice.SetupTableData.Gear3Data.LHR = Convert.ToInt32(tcLockupData[1].X);
                                ThreePartWrite(0xE9, 0x8E, Convert.ToInt32(tcLockupData[1].X));
                                break;
                            case 4:
                                App.SharedConnectedDevice.SetupTableData.Gear4Data.LHR = Convert.ToInt32(tcLockupData[1].X);
                                ThreePartWrite(0xE9, 0xCE, Convert.ToInt32(tcLockupData[1].X));
                                break;
                            // Gear 5: 0xEA with the bare per-point 0x0E.
                            case 5:
                                App.SharedConnectedDevice.SetupTableData.Gear5Data.LHR = Convert.ToInt32(tcLockupData[1].X);
                                ThreePartWrite(0xEA, 0x0E, Convert.ToInt32(tcLockupData[1].X));
                                break;
                            case 6:
                                App.SharedConnectedDevice.SetupTableData.Gear6Data.LHR = Convert.ToInt32(tcLockupData[1].X);
                                ThreePartWrite(0xEA, 0x4E, Convert.ToInt32(tcLockupData[1].X));
                                break;
                            case 7:
                                App.SharedConnectedDevice.SetupTableData.Gear7Data.LHR = Convert.ToInt32(tcLockupData[1].X);
                                ThreePartWrite(0xEA, 0x8E, Convert.ToInt32(tcLockupData[1].X));
                                break;
                            // Gear 8: 0xEA with 0xC0 + 0x0E = 0xCE.
                            case 8:
                                App.SharedConnectedDevice.SetupTableData.Gear8Data.LHR = Convert.ToInt32(tcLockupData[1].X);
                                ThreePartWrite(0xEA, 0xCE, Convert.ToInt32(tcLockupData[1].X));
                                break;
                            case 9:
                                App.SharedConnectedDevice.SetupTableData.Gear9Data.LHR = Convert.ToInt32(tcLockupData[1].X);
                                ThreePartWrite(0xEB, 0x0E, Convert.ToInt32(tcLockupData[1].X));
                                break;
                            // Gear 10: 0xEB with 0x40 + 0x0E = 0x4E.
                            case 10:
                                App.SharedConnectedDevice.SetupTableData.Gear10Data.LHR = Convert.ToInt32(tcLockupData[1].X);
                                ThreePartWrite(0xEB, 0x4E, Convert.ToInt32(tcLockupData[1].X));
                                break;
                        }
                    }
                    // After this last break control leaves the try. A picker label that matched no
                    // case also arrives there, with no change and no alert.
                    break;
            }
        }
        catch { DisplayAlert("Gear Profile", "Could not update Gear Profile.", "OK"); }
    }
}
