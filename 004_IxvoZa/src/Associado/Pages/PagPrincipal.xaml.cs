/*
 * Xamarin.Forms page code-behind that loads its compiled XAML layout, then adjusts back-button
 * text.
 */
using IxvoZa.Core.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagPrincipal : ContentPage
    {
        public PagPrincipal()
        {
            InitializeComponent();
            // Sets the back-button title shown on pages pushed above this one.
            NavigationPage.SetBackButtonTitle(this, "");
        }
    }

}
