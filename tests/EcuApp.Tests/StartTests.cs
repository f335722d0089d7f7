using Xunit;

namespace EcuApp.Tests
{
    [Collection("app")]
    public class StartTests
    {
        [Fact]
        public void ConnectWithoutCreditsEndsInTheNoCreditsMessage()
        {
            using var app = new AppSession(0);
            Assert.Contains("bluetoothDevicesPicker Picker \"ECU Unit\"", app.Run("pick bluetoothDevicesPicker 0"));
            string alert = app.Run("tap connectButton");
            alert += app.WaitFor("Portal Confirmation");
            Assert.Contains("ALERT \"Portal Confirmation\"", alert);
            Assert.Contains("has no credits loaded", app.Run("answer Confirm") + app.WaitFor("has no credits loaded"));
        }

        [Fact]
        public void ConnectWithCreditsOpensMainPage()
        {
            using var app = new AppSession(5);
            Assert.Contains("== MyApp.Views.MainPage", app.Connect());
        }
    }
}
