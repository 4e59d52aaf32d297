/*
 * Sets up a dependent's information page by titling it from the configured menu entry for this
 * page type, then handing the view model from the binding context a back-reference and the
 * dependent to load.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagPinssInformacoes : ContentPage
    {
        public PinssInformacoesViewModel pinssinfoViewModel { get; set; }

        public PagPinssInformacoes(Dependente dependente)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");

            // Any missing configuration level or no matching menu entry gives null, so the title
            // from the markup stays.
            var titulo = BaseApp.configuracoes?.aplicacao?.menu?.itens?.FirstOrDefault(obj => obj.Tipo == GetType())?.Titulo;
            if (!string.IsNullOrEmpty(titulo))
            {
                Title = titulo;
            }

            // The cast needs InitializeComponent to have set a PinssInformacoesViewModel as
            // BindingContext, or it throws.
            pinssinfoViewModel = (PinssInformacoesViewModel)BindingContext;
            pinssinfoViewModel.pagina = this;
            pinssinfoViewModel.CarregaDadosDependente(dependente, true);
            pinssinfoViewModel.CarregaDadosPortal(true);
        }
    }
}
