// Stand-in for Rg.Plugins.Popup.Contracts.IPopupNavigation (Rg.Plugins.Popup is not served here):
// the popup stack. Pushed and Popped let the host (the phone stand-in) show the popup on top and
// send it Appearing/Disappearing.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Events;
using Rg.Plugins.Popup.Pages;

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        event EventHandler<PopupNavigationEventArgs> Pushed;

        event EventHandler<PopupNavigationEventArgs> Popped;

        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);
    }
}
