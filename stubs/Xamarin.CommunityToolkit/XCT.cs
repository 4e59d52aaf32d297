// Stand-in for Xamarin.CommunityToolkit.Helpers.XCT (not served here): the start-up call the app
// makes once at launch. Nothing in this stand-in needs setting up.
namespace Xamarin.CommunityToolkit.Helpers
{
    public static class XCT
    {
        public static void Init()
        {
        }
    }
}
