/*
 * Manages the device connection from the main page. Tap handlers open the real-time pages only
 * when a Bluetooth socket exists, and they record which page is active first. Child pages report
 * edits through the write callbacks, which queue commands in the shared `commands` list.
 * ConnectionDoWork runs as an endless polling loop that reads the real-time table, sends the
 * oldest queued command and starts a reconnect after repeated empty reads.
 * PauseDeviceConnectionThread is the shared switch: flashWriteDevice sets it so the loop leaves
 * the link alone during a commit, then clears it when done.
 */
namespace MyApp.Views
{
    using MyApp.ViewModels;
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    public partial class MainPage : Xamarin.Forms.ContentPage
    {
        /// <summary>
        /// Stores the newly allocated size in the width and height fields whenever it differs from
        /// the stored one; any exception is logged to App Center and not rethrown.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height);

                if (this.width != width || this.height != height)
                {
                    this.width = width;
                    this.height = height;
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// The page name is recorded before the push, so it stays set even if the push throws. The
        /// dashboard receives the view model plus the exit and offline-mode callbacks, so it can
        /// call back into this page.
        /// </summary>
        private async void dashboard_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (App.SharedConnectedDevice.btSocket != null)
                {
                    setActiveRealTimePageCallback("DashboardPage");

                    await this.Navigation.PushAsync(new Views.DashboardPage(vm, this.exitCallback, this.offlineModeCallback));
                }
                else
                    await DisplayAlert("No Device", "No device is connected. Please connect to a device and try again!", "Ok");
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                await DisplayAlert("Navigation", "An error occured during the navigation button press. Please try again!", "OK");
            }
        }

        /// <summary>
        /// This handler is synchronous, so the alert in the catch block is started but not awaited.
        /// </summary>
        void exit_Tapped(object sender, EventArgs e)
        {
            try
            {
                this.PerformExit(false);
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                DisplayAlert("Navigation", "An error occured during the navigation button press. Please try again!", "OK");
            }
        }

        /// <summary>
        /// Follows the same guard-then-navigate pattern as the dashboard, but only the view model
        /// is passed to the data logger page.
        /// </summary>
        private async void datalogger_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (App.SharedConnectedDevice.btSocket != null)
                {
                    setActiveRealTimePageCallback("DataLoggerPage");

                    await this.Navigation.PushAsync(new Views.DataLoggerPage(vm));
                }
                else
                    await DisplayAlert("No Device", "No device is connected. Please connect to a device and try again!", "Ok");
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                await DisplayAlert("Navigation", "An error occured during the navigation button press. Please try again!", "OK");
            }
        }

        /// <summary>
        /// ErrorsPage gets flashWriteDeviceCallback so it can start a commit itself. PushAsync and
        /// DisplayAlert are not awaited here, so the catch only sees exceptions raised before those
        /// calls first yield.
        /// </summary>
        private void errors_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (App.SharedConnectedDevice.btSocket != null)
                {
                    setActiveRealTimePageCallback("ErrorsPage");

                    Navigation.PushAsync(new Views.ErrorsPage(this.flashWriteDeviceCallback, vm));
                }
                else
                    DisplayAlert("No Device", "No device is connected. Please connect to a device and try again!", "Ok");
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                DisplayAlert("Navigation", "An error occured during the navigation button press. Please try again!", "OK");
            }
        }

        /// <summary>
        /// Calls flashWriteDevice(false), so the single-byte path runs unless vm.OfflineMap is
        /// already set; errors are logged and swallowed.
        /// </summary>
        public void flashWriteDeviceCallback()
        {
            try
            {
                flashWriteDevice(false);
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Commits pending changes to the device. While this runs, the polling loop is paused so
        /// the two do not share the serial link. The success test on both paths is the same: the
        /// reply must be non-empty and its first byte must equal the first byte sent.
        /// </summary>
        public async void flashWriteDevice(bool isDownloadToDevice)
        {
            try
            {
                // The UI updates are queued on the main thread, so they may take effect after the
                // pause below has started.
                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                {
                    this.vm.ShowOptionsButtons = false;
                    this.vm.LoadingIndicatorMessage = "Saving to device...";
                    this.vm.ShowLoadingIndicator = true;
                });

                // Pauses the loop, then the 250 ms sleep gives it time to see the flag and finish
                // a read in progress. The sleep blocks the calling thread.
                this.PauseDeviceConnectionThread = true;
                System.Threading.Thread.Sleep(250);

                // Either transport counts as connected: a Bluetooth device needs btSocket, any
                // other device needs wifiSocket.
                if ((App.SharedConnectedDevice.IsBluetooth && App.SharedConnectedDevice.btSocket !=
                    null) || (!App.SharedConnectedDevice.IsBluetooth && App.SharedConnectedDevice.wifiSocket != null))
                {
                    await System.Threading.Tasks.Task.Run(() =>
                    {
                        // An offline map or an explicit download sends the whole setup table;
                        // otherwise only the single command byte below is sent.
                        if (this.vm.OfflineMap || isDownloadToDevice)
                        {
                            byte[] cmdbytes = Helpers.DeviceHelper.CreateSetupTableByteArray(App.SharedConnectedDevice.SetupTableData, false);

                            // Uses a 3000 ms timeout, longer than the 200 ms and 1500 ms timeouts
                            // the polling loop uses for queued commands.
                            byte[] readArray = this.btService.WriteToSerial(cmdbytes, App.SharedConnectedDevice, 3000);

                            if (readArray != null && readArray.Length > 0 && readArray[0] == cmdbytes[0])
                            {
                                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    this.vm.IconIndicator = "gif_connected.gif";
                                    this.vm.DeviceConnectionImage = "icon_pluggedin.png";
                                });
                                // The pending-changes flag is cleared before the reload. On this
                                // path the command queue is left as it is.
                                this.ChangesDetectedToBeCommittedToRAM = false;
                                this.ReloadDevice(true);
                            }
                            else
                            {
                                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    this.DisplayAlert("Error", "Flash write was not successful. Please try again!", "OK");
                                });
                            }
                        }
                        else
                        {
                            // Single-byte command. On success the device echoes this byte back as
                            // the first byte of its reply.
                            byte[] writeArray = { 247 };

                            byte[] readArray = this.btService.WriteToSerial(writeArray, App.SharedConnectedDevice, 3000);

                            if (readArray != null && readArray.Length > 0 && readArray[0] == writeArray[0])
                            {
                                this.ChangesDetectedToBeCommittedToRAM = false;
                                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    this.vm.IconIndicator = "gif_connected.gif";
                                    this.vm.DeviceConnectionImage = "icon_pluggedin.png";
                                });
                                // After a successful commit, any queued writes are dropped.
                                commands.Clear();
                            }
                            else
                            {
                                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    this.DisplayAlert("Error", "Flash write was not successful. Please try again!", "OK");
                                });
                            }
                        }

                        // The loop is resumed from inside the task, and the task waits a further
                        // 250 ms before it completes.
                        this.PauseDeviceConnectionThread = false;
                        System.Threading.Thread.Sleep(250);
                    });
                }
                else
                    await DisplayAlert("Flashwrite", "No device is connected. Please connect a device and try again", "OK");
            }
            catch (Exception e)
            {
                // On an exception, the pause flag is cleared here so the polling loop does not
                // stay stopped.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
                this.PauseDeviceConnectionThread = false;
            }
            // Runs after success, failure and the no-device alert alike, so the offline flag is
            // reset and the spinner hidden in every case.
            this.vm.OfflineMap = false;
            this.vm.ShowLoadingIndicator = false;
        }

        /// <summary>
        /// Queues a three-byte write whose first two bytes act as the address. A newer write to the
        /// same address replaces the older one. For example, queuing (16, 2, 5) and then (16, 2, 9)
        /// leaves only the 9 in the queue. The pending flag is set even when btSocket is null and
        /// nothing is queued.
        /// </summary>
        public void threePartWriteDeviceCallback(byte byte1, byte byte2, byte valueByte)
        {
            try
            {
                if (this.vm.IconIndicator != "gif_pending.gif")
                {
                    this.vm.IconIndicator = "gif_pending.gif";
                }

                if (App.SharedConnectedDevice.btSocket != null)
                {
                    //if there is already a command in the stack  with the same address. Replace it
                    byte[] commandData = { byte1, byte2, valueByte };
                    var cmd = new Models.DeviceCommand(MyApp.Helpers.DeviceCommandType.ThreePart, commandData);
                    // The match covers every queued command, including graph writes. Any command
                    // whose first two bytes equal this one's is removed, whatever its type.
                    commands.RemoveAll(c => c.CommandData[0] == cmd.CommandData[0] && c.CommandData[1] == cmd.CommandData[1]);
                    commands.Add(cmd);
                }

                ChangesDetectedToBeCommittedToRAM = true;
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Queues a graph write with the same replace-by-first-two-bytes rule as the three-part
        /// callback. Here the pending flag is set only when a Bluetooth socket exists. If bytesData
        /// is shorter than two bytes and the queue is not empty, the match throws; the exception is
        /// logged and nothing is queued.
        /// </summary>
        public void graphWriteDeviceCallback(byte[] bytesData)
        {
            try
            {
                if (this.vm.IconIndicator != "gif_pending.gif")
                {
                    this.vm.IconIndicator = "gif_pending.gif";
                }

                if (App.SharedConnectedDevice.btSocket != null)
                {
                    ChangesDetectedToBeCommittedToRAM = true;
                    //if there is already a command in the stack  with the same address. Replace it
                    byte[] commandData = bytesData;
                    var cmd = new Models.DeviceCommand(MyApp.Helpers.DeviceCommandType.GraphWrite, commandData);
                    commands.RemoveAll(c => c.CommandData[0] == cmd.CommandData[0] && c.CommandData[1] == cmd.CommandData[1]);
                    commands.Add(cmd);
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// The tap handlers call this before navigating, so activeRealTimePage names the page most
        /// recently opened.
        /// </summary>
        public void setActiveRealTimePageCallback(string pageName)
        {
            activeRealTimePage = pageName;
        }

        /// <summary>
        /// Runs the polling loop until an exit flag is seen. It sets the invariant culture so that
        /// number formatting and parsing on this thread do not depend on the device locale.
        /// </summary>
        public void ConnectionDoWork()
        {
            try
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

                while (true)
                {
                    try
                    {
                        // While paused, the loop only sleeps 10 ms per pass. The exit flags are
                        // checked only when not paused, so a paused loop never ends.
                        if (!PauseDeviceConnectionThread)
                        {
                            if (BreakOutOfConnectionLoop || ClosingApplication)
                            {
                                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    this.vm.IconIndicator = "gif_disconnected.gif";
                                    this.vm.DeviceConnectionImage = "icon_unplugged.png";
                                });
                                lastActiveConnectionTime = DateTime.Now;
                                break;
                            }

                            // One real-time read per pass. An empty or null reply counts as a
                            // missed poll.
                            byte[] readArray = this.btService.ReadRealTimeTable(App.SharedConnectedDevice);

                            // Missed polls count down from PollCounter. With MaxPollErrorCount 5,
                            // misses one to five bring the counter to 0, with 100 ms sleeps
                            // between them. The sixth miss pauses the loop, closes the socket and
                            // queues ReconnectDevice. The loop stays paused afterward.
                            if (readArray == null || readArray.Length == 0)
                            {
                                if (this.PollCounter <= 0)
                                {
                                    this.PauseDeviceConnectionThread = true;
                                    if (App.SharedConnectedDevice.btSocket.IsConnected)
                                    {
                                        App.SharedConnectedDevice.btSocket.Close();
                                    }
                                    Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                                    {
                                        this.vm.IconIndicator = "gif_disconnected.gif";
                                        this.vm.DeviceConnectionImage = "icon_unplugged.png";
                                        this.ReconnectDevice(false, true);
                                    });
                                }
                                else
                                {
                                    this.PollCounter--;
                                    System.Threading.Thread.Sleep(100);
                                }
                            }
                            else
                            {
                                lastActiveConnectionTime = DateTime.Now;
                                // Each good read resets the countdown from the app property. If
                                // the key is absent, the indexer throws before ProcessRealTimeData
                                // runs, and the inner catch logs it.
                                PollCounter = Convert.ToInt32(Xamarin.Forms.Application.Current.Properties["MaxPollErrorCount"]);
                                this.ProcessRealTimeData(readArray);

                                if (commands == null)
                                {
                                    this.commands = new List<Models.DeviceCommand>();
                                }

                                // Only the head of the queue is considered, so at most one command
                                // is sent per pass.
                                if (commands != null && commands.Count > 0)
                                {
                                    var cmd = commands[0];

                                    // A command waits at least 250 ms after it is added. A
                                    // same-address write replaced within that time is therefore
                                    // never sent.
                                    if (cmd.AddedDate.AddMilliseconds(250) < DateTime.Now)
                                    {
                                        // A three-part write gets 200 ms to answer; a graph write
                                        // gets 1500 ms.
                                        int cmdTimeout = 200;

                                        if (cmd.Type == Helpers.DeviceCommandType.GraphWrite)
                                        {
                                            cmdTimeout = 1500;
                                        }

                                        readArray = this.btService.WriteToSerial(cmd.CommandData, App.SharedConnectedDevice, cmdTimeout);

                                        // The command is accepted when the device echoes its first
                                        // byte. It is then removed by Reference, and the pending
                                        // flag stays set because the change is not yet committed.
                                        if (readArray != null && readArray.Length > 0 && readArray[0] == commands[0].CommandData[0])
                                        {
                                            this.ChangesDetectedToBeCommittedToRAM = true;
                                            //RAM is already written by now
                                            this.vm.IconIndicator = "gif_pending.gif";
                                            commands.RemoveAll(c => c.Reference == cmd.Reference);
                                        }
                                        else
                                        {
                                            // A failed send is removed and re-added at the end of
                                            // the queue with Tries increased, so other queued
                                            // commands go first.
                                            if (!this.ChangesDetectedToBeCommittedToRAM)
                                            {
                                                this.vm.IconIndicator = "gif_connected.gif";
                                            }
                                            commands.RemoveAll(c => c.Reference == cmd.Reference);
                                            cmd.Tries = cmd.Tries + 1;

                                            // Tries starts counting at the first failure, so the
                                            // eleventh failed send of one command ends the
                                            // connection.
                                            if (cmd.Tries > 10)
                                            {
                                                this.commands = new List<Models.DeviceCommand>();
                                                // The pause flag is cleared together with
                                                // BreakOutOfConnectionLoop, so the next pass reaches
                                                // the exit check and leaves the loop. The failed
                                                // command is still added to the fresh list below.
                                                this.PauseDeviceConnectionThread = false;
                                                this.BreakOutOfConnectionLoop = true;
                                                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                                                {
                                                    DisplayAlert("Error", "The write operation to the device was not successful after 10 tries. The device will now be disconnected!", "OK");
                                                });

                                                this.PerformExit(true);
                                            }
                                            commands.Add(cmd);
                                        }
                                    }
                                }

                                // A short 10 ms gap between successful polls.
                                System.Threading.Thread.Sleep(10);
                            }
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(10);
                        }
                    }

                    catch (Exception ex)
                    {
                        // Errors in one pass are logged and the loop goes on after 10 ms.
                        Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                        System.Threading.Thread.Sleep(10);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only exceptions outside the per-pass handler reach this catch, and they end the
                // loop for good.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }
    }
}
