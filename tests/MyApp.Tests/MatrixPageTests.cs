/*
 * Checks that one tune-up step on each matrix page sends the whole matrix through the page's graph
 * write callback. The theory gives each page its write code and table length. The setup holds a
 * separate copy of one patterned table for each matrix. The test builds the page, invokes its
 * private tuneUp_Tapped handler on the UI thread and compares what was sent.
 */
using MyApp.Models;
using MyApp.ViewModels;
using MyApp.Views.Graphs;
using System;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace MyApp.Tests
{
    /// <summary>
    /// Kept with the other classes that replace App.SharedConnectedDevice, so they do not run at
    /// the same time.
    /// </summary>
    [Collection("SharedConnectedDevice")]
    public class MatrixPageTests
    {
        // A tune-up on the first cell of the focused line (mode "Easy Tune Off") must send the
        // whole table as the unit's table write: [code, table with that cell one higher].
        [Theory]
        [InlineData("Timing", 215, 256)]
        [InlineData("Fuel", 221, 256)]
        [InlineData("CamIntake", 198, 81)]
        [InlineData("CamExhaust", 197, 81)]
        public void CellChangeSendsTheTablePacket(string matrix, byte code, int length)
        {
            Forms.Init(null, null);
            // Values run from 0 to 39, so the first cell starts at 0 and one step up makes it 1.
            byte[] table = Enumerable.Range(0, length).Select(i => (byte)(i % 40)).ToArray();
            var setup = new SetupTable
            {
                TimeTuningMode = 3, FuelTuningMode = 3, CamIntakeType = 1, CamExhaustType = 1, MaximumTiming = 60,
                TimingMatrixData = (byte[])table.Clone(), FuelMatrixData = (byte[])table.Clone(),
                CamIntakeMatrixData = (byte[])table.Clone(), CamExhaustMatrixData = (byte[])table.Clone()
            };
            App.SharedConnectedDevice = new ConnectedDevice { SetupTableData = setup, LimitTableData = new LimitTable() };
            byte[] sent = null;
            Action<byte[]> graphWrite = p => sent = p;
            ContentPage page = null;
            HeadlessScreen.UiThread.Invoke(() =>
            {
                Application.Current = new Application();
                var vm = new BaseViewModel();
                page = matrix switch
                {
                    "Timing" => new TimingMatrixPage(() => { }, graphWrite, (a, b, c) => { }, vm, () => { }, () => { }),
                    "Fuel" => new FuelMatrixPage(() => { }, graphWrite, (a, b, c) => { }, vm, () => { }, () => { }),
                    "CamIntake" => new CamIntakeMatrixPage(() => { }, graphWrite, (a, b, c) => { }, vm, () => { }, () => { }),
                    _ => new CamExhaustMatrixPage(() => { }, graphWrite, (a, b, c) => { }, vm, () => { }, () => { }),
                };
            });
            HeadlessScreen.UiThread.WaitIdle();

            MethodInfo tuneUp = page.GetType().GetMethod("tuneUp_Tapped", BindingFlags.NonPublic | BindingFlags.Instance);
            // The handler is private, so it is called by reflection with a null sender.
            HeadlessScreen.UiThread.Invoke(() => tuneUp.Invoke(page, new object[] { null, EventArgs.Empty }));
            HeadlessScreen.UiThread.WaitIdle();

            // The expected packet is built from the untouched original, because the setup only
            // received clones of it.
            table[0]++;
            Assert.Equal(new[] { code }.Concat(table).ToArray(), sent);
        }
    }
}
