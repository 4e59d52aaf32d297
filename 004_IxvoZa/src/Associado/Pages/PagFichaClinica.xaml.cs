/*
 * Builds a clinical-record page backed by a FichaClinicaViewModel. Each of the three constructors
 * takes its title from the configured menu item for this page type, creates the view model and
 * links it back to the page, then keeps or removes the toolbar filter before binding and loading
 * it. The constructors differ only in what they hand the view model before loading: nothing, a
 * dependent id, or realized-procedure flags and a date.
 */
using System.Linq;
using IxvoZa.Associado.ViewModels;
using IxvoZa.Planos.Associado;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagFichaClinica : ContentPage
    {
        /// <summary>
        /// Set by whichever constructor ran and also used as the page's BindingContext.
        /// </summary>
        public FichaClinicaViewModel fichaClinicaViewModel { get; set; }

        public PagFichaClinica()
        {
            InitializeComponent();

            // An empty title makes pages pushed on top of this one show a back button without
            // text.
            NavigationPage.SetBackButtonTitle(this, "");

            // Uses the first menu item whose Tipo equals this page type. The null-conditional
            // chain gives null if any level is missing, and the XAML title is then kept.
            string title = BaseApp.configuracoes?.aplicacao?.menu?.itens?.FirstOrDefault(obj => obj.Tipo == this.GetType())?.Titulo;
            if (!string.IsNullOrEmpty(title))
            {
                Title = title;
            }

            fichaClinicaViewModel = new FichaClinicaViewModel();
            // Gives the view model a reference back to this page.
            fichaClinicaViewModel.pagina = this;

            // The filter is only wired up when both pending and realized procedures are shown.
            // ToolbarItems[0] requires the XAML to declare at least one toolbar item.
            if (BaseApp.configuracoes.ConfigApp.ExibeProcedimentosPendentes && BaseApp.configuracoes.ConfigApp.ExibeProcedimentosRealizados)
            {
                ToolbarItems[0].Command = fichaClinicaViewModel.Filtrar;
            }
            else
            {
                // Removes every toolbar item, not only the filter.
                ToolbarItems.Clear();
            }

            BindingContext = fichaClinicaViewModel;
            
            // Here loading starts after the binding context is assigned.
            fichaClinicaViewModel.atualizarFichaClinica();
        }

        public PagFichaClinica(int idDependente = 0)
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            string title = BaseApp.configuracoes?.aplicacao?.menu?.itens?.FirstOrDefault(obj => obj.Tipo == this.GetType())?.Titulo;
            if (!string.IsNullOrEmpty(title))
            {
                Title = title;
            }

            fichaClinicaViewModel = new FichaClinicaViewModel();

            // Set before the load call below.
            fichaClinicaViewModel.idDependente = idDependente;
            fichaClinicaViewModel.pagina = this;

            if (BaseApp.configuracoes.ConfigApp.ExibeProcedimentosPendentes && BaseApp.configuracoes.ConfigApp.ExibeProcedimentosRealizados)
            {
                ToolbarItems[0].Command = fichaClinicaViewModel.Filtrar;
            }
            else
            {
                ToolbarItems.Clear();
            }

            // This constructor loads before assigning BindingContext, the reverse of the
            // parameterless one.
            fichaClinicaViewModel.atualizarFichaClinica();

            BindingContext = fichaClinicaViewModel;
        }

        public PagFichaClinica(bool todosRealizados = false, bool ultimosProcedimentosDoDia = false, string data = "")
        {            
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            string title = BaseApp.configuracoes?.aplicacao?.menu?.itens?.FirstOrDefault(obj => obj.Tipo == this.GetType())?.Titulo;
            if (!string.IsNullOrEmpty(title))
            {
                Title = title;
            }

            fichaClinicaViewModel = new FichaClinicaViewModel();

            // All three values are copied to the view model before the load call.
            fichaClinicaViewModel.todosRealizados = todosRealizados;
            fichaClinicaViewModel.avaliarUltimosProcedimentos = ultimosProcedimentosDoDia;
            fichaClinicaViewModel.data = data;
            fichaClinicaViewModel.pagina = this;

            if (BaseApp.configuracoes.ConfigApp.ExibeProcedimentosPendentes && BaseApp.configuracoes.ConfigApp.ExibeProcedimentosRealizados)
            {
                ToolbarItems[0].Command = fichaClinicaViewModel.Filtrar;
            }
            else
            {
                ToolbarItems.Clear();
            }

            fichaClinicaViewModel.atualizarFichaClinica();            
            // Set after loading and before binding, whatever the flag values passed in.
            fichaClinicaViewModel.IsProcedimentosRealizadosVisible = true;
            BindingContext = fichaClinicaViewModel;
        }
    }
}
