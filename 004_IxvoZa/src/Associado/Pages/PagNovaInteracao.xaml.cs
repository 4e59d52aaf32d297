/*
 * Shows a Xamarin.Forms page for a given Chamado, handing the page and the Chamado to the view
 * model that the XAML sets as its binding context.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagNovaInteracao : ContentPage
    {
        NovaInteracaoViewModel novaInteracaoViewModel;

        public PagNovaInteracao(Chamado chamado)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // Must follow InitializeComponent, which sets the BindingContext this cast reads.
            novaInteracaoViewModel = (NovaInteracaoViewModel)BindingContext;
            novaInteracaoViewModel.pagina = this;
            novaInteracaoViewModel.Chamado = chamado;
        }
    }
}
