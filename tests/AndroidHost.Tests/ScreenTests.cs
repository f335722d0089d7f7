using System.IO;
using AndroidHost;
using Android.App;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace AndroidHost.Tests
{
    public class ScreenTests
    {
        class TestPage : ContentPage
        {
            Button ask = new Button { Text = "Ask" };
            Entry code = new Entry();
            Label result = new Label();

            public TestPage()
            {
                Title = "Test";
                ask.Clicked += async (s, e) => result.Text = await DisplayAlert("Sure?", "Go on", "Yes", "No") ? "yes" : "no";
                code.Completed += (s, e) => result.Text = "entered " + code.Text;
                Content = new StackLayout { Children = { ask, code, result } };
            }
        }

        [Activity(MainLauncher = true)]
        public class TestActivity : FormsAppCompatActivity
        {
            protected override void OnCreate(Bundle savedInstanceState)
            {
                base.OnCreate(savedInstanceState);
                Forms.Init(this, savedInstanceState);
                LoadApplication(new Xamarin.Forms.Application { MainPage = new NavigationPage(new TestPage()) });
            }
        }

        static readonly Screen screen = Screen.Launch(typeof(TestActivity).Assembly, TextWriter.Null);

        [Fact]
        public void TapShowsAlertThatAnswerCompletes()
        {
            Assert.Contains("ALERT \"Sure?\" \"Go on\" buttons: \"Yes\" \"No\"", screen.Run("tap Ask"));
            Assert.Contains("result Label \"yes\"", screen.Run("answer yes"));
        }

        [Fact]
        public void EnterSetsTextAndFiresCompleted()
        {
            string page = screen.Run("enter code 1234");
            Assert.Contains("code Entry \"1234\"", page);
            Assert.Contains("result Label \"entered 1234\"", page);
        }
    }
}
