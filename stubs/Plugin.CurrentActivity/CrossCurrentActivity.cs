// Stands in for Plugin.CurrentActivity's CrossCurrentActivity: the current application context.
namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Android.Content.Context AppContext { get; }
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();

        class CurrentActivityImplementation : ICurrentActivity
        {
            public Android.Content.Context AppContext => Android.App.Application.Context;
        }
    }
}
