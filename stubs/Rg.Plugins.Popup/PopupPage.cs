// Stand-in for Rg.Plugins.Popup.Pages.PopupPage (Rg.Plugins.Popup is not served here): a page
// shown above the current page through PopupNavigation. The app only uses what ContentPage gives.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}
