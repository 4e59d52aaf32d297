/*
 * Helpers for this page: two identical predicates that match a menu item whose Tipo is this page's
 * runtime type, and a factory for a list cell template that shows each item's Telefone.
 */
using Xamarin.Forms;

namespace IxvoZa.Associado.Pages
{
    public partial class PagDependente : ContentPage
    {
        private bool EhMenuDestaPagina(IxvoZa.Core.Configuracao.MenuItem obj) => obj.Tipo == this.GetType();
        private bool EhMenuDestaPaginaAtual(IxvoZa.Core.Configuracao.MenuItem obj) => obj.Tipo == this.GetType();

        private DataTemplate CriarTemplateTelefone()
        {
            // The lambda runs once per cell, so each row gets its own controls.
            return new DataTemplate(() =>
            {
                var label = new Label();
                Grid.SetRow(label, 0);
                // The "Telefone" path is resolved against each row's item.
                label.SetBinding(Label.TextProperty, "Telefone");

                var grid = new Grid { Padding = new Thickness(5) };
                grid.Children.Add(label);

                var pilha = new StackLayout();
                pilha.Children.Add(grid);

                return new ViewCell { View = pilha };
            });
        }
    }
}
