using MyApp.Models;
using MyApp.ViewModels;
using MyApp.Views;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace MyApp.Tests
{
    [Collection("SharedConnectedDevice")]
    public class SensorsPageTests
    {
        [Fact]
        public void TpsCalibrationStartsThenSavesThroughThreePartWrites()
        {
            Forms.Init(null, null);
            var writes = new List<byte[]>();
            SensorsPage page = null;
            HeadlessScreen.UiThread.Invoke(() =>
            {
                Application.Current = new Application();
                Application.Current.Resources = new ResourceDictionary { { "Primary", Color.Red }, { "LightHeaderLabelColor", Color.Red }, { "DarkHeaderLabelColor", Color.White } };
                App.SharedConnectedDevice = new ConnectedDevice { SetupTableData = new SetupTable(), LimitTableData = new LimitTable() };
                page = new SensorsPage(() => { }, (a, b, c) => writes.Add(new[] { a, b, c }), new BaseViewModel(), () => { }, () => { });
            });
            HeadlessScreen.UiThread.Invoke(() =>
            {
                var open = page.FindByName<Image>("activeSensorsTPSButton");
                ((TapGestureRecognizer)open.GestureRecognizers[0]).SendTapped(open);
                Assert.True(page.FindByName<ContentView>("tpsCalibrationDialog").IsVisible);
                var calibrate = page.FindByName<Button>("tpsCalibrateButton");
                calibrate.SendClicked();
                Assert.Equal("Save", calibrate.Text);
                calibrate.SendClicked();
                Assert.False(page.FindByName<ContentView>("tpsCalibrationDialog").IsVisible);
            });
            Assert.Equal(new[] { new byte[] { 230, 112, 1 }, new byte[] { 230, 112, 3 } }, writes);
        }
    }
}
