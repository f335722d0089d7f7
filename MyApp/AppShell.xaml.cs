using Xamarin.Forms;

namespace MyApp
{
    /// <summary>
    /// The app's shell: no flyout and no tabs; its one page is ConnectPage, and every other page
    /// is pushed on top of it.
    /// </summary>
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();
        }
    }
}
