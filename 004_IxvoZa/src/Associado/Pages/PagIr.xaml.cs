/*
 * Builds a page that binds to an IrViewModel, gives the view model a reference to this page, and
 * has it load the list of years. Choosing a year opens a detail page for that year. The page also
 * logs an access in the background and takes its title from the configured menu entry whose type
 * matches this page.
 */
using IxvoZa.Associado.Apis;
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Configuracao;
using IxvoZa.Planos.Associado;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagIr : ContentPage
    {
        IrViewModel irViewModel { get; set; }

        public PagIr()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            irViewModel = new IrViewModel();
            // The access log runs off the UI thread, and any exception goes to the console so page
            // construction is not affected.
            Task.Run(() => { try { var objApi = new APIAutenticacao(); objApi.registrarAcesso(1); } catch (Exception ex) { System.Console.WriteLine(ex); } });
            // If any part of the configuration chain is null, the title set in XAML stays.
            var titulo = BaseApp.configuracoes?.aplicacao?.menu?.itens?.FirstOrDefault(obj => obj.Tipo == GetType())?.Titulo;
            if (!string.IsNullOrEmpty(titulo)) Title = titulo;
            irViewModel.pagina = this;
            irViewModel.CarregaIrImpostosAnos();
            BindingContext = irViewModel;
        }


        private async void Ir_Tapped(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection in the finally block raises this event again with null, which
            // this check ignores.
            if (e.SelectedItem != null)
            {
                try
                {
                    string item = (string)e.SelectedItem;
                    // A selected "2023" opens PagIrDetalhe(2023). Text that is not a number
                    // throws, and the error is shown in an alert.
                    await Navigation.PushAsync(new PagIrDetalhe(int.Parse(item)));
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Erro", ex.Message, "OK");
                }
                finally
                {
                    ((ListView)sender).SelectedItem = null;
                }
            }
        }
    }
}
