/*
 * Builds a page that takes its title from the app's menu configuration, hands itself to a new view
 * model, binds it and starts loading dependent data.
 */
using System;
using System.Linq;
using IxvoZa.Associado.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagPinssMenu : ContentPage
    {
        PinssMenuViewModel pinssMenuViewModel;
        public PagPinssMenu()
        {
            InitializeComponent();

            pinssMenuViewModel = new PinssMenuViewModel();

            NavigationPage.SetBackButtonTitle(this, "");

            IxvoZa.Core.Configuracao.Configuracoes configuracoes = IxvoZa.Planos.Associado.BaseApp.configuracoes;
            // The first menu item whose type is this page's type or whose command is "pinss"
            // supplies the title; a null anywhere in the chain keeps the XAML title.
            string TitlePag = configuracoes?.aplicacao?.menu?.itens?.FirstOrDefault(obj => obj.Tipo == this.GetType() || obj.Comando == "pinss")?.Titulo;
            if (!String.IsNullOrEmpty(TitlePag))
                Title = TitlePag;

            // The view model gets its page reference and binding before the load call starts.
            pinssMenuViewModel.pagina = this;
            BindingContext = pinssMenuViewModel;
            pinssMenuViewModel.CarregaDadosDependente(true);
        }
    }
}
