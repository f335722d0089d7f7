/*
 * Launches a fresh AppSession with 5 credits for each test, connects, and moves through MainPage's
 * Features menu with screen commands. Each test then asserts on the printed control lines, or on
 * the unit's RAM once the app's poll thread has sent the queued writes. The "app" collection runs
 * these one at a time alongside the other app tests, since all of them set the same environment
 * variables.
 */
using System;
using System.Linq;
using System.Text;
using Xunit;

namespace EcuApp.Tests
{
    /// <summary>
    /// The feature pages joined to MainPage's menu, each job run from the start behind the credit check.
    /// </summary>
    [Collection("app")]
    public class FeatureTests
    {
        /// <summary>Lets the poll thread send queued writes until the unit's RAM shows them.</summary>
        static byte[] RamWhen(AppSession app, Func<byte[], bool> done)
        {
            // At most 60 half-second waits, 30 s in all; the RAM is returned even when the test
            // never holds, so the caller's assertion shows the real bytes.
            for (int i = 0; i < 60 && !done(app.Unit.Ram); i++)
                app.Run("wait 0.5");
            return app.Unit.Ram;
        }

        /// <summary>
        /// Text fields are 15 ASCII bytes wide, which is why the offsets 170, 185 and 200 are 15
        /// apart.
        /// </summary>
        static string Text(byte[] ram, int offset) => Encoding.ASCII.GetString(ram, offset, 15);

        [Fact]
        public void EachFeaturePageOpensFromItsMenuItem()
        {
            using var app = new AppSession(5);
            app.Connect();
            Assert.Contains("acceleratorPumpTypeComboBox Picker \"MAP\"", app.Run("tap Features", "tap Fuel Start and ACC Timing", "wait 0.5"));
            Assert.Contains("== MyApp.Views.Features.AntiLagPage", app.Run("back", "tap Anti-Lag", "wait 0.5"));
            Assert.Contains("vvtiCam2RPMHighNumericUpDown Stepper \"5500\"", app.Run("back", "tap Cam Control", "wait 0.5"));
            Assert.Contains("nameTextbox Entry \"Demo Hatch\"", app.Run("back", "tap Engine Information", "wait 0.5"));
        }

        [Fact]
        public void ChangedSettingsReachTheUnit()
        {
            using var app = new AppSession(5);
            app.Connect();
            app.Run("tap Features", "tap Anti-Lag", "check antiLagEnabledCheckbox on");
            // Cancel on the confirmation leaves the box unticked.
            Assert.Contains("antiLagEnabledCheckbox CheckBox \"off\"", app.Run("answer Cancel"));
            Assert.Contains("antilagMinRPMNumericUpDown Stepper \"3000\"", app.Run("check antiLagEnabledCheckbox on", "answer Ok"));
            app.Run("set antilagMinRPMNumericUpDown 4000", "back", "tap Cam Control", "set vvtiCam2RPMHighNumericUpDown 6000", "back", "tap Fuel Start and ACC Timing");
            // Picking "MAP & TPS" brings up the strokes stepper, starting at 3.
            Assert.Contains("acceleratorPumpTPSStrokesNumericUpDown Stepper \"3\"", app.Run("pick acceleratorPumpTypeComboBox MAP & TPS"));
            app.Run("set acceleratorPumpTPSStrokesNumericUpDown 5");
            // Offset 120 gets the last change made, so the test waits on it before checking the
            // rest.
            byte[] ram = RamWhen(app, r => r[120] == 5);
            // The changes come back in the order they were made: anti-lag on as 1, 4000 RPM as 40,
            // the cam's 6000 RPM as 60, the picked pump type as 3, and 5 strokes as 5.
            Assert.Equal(new byte[] { 1, 40, 60, 3, 5 }, new[] { ram[134], ram[135], ram[127], ram[37], ram[120] });
        }

        [Fact]
        public void AValueOutsideItsLimitsIsHeldAtTheUnitsLimit()
        {
            using var app = new AppSession(5);
            app.Connect();
            app.Run("tap Features", "tap Anti-Lag", "check antiLagEnabledCheckbox on", "answer Ok");
            // The unit's limits for the anti-lag spark timing are raw 0..90, shown as -30..60 degrees.
            Assert.Contains("antiLagSparkTimingNumericUpDown Stepper \"60\"", app.Run("set antiLagSparkTimingNumericUpDown 100"));
            // 100 is held at the top limit of 60 shown, raw 60 + 30 = 90; below, -50 is held at
            // -30 shown, raw -30 + 30 = 0.
            Assert.Equal(90, RamWhen(app, r => r[164] == 90)[164]);
            Assert.Contains("antiLagSparkTimingNumericUpDown Stepper \"-30\"", app.Run("set antiLagSparkTimingNumericUpDown -50"));
            Assert.Equal(0, RamWhen(app, r => r[164] == 0)[164]);
        }

        [Fact]
        public void EngineInformationWritesNameAndModelAndKeepsAndroidCommunicationOn()
        {
            using var app = new AppSession(5);
            app.Connect();
            string page = app.Run("tap Engine Information", "wait 0.5");
            Assert.Contains("enableAndroidCommunicationCheckbox CheckBox \"on\"", page);
            // The communication box starts ticked, its cost shown as "6 Cr".
            Assert.Contains("enableAndroidCommunicationCreditLabel Label \"6 Cr\"", page);
            // The box is disabled, so it cannot be unticked.
            Assert.Contains("enableAndroidCommunicationCheckbox is disabled", app.Run("check enableAndroidCommunicationCheckbox off"));
            app.Run("enter nameTextbox Demo Hatch Turbo", "enter modelTextbox GT");
            // "Demo Hatch Turbo" has 16 characters and is cut to the first 15; "GT" is padded with
            // 13 zero bytes; the untouched engine field at 200 keeps "1.8L 4-cyl" with five zero
            // bytes, and byte 169 stays 1.
            byte[] ram = RamWhen(app, r => Text(r, 185).StartsWith("GT\0") && Text(r, 170) == "Demo Hatch Turb");
            Assert.Equal("Demo Hatch Turb", Text(ram, 170));
            Assert.Equal("GT" + new string('\0', 13), Text(ram, 185));
            Assert.Equal("1.8L 4-cyl\0\0\0\0\0", Text(ram, 200));
            Assert.Equal(1, ram[169]);
        }
    }
}
