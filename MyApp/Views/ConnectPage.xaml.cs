/*
 * Lets the user pick a paired Bluetooth device or a fixed TCP endpoint, opens a socket to it,
 * reads the device's ID, setup and limit tables, checks them, and then opens MainPage. It can also
 * load the ID and setup tables from a map file instead of a live device. Connection state lives in
 * App.SharedConnectedDevice: ScanForDevices fills it with paired devices, and
 * connectButton_Clicked fills it with a socket and parsed tables before MainPage is pushed.
 * Connecting runs on a background task, so its UI changes are posted to the main thread, often
 * through showInfoLable. A device rejected for credits, customer code or the android-enable byte
 * goes to portalCheck, which asks before an online lookup and may recover and open the device. The
 * last connected device name is kept in Application.Current.Properties under LastConnectedDevice,
 * so a later scan can preselect it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.Bluetooth;
using Android.Content.PM;
using Android.OS;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MyApp.Helpers;
using MyApp.Models;
using MyApp.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConnectPage : ContentPage
    {
        /// <summary>
        /// Set to the default adapter by ScanForDevices and read by connectButton_Clicked to cancel
        /// discovery, so a scan must have run on this page before a Bluetooth connect. It is copied
        /// into the shared device only after the socket reports connected.
        /// </summary>
        BluetoothAdapter mBluetoothAdapter;
        /// <summary>
        /// The services are resolved through DependencyService once, when the page is constructed.
        /// fileProviderService requests the Bluetooth permission, btService reads and writes device
        /// tables over the shared connection, and portalService does the online lookups used by
        /// portalCheck.
        /// </summary>
        ILocalFileProvider fileProviderService = DependencyService.Get<ILocalFileProvider>();
        IConnectionService btService = DependencyService.Get<IConnectionService>();
        IPortalService portalService = DependencyService.Get<IPortalService>();
        /// <summary>
        /// Taken from the XAML BindingContext in the constructor. It supplies the brand name, logo,
        /// customer code and file extension used throughout the page.
        /// </summary>
        ViewModels.BaseViewModel vm;
        /// <summary>
        /// Holds the result of the latest portal lookup. portalCheck resets it to null before each
        /// attempt, so a lookup made for an earlier device cannot decide the current one.
        /// </summary>
        PortalDevice portalDetails;

        [Obsolete]
        public ConnectPage()
        {
            try
            {
                // Must run first, because it creates the named controls and the BindingContext
                // that the following lines read.
                InitializeComponent();

                Android.Content.Context context = Android.App.Application.Context;
                // Reads this app's own package info to get the VersionCode shown in the version
                // label.
                PackageInfo appInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);

                // The cast assumes the XAML sets a BaseViewModel as BindingContext. Any other type
                // throws here, and the catch only logs it, so the rest of the setup is skipped.
                vm = (ViewModels.BaseViewModel)BindingContext;
                // Builds the label from brand name, app name, a dot, version code and " Android".
                // For example, TunerName "X", ApplicationName "Tuner" and VersionCode 42 give "X
                // Tuner.42 Android". portalCheck builds the same string as its user agent.
                applicationNameVerionsLabel.Text = vm.Brand.TunerName + " " + vm.ApplicationName + "." + appInfo.VersionCode.ToString() + " Android";

                logoImage.Source = vm.Brand.LogoName;

                if(vm.Brand.AllowTermsAndConditions)
                {
                    termsButton.IsVisible = true;
                }
                else
                {
                    termsButton.IsVisible = false;
                }

                // The list holds one item, with ID 0. connectButton_Clicked treats ID 0 as
                // Bluetooth and any other ID as the TCP socket route.
                List<PickerControlItem> connectionTypes = new List<PickerControlItem>();
                connectionTypes.Add(new PickerControlItem(0, "Bluetooth"));
                connectionMethodPicker.ItemsSource = connectionTypes;
                connectionMethodPicker.ItemDisplayBinding = new Binding("Description");
                connectionMethodPicker.SetBinding(Picker.SelectedItemProperty, "ID");

                // Moving the picker from its unset index to 0 raises its SelectedIndexChanged
                // event.
                connectionMethodPicker.SelectedIndex = 0;

            }
            catch (Exception ex)
            {
                // Exceptions are only reported to App Center Crashes, and the page is still shown.
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Switches the screen between two layouts. Item ID 1 gets no device list, an enabled
        /// connect button and the info label. Any other ID gets the Bluetooth layout, which resets
        /// the shared device and starts a scan without the success alert.
        /// </summary>
        public void setupConnectionScreen()
        {
            try
            {
                if(((PickerControlItem)connectionMethodPicker.SelectedItem).ID == 1)
                {
                    bluetoothDevicesPicker.IsVisible = false;
                    scanButton.IsVisible = false;
                    connectButton.IsVisible = true;
                    connectButton.IsEnabled = true;
                    connectionInfoLabel.IsVisible = true;
                }
                else
                {
                    bluetoothDevicesPicker.IsVisible = true;
                    scanButton.IsVisible = true;
                    connectButton.IsEnabled = false;
                    connectionInfoLabel.IsVisible = false;

                    // Replaces the whole shared device, so the picker binds to a fresh, empty
                    // ObservableCollection that ScanForDevices then fills.
                    App.SharedConnectedDevice = new ConnectedDevice()
                    {
                        DeviceList = new System.Collections.ObjectModel.ObservableCollection<BluetoothDevice>()
                    };

                    // Because the ObservableCollection is bound, the picker updates as
                    // ScanForDevices adds paired devices.
                    bluetoothDevicesPicker.ItemsSource = App.SharedConnectedDevice.DeviceList;

                    // ScanForDevices is async void, so this call returns at its first await and
                    // does not wait for the list.
                    ScanForDevices(false);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Returning true stops the default back navigation at once. The confirmation dialog runs
        /// afterwards on the main thread, and "Yes" calls FinishAffinity, which finishes this
        /// activity and those below it in the task with the same affinity.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
               var result = await DisplayAlert("Confirmation", "Are you sure you want to exit the application?", "Yes", "No");
               if (result == true)
               {
                   Xamarin.Essentials.Platform.CurrentActivity?.FinishAffinity();
               }
            });
            return true;
        }

        void Scan_Clicked(object sender, EventArgs e)
        {
            // The manual scan passes true, so a success alert appears once the list is refreshed.
            ScanForDevices(true);
        }

        /// <summary>
        /// Fills App.SharedConnectedDevice.DeviceList with the adapter's bonded devices, without
        /// running discovery, and preselects the one whose name matches LastConnectedDevice. It
        /// runs as async void, so callers do not wait for it. Exceptions are logged, the scan UI is
        /// restored and a message is shown through showInfoLable.
        /// </summary>
        public async void ScanForDevices(bool showSuccesSMessage)
        {
            try
            {
                // DeviceInfo.Version is the OS version. On major versions above 11 the Bluetooth
                // permission is requested first, and a refusal stops the scan with a message that
                // includes the version.
                Version version = DeviceInfo.Version;
                if (version.Major > 11){
                    PermissionStatus permissionStatus = await fileProviderService.RequestBTPermissionStatus();
                    if(permissionStatus != PermissionStatus.Granted)
                    {
                        showInfoLable("Version " + version.ToString() + ". You need to allow access for the device to access the bluetooth devices. If you have denied it you will need to grant the access manually in the app settings on the device or re-install the application and try again!");
                        return;
                    }
                }


                // While the list refreshes, the spinner is shown and the scan button is hidden and
                // disabled, so a second scan cannot start. Both the end of the method and the
                // catch put these back.
                loadingActivityIndicator.IsRunning = true;
                loadingIndicatorLayout.IsVisible = true;
                scanButton.IsEnabled = false;
                scanButton.IsVisible = false;
                informationFrame.IsVisible = false;    // Hide the error frame
                loadingMessageLabel.Text = "Updating paired device list...";

                // Only the list is checked. App.SharedConnectedDevice itself must already exist,
                // as setupConnectionScreen makes it.
                if (App.SharedConnectedDevice.DeviceList == null)
                {
                    App.SharedConnectedDevice = new ConnectedDevice()
                    {
                        DeviceList = new System.Collections.ObjectModel.ObservableCollection<BluetoothDevice>()
                    };
                }
                // The list is cleared in place rather than replaced, which keeps the picker bound
                // to the same collection.
                App.SharedConnectedDevice.DeviceList.Clear();
                // DefaultAdapter is null on hardware without Bluetooth.
                mBluetoothAdapter = BluetoothAdapter.DefaultAdapter;
                if (mBluetoothAdapter == null)
                {
                    showInfoLable("No bluetooth adapter was found on the device.");
                    return;
                }

                // Copies the bonded set to a list, so the loop below walks a fixed snapshot.
                var pairedDevices = mBluetoothAdapter.BondedDevices.ToList();

                int deviceCount = 0;
                int foundDevice = -1;
                // An empty value means nothing to preselect. A stored "Wifi" is also left as empty
                // here.
                string lastConnectedDevice = "";
                if (Xamarin.Forms.Application.Current.Properties.ContainsKey("LastConnectedDevice"))
                {
                    if (Xamarin.Forms.Application.Current.Properties["LastConnectedDevice"].ToString() != "Wifi")
                    { lastConnectedDevice = Xamarin.Forms.Application.Current.Properties["LastConnectedDevice"].ToString(); }
                }
                else
                {
                    // On first run this creates the key with an empty value. Later code reads
                    // Properties["LastConnectedDevice"] with the indexer, which throws on a
                    // missing key. The save is not awaited.
                    Xamarin.Forms.Application.Current.Properties.Add("LastConnectedDevice", "");
                    Xamarin.Forms.Application.Current.SavePropertiesAsync();
                }

                if (lastConnectedDevice != "Wifi")
                {
                    // Puts the connection method back on the Bluetooth item before filling the
                    // list.
                    connectionMethodPicker.SelectedIndex = 0;
                    if (pairedDevices.Count > 0)
                    {

                        // deviceCount tracks each device's index in DeviceList, so foundDevice
                        // ends up as a picker index. The comparison ignores case and outer spaces:
                        // a stored "Module A " matches a paired "module a". With several matches,
                        // the last one wins, because each match overwrites foundDevice.
                        foreach (var pairedDevice in pairedDevices)
                        {
                            App.SharedConnectedDevice.DeviceList.Add(pairedDevice);
                            if (lastConnectedDevice != null && lastConnectedDevice != "" && pairedDevice.Name.ToLower().Trim() == lastConnectedDevice.ToLower().Trim())
                            {
                                foundDevice = deviceCount;
                            }
                            deviceCount++;
                        }
                    }
                }

                // If there are devices but no name matched, nothing is selected. The connect
                // button then waits for the user's pick through
                // bluetoothDevicesPicker_SelectedIndexChanged.
                if (App.SharedConnectedDevice.DeviceList != null && App.SharedConnectedDevice.DeviceList.Count > 0)
                {
                    if (foundDevice >= 0)
                    {
                        bluetoothDevicesPicker.SelectedIndex = foundDevice;
                        connectButton.IsEnabled = true;
                        connectButton.IsVisible = true;
                    }
                }
                else
                {
                    // Reached when no bonded device was added. The user has to pair the module in
                    // the system settings and scan again.
                    showInfoLable("No new paired bluetooth devices was detected. Please pair the bluetooth module with your device and try again.");
                }

                scanButton.IsVisible = true;
                scanButton.IsEnabled = true;
                loadingActivityIndicator.IsRunning = false;
                loadingIndicatorLayout.IsVisible = false;
                // Awaited only after the UI has been restored, so the refreshed list is already
                // visible behind the alert.
                if (showSuccesSMessage)
                {
                    await DisplayAlert("Success", "List was refreshed successfully!", "Ok");
                }
            }
            catch (Exception e)
            {
                // Any exception restores the scan UI as on success, logs to Crashes and shows the
                // same text as an empty list.
                scanButton.IsVisible = true;
                scanButton.IsEnabled = true;
                loadingActivityIndicator.IsRunning = false;
                loadingIndicatorLayout.IsVisible = false;
                Crashes.TrackError(e);
                showInfoLable("No new paired bluetooth devices was detected. Please pair the bluetooth module with your device and try again.");
            }

        }

        /// <summary>
        /// Shows and enables the connect button only while a device is selected. An index of -1, as
        /// after a cleared list, hides it. The change is posted to the main thread, so it works
        /// from any caller thread.
        /// </summary>
        void bluetoothDevicesPicker_SelectedIndexChanged(object sender, EventArgs e)
        {

            try
            {
                MainThread.BeginInvokeOnMainThread(() => {
                    if (bluetoothDevicesPicker.SelectedIndex >= 0)
                    {
                        connectButton.IsEnabled = true;
                        connectButton.IsVisible = true;
                    }
                    else
                    {
                        connectButton.IsEnabled = false;
                        connectButton.IsVisible = false;
                    }
                });
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Connects to the chosen device and reads its ID, setup and limit tables in that order. It
        /// then validates them and either opens MainPage, hands off to portalCheck, or shows an
        /// info message. The spinner is set here on the UI thread. The blocking socket work then
        /// runs on a thread-pool task so the page stays responsive, and every UI change inside that
        /// task goes through MainThread or showInfoLable.
        /// </summary>
        async void connectButton_Clicked(object sender, EventArgs e)
        {
            loadingActivityIndicator.IsRunning = true;
            loadingIndicatorLayout.IsVisible = true;
            scanButton.IsVisible = false;
            // Hides any earlier error before the new attempt.
            informationFrame.IsVisible = false;

            // Awaiting keeps the closing lines below until the connect and table checks finish.
            // Work this task posts to the main thread, such as portalCheck dialogs or navigation,
            // may still run after them.
            await Task.Run(async () =>
            {
               
                MainThread.BeginInvokeOnMainThread(() => {
                   loadingMessageLabel.Text = "Connecting to selected device...";
                });

               

                byte[] productTableByteArray;
                ParcelUuid[] uuids = null;
                int port;
                System.Net.IPEndPoint endPoint;
                double softwareVersionDbl;
                string useDeviceSerialNumber;
                string useBoardSerialNumber;
                bool allow;
                short releaseID;
                try
                {
                    byte[] deviceSetupTableData;
                    byte[] deviceLimitTableData;
                    BluetoothDevice btDevice = null;
                    // SelectedItem is read from inside the background task. ID 0 is the Bluetooth
                    // item added in the constructor; anything else takes the TCP branch.
                    if (((PickerControlItem)connectionMethodPicker.SelectedItem).ID == 0)
                    {
                        // Each branch nulls the other transport's socket on the shared device, so
                        // btService reads through whichever socket this branch sets up.
                        App.SharedConnectedDevice.wifiSocket = null;

                        // An index of -1 throws here and ends in the generic "Connection failed"
                        // message. The connect button is normally enabled only while a device is
                        // selected.
                        btDevice = App.SharedConnectedDevice.DeviceList[bluetoothDevicesPicker.SelectedIndex];
                        App.SharedConnectedDevice.SelectedDeviceIndex = bluetoothDevicesPicker.SelectedIndex;
                        App.SharedConnectedDevice.IsBluetooth = true;
                        // An earlier socket is closed and disposed before a new one is made. The
                        // 250 ms pause runs before any reconnect.
                        if (App.SharedConnectedDevice.btSocket != null)
                        {
                            App.SharedConnectedDevice.btSocket.Close();
                            App.SharedConnectedDevice.btSocket.Dispose();
                            App.SharedConnectedDevice.btSocket = null;
                            App.SharedConnectedDevice.mBluetoothAdapter = null;
                            System.Threading.Thread.Sleep(250);
                        }

                        // FetchUuidsWithSdp only reports whether the SDP query started. GetUuids
                        // returns the device's cached UUIDs, and a null or empty result is thrown
                        // as a failed connect.
                        if (btDevice.FetchUuidsWithSdp())
                        {
                            uuids = btDevice.GetUuids();
                        }

                        if (uuids == null || uuids.Length == 0)
                        {
                            throw new Exception();
                        }

                        // The RFCOMM socket uses the first service UUID the device reports.
                        App.SharedConnectedDevice.btSocket = btDevice.CreateRfcommSocketToServiceRecord(uuids[0].Uuid);
                        // Discovery is cancelled before connecting, because an active discovery
                        // slows a Bluetooth connection. mBluetoothAdapter here is the field set by
                        // the last scan.
                        mBluetoothAdapter.CancelDiscovery();

                        // Connect failures surface as Java.IO.IOException, which reaches the catch
                        // that shows the exception's message.
                        await App.SharedConnectedDevice.btSocket.ConnectAsync();

                        if (!App.SharedConnectedDevice.btSocket.IsConnected)
                        {
                            throw new Exception();
                        }

                        // The adapter is stored on the shared device only after the connection is
                        // confirmed.
                        App.SharedConnectedDevice.mBluetoothAdapter = mBluetoothAdapter;
                        
                    }
                    else
                    {
                        // Clears the Bluetooth state on the shared device, so the table reads use
                        // the TCP socket.
                        App.SharedConnectedDevice.IsBluetooth = false;
                        App.SharedConnectedDevice.btSocket = null;
                        if (App.SharedConnectedDevice.wifiSocket != null)
                        {
                            App.SharedConnectedDevice.wifiSocket.Disconnect(false);
                            App.SharedConnectedDevice.wifiSocket.Close();
                            App.SharedConnectedDevice.wifiSocket.Dispose();
                            App.SharedConnectedDevice.wifiSocket = null;
                            System.Threading.Thread.Sleep(250);
                        }
                        
                        // Opens an IPv4 TCP socket to a fixed address and port. The string "8882"
                        // parsed in base 10 gives port 8882.
                        App.SharedConnectedDevice.wifiSocket = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
                        port = Convert.ToInt16("8882".ToString(), 10);

                        // Send and receive wait at most 2500 ms each, so a silent device makes
                        // reads fail instead of hanging the task.
                        App.SharedConnectedDevice.wifiSocket.SendTimeout = 2500;
                        App.SharedConnectedDevice.wifiSocket.ReceiveTimeout = 2500;

                        endPoint = new System.Net.IPEndPoint(System.Net.IPAddress.Parse("192.168.4.1"), port);
                        // Connect is synchronous and throws a SocketException on refusal or
                        // timeout, which the generic catch reports.
                        App.SharedConnectedDevice.wifiSocket.Connect(endPoint);
                        if (!App.SharedConnectedDevice.wifiSocket.Connected)
                        {
                            MainThread.BeginInvokeOnMainThread(() => {
                                loadingActivityIndicator.IsRunning = false;
                                loadingIndicatorLayout.IsVisible = false;
                            });
                            throw new Exception();
                        }
                    }

                    MainThread.BeginInvokeOnMainThread(() => {
                        loadingMessageLabel.Text = "Reading ID table...";
                    });
                    // A result of exactly 49 bytes continues. Any other non-null length gets the
                    // V1.1-only message, and null falls through to the "No ID table data" message
                    // at the end.
                    productTableByteArray = btService.ReadProductTable(App.SharedConnectedDevice);
                    if (productTableByteArray != null && productTableByteArray.Length != 49)
                    {
                        MainThread.BeginInvokeOnMainThread(() => {
                            loadingActivityIndicator.IsRunning = false;
                            loadingIndicatorLayout.IsVisible = false;
                        });
                        showInfoLable("Only V1.1 devices supported. Please connect to another device and try again.");
                    }
                    else if (productTableByteArray != null && productTableByteArray.Length == 49)
                    {
                        MainThread.BeginInvokeOnMainThread(() => {
                            loadingMessageLabel.Text = "Reading Setup table...";
                        });

                        // The setup table must be at least 2048 bytes; a shorter or null result is
                        // reported as missing setup data. The byte at index 169, read below, lies
                        // within that size.
                        deviceSetupTableData = btService.ReadSetupDataTable(App.SharedConnectedDevice);
                        if (deviceSetupTableData != null && deviceSetupTableData.Length >= 2048)
                        {
                            MainThread.BeginInvokeOnMainThread(() => {
                                loadingMessageLabel.Text = "Reading Limit table...";
                            });

                            // Any non-empty limit table is accepted here; it is parsed only when
                            // the device is opened.
                            deviceLimitTableData = btService.ReadLimitTable(App.SharedConnectedDevice);
                            if (deviceLimitTableData != null && deviceLimitTableData.Length > 0)
                            {
                                // The ID table is parsed into ProductDetails on the shared device.
                                // Both the checks below and portalCheck read it from there.
                                App.SharedConnectedDevice.ProductDetails = DeviceHelper.ReadProductInfoDataFromByteArray(productTableByteArray);
                                releaseID = App.SharedConnectedDevice.ProductDetails.SoftwareVersion;
                                // Joins SoftwareVersion and ProtocolVersion as "a.b" and parses
                                // the result with InvariantCulture, so the dot is the decimal
                                // separator in every locale. Values 1 and 1 give "1.1", which
                                // parses to 1.1.
                                softwareVersionDbl = Convert.ToDouble(releaseID.ToString() + "." + App.SharedConnectedDevice.ProductDetails.ProtocolVersion.ToString(), CultureInfo.InvariantCulture);

                                // Joins the four device serial parts from part 3 down to part 0,
                                // each padded to three digits and separated by spaces. Values 7,
                                // 12, 3 and 100 give "007 012 003 100". The board serial uses
                                // two-digit padding, so 5 becomes "05". Both strings are the keys
                                // for the portal lookup.
                                useDeviceSerialNumber = App.SharedConnectedDevice.ProductDetails.DeviceSerialNumber3.ToString().PadLeft(3, '0') + " " + App.SharedConnectedDevice.ProductDetails.DeviceSerialNumber2.ToString().PadLeft(3, '0') + " " + App.SharedConnectedDevice.ProductDetails.DeviceSerialNumber1.ToString().PadLeft(3, '0') + " " + App.SharedConnectedDevice.ProductDetails.DeviceSerialNumber0.ToString().PadLeft(3, '0');
                                useBoardSerialNumber = App.SharedConnectedDevice.ProductDetails.BoardSerialNumber3.ToString().PadLeft(2, '0') + " " + App.SharedConnectedDevice.ProductDetails.BoardSerialNumber2.ToString().PadLeft(2, '0') + " " + App.SharedConnectedDevice.ProductDetails.BoardSerialNumber1.ToString().PadLeft(2, '0') + " " + App.SharedConnectedDevice.ProductDetails.BoardSerialNumber0.ToString().PadLeft(2, '0');

                                // If the setup-table byte at index 169 is not 1, the device goes
                                // to portalCheck with mobileDisabled set. The version, customer,
                                // release and credit checks below are skipped.
                                if (Convert.ToInt32(deviceSetupTableData[169]) != 1)
                                {
                                    portalCheck(false, true, useDeviceSerialNumber, useBoardSerialNumber, deviceSetupTableData, deviceLimitTableData, btDevice.Name);
                                }
                                else
                                {
                                    // The checks run in order: version exactly 1.1, the brand's
                                    // customer code, product release ID 1 or 14, then credits. The
                                    // first check that fails decides the message.
                                    allow = false;
                                    if (softwareVersionDbl != Convert.ToDouble(1.1))
                                    {
                                        MainThread.BeginInvokeOnMainThread(() => {
                                            loadingActivityIndicator.IsRunning = false;
                                            loadingIndicatorLayout.IsVisible = false;
                                        });
                                        showInfoLable("The device version is not compatible with " + vm.Brand.TunerName + " V1.1");
                                    }
                                    else if (App.SharedConnectedDevice.ProductDetails.CalculatedCustomerCode != vm.Brand.CustomerCode)
                                    {
                                        MainThread.BeginInvokeOnMainThread(() => {
                                            loadingActivityIndicator.IsRunning = false;
                                            loadingIndicatorLayout.IsVisible = false;
                                        });
                                        showInfoLable("The device is not compatible with " + vm.Brand.TunerName + " Android software");

                                        portalCheck(true, false, useDeviceSerialNumber, useBoardSerialNumber, deviceSetupTableData, deviceLimitTableData, btDevice.Name);
                                    }
                                    else if (App.SharedConnectedDevice.ProductDetails.ProductReleaseID != 1 && App.SharedConnectedDevice.ProductDetails.ProductReleaseID != 14)
                                    {
                                        releaseID = App.SharedConnectedDevice.ProductDetails.ProductReleaseID;
                                        switch (releaseID)
                                        {
                                            case 0:
                                                showInfoLable("The device is not initialised. Please visit a dealer to get the device initialised!");
                                                break;
                                            case 2:
                                            case 15:
                                                // "N1" formats the version with one decimal place in
                                                // the current culture, so 1.1 shows as "1.1" in an
                                                // English locale.
                                                showInfoLable("The device is not compatible with ECU software. Please open the TCU V" + softwareVersionDbl.ToString("N1") + " software package after the application closes.");
                                                break;
                                            case 3:
                                                showInfoLable("The cam controller device is not currently supported.");
                                                break;
                                            case 4:
                                                showInfoLable("The device is not compatible with ECU software. Please open the Throttle By Wire V" + softwareVersionDbl.ToString("N1") + " software package after the application closes.");
                                                break;
                                            case 5:
                                                showInfoLable("The simulator device is not currently supported.");
                                                break;
                                            case 6:
                                                showInfoLable("The device is not compatible with ECU software. Please open the Boost Controller V" + softwareVersionDbl.ToString("N1") + " software package after the application closes.");
                                                break;
                                            case 11:
                                                showInfoLable("The device is not compatible with ECU software. Please open the WiFi Module V" + softwareVersionDbl.ToString("N1") + " software package after the application closes.");
                                                break;
                                            default:
                                                break;
                                        }
                                        MainThread.BeginInvokeOnMainThread(() => {
                                            loadingActivityIndicator.IsRunning = false;
                                            loadingIndicatorLayout.IsVisible = false;
                                        });
                                        MainThread.BeginInvokeOnMainThread(() => informationFrame.IsVisible = true);
                                    }
                                    else
                                    {
                                        // With credits above zero the device opens directly. Zero
                                        // or fewer sets the no-credits label and goes to
                                        // portalCheck with both flags false.
                                        if (App.SharedConnectedDevice.ProductDetails.Credits > 0)
                                        {
                                            allow = true;
                                        }
                                        else
                                        {
                                            showInfoLable("The device(" + useDeviceSerialNumber + ") has no credits loaded. Please contact your service provider.");
                                        }

                                        if (allow == true)
                                        {
                                            // Table parsing, saving the last device and pushing
                                            // MainPage all run in this one main-thread lambda, so
                                            // the shared device is filled before MainPage is
                                            // created.
                                            MainThread.BeginInvokeOnMainThread(() => {

                                                App.SharedConnectedDevice.SetupTableData = DeviceHelper.ReadSetupTableFromByteArray(deviceSetupTableData);
                                                App.SharedConnectedDevice.LimitTableData = DeviceHelper.ReadLimitTableFromByteArray(deviceLimitTableData);
                                                App.SharedConnectedDevice.LimitTableByteArray = deviceLimitTableData;

                                                // Index 0 is the Bluetooth item, and the device name
                                                // is stored for ScanForDevices to match next time.
                                                // The TCP route stores "Wifi", which ScanForDevices
                                                // does not preselect.
                                                if(connectionMethodPicker.SelectedIndex == 0)
                                                {
                                                    if (Xamarin.Forms.Application.Current.Properties["LastConnectedDevice"].ToString() != bluetoothDevicesPicker.SelectedItem.ToString())
                                                    {
                                                        Xamarin.Forms.Application.Current.Properties["LastConnectedDevice"] = btDevice.Name;
                                                        Xamarin.Forms.Application.Current.SavePropertiesAsync();
                                                    }
                                                }
                                                else
                                                {
                                                    if (Xamarin.Forms.Application.Current.Properties["LastConnectedDevice"].ToString() != "Wifi")
                                                    {
                                                        Xamarin.Forms.Application.Current.Properties["LastConnectedDevice"] = "Wifi";
                                                        Xamarin.Forms.Application.Current.SavePropertiesAsync();
                                                    }
                                                }
                                                // PushAsync is not awaited, so the lambda ends as
                                                // soon as navigation starts.
                                                this.Navigation.PushAsync(new MainPage());
                                            });
                                        }
                                        else
                                        {
                                            portalCheck(false, false, useDeviceSerialNumber, useBoardSerialNumber, deviceSetupTableData, deviceLimitTableData, btDevice.Name);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                MainThread.BeginInvokeOnMainThread(() => {
                                    loadingActivityIndicator.IsRunning = false;
                                    loadingIndicatorLayout.IsVisible = false;
                                });
                                showInfoLable("Connection failed.(Invalid device - No limit table data returned). Please connect to another device and try again.");
                            }
                        }
                        else
                        {
                            MainThread.BeginInvokeOnMainThread(() => {
                                loadingActivityIndicator.IsRunning = false;
                                loadingIndicatorLayout.IsVisible = false;
                            });
                            showInfoLable("Connection failed.(Invalid device - No setup table data returned). Please connect to another device and try again.");
                        }
                    }
                    else
                    {
                        MainThread.BeginInvokeOnMainThread(() => {
                            loadingActivityIndicator.IsRunning = false;
                            loadingIndicatorLayout.IsVisible = false;
                        });
                        showInfoLable("Connection failed.(Invalid device - No ID table data returned). Please connect to another device and try again.");
                    }
                }
                catch (Java.IO.IOException ioe)
                {
                    MainThread.BeginInvokeOnMainThread(() => {
                        loadingActivityIndicator.IsRunning = false;
                        loadingIndicatorLayout.IsVisible = false;
                    });
                    showInfoLable("Connection failed. (" + ioe.Message.ToString() + "). Please turn your your device off and on again and try again.");
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                    MainThread.BeginInvokeOnMainThread(() => {
                        loadingActivityIndicator.IsRunning = false;
                        loadingIndicatorLayout.IsVisible = false;
                    });
                    showInfoLable("Connection failed. Please try again.");
                }
            });

            // This continuation of the await runs on the UI thread and restores the scan button
            // and spinner whatever the outcome.
            scanButton.IsVisible = true;
            MainThread.BeginInvokeOnMainThread(() => {
                loadingActivityIndicator.IsRunning = false;
                loadingIndicatorLayout.IsVisible = false;
            });
        }

        /// <summary>
        /// Used when a device was rejected locally. It asks whether to look the device up on the
        /// portal and, on Confirm, fetches the portal details by serial numbers. It may then write
        /// a recovery classification to the device and opens MainPage when the rules below allow.
        /// notCompatible and mobileDisabled choose the dialog and fallback texts, and
        /// mobileDisabled together with TempMobileUnblocked also lets the device open. The dialog
        /// and lookup run in a lambda posted to the main thread, so this method returns before the
        /// user answers.
        /// </summary>
        public void portalCheck(bool notCompatible, bool mobileDisabled, string useDeviceSerialNumber, string useBoardSerialNumber, byte[] deviceSetupTableData, byte[] deviceLimitTableData, string btName)
        {
            // The try covers only the setup and the posting of the lambda; exceptions thrown later
            // inside the lambda are not caught here.
            try
            {


                // Reset so the checks below only see a lookup made by this call.
                portalDetails = null;
                bool allowOpen = false;
                MainThread.BeginInvokeOnMainThread(async () => {
                    loadingActivityIndicator.IsRunning = false;
                    loadingIndicatorLayout.IsVisible = false;
                    // notCompatible takes priority over mobileDisabled when both are set. With
                    // neither set, the no-credits text is used.
                    string message = "The device has no credits or. Do you want to confirm portal details? Please note that this will use data!";
                    if (notCompatible)
                    {
                        message = "The device is not compatible with the software! Do you want to confirm portal details? Please note that this will use data!";
                    }
                    else if (mobileDisabled)
                    {
                        message = "The device is not enabled for android comminication! Do you want to confirm portal details? Please note that this will use data!";
                    }

                    var confirmationResult = await DisplayAlert("Portal Confirmation", message, "Confirm", "Cancel");
                    if (confirmationResult)
                    {
                        MainThread.BeginInvokeOnMainThread(() => {
                            loadingActivityIndicator.IsRunning = true;
                            loadingIndicatorLayout.IsVisible = true;
                            loadingMessageLabel.Text = "Retrieving portal details over the internet...";
                        });

                        // The web lookup and device writes are blocking calls, so they run on a
                        // thread-pool task. That task is awaited from the main-thread lambda.
                        await Task.Run(async () =>
                        {
                            // Looks up the portal record using both serial strings and the
                            // hardware release ID. A null result is treated below as having no
                            // portal record.
                            portalDetails = portalService.GetPortalDetails(useDeviceSerialNumber, useBoardSerialNumber, App.SharedConnectedDevice.ProductDetails.CalculatedHardwareReleaseID);

                            // ForceAllowClassification starts the recovery path: build a
                            // classification packet, write it to the device, register the result
                            // online, then re-read the ID table.
                            if (portalDetails != null && portalDetails.ForceAllowClassification == true)
                            {
                                MainThread.BeginInvokeOnMainThread(() => {
                                    loadingMessageLabel.Text = "Recovering device...";
                                });

                                byte[] data = DeviceHelper.BuildClassification(portalDetails, App.SharedConnectedDevice.ProductDetails, false);
                                if (data != null)
                                {
                                    byte[] classificationResponse = btService.WriteToSerial(data, App.SharedConnectedDevice, 250);
                                    // The device must answer with a non-empty reply whose first
                                    // byte is 249. Anything else ends portalCheck with a failure
                                    // alert.
                                    if (classificationResponse == null || classificationResponse.Length == 0 || classificationResponse[0] != 249)
                                    {
                                        MainThread.BeginInvokeOnMainThread(()=> {
                                            loadingActivityIndicator.IsRunning = false;
                                            loadingIndicatorLayout.IsVisible = false;
                                            DisplayAlert("Failure", "The device recovery failed due to no upgrade initiation code returned. Please reconnect and try again.", "Close");
                                        });
                                        return;
                                    }
                                    else
                                    {
                                        Android.Content.Context context = Android.App.Application.Context;
                                        PackageInfo appInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);
                                        // The user agent uses the same form as the version label
                                        // built in the constructor.
                                        string userAgent = vm.Brand.TunerName + " " + vm.ApplicationName + "." + appInfo.VersionCode.ToString() + " Android";
                                        // The device is written first and registered online
                                        // second. A failed registration shows the same failure
                                        // alert as a bad device reply.
                                        ResponseDTO classificationResult = portalService.ClassifyDevice(portalDetails.DeviceID, useDeviceSerialNumber, userAgent);

                                        if (classificationResult != null && classificationResult.Success)
                                        {
                                            MainThread.BeginInvokeOnMainThread(() => {
                                                loadingMessageLabel.Text = "Confriming ID table data...";
                                            });

                                            // Re-reading the ID table refreshes ProductDetails
                                            // with what the device now reports. A null read keeps
                                            // the old details and warns the user to reconnect.
                                            byte[] productTableByteArray = btService.ReadProductTable(App.SharedConnectedDevice);
                                            if (productTableByteArray != null)
                                            {
                                                App.SharedConnectedDevice.ProductDetails = DeviceHelper.ReadProductInfoDataFromByteArray(productTableByteArray);
                                                MainThread.BeginInvokeOnMainThread(() => {
                                                    loadingActivityIndicator.IsRunning = false;
                                                    loadingIndicatorLayout.IsVisible = false;
                                                    DisplayAlert("Success", "The device was recovered successfully!", "Close");
                                                });
                                            }
                                            else
                                            {
                                                MainThread.BeginInvokeOnMainThread(() => {
                                                    loadingActivityIndicator.IsRunning = false;
                                                    loadingIndicatorLayout.IsVisible = false;
                                                    DisplayAlert("Warning", "The device setup data was not read after the operation. Please reconnect your device!", "Close");
                                                });
                                            }

                                        }
                                        else
                                        {
                                            MainThread.BeginInvokeOnMainThread(() => {
                                                loadingActivityIndicator.IsRunning = false;
                                                loadingIndicatorLayout.IsVisible = false;
                                                DisplayAlert("Failure", "The device recovery failed due to no upgrade initiation code returned. Please reconnect and try again.", "Close");
                                            });
                                        }
                                    }
                                }
                            }


                            // The device opens if allowOpen is true, or if portal details exist,
                            // the device was rejected as mobile-disabled and the portal grants a
                            // temporary unblock. Otherwise the fallback text depends on
                            // mobileDisabled. This check also runs after any recovery attempt that
                            // did not return early.
                            if (allowOpen == true || ((portalDetails != null && mobileDisabled == true && portalDetails.TempMobileUnblocked == true)))
                            {
                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    informationFrame.IsVisible = false;    // Hide the error frame
                                    loadingActivityIndicator.IsRunning = false;
                                    loadingIndicatorLayout.IsVisible = false;

                                    // When bit 2 of DeviceFeatures is 1, missing portal details
                                    // stop the open with an alert, and nothing is loaded.
                                    if (Convert.ToInt32(DeviceHelper.GetBit(App.SharedConnectedDevice.ProductDetails.DeviceFeatures, 2)) == 1)
                                    {
                                        if (portalDetails == null)
                                        {
                                            DisplayAlert("Not Detected/No Internet", "Please note the device needs to be connected with an internet connection and detected on the portal to open the tuning software!", "Close");
                                            return;
                                        }
                                    }

                                    // The temp-unblock alert is not awaited, so MainPage is pushed
                                    // right after it appears.
                                    if (portalDetails != null && mobileDisabled == true && portalDetails.TempMobileUnblocked == true)
                                    {
                                        DisplayAlert("Temp Unblock", "The device is not enabled for android communication. Please activate it on the Engine Information page before the temp unblock is removed!", "Close");

                                    }

                                    // Follows the same steps as the direct open in
                                    // connectButton_Clicked: parse the tables, save the last
                                    // device using the btName passed in, then push MainPage.
                                    App.SharedConnectedDevice.SetupTableData = DeviceHelper.ReadSetupTableFromByteArray(deviceSetupTableData);
                                    App.SharedConnectedDevice.LimitTableData = DeviceHelper.ReadLimitTableFromByteArray(deviceLimitTableData);
                                    App.SharedConnectedDevice.LimitTableByteArray = deviceLimitTableData;


                                    if (connectionMethodPicker.SelectedIndex == 0)
                                    {
                                        if (Xamarin.Forms.Application.Current.Properties["LastConnectedDevice"].ToString() != bluetoothDevicesPicker.SelectedItem.ToString())
                                        {
                                            Xamarin.Forms.Application.Current.Properties["LastConnectedDevice"] = btName;
                                            Xamarin.Forms.Application.Current.SavePropertiesAsync();
                                        }
                                    }
                                    else
                                    {
                                        if (Xamarin.Forms.Application.Current.Properties["LastConnectedDevice"].ToString() != "Wifi")
                                        {
                                            Xamarin.Forms.Application.Current.Properties["LastConnectedDevice"] = "Wifi";
                                            Xamarin.Forms.Application.Current.SavePropertiesAsync();
                                        }
                                    }

                                    this.Navigation.PushAsync(new MainPage());

                                });
                            }
                            else
                            {
                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    loadingActivityIndicator.IsRunning = false;
                                    loadingIndicatorLayout.IsVisible = false;
                                });
                                if (mobileDisabled)
                                {
                                    showInfoLable("The device(" + useDeviceSerialNumber + ") is not enabled to android communication. Please contact your service provider.");
                                }
                                else
                                {
                                    showInfoLable("The device(" + useDeviceSerialNumber + ") has no credits loaded. Please contact your service provider.");
                                }
                            }
                        });
                    }
                    else
                    {
                        // Cancel shows the fallback text without any network use.
                        if (mobileDisabled)
                        {
                            showInfoLable("The device(" + useDeviceSerialNumber + ") is not enabled to android communication. Please contact your service provider.");
                        }
                        else 
                        { 
                            showInfoLable("The device(" + useDeviceSerialNumber + ") has no credits loaded. Please contact your service provider.");
                        }
                    }
                });
            }
            catch
            {
            }
        }

        /// <summary>
        /// Posts to the main thread, so background tasks can call it. It only shows the frame;
        /// connectButton_Clicked and ScanForDevices hide it again when a new attempt starts.
        /// </summary>
        public void showInfoLable(string message)
        {
            MainThread.BeginInvokeOnMainThread(() => {
                informationFrame.IsVisible = true;
                informationLabel.Text = message;
            });
        }

        /// <summary>
        /// Opens a map file instead of a live device. It picks a file, checks its extension against
        /// the brand's, reads it as code-page 1252 text, and builds a shared device with no sockets
        /// from the ID and setup data in that text. Limit data is not read from the file; an empty
        /// LimitTable is used instead.
        /// </summary>
        async void fileButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                PickOptions pickOptions = new PickOptions { PickerTitle = "Please select a map file" };
                var result = await PickAndShow(pickOptions);
                string fileContents = "";
                if (result != null && result.FileName != null)
                {
                    // Compares one brand extension string, ignoring case, so an extension of
                    // ".abc" accepts "file.ABC". A file that does not match gets the error alert
                    // without being read.
                    if (result.FileName.EndsWith(vm.Brand.EcuFileExtensions, StringComparison.OrdinalIgnoreCase))
                    {
                        // The file is decoded with code page 1252 rather than a default encoding,
                        // and its text is handed to the DeviceHelper readers.
                        Encoding win1252 = Encoding.GetEncoding(1252);
                        if (win1252 != null)
                        {
                            using (System.IO.StreamReader sr = new System.IO.StreamReader(result.FullPath, win1252))
                            {
                                fileContents = sr.ReadToEnd();
                            }

                            // An empty file is refused here. Parse failures on short content land
                            // in the catch below.
                            if (fileContents != null && fileContents != "" && fileContents.Length > 0)
                            {
                                // Replaces the shared device, so MainPage works from file data
                                // with both sockets null.
                                App.SharedConnectedDevice = new ConnectedDevice()
                                {
                                    btSocket = null,
                                    wifiSocket = null,
                                    ProductDetails = DeviceHelper.ReadProductInfoDataFromByteArray(DeviceHelper.ReadProductDataFromFile(fileContents)),
                                    SetupTableData = DeviceHelper.ReadSetupTableFromByteArray(DeviceHelper.ReadSetupDataFromFile(fileContents)),
                                    LimitTableData = new LimitTable()
                                };

                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    this.Navigation.PushAsync(new MainPage());
                                });
                            }
                            else
                            {
                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    DisplayAlert("Error", "An error occured reading the selected file. Please ensure that you are opening a valid " + vm.Brand.EcuFileExtensions + " file", "Close");
                                });
                            }

                        }
                        else
                        {
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                DisplayAlert("Encoding Failure", "The device encoding was not found. File was not read!", "Close");
                            });
                        }
                    }
                    else
                    {
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            DisplayAlert("Error", "An error occured reading the selected file. Please ensure that you are opening a valid " + vm.Brand.EcuFileExtensions + " file", "Close");
                        });
                    }

                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                // A file too short for the ID and setup tables fails to parse and is refused like an empty one.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    DisplayAlert("Error", "An error occured reading the selected file. Please ensure that you are opening a valid " + vm.Brand.EcuFileExtensions + " file", "Close");
                });
            }

        }

        /// <summary>
        /// Wraps FilePicker.PickAsync and returns null when the user cancels or the picker throws,
        /// so the caller needs only a null check.
        /// </summary>
        async Task<FileResult> PickAndShow(PickOptions options)
        {
            try
            {
                var result = await FilePicker.PickAsync(options);
                if (result != null)
                {
                    return result;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            return null;
        }

        void termsButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Navigation failures are only logged to Crashes.
                this.Navigation.PushAsync(new TermsConditionsPage());
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void settingsButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // SettingsPage receives this page's view model.
                this.Navigation.PushAsync(new SettingsPage(vm));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Applies the layout for the newly chosen connection method.
        /// </summary>
        void connectionMethodPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            setupConnectionScreen();
        }
    }
}
