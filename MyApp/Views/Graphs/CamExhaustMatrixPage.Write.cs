using Microsoft.AppCenter.Crashes;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MyApp.Views.Graphs
{
    public partial class CamExhaustMatrixPage : ContentPage
    {
        /// <summary>
        /// Called by the tune handlers after each change (no file of the first commit holds it):
        /// stores MatrixData in CamExhaustMatrixData and sends it as {197, 81 bytes}, as
        /// CamIntakeMatrixPage.SendMatrixDataToBoardRAM does with 198.
        /// </summary>
        public Task WriteGraphChange()
        {
            try
            {
                var data = new byte[MatrixSize * MatrixSize];
                var index = 0;
                foreach (var item in MatrixData)
                {
                    data[index] = Convert.ToByte(item.Z * MultiplyDivide);
                    index++;
                }
                App.SharedConnectedDevice.SetupTableData.CamExhaustMatrixData = data;

                var packet = new byte[1 + data.Length];
                packet[0] = 197;
                data.CopyTo(packet, 1);
                GraphWriteCallback(packet);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            return Task.CompletedTask;
        }
    }
}
