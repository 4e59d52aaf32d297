/*
 * Shows the financial grid when titular is true, otherwise the no-invoice label, takes its title
 * from a matching configured menu item, and binds a view model that holds a reference back to this
 * page.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Configuracao;
using IxvoZa.Planos.Associado;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MenuItem = IxvoZa.Core.Configuracao.MenuItem;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagFaturasSelecionaMenu : ContentPage
    {
        FaturasSelecionaMenuViewModel faturasSelecionaMenuViewModel;

        public PagFaturasSelecionaMenu(bool titular = true)
        {
            InitializeComponent();

            faturasSelecionaMenuViewModel = new FaturasSelecionaMenuViewModel();

            GrdFinanceiro.IsVisible = titular;
            LblNenhumaFatura.IsVisible = !titular;

            NavigationPage.SetBackButtonTitle(this, "");
            // Yields null if any configuration level is missing; the first item matching this
            // page's type or the "financeiro" command wins, and the default title stays without a
            // non-empty match.
            MenuItem menuItem = BaseApp.configuracoes?.aplicacao?.menu?.itens?.FirstOrDefault(obj => obj.Tipo == GetType() || (!string.IsNullOrEmpty(obj.Comando) && obj.Comando.Equals("financeiro")));

            if (!string.IsNullOrEmpty(menuItem?.Titulo))
            {
                Title = menuItem.Titulo;
            }
            faturasSelecionaMenuViewModel.pagina = this;
            BindingContext = faturasSelecionaMenuViewModel;
        }
    }
}
