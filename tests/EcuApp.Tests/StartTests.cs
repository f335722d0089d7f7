/*
 * End-to-end tests drive the app through an `AppSession` by sending text commands and asserting on
 * the screen text each command returns. Each test also reads or changes the simulated unit the
 * session exposes (`app.Unit`): its RAM and flash bytes, its TCP port, and the `IgnoreWrites` and
 * `Silent` switches. A command's returned text may not yet contain the expected line, so `WaitFor`
 * output is usually concatenated before asserting. Each session is disposed at the end of its
 * test.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Xunit;

namespace EcuApp.Tests
{
    [Collection("app")]
    public class StartTests
    {
        [Fact]
        public void ConnectWithoutCreditsEndsInTheNoCreditsMessage()
        {
            // The constructor is given 0 here and 5 in the connecting tests; with 0 the connect
            // flow ends in the no-credits message.
            using var app = new AppSession(0);
            Assert.Contains("bluetoothDevicesPicker Picker \"ECU Unit\"", app.Run("pick bluetoothDevicesPicker 0"));
            // The alert may come after `Run` returns, so the waited-for text is appended before
            // the check.
            string alert = app.Run("tap connectButton");
            alert += app.WaitFor("Portal Confirmation");
            Assert.Contains("ALERT \"Portal Confirmation\"", alert);
            Assert.Contains("has no credits loaded", app.Run("answer Confirm") + app.WaitFor("has no credits loaded"));
        }

        [Fact]
        public void ScanWithNoPairedDeviceGivesTheAppsMessage()
        {
            using var app = new AppSession(5, bonded: "");
            Assert.Contains("No new paired bluetooth devices", app.Run("tap scanButton") + app.WaitFor("No new paired bluetooth devices", 5));
        }

        [Fact]
        public void ConnectChecksLimitsShowsTheMenuAndExitReturnsToConnectPage()
        {
            // The unit's RAM is changed directly over TCP before the app connects, so the app's
            // limit check has out-of-range values to correct.
            using var app = new AppSession(5);
            // IgnitionCoilType (setup offset 2) is set above its limit (0..3), and LaunchControlTiming
            // (offset 47, stored +30) above its limit of -30..60 degrees, before the app connects.
            // Fuel pressure mode 3 (offset 88) has the unit's LambdaHighLoadLimit (offset 19, 200)
            // checked against its limit of 0..100.
            using (var client = new TcpClient("127.0.0.1", app.Unit.Port))
                foreach (byte[] write in new[] { new byte[] { 0xE6, 2, 9 }, new byte[] { 0xE6, 47, 100 }, new byte[] { 0xE6, 88, 3 } })
                {
                    // Each write is three bytes: the 0xE6 byte, then an offset, then a value.
                    client.GetStream().Write(write);
                    // Blocks on one reply byte so the next write is sent only after the unit has
                    // answered this one.
                    client.GetStream().ReadByte();
                }

            string menu = app.Connect() + app.WaitFor("Limits Alert");
            Assert.Contains("ALERT \"Limits Alert\"", menu);
            Assert.Contains("mapSensorMenuItemIcon Image \"icon_done.png\"", menu);
            Assert.Contains("altitudeSensorMenuItemIcon Image \"icon_close.png\"", menu);
            // The one-second wait gives the app time to write the corrected values back before RAM
            // is read.
            app.Run("answer OK", "wait 1");
            Assert.Equal(3, app.Unit.Ram[2]);
            // Raw 100 is 70 degrees after the +30 storage offset, which is above the 60-degree
            // limit; clamped to 60, it is stored as 60 + 30 = 90.
            Assert.Equal(90, app.Unit.Ram[47]);
            Assert.Equal((100, 15), (app.Unit.Ram[19], app.Unit.Ram[18]));

            // Back from the menu asks before leaving, and Exit returns to the connect page. A
            // second back then asks about closing the whole app.
            Assert.Contains("Exit anyway?", app.Run("back"));
            Assert.Contains("== MyApp.Views.ConnectPage", app.Run("answer Exit") + app.WaitFor("== MyApp.Views.ConnectPage", 5));

            Assert.Contains("Are you sure you want to exit the application?", app.Run("back"));
            Assert.Contains("(the activity finishes)", app.Run("answer Yes"));
        }

        [Fact]
        public void LiveValuesReachTheDashboardTheErrorsAndTheDataLogger()
        {
            using var app = new AppSession(5);
            app.Connect();
            string first = app.Run("tap Dashboard");
            Assert.Contains("== MyApp.Views.DashboardPage", first);
            string later = app.Run("wait 2");
            // A changed set of numeric labels after two seconds shows that live values are
            // updating.
            Assert.NotEqual(Values(first), Values(later));

            app.Run("back", "tap Errors");
            Assert.Contains("RPM limiter reached", app.WaitFor("RPM limiter reached", 12));

            app.Run("back", "tap Data Logger", "tap Start", "wait 1.5", "tap Stop");
            Assert.Contains("The log was saved", app.Run("tap Save"));
            // `Single` fails unless exactly one file was saved to Downloads.
            string saved = Directory.GetFiles(Path.Combine(app.Folder, "Downloads")).Single();
            Assert.True(File.ReadAllLines(saved).Length > 3);
        }

        /// <summary>
        /// Gives the last screen line mentioning chart series 0, which changes when the chart's
        /// pointer moves.
        /// </summary>
        static string Pointer(string screen) => screen.Split('\n').Last(l => l.Contains("series 0 "));

        /// <summary>
        /// Joins every label line that holds a digit, so any changed reading gives a different
        /// string.
        /// </summary>
        static string Values(string screen) => string.Join("|", screen.Split('\n').Where(l => l.Contains("Label") && l.Any(char.IsDigit)));

        [Fact]
        public void WritesReachTheUnitFlashCommitsAndTenRefusedTriesDropTheLink()
        {
            using var app = new AppSession(5);
            app.Connect();
            string pointer = Pointer(app.Run("tap Matrix", "tap Timing Matrix"));
            string moved = pointer;
            // Polls at most 24 times, 0.5 s apart (about 12 s), stopping as soon as the pointer
            // line differs.
            for (int i = 0; i < 24 && moved == pointer; i++)
                moved = Pointer(app.Run("wait 0.5"));
            Assert.NotEqual(pointer, moved);

            // RAM offset 928 is the start of the 256-byte region (928–1183) that the flash check
            // compares below.
            byte before = app.Unit.Ram[928];
            app.Run("tap icon_arrowUp.png", "wait 1.5");
            Assert.NotEqual(before, app.Unit.Ram[928]);

            // Tapping the pending icon asks for a flash commit. Once the connected icon returns,
            // flash over 928–1183 must match RAM.
            app.Run("tap gif_pending.gif");
            app.WaitFor("gif_connected.gif", 5);
            Assert.Equal(app.Unit.Ram.Skip(928).Take(256), app.Unit.Flash.Skip(928).Take(256));

            // The unit now drops writes, so the next tap is retried until the app reports 10
            // failed tries and returns to the connect page.
            app.Unit.IgnoreWrites = true;
            app.Run("tap icon_arrowUp.png");
            string end = app.WaitFor("not successful after 10 tries", 20);
            Assert.Contains("not successful after 10 tries", end);
            Assert.Contains("== MyApp.Views.ConnectPage", app.Run("answer OK") + app.WaitFor("== MyApp.Views.ConnectPage", 5));
        }

        [Fact]
        public void AnUnansweringUnitIsReconnectedAndClassifyShowsThePortalsRefusal()
        {
            using var app = new AppSession(5);
            app.Connect();
            // A silent unit stops answering, which brings up the reconnect prompt. The unit is
            // made to answer again before Reconnect is chosen.
            app.Unit.Silent = true;
            Assert.Contains("Do you want to reconnect?", app.WaitFor("Do you want to reconnect?", 20));
            app.Unit.Silent = false;
            app.Run("answer Reconnect");
            Assert.Contains("gif_connected.gif", app.WaitFor("gif_connected.gif", 20));

            Assert.Contains("could not be retrieved from the portal", app.Run("tap Classify Device") + app.WaitFor("could not be retrieved from the portal", 10));
        }

        [Fact]
        public void OfflineMapOpensMainPageAndAShortFileIsRefused()
        {
            using var app = new AppSession(0);
            string map = Path.Combine(app.Folder, "car.ecu"), shortMap = Path.Combine(app.Folder, "short.ecu");
            // The map file is a 49-byte header, all zero except index 2, followed by the unit's
            // flash image.
            byte[] id = new byte[49];
            id[2] = 1;
            File.WriteAllBytes(map, id.Concat(app.Unit.Flash).ToArray());
            // A 100-byte file is too short to be a map and must produce the read error.
            File.WriteAllBytes(shortMap, new byte[100]);

            app.Run("tap fileButton");
            Assert.Contains("An error occured reading the selected file", app.Run("file " + shortMap) + app.WaitFor("An error occured", 5));
            app.Run("answer Close", "tap fileButton");
            string menu = app.Run("file " + map) + app.WaitFor("== MyApp.Views.MainPage", 5);
            Assert.Contains("mapSensorMenuItemIcon Image \"icon_done.png\"", menu);
            // The unplugged icon shows the main page was opened from a file, with no unit
            // connected.
            Assert.Contains("icon_unplugged.png", menu);
        }
    }
}
