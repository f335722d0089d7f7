/*
 * Classifies the connected device, or recovers it when the portal sets ForceAllowClassification.
 * It builds serial strings from App.SharedConnectedDevice's product details and uses them to fetch
 * the device record from portalService. It then writes a payload built by DeviceHelper over
 * btService and reports the result back to the portal. Finally it re-reads the setup and product
 * tables so the shared device reflects its new state. View model changes and alerts are posted
 * through MainThread, and any exception is sent to App Center Crashes.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Essentials;
using Microsoft.AppCenter.Crashes;
using Android.Content.PM;
using MyApp.Helpers;
using MyApp.Models;
using Application = Android.App.Application;
using MyApp.Services;

namespace MyApp.Views {
    public partial class MainPage : ContentPage {
        private async void ClassifyDeviceMenuItem_Clicked(System.Object sender, System.EventArgs e) {
            try {
                // Only ShowLoadingIndicator is reset by the later branches, so the option buttons
                // stay hidden after this handler finishes, whatever the outcome.
                MainThread.BeginInvokeOnMainThread(() => { vm.ShowOptionsButtons = false; vm.LoadingIndicatorMessage = "Retrieving portal device details..."; });
                // Serial parts run from index 3 down to 0, each left-padded to three digits and
                // joined by spaces: parts 12, 0, 255, 7 give "012 000 255 007". PadLeft never
                // truncates, so a longer value keeps all its digits. The same string is sent later
                // to ClassifyDevice.
                var useDeviceSerialNumber = App.SharedConnectedDevice.ProductDetails.DeviceSerialNumber3.ToString().PadLeft(3, '0') + ' ' +   //pad in case 0
                                            App.SharedConnectedDevice.ProductDetails.DeviceSerialNumber2.ToString().PadLeft(3, '0') + ' ' +   //pad in case 0
                                            App.SharedConnectedDevice.ProductDetails.DeviceSerialNumber1.ToString().PadLeft(3, '0') + ' ' +   //pad in case 0
                                            App.SharedConnectedDevice.ProductDetails.DeviceSerialNumber0.ToString().PadLeft(3, '0');         //pad in case 0

                // The board serial uses two-digit padding instead: parts 5, 17, 0, 3 give "05 17
                // 00 03".
                var useDeviceBoardSerialNumber = App.SharedConnectedDevice.ProductDetails.BoardSerialNumber3.ToString().PadLeft(2, '0') + ' ' +  //pad in case 0
                                                App.SharedConnectedDevice.ProductDetails.BoardSerialNumber2.ToString().PadLeft(2, '0') + ' ' +   //pad in case 0
                                                App.SharedConnectedDevice.ProductDetails.BoardSerialNumber1.ToString().PadLeft(2, '0') + ' ' +   //pad in case 0
                                                App.SharedConnectedDevice.ProductDetails.BoardSerialNumber0.ToString().PadLeft(2, '0');          //pad in case 0

                // The portal lookup takes both formatted serials plus the hardware release ID
                // computed in the product details.
                var portalDetails = portalService.GetPortalDetails(useDeviceSerialNumber, useDeviceBoardSerialNumber, App.SharedConnectedDevice.ProductDetails.CalculatedHardwareReleaseID);

                // A null record means the lookup failed, so the handler hides the indicator,
                // alerts and stops before anything is written to the device.
                if (portalDetails == null) {
                    MainThread.BeginInvokeOnMainThread(() => { vm.ShowLoadingIndicator = false; DisplayAlert("Failure", "The device details could not be retrieved from the portal. Please try again!", "Close"); });
                    return;
                }

                // A device is written to when the portal reports it unclassified, or when
                // ForceAllowClassification is set even if it is already classified. The forced
                // case is worded as a recovery in every later message.
                if (portalDetails != null && (portalDetails.ForceAllowClassification || portalDetails.Classified == false)) {
                    var classificationBytes = DeviceHelper.BuildClassification(portalDetails, App.SharedConnectedDevice.ProductDetails, false);

                    // A null payload ends the handler silently, without an alert and without
                    // clearing ShowLoadingIndicator.
                    if (classificationBytes == null) {
                        return;
                    }

                    MainThread.BeginInvokeOnMainThread(() => { vm.LoadingIndicatorMessage = "Classifying device..."; });

                    // The payload goes over serial to the shared device, with 250 passed through
                    // as given.
                    var response = btService.WriteToSerial(classificationBytes, App.SharedConnectedDevice, 250);

                    // Only a non-empty response whose first byte is 249 counts as acceptance.
                    // Null, empty or any other first byte takes this failure branch, and
                    // ForceAllowClassification picks the wording.
                    if (response == null || response.Length == 0 || response[0] != 249) {
                        if (portalDetails.ForceAllowClassification == false)
                            MainThread.BeginInvokeOnMainThread(() => {
                                vm.ShowLoadingIndicator = false;
                                DisplayAlert("Failure", "The device classification failed due to no classification initiation code returned. Please try again.", "Close");
                            });
                        else
                            MainThread.BeginInvokeOnMainThread(() => {
                                vm.ShowLoadingIndicator = false;
                                DisplayAlert("Failure", "The device recovery failed due to no upgrade initiation code returned. Please try again.", "Close");
                            });
                    }
                    else {
                        MainThread.BeginInvokeOnMainThread(() => { vm.LoadingIndicatorMessage = "Updating portal details..."; });
                        var context = Application.Context;
                        var pInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);
                        // The source string joins TunerName, a space, ApplicationName, a dot, the
                        // package version code and " Android", so version code 42 yields a string
                        // ending in ".42 Android".
                        var useDeviceSource = vm.Brand.TunerName + ' ' + vm.ApplicationName + '.' + pInfo.VersionCode.ToString() + " Android";

                        // The portal is updated by the DeviceID from the fetched record, together
                        // with the padded device serial built above.
                        var portalResponse = portalService.ClassifyDevice(portalDetails.DeviceID, useDeviceSerialNumber, useDeviceSource);

                        // The tables are re-read only after the portal confirms. The setup table
                        // is read first, then the product table.
                        if (portalResponse != null && portalResponse.Success) {
                            MainThread.BeginInvokeOnMainThread(() => { vm.LoadingIndicatorMessage = "Connected: Reading Setup table..."; });
                            var setupTableData = btService.ReadSetupDataTable(App.SharedConnectedDevice);

                            if (setupTableData != null && setupTableData.Length > 0) {
                                // The setup table is parsed only when the read returned at least
                                // one byte, while the product table below is checked only for
                                // null.
                                App.SharedConnectedDevice.SetupTableData = DeviceHelper.ReadSetupTableFromByteArray(setupTableData);
                                MainThread.BeginInvokeOnMainThread(() => { vm.LoadingIndicatorMessage = "Connected: Reading ID table..."; });
                                var deviceIDTableData = btService.ReadProductTable(App.SharedConnectedDevice);

                                if (deviceIDTableData != null) {
                                    MainThread.BeginInvokeOnMainThread(() => { vm.LoadingIndicatorMessage = "Updating application..."; });
                                    // Replacing ProductDetails means the next serial strings and
                                    // hardware release ID are built from the refreshed table. The
                                    // "ReloadPage" message is then sent with a null payload to any
                                    // subscribers.
                                    App.SharedConnectedDevice.ProductDetails = DeviceHelper.ReadProductInfoDataFromByteArray(deviceIDTableData);
                                    MessagingCenter.Send<Object, Object>(this, "ReloadPage", null);

                                    if (portalDetails.ForceAllowClassification)
                                        MainThread.BeginInvokeOnMainThread(() => {
                                            vm.ShowLoadingIndicator = false;
                                            DisplayAlert("Success", "The device was recovered successfully!", "Close");
                                        });
                                    else
                                        MainThread.BeginInvokeOnMainThread(() => {
                                            vm.ShowLoadingIndicator = false;
                                            DisplayAlert("Success", "The device was classified successfully!", "Close");
                                        });
                                }
                                else
                                    MainThread.BeginInvokeOnMainThread(() => {
                                        vm.ShowLoadingIndicator = false;
                                        DisplayAlert("Warning", "The device ID table data was not read after the operation. Please reconnect your device!", "Close");
                                    });
                            }
                            else
                                MainThread.BeginInvokeOnMainThread(() => {
                                    vm.ShowLoadingIndicator = false;
                                    DisplayAlert("Warning", "The device setup table data was not read after the operation. Please reconnect your device!", "Close");
                                });
                        }
                        else
                            MainThread.BeginInvokeOnMainThread(() => {
                                // This branch is reached when the device has already answered 249
                                // but the portal call returned null or reported no success.
                                vm.ShowLoadingIndicator = false;
                                if (portalDetails.ForceAllowClassification)
                                    DisplayAlert("Error", "The device was not recovered successfully!", "Close");
                                else
                                    DisplayAlert("Error", "The device was not classified successfully!", "Close");
                            });
                    }
                }
                else
                    MainThread.BeginInvokeOnMainThread(() => { vm.ShowLoadingIndicator = false; DisplayAlert("Warning", "The device is already classed!", "Close"); });
            }
            catch (Exception ex) {
                 // Errors from the portal, Bluetooth or table parsing steps end here, are reported
                 // to App Center, and the indicator is hidden before a generic alert.
                 Crashes.TrackError(ex);
                 MainThread.BeginInvokeOnMainThread(() => { vm.ShowLoadingIndicator = false; DisplayAlert("Error", "An error occured. Please try again!", "Close"); });
             }
        }
    }
}
