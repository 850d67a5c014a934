// Stand-in for Plugin.CurrentActivity: holds the activity a host sets; only the members part 002 calls.
namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Android.App.Activity Activity { get; set; }
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityHolder();

        class CurrentActivityHolder : ICurrentActivity
        {
            public Android.App.Activity Activity { get; set; }
        }
    }
}
