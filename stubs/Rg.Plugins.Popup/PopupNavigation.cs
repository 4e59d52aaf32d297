// Stand-in for Rg.Plugins.Popup.Services.PopupNavigation (Rg.Plugins.Popup is not served here):
// one popup stack for the whole app. A pushed popup gets the running Application as its parent,
// so its DynamicResource and Style lookups reach the app's resources; the host shows it.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Events;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PilhaPopups();

        /// <summary>
        /// Closes the popup on top, as Instance.PopAsync does.
        /// </summary>
        public static Task PopAsync(bool animate = true) => Instance.PopAsync(animate);

        // Errors come back in the returned task, as from an awaited push or pop.
        private sealed class PilhaPopups : IPopupNavigation
        {
            private readonly List<PopupPage> pilha = new List<PopupPage>();

            public event EventHandler<PopupNavigationEventArgs> Pushed;

            public event EventHandler<PopupNavigationEventArgs> Popped;

            public IReadOnlyList<PopupPage> PopupStack => pilha.AsReadOnly();

            public Task PushAsync(PopupPage page, bool animate = true)
            {
                if (page == null)
                    return Task.FromException(new ArgumentNullException(nameof(page)));
                if (pilha.Contains(page))
                    return Task.FromException(new InvalidOperationException("This popup is already on the stack."));

                page.Parent = Application.Current;
                pilha.Add(page);
                Pushed?.Invoke(this, new PopupNavigationEventArgs(page, animate));
                return Task.CompletedTask;
            }

            public Task PopAsync(bool animate = true)
            {
                if (pilha.Count == 0)
                    return Task.FromException(new InvalidOperationException("The popup stack is empty."));

                var page = pilha[pilha.Count - 1];
                pilha.RemoveAt(pilha.Count - 1);
                Popped?.Invoke(this, new PopupNavigationEventArgs(page, animate));
                page.Parent = null;
                return Task.CompletedTask;
            }
        }
    }
}
