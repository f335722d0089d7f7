/*
 * Shows the loading-indicator changes and alert dialogs that follow a device connection response.
 * Methods on the nested helper clear the view model's loading flag, show a failure or confirmation
 * dialog, and either run aav on a background task or call ReconnectDevice(true, false).
 * UploadDownloadResponseContext pairs a response byte array with a helper instance and chooses the
 * first ShowUploadDownloadConfirm argument from that array.
 */
using MyApp.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Threading.Tasks;
using System.Net.Sockets;
using System.Timers;
using Timer = System.Timers.Timer;
using Newtonsoft.Json;
using Microsoft.AppCenter.Crashes;

namespace MyApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        #region Device Connection Handling

        private sealed partial class an
        {
            internal void ShowDeviceNotEnabledFailure()
            {
                za.vm.ShowLoadingIndicator = false;
                // The alert is not awaited, so the method returns while the dialog is still open.
                za.DisplayAlert("Failure", "The device(" + useDeviceSerialNumber + ") is not enabled for android communication. Please contact your service provider.", "Close");
            }

            internal void HideLoadingIndicator()
            {
                za.vm.ShowLoadingIndicator = false;
            }

            internal async void ConfirmPortalConfigurationDownload()
            {
                // The result is true only when Confirm is pressed.
                var answer = await za.DisplayAlert("Portal Confirmation", "The device is not enabled for android communication. Do you want to confirm portal details? Please note that this will use data!", "Confirm", "Cancel");
                if (answer)
                {
                    // The loading flag stays set on this path.
                    await Task.Run(aav);
                }
                else
                {
                    za.vm.ShowLoadingIndicator = false;

                    // A reconnect is offered only when allowReconnectPromt is true.
                    if (allowReconnectPromt)
                        za.ReconnectDevice(true, false);
                }
            }
        }

        private sealed class UploadDownloadResponseContext
        {
            /// <summary>
            /// Both fields must be set before HandleUploadDownloadResponse runs, because it reads
            /// data.Length and context.za.
            /// </summary>
            public byte[] data;
            public an context;

            internal void HandleUploadDownloadResponse()
            {
                // A 15-byte response with data[9] = 250 gives (true, false, true); a 14-byte
                // response, or data[9] = 0, gives (false, false, true).
                if (data.Length == 15 && data[9] == 250)
                {
                    context.za.ShowUploadDownloadConfirm(true, false, true);
                    return;
                }
                context.za.ShowUploadDownloadConfirm(false, false, true);
            }
        }
        #endregion
    }
}
