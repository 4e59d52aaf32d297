/*
 * Shows a Xamarin.Forms page for one dependent, backed by a view model that receives the dependent
 * and a reference back to this page.
 */
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Planos.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagCobertura : ContentPage
    {
        private readonly CoberturaViewModel coberturaViewModel;

        public PagCobertura(Dependente dependente)
        {
            InitializeComponent();
            coberturaViewModel = new CoberturaViewModel(dependente) { pagina = this };
            // Assigned after InitializeComponent, so the XAML-created controls exist when their
            // bindings resolve against the view model.
            BindingContext = coberturaViewModel;
        }
    }
}
