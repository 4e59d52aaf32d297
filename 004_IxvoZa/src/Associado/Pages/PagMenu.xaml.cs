/*
 * Shows the configured menu items in the list view, sorted by their Ordem value when the menu
 * configuration asks for ordering.
 */
using IxvoZa.Core.Configuracao;
using IxvoZa.Planos.Associado;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagMenu : ContentPage
    {
        public PagMenu()
        {
            InitializeComponent();

            // Sets an empty back-button title for pages pushed from this one.
            NavigationPage.SetBackButtonTitle(this, string.Empty);

            List<IxvoZa.Core.Configuracao.MenuItem> itens = BaseApp.configuracoes.aplicacao.menu.itens;

            // OrderBy builds a new list, so the configured list keeps its order, and items with
            // equal Ordem stay in their original order.
            if (BaseApp.configuracoes.aplicacao.menu.ordernar)
                itens = BaseApp.configuracoes.aplicacao.menu.itens.OrderBy(sel => sel.Ordem).ToList();

            ltvItens.ItemsSource = itens;
        }
    }
}
