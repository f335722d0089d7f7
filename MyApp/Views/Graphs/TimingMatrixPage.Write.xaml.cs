/*
 * Converts the chart's matrix points to bytes, stores them as the connected device's timing table
 * and passes a command-prefixed copy to GraphWriteCallback. An 8×8 grid goes through
 * InterpolateMatrixData first; other sizes are stored unchanged. Any exception is reported to App
 * Center, not rethrown.
 */
using System;
using System.Threading.Tasks;
using Infragistics.XamarinForms.Controls.Charts;
using Microsoft.AppCenter.Crashes;
using MyApp.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs
{
	public partial class TimingMatrixPage : ContentPage
	{
		// The tune handlers call this after each change: the table goes out as {215, 256 bytes}.
		public Task WriteGraphChange() => UpdateTimingMatrix();

		public async Task UpdateTimingMatrix()
		{
			try
			{
				var i = 0;
				var matrixSizeData = new byte[MatrixSize * MatrixSize];

				foreach (var point in MatrixData)
				{
					// Convert.ToByte rounds to the nearest integer and throws OverflowException
					// outside 0–255, which the catch reports; e.g. Z 2.37 with MultiplyDivide 100
					// gives 237.
					matrixSizeData[i] = Convert.ToByte(point.Z * MultiplyDivide);
					i++;
				}

				// construct interpolated data based on matrix size
				if (matrixSizeData.Length == 8 * 8)
				{
					byte[] matrixServerSize = InterpolateMatrixData(matrixSizeData);

					App.SharedConnectedDevice.SetupTableData.TimingMatrixData = matrixServerSize;
					i = 0;

					var data = new byte[257];

					// Byte 0 carries the command code; table bytes fill from index 1.
					data[0] = Convert.ToByte(215);
					i = 1;
					foreach (byte val in App.SharedConnectedDevice.SetupTableData.TimingMatrixData)
					{
						data[i] = val;
						i++;
					}

					GraphWriteCallback(data);
				}
				else // full size matrix
				{
					App.SharedConnectedDevice.SetupTableData.TimingMatrixData = matrixSizeData;
					i = 0;

					var data = new byte[257];

					data[0] = Convert.ToByte(215);
					i = 1;
					foreach (byte val in App.SharedConnectedDevice.SetupTableData.TimingMatrixData)
					{
						data[i] = val;
						i++;
					}

					GraphWriteCallback(data);
				}
			}
			catch (Exception exc)
			{

				Crashes.TrackError(exc);
			}
		}
	}
}
