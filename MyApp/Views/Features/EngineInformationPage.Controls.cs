/*
 * Field declarations for the title, connection image, pickers, check boxes, RPM-range stepper,
 * text entries and scroll view that EngineInformationPage's partial files share; none is assigned
 * here.
 */
using Xamarin.Forms;

namespace MyApp.Views.Features
{
    // The controls EngineInformationPage.Layout's code-built InitializeComponent creates and its other file uses.
    public partial class EngineInformationPage
    {
        Label title, enableAndroidCommunicationCreditLabel;
        Image connectionStatusImage;
        Picker engineTypeComboBox, cylindersTypeComboBox, engineShutdownTypeComboBox;
        CheckBox twoStrikeEngineCheckbox, enableAndroidCommunicationCheckbox;
        Stepper engineConfigurationRPMRangeNumericUpDown;
        Entry nameTextbox, modelTextbox, mapNoTextBox;
        ScrollView verticalScroller;
    }
}
