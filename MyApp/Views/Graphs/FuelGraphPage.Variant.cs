// Members of another version of FuelGraphPage, moved out of FuelGraphPage.xaml.cs: they use members that exist
// nowhere here (App.BLEComm.PerformCRC). The built class replaces them; this file stays out of the build (see the README).
namespace MyApp.Views.Graphs
{
    public partial class FuelGraphPage
    {
		/// <summary>
		/// Exceptions are not caught here. They reach the caller, which in tuneUp_Tapped is the
		/// surrounding catch.
		/// </summary>
		public async Task WriteGraphChange()
		{
			// All five tables are sent on every change, not only the edited one.
			GraphWriteCallback(App.SharedConnectedDevice.SetupTableData.LowCompensationPressureChartData);
			GraphWriteCallback(App.SharedConnectedDevice.SetupTableData.LowCruiseCompensationPressureChartData);
			GraphWriteCallback(App.SharedConnectedDevice.SetupTableData.CruiseCompensationPressureChartData);
			GraphWriteCallback(App.SharedConnectedDevice.SetupTableData.HighCruiseCompensationPressureChartData);
			GraphWriteCallback(App.SharedConnectedDevice.SetupTableData.WOTCompensationPressureChartData);
			// The CRC is awaited before the flash write is requested, and listeners are notified
			// only after both.
			await App.BLEComm.PerformCRC();
			FlashWriteCallback();
			MessagingCenter.Send<object, object>(this, "TimingChanged", null);
		}
    }
}
