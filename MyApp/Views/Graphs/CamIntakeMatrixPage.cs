/*
 * Scales each matrix point's Z value to a byte, stores the resulting table on the shared connected
 * device, then adds the command byte in front and passes the buffer to GraphWriteCallback.
 */
using MyApp.Models;
using Xamarin.Forms;
using Infragistics.XamarinForms.Controls.Charts;
using Xamarin.Essentials;
using Microsoft.AppCenter.Crashes;

using System;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs
{
    /// <summary>
    /// Cam Intake Matrix Graph Page
    /// </summary>
    public partial class CamIntakeMatrixPage : ContentPage
    {
        // The tune handlers call this after each change: the table goes out as {198, 81 bytes}.
        public Task WriteGraphChange() => SendMatrixDataToBoardRAM();

        public async Task SendMatrixDataToBoardRAM()
        {
            try
            {
                var data = new byte[MatrixSize * MatrixSize];
                var index = 0;

                foreach (var item in MatrixData)
                {
                    // Bytes follow the order of MatrixData. If a product falls outside 0–255,
                    // Convert.ToByte throws, so the table is neither stored nor sent.
                    data[index] = Convert.ToByte(item.Z * MultiplyDivide);

                    index++;
                }

                App.SharedConnectedDevice.SetupTableData.CamIntakeMatrixData = data;

                index = 0;
                // Create Graph Area Command
                var boardRamMatrixWriteData = new byte[1 + (9 * 9)];
                boardRamMatrixWriteData[0] = Convert.ToByte(198);
                index = 1;

                // Reads back the stored table, so the bytes sent match what the shared device
                // model holds.
                foreach (var @byte in App.SharedConnectedDevice.SetupTableData.CamIntakeMatrixData)
                {
                    boardRamMatrixWriteData[index] = @byte;
                    index++;
                }

                GraphWriteCallback(boardRamMatrixWriteData);
            }
            catch (Exception ex)
            {
                // The exception is recorded but not rethrown, so awaiting callers still complete
                // normally.
                Crashes.TrackError(ex);
            }
        }
    }
}
