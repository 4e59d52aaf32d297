/*
 * Popup offering two choices; each tap closes the popup, then pushes PagRedeAtendimento, differing
 * only in its first argument.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagDesejoClinicas : PopupPage
    {
        public PagDesejoClinicas()
        {
            InitializeComponent();
            // An empty back-button title means pages pushed from here show no text beside their
            // back arrow.
            NavigationPage.SetBackButtonTitle(this, "");

        }

        [Obsolete]
        private async void ProximosAMim_Tapped(object sender, EventArgs e)
        {
            // The popup is popped before pushing so it does not stay over the new page.
            await PopupNavigation.PopAsync();
            await Navigation.PushAsync(new PagRedeAtendimento(false, false));
        }

        [Obsolete]
        private async void OutrosLocais_Tapped(object sender, EventArgs e)
        {
            await PopupNavigation.PopAsync();
            // Same flow as the handler above, but passes true as the first argument.
            await Navigation.PushAsync(new PagRedeAtendimento(true, false));
        }

        /// <summary>
        /// Defers to the base behavior.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }
    }
}
