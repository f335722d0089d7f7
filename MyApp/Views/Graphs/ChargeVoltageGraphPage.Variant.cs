// Members of another version of ChargeVoltageGraphPage, moved out of ChargeVoltageGraphPage.xaml.cs: they use members that exist
// nowhere here (Setup and GraphDataManager). The built class replaces them; this file stays out of the build (see the README).
namespace MyApp.Views.Graphs
{
    public partial class ChargeVoltageGraphPage
    {

        /// <summary>
        /// Initializes a new instance of the MyApp.Views.Graphs.ChargeVoltageGraphPage
        /// class.
        /// </summary>
        public ChargeVoltageGraphPage()
        {
            // InitializeComponent assigns every control field, so anything that touches those
            // fields has to run after it.
            InitializeComponent();
            Setup();
            // The static event holds a reference to this page for as long as the handler stays
            // attached, which keeps the page reachable after it leaves the screen.
            GraphDataManager.ChargeVoltageDataEntryChanged += GraphDataManager_ChargeVoltageDataEntryChanged;
        }
    }
}
