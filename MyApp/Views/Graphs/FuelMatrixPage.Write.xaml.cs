/*
 * Converts the page's 3D matrix points to bytes, stores them as the connected device's fuel matrix
 * table, then passes a framed buffer to the write callback; any exception goes to crash tracking
 * instead of propagating.
 */
using Microsoft.AppCenter.Crashes;
using MyApp.Models;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs
{
    public partial class FuelMatrixPage : ContentPage
    {

        private async Task SaveFuelMatrixData()
        {
            try
            {
                byte[] data = new byte[(MatrixSize * MatrixSize)];
                int i = 0;
                foreach (DataPoint3D dp in MatrixData)
                {
                    // Convert.ToByte rounds Z times MultiplyDivide, and a result outside 0 to 255
                    // throws into the catch.
                    data[i] = Convert.ToByte(dp.Z * MultiplyDivide);
                    i++;
                }
                // A 64-byte buffer (an 8x8 matrix) is stored only after InterpolateMatrixData; any
                // other size is stored as-is.
                if(data.Length == 64)
                {
                    App.SharedConnectedDevice.SetupTableData.FuelMatrixData = InterpolateMatrixData(data);
                }
                else
                {
                    App.SharedConnectedDevice.SetupTableData.FuelMatrixData = data;
                }
                i = 0;
                var saveSetupTableData = new byte[257];
                // Byte 0 holds the fixed 221 header, so the table bytes start at index 1.
                saveSetupTableData[0] = Convert.ToByte(221);
                i++;
                foreach (var data_point in App.SharedConnectedDevice.SetupTableData.FuelMatrixData)
                {
                    saveSetupTableData[i] = data_point;
                    i++;
                }
                this.GraphWriteCallback.Invoke(saveSetupTableData);
            } 
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
