/*
 * Builds the page for a Chamado's files by taking its view model from the binding context, handing
 * it the page and the Chamado, and wiring the first toolbar item to the view model's Incluir
 * command.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagChamadoArquivos : ContentPage
    {
        ChamadoArquivosViewModel chamadoArquivosViewModel;
        public PagChamadoArquivos (Chamado chamado)
        {
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
            // This must follow InitializeComponent, since the view model is read from the
            // BindingContext rather than created here.
            chamadoArquivosViewModel = (ChamadoArquivosViewModel)BindingContext;
            chamadoArquivosViewModel.pagina = this;
            chamadoArquivosViewModel.Chamado = chamado;
            // This expects at least one toolbar item to exist, and the first one runs Incluir.
            ToolbarItems[0].Command = chamadoArquivosViewModel.Incluir;
        }
    }
}
