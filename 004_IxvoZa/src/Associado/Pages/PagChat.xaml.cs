/*
 * Shows a web chat in a web view on a page whose title comes from configuration. While the page is
 * visible, the Android keyboard resizes the window instead of panning it. The view model's
 * processing box is shown when each web navigation starts and hidden when it finishes.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

using System.Linq;
using IxvoZa.Associado.ViewModels;
using IxvoZa.Planos.Associado;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagChat : ContentPage
    {
        private readonly PageViewModel paginaViewModel;

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Resize shrinks the layout so the keyboard does not cover the chat input; the setting
            // is app-wide, so OnDisappearing restores Pan.
            Xamarin.Forms.Application.Current.On<Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            Xamarin.Forms.Application.Current.On<Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Pan);
        }

        public PagChat()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);

            // The null-conditional chain yields null when any configuration level or matching menu
            // item is missing, and then the XAML title is kept.
            var title = BaseApp.configuracoes?.aplicacao?.menu?.itens?.FirstOrDefault(obj => obj.Tipo == GetType())?.Titulo;
            if (!string.IsNullOrEmpty(title))
                Title = title;

            paginaViewModel = new PageViewModel();
            paginaViewModel.pagina = this;

            webView.Source = "https://chat.blip.ai/?appKey=YOUR_APP_KEY";
        }
        
        private void PagOnNavigating(object sender, WebNavigatingEventArgs e)
        {
            paginaViewModel.ExibirCaixaProcessamento();
        }

        private void OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            paginaViewModel.OcultarCaixaProcessamento();
        }
    }
}
