/*
 * Resets the shift profile of the gear held in selectedGearNo to a fixed set of default chart
 * points. Three point lists are built in code. For the chosen gear, twenty-three values taken from
 * them are each stored on a field of App.SharedConnectedDevice.SetupTableData and then sent with
 * ThreePartWrite. Each store comes just before its matching write, so the table always runs at
 * most one value ahead of what has been sent. BindGraph runs last on both the success and the
 * error path. A gear number outside 1 to 10 changes nothing but still reaches BindGraph.
 */
using Infragistics.XamarinForms.Controls.Charts;
using MyApp.Models;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs
{
    public partial class GearShiftProfileGraphPage : ContentPage
    {
        /// <summary>
        /// Has the shape of an event handler, but sender and e are never read, so the outcome
        /// depends only on selectedGearNo, the chart's series and the device table. Since the
        /// defaults are constants, two taps in a row on the same gear store and send the same 23
        /// values twice.
        /// </summary>
        void initialiseGraph_Tapped(object sender, System.EventArgs e)
        {
            // Any exception lands in the catch, whether from the casts, the conversions or a
            // device write. The handler stops at that point, shows the error message and then
            // runs BindGraph. Values stored and written before the failing line stay in place, so a
            // failure part-way through leaves the gear half reset.
            try
            {
                // The chart needs at least three series at indexes 0 to 2. Each must cast to
                // Series, and each ItemsSource must be a List<ChartDataPoint> or null; a null
                // passes the reference cast unchanged. Any other collection type throws here and
                // jumps to the catch before a single field is stored or written.
                List<ChartDataPoint> upPoints = (List<ChartDataPoint>)((Series)chart.Series[0]).ItemsSource;
                List<ChartDataPoint> downPoints = (List<ChartDataPoint>)((Series)chart.Series[1]).ItemsSource;
                List<ChartDataPoint> powerlostPoints = (List<ChartDataPoint>)((Series)chart.Series[2]).ItemsSource;


                // The local variable is pointed at a new list, and nothing in this handler assigns
                // it back to the series, so the chart's own ItemsSource is not changed here. Of
                // the seven up points, only indexes 1 to 5 are stored and sent: (2,0), (4,20),
                // (6,40), (8,60), (10,80). Editing point 0 at (2,-10) or point 6 at (10,110)
                // changes nothing this handler stores. Between the sent points X steps by 2 and Y
                // by 20.
                upPoints = new List<ChartDataPoint>();
                upPoints.Add(new ChartDataPoint(2, -10));
                upPoints.Add(new ChartDataPoint(2, 0));
                upPoints.Add(new ChartDataPoint(4, 20));
                upPoints.Add(new ChartDataPoint(6, 40));
                upPoints.Add(new ChartDataPoint(8, 60));
                upPoints.Add(new ChartDataPoint(10, 80));
                upPoints.Add(new ChartDataPoint(10, 110));

                // The down defaults have the same shape as the up ones, moved right by 2 on X.
                // Indexes 1 to 5 are (4,0), (6,20), (8,40), (10,60), (12,80). For example, index 3
                // is (6,40) in the up list and (8,40) here. As with the up list, the first and
                // last points are not stored.
                downPoints = new List<ChartDataPoint>();
                downPoints.Add(new ChartDataPoint(4, -10));
                downPoints.Add(new ChartDataPoint(4, 0));
                downPoints.Add(new ChartDataPoint(6, 20));
                downPoints.Add(new ChartDataPoint(8, 40));
                downPoints.Add(new ChartDataPoint(10, 60));
                downPoints.Add(new ChartDataPoint(12, 80));
                downPoints.Add(new ChartDataPoint(12, 110));

                // Only two points here. Index 0 gives just its X, 14, to the LL field. Index 1
                // gives its X, 16, to LHR and its Y, 35, to LHT, so the Y of index 0 never reaches
                // the table.
                powerlostPoints = new List<ChartDataPoint>();
                powerlostPoints.Add(new ChartDataPoint(14, 0));
                powerlostPoints.Add(new ChartDataPoint(16, 35));

                // Only the values 1 to 10 have a case and there is no default branch. Any other
                // number, including 0 or a negative, leaves the table and the device untouched and
                // goes straight to BindGraph. Every case has the same layout: ten values from
                // upPoints go to fields starting with D, ten from downPoints to fields starting
                // with U, and three from powerlostPoints go to LL, LHR and LHT. Within each pair
                // the X goes to the field ending in R and the Y to the field ending in T.
                switch (selectedGearNo)
                {
                    // Gear 1 uses first argument 0xE9 with second arguments from 0x00 to 0x26, and
                    // these are the base offsets for every other case. From gear to gear the
                    // offset rises by 0x40 and wraps after four gears. At each wrap the first
                    // argument goes up by one, through 0xE9, 0xEA and 0xEB.
                    case 1:
                        // The field is set before its write, so if ThreePartWrite throws on this
                        // first call, Gear1Data.DLR already holds 2 even though the write failed.
                        // upPoints[1].X is the whole number 2, so Convert.ToInt32 gives 2
                        // unchanged.
                        App.SharedConnectedDevice.SetupTableData.Gear1Data.DLR = Convert.ToInt32(upPoints[1].X);
                        // The value sent comes from a second conversion of the same point, not
                        // from reading the field back. Table and device stay in step only while
                        // the two expressions stay identical, so an edit to one must be made to
                        // the other. Here 2 is sent at offset 0x00.
                        ThreePartWrite(0xE9, 0x00, Convert.ToInt32(upPoints[1].X));
                        App.SharedConnectedDevice.SetupTableData.Gear1Data.DLT = Convert.ToInt32(upPoints[1].Y);
                        ThreePartWrite(0xE9, 0x05, Convert.ToInt32(upPoints[1].Y));

                        // Index 2 is (4,20), giving DLMR = 4 sent at offset 0x1D and DLMT = 20
                        // sent at 0x1E. The D pairs do not sit in one run of offsets: index 1 used
                        // 0x00 and 0x05, while this pair jumps to 0x1D and 0x1E.
                        App.SharedConnectedDevice.SetupTableData.Gear1Data.DLMR = Convert.ToInt32(upPoints[2].X);
                        ThreePartWrite(0xE9, 0x1D, Convert.ToInt32(upPoints[2].X));
                        App.SharedConnectedDevice.SetupTableData.Gear1Data.DLMT = Convert.ToInt32(upPoints[2].Y);
                        ThreePartWrite(0xE9, 0x1E, Convert.ToInt32(upPoints[2].Y));

                        // Index 3 is (6,40): DMR = 6 goes to offset 0x01 and DMT = 40 to offset
                        // 0x02.
                        App.SharedConnectedDevice.SetupTableData.Gear1Data.DMR = Convert.ToInt32(upPoints[3].X);
                        ThreePartWrite(0xE9, 0x01, Convert.ToInt32(upPoints[3].X));
                        App.SharedConnectedDevice.SetupTableData.Gear1Data.DMT = Convert.ToInt32(upPoints[3].Y);
                        ThreePartWrite(0xE9, 0x02, Convert.ToInt32(upPoints[3].Y));

                        // Index 4 is (8,60): DMHR = 8 goes to offset 0x1F and DMHT = 60 to offset
                        // 0x20, next to the index 2 pair.
                        App.SharedConnectedDevice.SetupTableData.Gear1Data.DMHR = Convert.ToInt32(upPoints[4].X);
                        ThreePartWrite(0xE9, 0x1F, Convert.ToInt32(upPoints[4].X));
                        App.SharedConnectedDevice.SetupTableData.Gear1Data.DMHT = Convert.ToInt32(upPoints[4].Y);
                        ThreePartWrite(0xE9, 0x20, Convert.ToInt32(upPoints[4].Y));

                        // Index 5 is (10,80): DHR = 10 at offset 0x03 and DHT = 80 at offset 0x04.
                        // This is the last up point stored; the point at index 6 is not stored.
                        App.SharedConnectedDevice.SetupTableData.Gear1Data.DHR = Convert.ToInt32(upPoints[5].X);
                        ThreePartWrite(0xE9, 0x03, Convert.ToInt32(upPoints[5].X));
                        App.SharedConnectedDevice.SetupTableData.Gear1Data.DHT = Convert.ToInt32(upPoints[5].Y);
                        ThreePartWrite(0xE9, 0x04, Convert.ToInt32(upPoints[5].Y));


                        // From here downPoints feed the U fields. Index 1 is (4,0), giving ULR = 4
                        // at offset 0x06 and ULT = 0 at offset 0x0B. Each U offset is the D offset
                        // for the same index plus 6: 0x00 to 0x06, 0x05 to 0x0B, 0x1D to 0x23,
                        // 0x01 to 0x07, 0x03 to 0x09, and so on. This rule holds in every case.
                        App.SharedConnectedDevice.SetupTableData.Gear1Data.ULR = Convert.ToInt32(downPoints[1].X);
                        ThreePartWrite(0xE9, 0x06, Convert.ToInt32(downPoints[1].X));
                        App.SharedConnectedDevice.SetupTableData.Gear1Data.ULT = Convert.ToInt32(downPoints[1].Y);
                        ThreePartWrite(0xE9, 0x0B, Convert.ToInt32(downPoints[1].Y));

                        // Index 2 is (6,20): ULMR = 6 at offset 0x23 and ULMT = 20 at offset 0x24,
                        // each 6 above DLMR's and DLMT's offsets.
                        App.SharedConnectedDevice.SetupTableData.Gear1Data.ULMR = Convert.ToInt32(downPoints[2].X);
                        ThreePartWrite(0xE9, 0x23, Convert.ToInt32(downPoints[2].X));
                        App.SharedConnectedDevice.SetupTableData.Gear1Data.ULMT = Convert.ToInt32(downPoints[2].Y);
                        ThreePartWrite(0xE9, 0x24, Convert.ToInt32(downPoints[2].Y));

                        // Index 3 is (8,40): UMR = 8 at offset 0x07 and UMT = 40 at offset 0x08.
                        App.SharedConnectedDevice.SetupTableData.Gear1Data.UMR = Convert.ToInt32(downPoints[3].X);
                        ThreePartWrite(0xE9, 0x07, Convert.ToInt32(downPoints[3].X));
                        App.SharedConnectedDevice.SetupTableData.Gear1Data.UMT = Convert.ToInt32(downPoints[3].Y);
                        ThreePartWrite(0xE9, 0x08, Convert.ToInt32(downPoints[3].Y));

                        // Index 4 is (10,60): UMHR = 10 at offset 0x25 and UMHT = 60 at offset
                        // 0x26. 0x26 is the highest offset used for gear 1.
                        App.SharedConnectedDevice.SetupTableData.Gear1Data.UMHR = Convert.ToInt32(downPoints[4].X);
                        ThreePartWrite(0xE9, 0x25, Convert.ToInt32(downPoints[4].X));
                        App.SharedConnectedDevice.SetupTableData.Gear1Data.UMHT = Convert.ToInt32(downPoints[4].Y);
                        ThreePartWrite(0xE9, 0x26, Convert.ToInt32(downPoints[4].Y));

                        // Index 5 is (12,80): UHR = 12 at offset 0x09 and UHT = 80 at offset 0x0A,
                        // closing the twenty values taken from the two curves.
                        App.SharedConnectedDevice.SetupTableData.Gear1Data.UHR = Convert.ToInt32(downPoints[5].X);
                        ThreePartWrite(0xE9, 0x09, Convert.ToInt32(downPoints[5].X));
                        App.SharedConnectedDevice.SetupTableData.Gear1Data.UHT = Convert.ToInt32(downPoints[5].Y);
                        ThreePartWrite(0xE9, 0x0A, Convert.ToInt32(downPoints[5].Y));


                        // LL gets 14 from the X of the first power-lost point and is sent at
                        // offset 0x0D. This is the only value of the 23 without a paired Y.
                        App.SharedConnectedDevice.SetupTableData.Gear1Data.LL = Convert.ToInt32(powerlostPoints[0].X);
                        ThreePartWrite(0xE9, 0x0D, Convert.ToInt32(powerlostPoints[0].X));

                        // LHR = 16 is taken from the X of the second power-lost point and sent at
                        // offset 0x0E.
                        App.SharedConnectedDevice.SetupTableData.Gear1Data.LHR = Convert.ToInt32(powerlostPoints[1].X);
                        ThreePartWrite(0xE9, 0x0E, Convert.ToInt32(powerlostPoints[1].X));

                        // LHT = 35 at offset 0x0F is the last store and write for the gear.
                        // Reaching the break means all 23 stores and all 23 writes returned
                        // without throwing.
                        App.SharedConnectedDevice.SetupTableData.Gear1Data.LHT = Convert.ToInt32(powerlostPoints[1].Y);
                        ThreePartWrite(0xE9, 0x0F, Convert.ToInt32(powerlostPoints[1].Y));
                        break;

                    // Gear 2 keeps first argument 0xE9 and adds 0x40 to every gear-1 offset. For
                    // example, DLR moves from 0x00 to 0x40, DLMR from 0x1D to 0x5D, and LHT from
                    // 0x0F to 0x4F. The values are the same as for gear 1, since the point lists
                    // are the same for every gear.
                    case 2:
                        // Only Gear2Data is assigned in this case, so a reset of gear 2 leaves
                        // every other gear's fields in the table as they were.
                        App.SharedConnectedDevice.SetupTableData.Gear2Data.DLR = Convert.ToInt32(upPoints[1].X);
                        ThreePartWrite(0xE9, 0x40, Convert.ToInt32(upPoints[1].X));
                        App.SharedConnectedDevice.SetupTableData.Gear2Data.DLT = Convert.ToInt32(upPoints[1].Y);
                        ThreePartWrite(0xE9, 0x45, Convert.ToInt32(upPoints[1].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear2Data.DLMR = Convert.ToInt32(upPoints[2].X);
                        ThreePartWrite(0xE9, 0x5D, Convert.ToInt32(upPoints[2].X));
                        App.SharedConnectedDevice.SetupTableData.Gear2Data.DLMT = Convert.ToInt32(upPoints[2].Y);
                        ThreePartWrite(0xE9, 0x5E, Convert.ToInt32(upPoints[2].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear2Data.DMR = Convert.ToInt32(upPoints[3].X);
                        ThreePartWrite(0xE9, 0x41, Convert.ToInt32(upPoints[3].X));
                        App.SharedConnectedDevice.SetupTableData.Gear2Data.DMT = Convert.ToInt32(upPoints[3].Y);
                        ThreePartWrite(0xE9, 0x42, Convert.ToInt32(upPoints[3].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear2Data.DMHR = Convert.ToInt32(upPoints[4].X);
                        ThreePartWrite(0xE9, 0x5F, Convert.ToInt32(upPoints[4].X));
                        App.SharedConnectedDevice.SetupTableData.Gear2Data.DMHT = Convert.ToInt32(upPoints[4].Y);
                        ThreePartWrite(0xE9, 0x60, Convert.ToInt32(upPoints[4].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear2Data.DHR = Convert.ToInt32(upPoints[5].X);
                        ThreePartWrite(0xE9, 0x43, Convert.ToInt32(upPoints[5].X));
                        App.SharedConnectedDevice.SetupTableData.Gear2Data.DHT = Convert.ToInt32(upPoints[5].Y);
                        ThreePartWrite(0xE9, 0x44, Convert.ToInt32(upPoints[5].Y));


                        // The plus-6 gap between D and U offsets still holds after the shift: DLR
                        // went to 0x40, so ULR goes to 0x46, and DLT's 0x45 gives ULT 0x4B.
                        App.SharedConnectedDevice.SetupTableData.Gear2Data.ULR = Convert.ToInt32(downPoints[1].X);
                        ThreePartWrite(0xE9, 0x46, Convert.ToInt32(downPoints[1].X));
                        App.SharedConnectedDevice.SetupTableData.Gear2Data.ULT = Convert.ToInt32(downPoints[1].Y);
                        ThreePartWrite(0xE9, 0x4B, Convert.ToInt32(downPoints[1].Y));

                        // 0x63 is gear 1's 0x23 plus 0x40, and equally DLMR's 0x5D plus 6, so both
                        // rules agree on this offset.
                        App.SharedConnectedDevice.SetupTableData.Gear2Data.ULMR = Convert.ToInt32(downPoints[2].X);
                        ThreePartWrite(0xE9, 0x63, Convert.ToInt32(downPoints[2].X));
                        App.SharedConnectedDevice.SetupTableData.Gear2Data.ULMT = Convert.ToInt32(downPoints[2].Y);
                        ThreePartWrite(0xE9, 0x64, Convert.ToInt32(downPoints[2].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear2Data.UMR = Convert.ToInt32(downPoints[3].X);
                        ThreePartWrite(0xE9, 0x47, Convert.ToInt32(downPoints[3].X));
                        App.SharedConnectedDevice.SetupTableData.Gear2Data.UMT = Convert.ToInt32(downPoints[3].Y);
                        ThreePartWrite(0xE9, 0x48, Convert.ToInt32(downPoints[3].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear2Data.UMHR = Convert.ToInt32(downPoints[4].X);
                        ThreePartWrite(0xE9, 0x65, Convert.ToInt32(downPoints[4].X));
                        App.SharedConnectedDevice.SetupTableData.Gear2Data.UMHT = Convert.ToInt32(downPoints[4].Y);
                        ThreePartWrite(0xE9, 0x66, Convert.ToInt32(downPoints[4].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear2Data.UHR = Convert.ToInt32(downPoints[5].X);
                        ThreePartWrite(0xE9, 0x49, Convert.ToInt32(downPoints[5].X));
                        App.SharedConnectedDevice.SetupTableData.Gear2Data.UHT = Convert.ToInt32(downPoints[5].Y);
                        ThreePartWrite(0xE9, 0x4A, Convert.ToInt32(downPoints[5].Y));


                        // The three power-lost writes keep their gear-1 order with the same 0x40
                        // shift, giving 0x4D, 0x4E and 0x4F for LL = 14, LHR = 16 and LHT = 35.
                        App.SharedConnectedDevice.SetupTableData.Gear2Data.LL = Convert.ToInt32(powerlostPoints[0].X);
                        ThreePartWrite(0xE9, 0x4D, Convert.ToInt32(powerlostPoints[0].X));

                        App.SharedConnectedDevice.SetupTableData.Gear2Data.LHR = Convert.ToInt32(powerlostPoints[1].X);
                        ThreePartWrite(0xE9, 0x4E, Convert.ToInt32(powerlostPoints[1].X));

                        App.SharedConnectedDevice.SetupTableData.Gear2Data.LHT = Convert.ToInt32(powerlostPoints[1].Y);
                        ThreePartWrite(0xE9, 0x4F, Convert.ToInt32(powerlostPoints[1].Y));
                        break;

                    // Gear 3 is still on 0xE9, with 0x80 added to the gear-1 offsets. For example,
                    // DMHT goes from 0x20 to 0xA0 and ULMT from 0x24 to 0xA4. The stored values
                    // repeat those of gears 1 and 2.
                    case 3:
                        App.SharedConnectedDevice.SetupTableData.Gear3Data.DLR = Convert.ToInt32(upPoints[1].X);
                        ThreePartWrite(0xE9, 0x80, Convert.ToInt32(upPoints[1].X));
                        App.SharedConnectedDevice.SetupTableData.Gear3Data.DLT = Convert.ToInt32(upPoints[1].Y);
                        ThreePartWrite(0xE9, 0x85, Convert.ToInt32(upPoints[1].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear3Data.DLMR = Convert.ToInt32(upPoints[2].X);
                        ThreePartWrite(0xE9, 0x9D, Convert.ToInt32(upPoints[2].X));
                        App.SharedConnectedDevice.SetupTableData.Gear3Data.DLMT = Convert.ToInt32(upPoints[2].Y);
                        ThreePartWrite(0xE9, 0x9E, Convert.ToInt32(upPoints[2].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear3Data.DMR = Convert.ToInt32(upPoints[3].X);
                        ThreePartWrite(0xE9, 0x81, Convert.ToInt32(upPoints[3].X));
                        App.SharedConnectedDevice.SetupTableData.Gear3Data.DMT = Convert.ToInt32(upPoints[3].Y);
                        ThreePartWrite(0xE9, 0x82, Convert.ToInt32(upPoints[3].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear3Data.DMHR = Convert.ToInt32(upPoints[4].X);
                        ThreePartWrite(0xE9, 0x9F, Convert.ToInt32(upPoints[4].X));
                        App.SharedConnectedDevice.SetupTableData.Gear3Data.DMHT = Convert.ToInt32(upPoints[4].Y);
                        ThreePartWrite(0xE9, 0xA0, Convert.ToInt32(upPoints[4].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear3Data.DHR = Convert.ToInt32(upPoints[5].X);
                        ThreePartWrite(0xE9, 0x83, Convert.ToInt32(upPoints[5].X));
                        App.SharedConnectedDevice.SetupTableData.Gear3Data.DHT = Convert.ToInt32(upPoints[5].Y);
                        ThreePartWrite(0xE9, 0x84, Convert.ToInt32(upPoints[5].Y));


                        // ULR for gear 3 goes to 0x86, that is 0x06 plus 0x80, or DLR's 0x80 plus
                        // 6.
                        App.SharedConnectedDevice.SetupTableData.Gear3Data.ULR = Convert.ToInt32(downPoints[1].X);
                        ThreePartWrite(0xE9, 0x86, Convert.ToInt32(downPoints[1].X));
                        App.SharedConnectedDevice.SetupTableData.Gear3Data.ULT = Convert.ToInt32(downPoints[1].Y);
                        ThreePartWrite(0xE9, 0x8B, Convert.ToInt32(downPoints[1].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear3Data.ULMR = Convert.ToInt32(downPoints[2].X);
                        ThreePartWrite(0xE9, 0xA3, Convert.ToInt32(downPoints[2].X));
                        App.SharedConnectedDevice.SetupTableData.Gear3Data.ULMT = Convert.ToInt32(downPoints[2].Y);
                        ThreePartWrite(0xE9, 0xA4, Convert.ToInt32(downPoints[2].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear3Data.UMR = Convert.ToInt32(downPoints[3].X);
                        ThreePartWrite(0xE9, 0x87, Convert.ToInt32(downPoints[3].X));
                        App.SharedConnectedDevice.SetupTableData.Gear3Data.UMT = Convert.ToInt32(downPoints[3].Y);
                        ThreePartWrite(0xE9, 0x88, Convert.ToInt32(downPoints[3].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear3Data.UMHR = Convert.ToInt32(downPoints[4].X);
                        ThreePartWrite(0xE9, 0xA5, Convert.ToInt32(downPoints[4].X));
                        App.SharedConnectedDevice.SetupTableData.Gear3Data.UMHT = Convert.ToInt32(downPoints[4].Y);
                        ThreePartWrite(0xE9, 0xA6, Convert.ToInt32(downPoints[4].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear3Data.UHR = Convert.ToInt32(downPoints[5].X);
                        ThreePartWrite(0xE9, 0x89, Convert.ToInt32(downPoints[5].X));
                        App.SharedConnectedDevice.SetupTableData.Gear3Data.UHT = Convert.ToInt32(downPoints[5].Y);
                        ThreePartWrite(0xE9, 0x8A, Convert.ToInt32(downPoints[5].Y));


                        // LL, LHR and LHT for gear 3 land at 0x8D, 0x8E and 0x8F, gear 1's 0x0D to
                        // 0x0F plus 0x80.
                        App.SharedConnectedDevice.SetupTableData.Gear3Data.LL = Convert.ToInt32(powerlostPoints[0].X);
                        ThreePartWrite(0xE9, 0x8D, Convert.ToInt32(powerlostPoints[0].X));

                        App.SharedConnectedDevice.SetupTableData.Gear3Data.LHR = Convert.ToInt32(powerlostPoints[1].X);
                        ThreePartWrite(0xE9, 0x8E, Convert.ToInt32(powerlostPoints[1].X));

                        App.SharedConnectedDevice.SetupTableData.Gear3Data.LHT = Convert.ToInt32(powerlostPoints[1].Y);
                        ThreePartWrite(0xE9, 0x8F, Convert.ToInt32(powerlostPoints[1].Y));
                        break;

                    // Gear 4 is the last gear on 0xE9, with 0xC0 added to the gear-1 offsets. Its
                    // highest offset is UMHT's 0x26 plus 0xC0, which is 0xE6, and that still fits
                    // in one byte. One more 0x40 step would pass 0xFF, and the next case moves to
                    // a new first argument instead.
                    case 4:
                        App.SharedConnectedDevice.SetupTableData.Gear4Data.DLR = Convert.ToInt32(upPoints[1].X);
                        ThreePartWrite(0xE9, 0xC0, Convert.ToInt32(upPoints[1].X));
                        App.SharedConnectedDevice.SetupTableData.Gear4Data.DLT = Convert.ToInt32(upPoints[1].Y);
                        ThreePartWrite(0xE9, 0xC5, Convert.ToInt32(upPoints[1].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear4Data.DLMR = Convert.ToInt32(upPoints[2].X);
                        ThreePartWrite(0xE9, 0xDD, Convert.ToInt32(upPoints[2].X));
                        App.SharedConnectedDevice.SetupTableData.Gear4Data.DLMT = Convert.ToInt32(upPoints[2].Y);
                        ThreePartWrite(0xE9, 0xDE, Convert.ToInt32(upPoints[2].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear4Data.DMR = Convert.ToInt32(upPoints[3].X);
                        ThreePartWrite(0xE9, 0xC1, Convert.ToInt32(upPoints[3].X));
                        App.SharedConnectedDevice.SetupTableData.Gear4Data.DMT = Convert.ToInt32(upPoints[3].Y);
                        ThreePartWrite(0xE9, 0xC2, Convert.ToInt32(upPoints[3].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear4Data.DMHR = Convert.ToInt32(upPoints[4].X);
                        ThreePartWrite(0xE9, 0xDF, Convert.ToInt32(upPoints[4].X));
                        App.SharedConnectedDevice.SetupTableData.Gear4Data.DMHT = Convert.ToInt32(upPoints[4].Y);
                        ThreePartWrite(0xE9, 0xE0, Convert.ToInt32(upPoints[4].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear4Data.DHR = Convert.ToInt32(upPoints[5].X);
                        ThreePartWrite(0xE9, 0xC3, Convert.ToInt32(upPoints[5].X));
                        App.SharedConnectedDevice.SetupTableData.Gear4Data.DHT = Convert.ToInt32(upPoints[5].Y);
                        ThreePartWrite(0xE9, 0xC4, Convert.ToInt32(upPoints[5].Y));


                        // The U block for gear 4 starts at 0xC6, DLR's 0xC0 plus 6. ULT goes to
                        // 0xCB, matching gear 1's 0x0B shifted by 0xC0.
                        App.SharedConnectedDevice.SetupTableData.Gear4Data.ULR = Convert.ToInt32(downPoints[1].X);
                        ThreePartWrite(0xE9, 0xC6, Convert.ToInt32(downPoints[1].X));
                        App.SharedConnectedDevice.SetupTableData.Gear4Data.ULT = Convert.ToInt32(downPoints[1].Y);
                        ThreePartWrite(0xE9, 0xCB, Convert.ToInt32(downPoints[1].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear4Data.ULMR = Convert.ToInt32(downPoints[2].X);
                        ThreePartWrite(0xE9, 0xE3, Convert.ToInt32(downPoints[2].X));
                        App.SharedConnectedDevice.SetupTableData.Gear4Data.ULMT = Convert.ToInt32(downPoints[2].Y);
                        ThreePartWrite(0xE9, 0xE4, Convert.ToInt32(downPoints[2].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear4Data.UMR = Convert.ToInt32(downPoints[3].X);
                        ThreePartWrite(0xE9, 0xC7, Convert.ToInt32(downPoints[3].X));
                        App.SharedConnectedDevice.SetupTableData.Gear4Data.UMT = Convert.ToInt32(downPoints[3].Y);
                        ThreePartWrite(0xE9, 0xC8, Convert.ToInt32(downPoints[3].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear4Data.UMHR = Convert.ToInt32(downPoints[4].X);
                        ThreePartWrite(0xE9, 0xE5, Convert.ToInt32(downPoints[4].X));
                        App.SharedConnectedDevice.SetupTableData.Gear4Data.UMHT = Convert.ToInt32(downPoints[4].Y);
                        ThreePartWrite(0xE9, 0xE6, Convert.ToInt32(downPoints[4].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear4Data.UHR = Convert.ToInt32(downPoints[5].X);
                        ThreePartWrite(0xE9, 0xC9, Convert.ToInt32(downPoints[5].X));
                        App.SharedConnectedDevice.SetupTableData.Gear4Data.UHT = Convert.ToInt32(downPoints[5].Y);
                        ThreePartWrite(0xE9, 0xCA, Convert.ToInt32(downPoints[5].Y));


                        // For gear 4 the power-lost trio goes to 0xCD, 0xCE and 0xCF, the highest
                        // of the three runs that share 0xE9.
                        App.SharedConnectedDevice.SetupTableData.Gear4Data.LL = Convert.ToInt32(powerlostPoints[0].X);
                        ThreePartWrite(0xE9, 0xCD, Convert.ToInt32(powerlostPoints[0].X));

                        App.SharedConnectedDevice.SetupTableData.Gear4Data.LHR = Convert.ToInt32(powerlostPoints[1].X);
                        ThreePartWrite(0xE9, 0xCE, Convert.ToInt32(powerlostPoints[1].X));

                        App.SharedConnectedDevice.SetupTableData.Gear4Data.LHT = Convert.ToInt32(powerlostPoints[1].Y);
                        ThreePartWrite(0xE9, 0xCF, Convert.ToInt32(powerlostPoints[1].Y));
                        break;

                    // Gear 5 wraps around: the first argument becomes 0xEA and the offsets go back
                    // to the gear-1 values. So gear 5's DLR call is (0xEA, 0x00, 2), the same as
                    // gear 1's in everything but the first argument.
                    case 5:
                        App.SharedConnectedDevice.SetupTableData.Gear5Data.DLR = Convert.ToInt32(upPoints[1].X);
                        ThreePartWrite(0xEA, 0x00, Convert.ToInt32(upPoints[1].X));
                        App.SharedConnectedDevice.SetupTableData.Gear5Data.DLT = Convert.ToInt32(upPoints[1].Y);
                        ThreePartWrite(0xEA, 0x05, Convert.ToInt32(upPoints[1].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear5Data.DLMR = Convert.ToInt32(upPoints[2].X);
                        ThreePartWrite(0xEA, 0x1D, Convert.ToInt32(upPoints[2].X));
                        App.SharedConnectedDevice.SetupTableData.Gear5Data.DLMT = Convert.ToInt32(upPoints[2].Y);
                        ThreePartWrite(0xEA, 0x1E, Convert.ToInt32(upPoints[2].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear5Data.DMR = Convert.ToInt32(upPoints[3].X);
                        ThreePartWrite(0xEA, 0x01, Convert.ToInt32(upPoints[3].X));
                        App.SharedConnectedDevice.SetupTableData.Gear5Data.DMT = Convert.ToInt32(upPoints[3].Y);
                        ThreePartWrite(0xEA, 0x02, Convert.ToInt32(upPoints[3].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear5Data.DMHR = Convert.ToInt32(upPoints[4].X);
                        ThreePartWrite(0xEA, 0x1F, Convert.ToInt32(upPoints[4].X));
                        App.SharedConnectedDevice.SetupTableData.Gear5Data.DMHT = Convert.ToInt32(upPoints[4].Y);
                        ThreePartWrite(0xEA, 0x20, Convert.ToInt32(upPoints[4].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear5Data.DHR = Convert.ToInt32(upPoints[5].X);
                        ThreePartWrite(0xEA, 0x03, Convert.ToInt32(upPoints[5].X));
                        App.SharedConnectedDevice.SetupTableData.Gear5Data.DHT = Convert.ToInt32(upPoints[5].Y);
                        ThreePartWrite(0xEA, 0x04, Convert.ToInt32(upPoints[5].Y));


                        // With the reset offsets, the U block starts at 0x06 again, as it did for
                        // gear 1.
                        App.SharedConnectedDevice.SetupTableData.Gear5Data.ULR = Convert.ToInt32(downPoints[1].X);
                        ThreePartWrite(0xEA, 0x06, Convert.ToInt32(downPoints[1].X));
                        App.SharedConnectedDevice.SetupTableData.Gear5Data.ULT = Convert.ToInt32(downPoints[1].Y);
                        ThreePartWrite(0xEA, 0x0B, Convert.ToInt32(downPoints[1].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear5Data.ULMR = Convert.ToInt32(downPoints[2].X);
                        ThreePartWrite(0xEA, 0x23, Convert.ToInt32(downPoints[2].X));
                        App.SharedConnectedDevice.SetupTableData.Gear5Data.ULMT = Convert.ToInt32(downPoints[2].Y);
                        ThreePartWrite(0xEA, 0x24, Convert.ToInt32(downPoints[2].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear5Data.UMR = Convert.ToInt32(downPoints[3].X);
                        ThreePartWrite(0xEA, 0x07, Convert.ToInt32(downPoints[3].X));
                        App.SharedConnectedDevice.SetupTableData.Gear5Data.UMT = Convert.ToInt32(downPoints[3].Y);
                        ThreePartWrite(0xEA, 0x08, Convert.ToInt32(downPoints[3].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear5Data.UMHR = Convert.ToInt32(downPoints[4].X);
                        ThreePartWrite(0xEA, 0x25, Convert.ToInt32(downPoints[4].X));
                        App.SharedConnectedDevice.SetupTableData.Gear5Data.UMHT = Convert.ToInt32(downPoints[4].Y);
                        ThreePartWrite(0xEA, 0x26, Convert.ToInt32(downPoints[4].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear5Data.UHR = Convert.ToInt32(downPoints[5].X);
                        ThreePartWrite(0xEA, 0x09, Convert.ToInt32(downPoints[5].X));
                        App.SharedConnectedDevice.SetupTableData.Gear5Data.UHT = Convert.ToInt32(downPoints[5].Y);
                        ThreePartWrite(0xEA, 0x0A, Convert.ToInt32(downPoints[5].Y));


                        // LL for gear 5 goes to 0x0D under 0xEA, the same offset as gear 1's LL
                        // under 0xE9.
                        App.SharedConnectedDevice.SetupTableData.Gear5Data.LL = Convert.ToInt32(powerlostPoints[0].X);
                        ThreePartWrite(0xEA, 0x0D, Convert.ToInt32(powerlostPoints[0].X));

                        App.SharedConnectedDevice.SetupTableData.Gear5Data.LHR = Convert.ToInt32(powerlostPoints[1].X);
                        ThreePartWrite(0xEA, 0x0E, Convert.ToInt32(powerlostPoints[1].X));

                        App.SharedConnectedDevice.SetupTableData.Gear5Data.LHT = Convert.ToInt32(powerlostPoints[1].Y);
                        ThreePartWrite(0xEA, 0x0F, Convert.ToInt32(powerlostPoints[1].Y));
                        break;

                    // Gear 6 is 0xEA with 0x40 added, matching gear 2's offsets under the next
                    // first argument. For example, DLMT goes to 0x5E, which is 0x1E plus 0x40.
                    case 6:
                        App.SharedConnectedDevice.SetupTableData.Gear6Data.DLR = Convert.ToInt32(upPoints[1].X);
                        ThreePartWrite(0xEA, 0x40, Convert.ToInt32(upPoints[1].X));
                        App.SharedConnectedDevice.SetupTableData.Gear6Data.DLT = Convert.ToInt32(upPoints[1].Y);
                        ThreePartWrite(0xEA, 0x45, Convert.ToInt32(upPoints[1].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear6Data.DLMR = Convert.ToInt32(upPoints[2].X);
                        ThreePartWrite(0xEA, 0x5D, Convert.ToInt32(upPoints[2].X));
                        App.SharedConnectedDevice.SetupTableData.Gear6Data.DLMT = Convert.ToInt32(upPoints[2].Y);
                        ThreePartWrite(0xEA, 0x5E, Convert.ToInt32(upPoints[2].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear6Data.DMR = Convert.ToInt32(upPoints[3].X);
                        ThreePartWrite(0xEA, 0x41, Convert.ToInt32(upPoints[3].X));
                        App.SharedConnectedDevice.SetupTableData.Gear6Data.DMT = Convert.ToInt32(upPoints[3].Y);
                        ThreePartWrite(0xEA, 0x42, Convert.ToInt32(upPoints[3].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear6Data.DMHR = Convert.ToInt32(upPoints[4].X);
                        ThreePartWrite(0xEA, 0x5F, Convert.ToInt32(upPoints[4].X));
                        App.SharedConnectedDevice.SetupTableData.Gear6Data.DMHT = Convert.ToInt32(upPoints[4].Y);
                        ThreePartWrite(0xEA, 0x60, Convert.ToInt32(upPoints[4].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear6Data.DHR = Convert.ToInt32(upPoints[5].X);
                        ThreePartWrite(0xEA, 0x43, Convert.ToInt32(upPoints[5].X));
                        App.SharedConnectedDevice.SetupTableData.Gear6Data.DHT = Convert.ToInt32(upPoints[5].Y);
                        ThreePartWrite(0xEA, 0x44, Convert.ToInt32(upPoints[5].Y));


                        // ULR for gear 6 is at 0x46 under 0xEA, which is DLR's 0x40 plus 6.
                        App.SharedConnectedDevice.SetupTableData.Gear6Data.ULR = Convert.ToInt32(downPoints[1].X);
                        ThreePartWrite(0xEA, 0x46, Convert.ToInt32(downPoints[1].X));
                        App.SharedConnectedDevice.SetupTableData.Gear6Data.ULT = Convert.ToInt32(downPoints[1].Y);
                        ThreePartWrite(0xEA, 0x4B, Convert.ToInt32(downPoints[1].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear6Data.ULMR = Convert.ToInt32(downPoints[2].X);
                        ThreePartWrite(0xEA, 0x63, Convert.ToInt32(downPoints[2].X));
                        App.SharedConnectedDevice.SetupTableData.Gear6Data.ULMT = Convert.ToInt32(downPoints[2].Y);
                        ThreePartWrite(0xEA, 0x64, Convert.ToInt32(downPoints[2].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear6Data.UMR = Convert.ToInt32(downPoints[3].X);
                        ThreePartWrite(0xEA, 0x47, Convert.ToInt32(downPoints[3].X));
                        App.SharedConnectedDevice.SetupTableData.Gear6Data.UMT = Convert.ToInt32(downPoints[3].Y);
                        ThreePartWrite(0xEA, 0x48, Convert.ToInt32(downPoints[3].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear6Data.UMHR = Convert.ToInt32(downPoints[4].X);
                        ThreePartWrite(0xEA, 0x65, Convert.ToInt32(downPoints[4].X));
                        App.SharedConnectedDevice.SetupTableData.Gear6Data.UMHT = Convert.ToInt32(downPoints[4].Y);
                        ThreePartWrite(0xEA, 0x66, Convert.ToInt32(downPoints[4].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear6Data.UHR = Convert.ToInt32(downPoints[5].X);
                        ThreePartWrite(0xEA, 0x49, Convert.ToInt32(downPoints[5].X));
                        App.SharedConnectedDevice.SetupTableData.Gear6Data.UHT = Convert.ToInt32(downPoints[5].Y);
                        ThreePartWrite(0xEA, 0x4A, Convert.ToInt32(downPoints[5].Y));


                        // The power-lost trio for gear 6 sits at 0x4D, 0x4E and 0x4F under 0xEA.
                        App.SharedConnectedDevice.SetupTableData.Gear6Data.LL = Convert.ToInt32(powerlostPoints[0].X);
                        ThreePartWrite(0xEA, 0x4D, Convert.ToInt32(powerlostPoints[0].X));

                        App.SharedConnectedDevice.SetupTableData.Gear6Data.LHR = Convert.ToInt32(powerlostPoints[1].X);
                        ThreePartWrite(0xEA, 0x4E, Convert.ToInt32(powerlostPoints[1].X));

                        App.SharedConnectedDevice.SetupTableData.Gear6Data.LHT = Convert.ToInt32(powerlostPoints[1].Y);
                        ThreePartWrite(0xEA, 0x4F, Convert.ToInt32(powerlostPoints[1].Y));
                        break;

                    // Gear 7 is 0xEA with 0x80 added. Worked through: DMHT = 60 is sent as (0xEA,
                    // 0x20 + 0x80 = 0xA0, 60), and UHR = 12 as (0xEA, 0x89, 12).
                    case 7:
                        App.SharedConnectedDevice.SetupTableData.Gear7Data.DLR = Convert.ToInt32(upPoints[1].X);
                        ThreePartWrite(0xEA, 0x80, Convert.ToInt32(upPoints[1].X));
                        App.SharedConnectedDevice.SetupTableData.Gear7Data.DLT = Convert.ToInt32(upPoints[1].Y);
                        ThreePartWrite(0xEA, 0x85, Convert.ToInt32(upPoints[1].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear7Data.DLMR = Convert.ToInt32(upPoints[2].X);
                        ThreePartWrite(0xEA, 0x9D, Convert.ToInt32(upPoints[2].X));
                        App.SharedConnectedDevice.SetupTableData.Gear7Data.DLMT = Convert.ToInt32(upPoints[2].Y);
                        ThreePartWrite(0xEA, 0x9E, Convert.ToInt32(upPoints[2].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear7Data.DMR = Convert.ToInt32(upPoints[3].X);
                        ThreePartWrite(0xEA, 0x81, Convert.ToInt32(upPoints[3].X));
                        App.SharedConnectedDevice.SetupTableData.Gear7Data.DMT = Convert.ToInt32(upPoints[3].Y);
                        ThreePartWrite(0xEA, 0x82, Convert.ToInt32(upPoints[3].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear7Data.DMHR = Convert.ToInt32(upPoints[4].X);
                        ThreePartWrite(0xEA, 0x9F, Convert.ToInt32(upPoints[4].X));
                        App.SharedConnectedDevice.SetupTableData.Gear7Data.DMHT = Convert.ToInt32(upPoints[4].Y);
                        ThreePartWrite(0xEA, 0xA0, Convert.ToInt32(upPoints[4].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear7Data.DHR = Convert.ToInt32(upPoints[5].X);
                        ThreePartWrite(0xEA, 0x83, Convert.ToInt32(upPoints[5].X));
                        App.SharedConnectedDevice.SetupTableData.Gear7Data.DHT = Convert.ToInt32(upPoints[5].Y);
                        ThreePartWrite(0xEA, 0x84, Convert.ToInt32(upPoints[5].Y));


                        // The U block for gear 7 starts at 0x86 under 0xEA, DLR's 0x80 plus 6.
                        App.SharedConnectedDevice.SetupTableData.Gear7Data.ULR = Convert.ToInt32(downPoints[1].X);
                        ThreePartWrite(0xEA, 0x86, Convert.ToInt32(downPoints[1].X));
                        App.SharedConnectedDevice.SetupTableData.Gear7Data.ULT = Convert.ToInt32(downPoints[1].Y);
                        ThreePartWrite(0xEA, 0x8B, Convert.ToInt32(downPoints[1].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear7Data.ULMR = Convert.ToInt32(downPoints[2].X);
                        ThreePartWrite(0xEA, 0xA3, Convert.ToInt32(downPoints[2].X));
                        App.SharedConnectedDevice.SetupTableData.Gear7Data.ULMT = Convert.ToInt32(downPoints[2].Y);
                        ThreePartWrite(0xEA, 0xA4, Convert.ToInt32(downPoints[2].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear7Data.UMR = Convert.ToInt32(downPoints[3].X);
                        ThreePartWrite(0xEA, 0x87, Convert.ToInt32(downPoints[3].X));
                        App.SharedConnectedDevice.SetupTableData.Gear7Data.UMT = Convert.ToInt32(downPoints[3].Y);
                        ThreePartWrite(0xEA, 0x88, Convert.ToInt32(downPoints[3].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear7Data.UMHR = Convert.ToInt32(downPoints[4].X);
                        ThreePartWrite(0xEA, 0xA5, Convert.ToInt32(downPoints[4].X));
                        App.SharedConnectedDevice.SetupTableData.Gear7Data.UMHT = Convert.ToInt32(downPoints[4].Y);
                        ThreePartWrite(0xEA, 0xA6, Convert.ToInt32(downPoints[4].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear7Data.UHR = Convert.ToInt32(downPoints[5].X);
                        ThreePartWrite(0xEA, 0x89, Convert.ToInt32(downPoints[5].X));
                        App.SharedConnectedDevice.SetupTableData.Gear7Data.UHT = Convert.ToInt32(downPoints[5].Y);
                        ThreePartWrite(0xEA, 0x8A, Convert.ToInt32(downPoints[5].Y));


                        // LL for gear 7 goes to 0x8D, gear 1's 0x0D plus 0x80, still under 0xEA.
                        App.SharedConnectedDevice.SetupTableData.Gear7Data.LL = Convert.ToInt32(powerlostPoints[0].X);
                        ThreePartWrite(0xEA, 0x8D, Convert.ToInt32(powerlostPoints[0].X));

                        App.SharedConnectedDevice.SetupTableData.Gear7Data.LHR = Convert.ToInt32(powerlostPoints[1].X);
                        ThreePartWrite(0xEA, 0x8E, Convert.ToInt32(powerlostPoints[1].X));

                        App.SharedConnectedDevice.SetupTableData.Gear7Data.LHT = Convert.ToInt32(powerlostPoints[1].Y);
                        ThreePartWrite(0xEA, 0x8F, Convert.ToInt32(powerlostPoints[1].Y));
                        break;

                    // Gear 8 is the last gear on 0xEA, with 0xC0 added. The highest offset is
                    // again 0xE6, for UMHT, as in gear 4.
                    case 8:
                        App.SharedConnectedDevice.SetupTableData.Gear8Data.DLR = Convert.ToInt32(upPoints[1].X);
                        ThreePartWrite(0xEA, 0xC0, Convert.ToInt32(upPoints[1].X));
                        App.SharedConnectedDevice.SetupTableData.Gear8Data.DLT = Convert.ToInt32(upPoints[1].Y);
                        ThreePartWrite(0xEA, 0xC5, Convert.ToInt32(upPoints[1].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear8Data.DLMR = Convert.ToInt32(upPoints[2].X);
                        ThreePartWrite(0xEA, 0xDD, Convert.ToInt32(upPoints[2].X));
                        App.SharedConnectedDevice.SetupTableData.Gear8Data.DLMT = Convert.ToInt32(upPoints[2].Y);
                        ThreePartWrite(0xEA, 0xDE, Convert.ToInt32(upPoints[2].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear8Data.DMR = Convert.ToInt32(upPoints[3].X);
                        ThreePartWrite(0xEA, 0xC1, Convert.ToInt32(upPoints[3].X));
                        App.SharedConnectedDevice.SetupTableData.Gear8Data.DMT = Convert.ToInt32(upPoints[3].Y);
                        ThreePartWrite(0xEA, 0xC2, Convert.ToInt32(upPoints[3].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear8Data.DMHR = Convert.ToInt32(upPoints[4].X);
                        ThreePartWrite(0xEA, 0xDF, Convert.ToInt32(upPoints[4].X));
                        App.SharedConnectedDevice.SetupTableData.Gear8Data.DMHT = Convert.ToInt32(upPoints[4].Y);
                        ThreePartWrite(0xEA, 0xE0, Convert.ToInt32(upPoints[4].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear8Data.DHR = Convert.ToInt32(upPoints[5].X);
                        ThreePartWrite(0xEA, 0xC3, Convert.ToInt32(upPoints[5].X));
                        App.SharedConnectedDevice.SetupTableData.Gear8Data.DHT = Convert.ToInt32(upPoints[5].Y);
                        ThreePartWrite(0xEA, 0xC4, Convert.ToInt32(upPoints[5].Y));


                        // The gear 8 U block starts at 0xC6 and ULT goes to 0xCB, the same pattern
                        // as gear 4 but under 0xEA.
                        App.SharedConnectedDevice.SetupTableData.Gear8Data.ULR = Convert.ToInt32(downPoints[1].X);
                        ThreePartWrite(0xEA, 0xC6, Convert.ToInt32(downPoints[1].X));
                        App.SharedConnectedDevice.SetupTableData.Gear8Data.ULT = Convert.ToInt32(downPoints[1].Y);
                        ThreePartWrite(0xEA, 0xCB, Convert.ToInt32(downPoints[1].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear8Data.ULMR = Convert.ToInt32(downPoints[2].X);
                        ThreePartWrite(0xEA, 0xE3, Convert.ToInt32(downPoints[2].X));
                        App.SharedConnectedDevice.SetupTableData.Gear8Data.ULMT = Convert.ToInt32(downPoints[2].Y);
                        ThreePartWrite(0xEA, 0xE4, Convert.ToInt32(downPoints[2].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear8Data.UMR = Convert.ToInt32(downPoints[3].X);
                        ThreePartWrite(0xEA, 0xC7, Convert.ToInt32(downPoints[3].X));
                        App.SharedConnectedDevice.SetupTableData.Gear8Data.UMT = Convert.ToInt32(downPoints[3].Y);
                        ThreePartWrite(0xEA, 0xC8, Convert.ToInt32(downPoints[3].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear8Data.UMHR = Convert.ToInt32(downPoints[4].X);
                        ThreePartWrite(0xEA, 0xE5, Convert.ToInt32(downPoints[4].X));
                        App.SharedConnectedDevice.SetupTableData.Gear8Data.UMHT = Convert.ToInt32(downPoints[4].Y);
                        ThreePartWrite(0xEA, 0xE6, Convert.ToInt32(downPoints[4].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear8Data.UHR = Convert.ToInt32(downPoints[5].X);
                        ThreePartWrite(0xEA, 0xC9, Convert.ToInt32(downPoints[5].X));
                        App.SharedConnectedDevice.SetupTableData.Gear8Data.UHT = Convert.ToInt32(downPoints[5].Y);
                        ThreePartWrite(0xEA, 0xCA, Convert.ToInt32(downPoints[5].Y));


                        // The power-lost trio for gear 8 goes to 0xCD, 0xCE and 0xCF under 0xEA.
                        App.SharedConnectedDevice.SetupTableData.Gear8Data.LL = Convert.ToInt32(powerlostPoints[0].X);
                        ThreePartWrite(0xEA, 0xCD, Convert.ToInt32(powerlostPoints[0].X));

                        App.SharedConnectedDevice.SetupTableData.Gear8Data.LHR = Convert.ToInt32(powerlostPoints[1].X);
                        ThreePartWrite(0xEA, 0xCE, Convert.ToInt32(powerlostPoints[1].X));

                        App.SharedConnectedDevice.SetupTableData.Gear8Data.LHT = Convert.ToInt32(powerlostPoints[1].Y);
                        ThreePartWrite(0xEA, 0xCF, Convert.ToInt32(powerlostPoints[1].Y));
                        break;

                    // Gear 9 wraps again: the first argument is 0xEB and the offsets are gear 1's,
                    // so DLR is sent as (0xEB, 0x00, 2).
                    case 9:
                        App.SharedConnectedDevice.SetupTableData.Gear9Data.DLR = Convert.ToInt32(upPoints[1].X);
                        ThreePartWrite(0xEB, 0x00, Convert.ToInt32(upPoints[1].X));
                        App.SharedConnectedDevice.SetupTableData.Gear9Data.DLT = Convert.ToInt32(upPoints[1].Y);
                        ThreePartWrite(0xEB, 0x05, Convert.ToInt32(upPoints[1].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear9Data.DLMR = Convert.ToInt32(upPoints[2].X);
                        ThreePartWrite(0xEB, 0x1D, Convert.ToInt32(upPoints[2].X));
                        App.SharedConnectedDevice.SetupTableData.Gear9Data.DLMT = Convert.ToInt32(upPoints[2].Y);
                        ThreePartWrite(0xEB, 0x1E, Convert.ToInt32(upPoints[2].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear9Data.DMR = Convert.ToInt32(upPoints[3].X);
                        ThreePartWrite(0xEB, 0x01, Convert.ToInt32(upPoints[3].X));
                        App.SharedConnectedDevice.SetupTableData.Gear9Data.DMT = Convert.ToInt32(upPoints[3].Y);
                        ThreePartWrite(0xEB, 0x02, Convert.ToInt32(upPoints[3].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear9Data.DMHR = Convert.ToInt32(upPoints[4].X);
                        ThreePartWrite(0xEB, 0x1F, Convert.ToInt32(upPoints[4].X));
                        App.SharedConnectedDevice.SetupTableData.Gear9Data.DMHT = Convert.ToInt32(upPoints[4].Y);
                        ThreePartWrite(0xEB, 0x20, Convert.ToInt32(upPoints[4].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear9Data.DHR = Convert.ToInt32(upPoints[5].X);
                        ThreePartWrite(0xEB, 0x03, Convert.ToInt32(upPoints[5].X));
                        App.SharedConnectedDevice.SetupTableData.Gear9Data.DHT = Convert.ToInt32(upPoints[5].Y);
                        ThreePartWrite(0xEB, 0x04, Convert.ToInt32(upPoints[5].Y));


                        // The gear 9 U block restarts at offset 0x06, as in gears 1 and 5.
                        App.SharedConnectedDevice.SetupTableData.Gear9Data.ULR = Convert.ToInt32(downPoints[1].X);
                        ThreePartWrite(0xEB, 0x06, Convert.ToInt32(downPoints[1].X));
                        App.SharedConnectedDevice.SetupTableData.Gear9Data.ULT = Convert.ToInt32(downPoints[1].Y);
                        ThreePartWrite(0xEB, 0x0B, Convert.ToInt32(downPoints[1].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear9Data.ULMR = Convert.ToInt32(downPoints[2].X);
                        ThreePartWrite(0xEB, 0x23, Convert.ToInt32(downPoints[2].X));
                        App.SharedConnectedDevice.SetupTableData.Gear9Data.ULMT = Convert.ToInt32(downPoints[2].Y);
                        ThreePartWrite(0xEB, 0x24, Convert.ToInt32(downPoints[2].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear9Data.UMR = Convert.ToInt32(downPoints[3].X);
                        ThreePartWrite(0xEB, 0x07, Convert.ToInt32(downPoints[3].X));
                        App.SharedConnectedDevice.SetupTableData.Gear9Data.UMT = Convert.ToInt32(downPoints[3].Y);
                        ThreePartWrite(0xEB, 0x08, Convert.ToInt32(downPoints[3].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear9Data.UMHR = Convert.ToInt32(downPoints[4].X);
                        ThreePartWrite(0xEB, 0x25, Convert.ToInt32(downPoints[4].X));
                        App.SharedConnectedDevice.SetupTableData.Gear9Data.UMHT = Convert.ToInt32(downPoints[4].Y);
                        ThreePartWrite(0xEB, 0x26, Convert.ToInt32(downPoints[4].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear9Data.UHR = Convert.ToInt32(downPoints[5].X);
                        ThreePartWrite(0xEB, 0x09, Convert.ToInt32(downPoints[5].X));
                        App.SharedConnectedDevice.SetupTableData.Gear9Data.UHT = Convert.ToInt32(downPoints[5].Y);
                        ThreePartWrite(0xEB, 0x0A, Convert.ToInt32(downPoints[5].Y));


                        // LL for gear 9 goes to 0x0D under 0xEB.
                        App.SharedConnectedDevice.SetupTableData.Gear9Data.LL = Convert.ToInt32(powerlostPoints[0].X);
                        ThreePartWrite(0xEB, 0x0D, Convert.ToInt32(powerlostPoints[0].X));

                        App.SharedConnectedDevice.SetupTableData.Gear9Data.LHR = Convert.ToInt32(powerlostPoints[1].X);
                        ThreePartWrite(0xEB, 0x0E, Convert.ToInt32(powerlostPoints[1].X));

                        App.SharedConnectedDevice.SetupTableData.Gear9Data.LHT = Convert.ToInt32(powerlostPoints[1].Y);
                        ThreePartWrite(0xEB, 0x0F, Convert.ToInt32(powerlostPoints[1].Y));
                        break;

                    // Gear 10 is 0xEB with 0x40 added. In general, for gear g the first argument
                    // is 0xE9 + (g - 1) / 4 with integer division, and the offset is the gear-1
                    // offset plus 0x40 * ((g - 1) % 4). For g = 10: 9 / 4 = 2, giving 0xEB; 9 % 4
                    // = 1, giving +0x40; so LHT goes to 0x0F + 0x40 = 0x4F, which is the last call
                    // of this case.
                    case 10:
                        App.SharedConnectedDevice.SetupTableData.Gear10Data.DLR = Convert.ToInt32(upPoints[1].X);
                        ThreePartWrite(0xEB, 0x40, Convert.ToInt32(upPoints[1].X));
                        App.SharedConnectedDevice.SetupTableData.Gear10Data.DLT = Convert.ToInt32(upPoints[1].Y);
                        ThreePartWrite(0xEB, 0x45, Convert.ToInt32(upPoints[1].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear10Data.DLMR = Convert.ToInt32(upPoints[2].X);
                        ThreePartWrite(0xEB, 0x5D, Convert.ToInt32(upPoints[2].X));
                        App.SharedConnectedDevice.SetupTableData.Gear10Data.DLMT = Convert.ToInt32(upPoints[2].Y);
                        ThreePartWrite(0xEB, 0x5E, Convert.ToInt32(upPoints[2].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear10Data.DMR = Convert.ToInt32(upPoints[3].X);
                        ThreePartWrite(0xEB, 0x41, Convert.ToInt32(upPoints[3].X));
                        App.SharedConnectedDevice.SetupTableData.Gear10Data.DMT = Convert.ToInt32(upPoints[3].Y);
                        ThreePartWrite(0xEB, 0x42, Convert.ToInt32(upPoints[3].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear10Data.DMHR = Convert.ToInt32(upPoints[4].X);
                        ThreePartWrite(0xEB, 0x5F, Convert.ToInt32(upPoints[4].X));
                        App.SharedConnectedDevice.SetupTableData.Gear10Data.DMHT = Convert.ToInt32(upPoints[4].Y);
                        ThreePartWrite(0xEB, 0x60, Convert.ToInt32(upPoints[4].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear10Data.DHR = Convert.ToInt32(upPoints[5].X);
                        ThreePartWrite(0xEB, 0x43, Convert.ToInt32(upPoints[5].X));
                        App.SharedConnectedDevice.SetupTableData.Gear10Data.DHT = Convert.ToInt32(upPoints[5].Y);
                        ThreePartWrite(0xEB, 0x44, Convert.ToInt32(upPoints[5].Y));


                        // ULR for gear 10 goes to 0x46 under 0xEB, DLR's 0x40 plus 6, the same
                        // spacing as in every other gear.
                        App.SharedConnectedDevice.SetupTableData.Gear10Data.ULR = Convert.ToInt32(downPoints[1].X);
                        ThreePartWrite(0xEB, 0x46, Convert.ToInt32(downPoints[1].X));
                        App.SharedConnectedDevice.SetupTableData.Gear10Data.ULT = Convert.ToInt32(downPoints[1].Y);
                        ThreePartWrite(0xEB, 0x4B, Convert.ToInt32(downPoints[1].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear10Data.ULMR = Convert.ToInt32(downPoints[2].X);
                        ThreePartWrite(0xEB, 0x63, Convert.ToInt32(downPoints[2].X));
                        App.SharedConnectedDevice.SetupTableData.Gear10Data.ULMT = Convert.ToInt32(downPoints[2].Y);
                        ThreePartWrite(0xEB, 0x64, Convert.ToInt32(downPoints[2].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear10Data.UMR = Convert.ToInt32(downPoints[3].X);
                        ThreePartWrite(0xEB, 0x47, Convert.ToInt32(downPoints[3].X));
                        App.SharedConnectedDevice.SetupTableData.Gear10Data.UMT = Convert.ToInt32(downPoints[3].Y);
                        ThreePartWrite(0xEB, 0x48, Convert.ToInt32(downPoints[3].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear10Data.UMHR = Convert.ToInt32(downPoints[4].X);
                        ThreePartWrite(0xEB, 0x65, Convert.ToInt32(downPoints[4].X));
                        App.SharedConnectedDevice.SetupTableData.Gear10Data.UMHT = Convert.ToInt32(downPoints[4].Y);
                        ThreePartWrite(0xEB, 0x66, Convert.ToInt32(downPoints[4].Y));

                        App.SharedConnectedDevice.SetupTableData.Gear10Data.UHR = Convert.ToInt32(downPoints[5].X);
                        ThreePartWrite(0xEB, 0x49, Convert.ToInt32(downPoints[5].X));
                        App.SharedConnectedDevice.SetupTableData.Gear10Data.UHT = Convert.ToInt32(downPoints[5].Y);
                        ThreePartWrite(0xEB, 0x4A, Convert.ToInt32(downPoints[5].Y));


                        // The power-lost trio for gear 10 lands at 0x4D, 0x4E and 0x4F under 0xEB,
                        // ending the largest first-argument group.
                        App.SharedConnectedDevice.SetupTableData.Gear10Data.LL = Convert.ToInt32(powerlostPoints[0].X);
                        ThreePartWrite(0xEB, 0x4D, Convert.ToInt32(powerlostPoints[0].X));

                        App.SharedConnectedDevice.SetupTableData.Gear10Data.LHR = Convert.ToInt32(powerlostPoints[1].X);
                        ThreePartWrite(0xEB, 0x4E, Convert.ToInt32(powerlostPoints[1].X));

                        App.SharedConnectedDevice.SetupTableData.Gear10Data.LHT = Convert.ToInt32(powerlostPoints[1].Y);
                        ThreePartWrite(0xEB, 0x4F, Convert.ToInt32(powerlostPoints[1].Y));
                        break;
                }
                // Runs after a finished case and also when no case matched. Because this call is
                // inside the try, an exception thrown by BindGraph goes to the catch below, which
                // shows it and calls BindGraph a second time. An exception from that second call
                // leaves the handler.
                BindGraph();
            }
            catch (Exception ex)
            {
                // DisplayAlert returns a Task that is not awaited here, so the handler goes
                // straight on to BindGraph without waiting for OK. The exception's Message is
                // shown as it is, with no other detail.
                DisplayAlert("Error", ex.Message, "OK");
                // This call sees the table as the failure left it. For example, if the write of
                // gear 1's ULT throws, every D field, ULR and ULT already hold the defaults, while
                // ULMR and every field after it keep their earlier values.
                BindGraph();
            }

        }
    }
}
