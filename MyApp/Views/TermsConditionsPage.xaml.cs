/*
 * A page that only loads its XAML layout, with no code behind it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsConditionsPage : ContentPage
    {
        public TermsConditionsPage()
        {
            InitializeComponent();
        }
    }
}
