/*
 * A popup with two tappable choices: each tap raises ModalHandler with a boolean telling which was
 * picked, then closes the popup with animation.
 */
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DesejoClinicasPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Subscribers get the choice as a boxed bool in the sender argument, not the page.
        /// </summary>
        public event EventHandler ModalHandler;
        public DesejoClinicasPage()
        {
            InitializeComponent();
        }
        private void ProximosAMim_Tapped(object sender, EventArgs e)
        {
            // False means the "near me" option.
            ModalHandler?.Invoke(false, EventArgs.Empty);
            PopupNavigation.PopAsync(true);
        }
        private void OutrosLocais_Tapped(object sender, EventArgs e)
        {
            // True means the "other places" option.
            ModalHandler?.Invoke(true, EventArgs.Empty);
            PopupNavigation.PopAsync(true);
        }
    }
}
