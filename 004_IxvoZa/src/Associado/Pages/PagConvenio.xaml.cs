/*
 * Page whose constructor sets its title from configuration, binds a new ConvenioViewModel, links
 * it back to the page and then loads the convenios.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Configuracao;
using IxvoZa.Planos.Associado;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagConvenio : ContentPage
    {
        ConvenioViewModel convenioViewModel { get; set; }
        public PagConvenio()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");

            //Muda nome do menu conforme configuração.xml
            var titulo = BaseApp.configuracoes?.aplicacao?.menu?.itens?.FirstOrDefault(obj => obj.Tipo == GetType())?.Titulo;
            // The title comes from the menu item whose Tipo matches this page's type; missing
            // configuration or an empty title keeps the XAML title.
            if (!string.IsNullOrEmpty(titulo))
                Title = titulo;

            BindingContext = convenioViewModel = new ConvenioViewModel();
            convenioViewModel.pagina = this;
            convenioViewModel.CarregaConvenios();
        }
    }
}
