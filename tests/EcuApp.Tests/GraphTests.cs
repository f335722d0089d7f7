/*
 * Tests the Graphs menu. The first test pokes setup bytes straight into the unit so that every
 * graph row shows, then opens each graph page and checks its plotted curve. The second tunes the
 * water temperature compensation curve with the arrow buttons and the tuning-mode picker, keeping
 * a local copy of the RAM table to compare against. It then watches the real-time cursor move and
 * commits the table to flash. Both tests end by backing out to ConnectPage.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Xunit;

namespace EcuApp.Tests
{
    [Collection("app")]
    public class GraphTests
    {
        // Setup writes [0xE6, offset, value] sent to the unit before the app connects.
        static void Poke(AppSession app, params (byte Offset, byte Value)[] writes)
        {
            // Poke uses its own TCP connection to the unit, apart from the app's link, and must
            // run before Connect.
            using var client = new TcpClient("127.0.0.1", app.Unit.Port);
            NetworkStream stream = client.GetStream();
            foreach (var (offset, value) in writes)
            {
                stream.Write(new byte[] { 0xE6, offset, value });
                // Reads the unit's one-byte reply before sending the next write, so the writes are
                // not sent ahead of the answers.
                stream.ReadByte();
            }
        }

        // Each graph row of the menu opens its page showing the unit's table (its second point).
        [Fact]
        public void EachGraphOpensFromTheMenuWithTheUnitsCurve()
        {
            using var app = new AppSession(5);
            // TPS mode 3, battery 2, lambda 2, fuel pressure 2, rotary, injection sync tooth 0,
            // fuel tuning mode 1: every graph row shows.
            Poke(app, (5, 3), (22, 2), (8, 2), (88, 2), (51, 1), (71, 0), (59, 1));
            app.Connect();
            app.Run("tap Graphs");
            foreach (var (row, page, point) in new[]
            {
                ("tpsGraphMenuItem", "TPSGraphPage", "(3.125, -92)"), ("waterTempGraphMenuItem", "WaterTempGraphPage", "(-30, 7.6)"),
                ("waterTempCompGraphMenuItem", "WaterTempCompGraphPage", "(-30, 56)"), ("airGraphMenuItem", "AirTempGraphPage", "(-30, 9)"),
                ("chargeVoltageGraphMenuItem", "ChargeVoltageGraphPage", "(7, 56)"), ("lambdaTargetVoltsManGraphMenuItem", "LambdaTargetVoltsManPresGraphPage", "(0.03125, 0)"),
                ("lambdaTargetVoltsRPMGraphMenuItem", "LambdaTargetVoltsRPMCompGraphPage", "(2.5, 0)"), ("fuelPressureGraphMenuItem", "FuelPressureGraphPage", "(0.15625, 0)"),
                ("fuelSetpointGraphMenuItem", "FuelSetpointGraphPage", "(0.03125, 3.1)"), ("trailingDegreesGraphMenuItem", "TrailingDegreeGraphPage", "(2.5, 10)"),
                ("injectionDegreesGraphMenuItem", "InjectionDegreesGraphPage", "(10, 50)"), ("dynamicTimingGraphMenuItem", "DynamicTimingGraphPage", "(2.5, 11)"),
                ("cruiseTimingGraphMenuItem", "CruiseTimingGraphPage", "(0.03125, -38)"), ("fuelLoadGraphMenuItem", "FuelLoadGraphPage", "(0.015625, 4.3)"),
                ("fuelGraphMenuItem", "FuelGraphPage", "(2.5, 1)"),
            })
            {
                string screen = app.Run("tap " + row);
                Assert.Contains("== MyApp.Views.Graphs." + page, screen);
                // The parentheses on each side make the point match inside the printed series of
                // points, between two others.
                Assert.Contains(") " + point + " (", screen);
                app.Run("back");
            }
            // Backing out of the Graphs menu leaves MainPage, and after a second the app is back
            // on ConnectPage.
            Assert.Contains("ConnectPage", app.Run("back", "wait 1"));
        }

        static double OverlayX(string screen) =>
            double.Parse(Regex.Match(screen, @"series 3 ScatterLineSeries: \(([-\d.]+), -101\)").Groups[1].Value, CultureInfo.InvariantCulture);

        // On the water temperature compensation page (fuel curve, table 213 at 1184): cursor right,
        // up, down twice, "Tune All Left" up, cursor left, "Initialise"; each change reaches the
        // unit's RAM. The real-time cursor follows the warming engine; flash write commits.
        [Fact]
        public void TuningReachesTheUnitTheCursorFollowsFramesAndFlashWriteCommits()
        {
            using var app = new AppSession(5);
            app.Connect();
            app.Run("tap Graphs", "tap waterTempCompGraphMenuItem", "wait 1");
            // A local copy of the 18-byte table as the unit held it when the page opened; Expect
            // applies each change to this copy.
            byte[] table = app.Unit.Ram.Skip(1184).Take(18).ToArray();
            void Expect(params (int Index, int Delta)[] changes)
            {
                foreach (var (index, delta) in changes)
                    table[index] = (byte)(table[index] + delta);
                // Waits up to 20 × 0.25 s = 5 s for the unit's RAM to match the copy; the
                // assertion after it shows any difference left.
                for (int i = 0; i < 20 && !app.Unit.Ram.Skip(1184).Take(18).SequenceEqual(table); i++)
                    app.Run("wait 0.25");
                Assert.Equal(table, app.Unit.Ram.Skip(1184).Take(18).ToArray());
            }

            app.Run("tap icon_arrowright.png", "tap icon_arrowUp.png");
            // Cursor right moves to index 1, and up raises that point by one.
            Expect((1, 1));
            app.Run("tap icon_arrowdown.png", "tap icon_arrowdown.png");
            // Two presses down bring index 1 to one below its starting value.
            Expect((1, -2));
            app.Run("pick tuningModePicker 2", "tap icon_arrowUp.png");
            // In this mode, up raises the cursor's point and the point to its left, so indexes 0
            // and 1 each gain one.
            Expect((0, 1), (1, 1));
            // Index 1's net change is +1 - 2 + 1 = 0, so the label shows its starting raw value
            // minus 100 as a percentage at -30 °C.
            Assert.Contains("Temperature: -30 °C; Fuel Compensation: " + (table[1] - 100) + "%", app.Run("show"));
            app.Run("tap icon_arrowleft.png", "pick tuningModePicker 4", "tap icon_arrowUp.png");
            for (int i = 1; i < 18; i++)
                table[i] = table[0];
            // After cursor left and mode 4, up copies index 0 into every other point; Expect()
            // with no changes then only waits for the unit to match.
            Expect();

            double first = OverlayX(app.Run("show"));
            string screen = "";
            // Waits up to 10 s for the cursor to move, then expects it to have risen by 1 to 3 as
            // the unit's frames report a warmer engine.
            for (int i = 0; i < 20 && OverlayX(screen = app.Run("wait 0.5")) == first; i++) { }
            Assert.InRange(OverlayX(screen), first + 1, first + 3);

            // Tuning has changed RAM only; tapping connectionStatusImage commits it, after which
            // flash holds the same 18 bytes.
            Assert.NotEqual(table, app.Unit.Flash.Skip(1184).Take(18).ToArray());
            app.Run("tap connectionStatusImage", "wait 1");
            Assert.Equal(table, app.Unit.Flash.Skip(1184).Take(18).ToArray());
            // The first back leaves the graph page and the second leaves the Graphs menu; MainPage
            // then leads out to ConnectPage.
            Assert.Contains("ConnectPage", app.Run("back", "back", "wait 1"));
        }
    }
}
