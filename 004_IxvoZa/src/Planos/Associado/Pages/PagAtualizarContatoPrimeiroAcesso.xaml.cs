/*
 * Builds a view model from the given Dependente, gives it a reference back to this page, then
 * makes it the page's binding context.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Planos.Associado.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PagAtualizarContatoPrimeiroAcesso : ContentPage
{
    AtualizarContatoPrimeiroAcessoViewModel atualizarContatoPrimeiroAcessoViewModel { get; set; }

    public PagAtualizarContatoPrimeiroAcesso(Dependente dependente)
    {
        InitializeComponent();

        atualizarContatoPrimeiroAcessoViewModel = new AtualizarContatoPrimeiroAcessoViewModel(dependente);
        // The page reference is assigned before binding, so the view model is fully set up when
        // bindings first read it.
        atualizarContatoPrimeiroAcessoViewModel.pagina = this;

        // Set after InitializeComponent, so the XAML-created child elements inherit this context.
        this.BindingContext = atualizarContatoPrimeiroAcessoViewModel;
    }
}
