using Xamarin.Forms;

namespace MyApp.Views.Features
{
    // The limit rule of the feature pages' steppers, for the pages whose loading is written here.
    public static class FeatureControls
    {
        /// <summary>
        /// 255/255 hides the stepper, equal limits lock it, otherwise the limits are its range.
        /// </summary>
        public static void SetStepper(Stepper stepper, double min, double max, double value)
        {
            if (min == 255 && max == 255)
            {
                stepper.IsVisible = false;
                return;
            }
            if (min == max)
                stepper.IsEnabled = false;
            else if (min >= stepper.Maximum)
            {
                stepper.Maximum = max;
                stepper.Minimum = min;
            }
            else
            {
                stepper.Minimum = min;
                stepper.Maximum = max;
            }
            stepper.Value = value;
        }
    }
}
