/*
 * Builds feature pages over setup and limit tables parsed from raw bytes and checks the setup
 * writes they send. Build installs a fresh Application with the colour resources the pages' XAML
 * looks up, replaces App.SharedConnectedDevice, creates the page on the headless UI thread and
 * waits until that thread is idle. Each page gets a write callback that records every three-byte
 * write in writes, in order.
 */
using MyApp.Helpers;
using MyApp.Models;
using MyApp.ViewModels;
using MyApp.Views;
using MyApp.Views.Features;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace MyApp.Tests
{
    /// <summary>
    /// Shares a collection with the other classes that replace App.SharedConnectedDevice and
    /// Application.Current, so xUnit does not run them in parallel.
    /// </summary>
    [Collection("SharedConnectedDevice")]
    public class FeatureTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test starts with an empty list.
        /// </summary>
        readonly List<byte[]> writes = new List<byte[]>();

        /// <summary>Builds a page on the UI thread against setup and limit bytes as the unit sends them.</summary>
        T Build<T>(byte[] setup, byte[] limits, System.Func<T> create) where T : Page
        {
            Forms.Init(null, null);
            T page = null;
            HeadlessScreen.UiThread.Invoke(() =>
            {
                Application.Current = new Application();
                Application.Current.Resources = new ResourceDictionary { { "Primary", Color.Red }, { "LightHeaderLabelColor", Color.Red }, { "DarkHeaderLabelColor", Color.White } };
                App.SharedConnectedDevice = new ConnectedDevice { SetupTableData = DeviceHelper.ReadSetupTableFromByteArray(setup), LimitTableData = DeviceHelper.ReadLimitTableFromByteArray(limits) };
                page = create();
            });
            HeadlessScreen.UiThread.WaitIdle();
            return page;
        }

        /// <summary>
        /// Setting both bytes to 255 marks a limit as not applicable, so every field starts out
        /// unavailable and a test opens only the fields it needs.
        /// </summary>
        static byte[] NotApplicable() => Enumerable.Repeat((byte)255, DeviceHelper.LimitTableLength).ToArray();

        // GeneralPage (not reachable from the menu) keeps its engine text in EngineTypeDescription,
        // setup bytes 200..214: the trimmed text, then zeros, 15 bytes.
        [Fact]
        public void GeneralPageWritesTheEngineTextToBytes200To214()
        {
            byte[] setup = new byte[DeviceHelper.SetupTableLength];
            Encoding.ASCII.GetBytes("1.8L 4-cyl").CopyTo(setup, 200);
            GeneralPage page = Build(setup, NotApplicable(), () => new GeneralPage(() => { }, (a, b, c) => writes.Add(new[] { a, b, c }), new BaseViewModel(), () => { }, () => { }));
            Assert.Equal("1.8L 4-cyl", page.FindByName<Entry>("engineTextbox").Text);

            HeadlessScreen.UiThread.Invoke(() => page.FindByName<Entry>("engineTextbox").Text = " V8 ");
            byte[] expected = Encoding.ASCII.GetBytes("V8").Concat(new byte[13]).ToArray();
            // Every byte of the field is written, padding zeros included, and each byte goes out
            // as its own write.
            Assert.Equal(Enumerable.Range(0, 15).Select(i => new byte[] { 230, (byte)(200 + i), expected[i] }), writes);
        }

        // With the unit's Android communication off and allowed (limits 0..1), ticking it writes 1 to
        // setup byte 169 and shows the brand's credit label.
        [Fact]
        public void TickingAndroidCommunicationWritesByte169()
        {
            byte[] limits = NotApplicable();
            // Index 2 * 169 and the byte after it are the minimum and maximum for setup byte 169.
            limits[2 * 169] = 0;
            limits[2 * 169 + 1] = 1;
            EngineInformationPage page = Build(new byte[DeviceHelper.SetupTableLength], limits, () => new EngineInformationPage(() => { }, (a, b, c) => writes.Add(new[] { a, b, c }), new BaseViewModel()));
            // The checkbox and the label are read by reflection from non-public instance fields.
            T Control<T>(string name) => (T)typeof(EngineInformationPage).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
            var box = Control<CheckBox>("enableAndroidCommunicationCheckbox");
            Assert.False(box.IsChecked);
            Assert.True(box.IsEnabled);

            HeadlessScreen.UiThread.Invoke(() => box.IsChecked = true);
            Assert.Equal(new[] { new byte[] { 230, 169, 1 } }, writes);
            Assert.True(Control<Label>("enableAndroidCommunicationCreditLabel").IsVisible);
        }
    }
}
