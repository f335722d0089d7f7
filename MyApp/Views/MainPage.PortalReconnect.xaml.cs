/*
 * Runs a device recovery and reconnect flow: it asks the portal service about the connected device
 * by its serial numbers and hardware release, then acts on the portal's answer. If the portal
 * forces classification, it writes classification bytes to the device, checks the reply, registers
 * the classification with the portal and re-reads the product table. If the device is temporarily
 * unblocked for mobile, it reads the realtime and setup tables. It then either defers to an
 * upload/download confirmation, hands off to the offline-map handler, or reads the limit table and
 * stores every parsed table on App.SharedConnectedDevice. Screen updates are queued onto the main
 * thread with BeginInvokeOnMainThread, while the device and portal calls block the thread that
 * runs aav.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.Provider;
using MyApp.Helpers;
using MyApp.Models;
using MyApp.Services;
using MyApp.ViewModels;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views
{
    public partial class MainPage : ContentPage
    {
        private sealed partial class an
        {
            /// <summary>
            /// Page whose view model, services and methods every step goes through; its vm
            /// properties are only changed inside main-thread callbacks.
            /// </summary>
            internal MainPage za;
            /// <summary>
            /// Sent to GetPortalDetails together with the board serial, and sent again to
            /// ClassifyDevice.
            /// </summary>
            internal string useDeviceSerialNumber;
            internal string useDeviceBoardSerialNumber;
            /// <summary>
            /// Decides whether a failure path calls ReconnectDevice; the not-enabled path at the
            /// end of aav reconnects whatever this holds.
            /// </summary>
            internal bool allowReconnectPromt;
            /// <summary>
            /// Product details from before this run; when null, serial and firmware comparisons are
            /// skipped and the flow treats the device as not seen before.
            /// </summary>
            internal Product ProductInfo;
            internal Product newProductInfo;
            /// <summary>
            /// Raw ID table bytes that LoadLimitTable parses into ProductDetails, replacing any
            /// value stored after recovery.
            /// </summary>
            internal byte[] deviceIDTableData;

            /// <summary>
            /// Reads the fields above, so they must be set before it runs; each exit path either
            /// queues an alert, hands off to a confirmation or the offline handler, or ends in
            /// LoadLimitTable.
            /// </summary>
            internal void aav()
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    za.vm.LoadingIndicatorMessage = "Retrieving portal details over the internet...";
                });

                // A null result skips both portal branches below and ends in the not-enabled
                // failure.
                PortalDevice portalDevice = za.portalService.GetPortalDetails(useDeviceSerialNumber, useDeviceBoardSerialNumber, App.SharedConnectedDevice.ProductDetails.CalculatedHardwareReleaseID);

                if (portalDevice != null && portalDevice.ForceAllowClassification)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        za.vm.LoadingIndicatorMessage = "Recovering device...";
                    });

                    byte[] classification = DeviceHelper.BuildClassification(portalDevice, App.SharedConnectedDevice.ProductDetails, false);
                    // A null classification skips recovery without any message, and the flow goes
                    // on to the unblocked check.
                    if (classification != null)
                    {
                        byte[] response = za.btService.WriteToSerial(classification, App.SharedConnectedDevice, 250);
                        // The device reply is accepted only when it is non-empty and its first
                        // byte is 249; anything else ends the flow here.
                        if (response == null || response.Length == 0 || response[0] != 249)
                        {
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                za.vm.ShowLoadingIndicator = false;
                                za.DisplayAlert("Failure", "The device recovery failed due to no upgrade initiation code returned. Please reconnect and try again.", "Close");
                            });
                            if (allowReconnectPromt)
                            {
                                za.ReconnectDevice(true, false);
                            }
                            return;
                        }

                        Context context = Android.App.Application.Context;
                        PackageInfo packageInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);
                        // With TunerName "A", ApplicationName "B" and VersionCode 42 the name
                        // becomes "A B.42 Android".
                        string clientName = za.vm.Brand.TunerName + " " + za.vm.ApplicationName + "." + packageInfo.VersionCode.ToString() + " Android";

                        ResponseDTO classifyResult = za.portalService.ClassifyDevice(portalDevice.DeviceID, useDeviceSerialNumber, clientName);
                        if (classifyResult != null && classifyResult.Success)
                        {
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                za.vm.LoadingIndicatorMessage = "Confriming ID table data...";
                            });

                            // The product table is re-read only after the portal confirms success;
                            // the same failure text as a bad device reply is shown when it does
                            // not.
                            byte[] productTable = za.btService.ReadProductTable(App.SharedConnectedDevice);
                            if (productTable != null)
                            {
                                // There is no return after success, so control goes on to the
                                // unblocked check using the refreshed ProductDetails.
                                App.SharedConnectedDevice.ProductDetails = DeviceHelper.ReadProductInfoDataFromByteArray(productTable);
                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    za.vm.ShowLoadingIndicator = false;
                                    za.DisplayAlert("Success", "The device was recovered successfully!", "Close");
                                });
                            }
                            else
                            {
                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    za.vm.ShowLoadingIndicator = false;
                                    za.DisplayAlert("Warning", "The device setup data was not read after the operation. Please reconnect your device!", "Close");
                                });
                                if (allowReconnectPromt)
                                {
                                    za.ReconnectDevice(true, false);
                                }
                                return;
                            }
                        }
                        else
                        {
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                za.vm.ShowLoadingIndicator = false;
                                za.DisplayAlert("Failure", "The device recovery failed due to no upgrade initiation code returned. Please reconnect and try again.", "Close");
                            });
                            if (allowReconnectPromt)
                            {
                                za.ReconnectDevice(true, false);
                            }
                            return;
                        }
                    }
                }

                if (portalDevice != null && portalDevice.TempMobileUnblocked)
                {
                    UploadDownloadResponseContext realTime = new UploadDownloadResponseContext();
                    // Gives the handler this instance, so it can reach the same page and fields
                    // once it runs later on the main thread.
                    realTime.context = this;
                    realTime.data = za.btService.ReadRealTimeTable(App.SharedConnectedDevice);
                    if (realTime.data == null)
                    {
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            za.vm.ShowLoadingIndicator = false;
                            za.DisplayAlert("Realtime Error", "The device restart state could not be read.", "Close");
                        });
                        if (allowReconnectPromt)
                        {
                            za.ReconnectDevice(true, false);
                        }
                        return;
                    }

                    byte[] setupData = za.btService.ReadSetupDataTable(App.SharedConnectedDevice);
                    // The password flag is set here only when the setup table is at least 2048
                    // bytes; outside offline-map mode a shorter table ends the flow below.
                    if (setupData != null && setupData.Length >= 2048)
                    {
                        UpdatePasswordEnabled(setupData);
                    }

                    // In offline-map mode the rest of the flow is handed to realTime.HandleUploadDownloadResponse on the
                    // main thread, and no limit table is read here.
                    if (za.vm.OfflineMap)
                    {
                        MainThread.BeginInvokeOnMainThread(realTime.HandleUploadDownloadResponse);
                        return;
                    }

                    // The offline-map exit has already happened, so a short or missing setup table
                    // ends every other path here.
                    if (setupData == null || setupData.Length < 2048)
                    {
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            za.vm.ShowLoadingIndicator = false;
                            za.DisplayAlert("Error", "Setup Table was not read Please reconnect and try again.", "Close");
                        });
                        if (allowReconnectPromt)
                        {
                            za.ReconnectDevice(true, false);
                        }
                        return;
                    }

                    // Entered only for a 15-byte realtime table whose byte at index 9 is 250;
                    // every other realtime reply falls through to the comparisons below.
                    if (realTime.data.Length == 15 && realTime.data[9] == 250)
                    {
                        if (ProductInfo != null)
                        {
                            // Compares the four serial bytes as concatenated decimal text, so the
                            // flow checks firmware and pending changes only when the device looks
                            // the same as before.
                            if (SerialNumberOf(newProductInfo) == SerialNumberOf(ProductInfo))
                            {
                                // A firmware change skips the restart entry and any pending-change
                                // prompt, and the limit table is loaded directly.
                                if (newProductInfo.FirmwareProgramNo != ProductInfo.FirmwareProgramNo)
                                {
                                    LoadLimitTable(setupData, false);
                                    return;
                                }

                                // The "Device restarted" information entry is added only when no
                                // RAM changes are pending; with pending changes the confirmation
                                // below is shown instead.
                                if (!za.ChangesDetectedToBeCommittedToRAM)
                                {
                                    RealTimeError restartInfo = new RealTimeError();
                                    restartInfo.Code = 250;
                                    restartInfo.Type = RealTimeErrorType.Information;
                                    restartInfo.Description = "Device restarted";
                                    za.addErrorCode(restartInfo);
                                }

                                // This alert is only queued and does not stop the flow; the
                                // pending-changes check still decides the next step.
                                if (newProductInfo.CalculatedHardwareReleaseID != ProductInfo.CalculatedHardwareReleaseID)
                                {
                                    MainThread.BeginInvokeOnMainThread(() =>
                                    {
                                        za.DisplayAlert("Alert", "The hardware release differs. The new settings be loaded", "OK");
                                    });
                                }

                                if (za.ChangesDetectedToBeCommittedToRAM)
                                {
                                    MainThread.BeginInvokeOnMainThread(() =>
                                    {
                                        za.vm.IconIndicator = "gif_pending.gif";
                                        // The first argument is true in this realtime-marker
                                        // branch and false in the same check further down.
                                        za.ShowUploadDownloadConfirm(true, false, false);
                                    });
                                    return;
                                }

                                LoadLimitTable(setupData, false);
                                return;
                            }

                            // A different device, or one with no earlier product info, gets its
                            // password flag refreshed and its limit table loaded without any
                            // prompt.
                            UpdatePasswordEnabled(setupData);
                            LoadLimitTable(setupData, false);
                            return;
                        }

                        UpdatePasswordEnabled(setupData);
                        LoadLimitTable(setupData, false);
                        return;
                    }

                    // Outside the realtime-marker branch the same checks run in another order:
                    // serial and then firmware differences load limits, then pending changes open
                    // the confirmation.
                    if (ProductInfo != null)
                    {
                        if (SerialNumberOf(newProductInfo) != SerialNumberOf(ProductInfo))
                        {
                            UpdatePasswordEnabled(setupData);
                            LoadLimitTable(setupData, false);
                            return;
                        }

                        if (newProductInfo.FirmwareProgramNo != ProductInfo.FirmwareProgramNo)
                        {
                            UpdatePasswordEnabled(setupData);
                            LoadLimitTable(setupData, false);
                            return;
                        }

                        if (za.ChangesDetectedToBeCommittedToRAM)
                        {
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                za.vm.IconIndicator = "gif_pending.gif";
                                za.ShowUploadDownloadConfirm(false, false, false);
                            });
                            return;
                        }

                        LoadLimitTable(setupData, false);
                        return;
                    }

                    UpdatePasswordEnabled(setupData);
                    // Only when there was no earlier product info and no realtime marker does
                    // LoadLimitTable show the map data integrity warning.
                    LoadLimitTable(setupData, true);
                    return;
                }

                // Reached whenever the portal returned nothing or did not mark the device as
                // temporarily unblocked.
                MainThread.BeginInvokeOnMainThread(ShowDeviceNotEnabledFailure);
                za.ReconnectDevice(true, false);
            }

            /// <summary>
            /// Joins the decimal text of bytes 3, 2, 1 and 0 in that order, for example 1, 23, 4, 5
            /// gives "12345".
            /// </summary>
            private static string SerialNumberOf(Product product)
            {
                return string.Concat(product.DeviceSerialNumber3.ToString(), product.DeviceSerialNumber2.ToString(), product.DeviceSerialNumber1.ToString(), product.DeviceSerialNumber0.ToString());
            }

            /// <summary>
            /// Expects at least 239 bytes; every caller first checks the table is 2048 bytes or
            /// longer.
            /// </summary>
            private void UpdatePasswordEnabled(byte[] setupData)
            {
                // The joined text equals "000" only when bytes 236, 237 and 238 are all zero, and
                // only then is PasswordEnabled set to true.
                if (string.Concat(setupData[236].ToString(), setupData[237].ToString(), setupData[238].ToString()) != "000")
                {
                    za.vm.PasswordEnabled = false;
                }
                else
                {
                    za.vm.PasswordEnabled = true;
                }
            }

            /// <summary>
            /// Shared by every path that finishes the connection; warnAboutMapIntegrity only adds
            /// the final alert.
            /// </summary>
            private void LoadLimitTable(byte[] setupData, bool warnAboutMapIntegrity)
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    za.vm.LoadingIndicatorMessage = "Reading Limit table...";
                });

                byte[] limitData = za.btService.ReadLimitTable(App.SharedConnectedDevice);
                if (limitData != null && limitData.Length != 0)
                {
                    // Product details come from deviceIDTableData rather than the product table
                    // read during recovery, so that field must hold the ID table bytes.
                    App.SharedConnectedDevice.ProductDetails = DeviceHelper.ReadProductInfoDataFromByteArray(deviceIDTableData);
                    // The parsed tables are all stored before PerformCheckLimits and the
                    // ReloadPage message, so both see the new device data.
                    App.SharedConnectedDevice.SetupTableData = DeviceHelper.ReadSetupTableFromByteArray(setupData);
                    App.SharedConnectedDevice.LimitTableData = DeviceHelper.ReadLimitTableFromByteArray(limitData);
                    App.SharedConnectedDevice.LimitTableByteArray = limitData;

                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        za.PerformCheckLimits();
                    });
                    MessagingCenter.Send<object, object>(za, "ReloadPage", null);
                    // Lets the page's connection thread run again once the tables are stored; the
                    // 250 ms sleep then blocks this thread before the connected icons are shown.
                    za.PauseDeviceConnectionThread = false;
                    Thread.Sleep(250);
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        za.vm.IconIndicator = "gif_connected.gif";
                        za.vm.DeviceConnectionImage = "icon_pluggedin.png";
                        za.vm.ShowLoadingIndicator = false;
                        if (warnAboutMapIntegrity)
                        {
                            za.DisplayAlert("Map Data Integrity", "The ECU was connected to software before and the map was not saved to Flash. This means that the Map data that is now displayed may not be the same as the Map data that is saved in the Flash memory of the ECU. You may continue as is or you need to cycle the power on the ECU and restart the software.", "Ok");
                        }
                    });
                    return;
                }

                // An empty or null limit table leaves the previous table data on
                // App.SharedConnectedDevice unchanged.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    za.DisplayAlert("Error", "Limit Table was not read Please reconnect and try again.", "Close");
                    za.vm.ShowLoadingIndicator = false;
                });
                if (allowReconnectPromt)
                {
                    za.ReconnectDevice(true, false);
                }
            }
        }
    }
}
