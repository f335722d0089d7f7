// Stands in for Xamarin.CommunityToolkit: Expander, XCT.Init, and the namespaces the app only imports.
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    // Header above Content; tapping the header toggles IsExpanded, collapsing hides Content.
    public class Expander : ContentView
    {
        public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false,
            BindingMode.TwoWay, propertyChanged: (b, o, n) => ((Expander)b).ShowContent());

        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(View), typeof(Expander),
            propertyChanged: (b, o, n) => ((Expander)b).headerHolder.Content = (View)n);

        readonly ContentView headerHolder = new ContentView();

        public Expander()
        {
            // Toggles at once, with no animation, Tapped event or Command, unlike the toolkit's
            // Expander.
            TapGestureRecognizer tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => IsExpanded = !IsExpanded;
            headerHolder.GestureRecognizers.Add(tap);
            ControlTemplate = new ControlTemplate(() => new StackLayout { Spacing = 0, Children = { headerHolder, new ContentPresenter() } });
        }

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        public View Header
        {
            get => (View)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(Content))
                ShowContent();
        }

        void ShowContent()
        {
            if (Content != null)
                Content.IsVisible = IsExpanded;
        }
    }
}

namespace Xamarin.CommunityToolkit.Helpers
{
    public static class XCT
    {
        // The toolkit's types need no set-up here; Init only has to exist for the app's caller.
        public static void Init()
        {
        }
    }
}

namespace Xamarin.CommunityToolkit.Extensions { internal static class Placeholder { } }
namespace Xamarin.CommunityToolkit.Behaviors { internal static class Placeholder { } }
namespace Xamarin.CommunityToolkit.Effects { internal static class Placeholder { } }
namespace Xamarin.CommunityToolkit.ObjectModel { internal static class Placeholder { } }
