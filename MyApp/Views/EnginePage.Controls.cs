/*
 * Declares the labels, pickers, steppers, check box, image and scroll view that EnginePage's other
 * partial files read and set; nothing here assigns them.
 */
using Xamarin.Forms;

namespace MyApp.Views
{
    // The controls EnginePage.Layout's code-built InitializeComponent creates and its other files use.
    public partial class EnginePage
    {
        Label title, engineConfigurationLabel;
        Image connectionStatusImage;
        ScrollView verticalScroller;
        Picker engineTypeComboBox, cylindersTypeComboBox, triggerTypeComboBox, engineShutdownTypeComboBox;
        Stepper engineConfigurationMapTeethNumericUpDown, engineConfigurationMapRangeNumericUpDown, engineConfigurationRPMRangeNumericUpDown;
        CheckBox twoStrikeEngineCheckbox;
    }
}
