/*
 * Declares the page's shared state: nine GearData slots, one per adjacent gear pair in shifts,
 * plus a group index and integer counts. The constructor only builds the XAML controls and sets
 * none of these fields, so the GearData slots start null and the ints zero until other code
 * assigns them.
 */
using Infragistics.Controls.Charts;
using Infragistics.Controls.Gauges;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MyApp.Models;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static System.Net.Mime.MediaTypeNames;

namespace MyApp.Views.Features
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransmissionConfigurationPage : ContentPage
    {
        #region Screen Variables

        public GearData Gear1Gear2Data;
        public GearData Gear2Gear3Data;
        public GearData Gear3Gear4Data;
        public GearData Gear4Gear5Data;
        public GearData Gear5Gear6Data;
        public GearData Gear6Gear7Data;
        public GearData Gear7Gear8Data;
        public GearData Gear8Gear9Data;
        public GearData Gear9Gear10Data;

        /// <summary>
        /// The default 0 selects the first shifts entry, "1-2".
        /// </summary>
        public int GearGroupIndex = 0;

        /// <summary>
        /// Nine labels in the same order as Gear1Gear2Data through Gear9Gear10Data, so index 2
        /// gives "3-4".
        /// </summary>
        public string[] shifts = { "1-2", "2-3", "3-4", "4-5", "5-6", "6-7", "7-8", "8-9", "9-10" };

        public int numberOfGears;
        public int lockupHighTPS;
        public int lockupLowTPS;
        public int maximumSpeed;
        public int shiftSolenoidCount;
        public int dutyControlSolenoidCount;
        #endregion

        public TransmissionConfigurationPage()
        {
            // Creates the XAML-defined controls, so it must run before any of them is used.
            InitializeComponent();
        }
    }
}
