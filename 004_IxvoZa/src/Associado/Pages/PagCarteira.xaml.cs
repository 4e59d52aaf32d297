/*
 * Builds the card page for a given dependent, taking its title from the app's menu configuration
 * and having the XAML-bound view model load the card.
 */
using System.Linq;
using IxvoZa.Associado.ViewModels;
using IxvoZa.Planos.Associado;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagCarteira : ContentPage
    {
        CarteiraViewModel _carteiraViewModel;
        public PagCarteira(int dependenteId)
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            // Any missing link in the configuration chain yields null, which keeps the XAML title.
            var titulo = BaseApp.configuracoes?.aplicacao?.menu?.itens?.FirstOrDefault(obj => obj.Tipo == this.GetType())?.Titulo;

            if(!string.IsNullOrEmpty(titulo))
                this.Title = titulo;

            // BindingContext is created by the XAML, so this must follow InitializeComponent.
            _carteiraViewModel = (CarteiraViewModel)BindingContext;
            _carteiraViewModel.pagina = this;

            // The page is assigned first, so the view model already holds it during this call.
            _carteiraViewModel.Carteira(dependenteId);
        }
    }
}
