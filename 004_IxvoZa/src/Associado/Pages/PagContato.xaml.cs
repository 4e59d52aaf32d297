/*
 * Shows a contact list through its view model and opens a tapped contact in the matching app. Both
 * constructors build the XAML page, use the menu title configured for this page type when there is
 * one, give the page to the ContatoViewModel from the binding context, and load the contacts. The
 * tap handler chooses an action by contact type, reports failures in an alert, and always clears
 * the selection so the same row can be tapped again.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagContato : ContentPage
    {
        ContatoViewModel contatoViewModel;

        public PagContato()
        {
            InitializeComponent();

            // Pages pushed on top of this one show an empty back-button caption; only this
            // constructor sets it.
            NavigationPage.SetBackButtonTitle(this, "");

            var title = BaseApp.configuracoes?.aplicacao?.menu?.itens?.FirstOrDefault(obj => obj.Tipo == this.GetType())?.Titulo;
            if (!string.IsNullOrEmpty(title))
                Title = title;

            // Requires the XAML to set a ContatoViewModel as BindingContext, or the next line
            // throws.
            contatoViewModel = BindingContext as ContatoViewModel;
            contatoViewModel.pagina = this;
            contatoViewModel.CarregaContatos();
        }

        public PagContato(int tipoContato)
        {
            InitializeComponent();

            var title = BaseApp.configuracoes?.aplicacao?.menu?.itens?.FirstOrDefault(obj => obj.Tipo == this.GetType())?.Titulo;
            if (!string.IsNullOrEmpty(title))
                Title = title;

            contatoViewModel = BindingContext as ContatoViewModel;
            contatoViewModel.pagina = this;
            // The filter has to be set before CarregaContatos, because loading happens right here.
            contatoViewModel.TipoContatoFiltro = tipoContato;
            contatoViewModel.CarregaContatos();
        }

        async void Fone_Tapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                var contato = (sender as ListView).SelectedItem as Contato;
                if (contato.TipoContato == 8 || contato.TipoContato == 1)//Celular
                    Xamarin.Essentials.PhoneDialer.Open(contato.DescricaoContato);
                else if (contato.TipoContato == 10)//Whats
                {
                    var fone = contato.DescricaoContato.Trim(' ');
                    // For example, "(11) 98765-4321" becomes "11987654321", and the next step
                    // makes it "5511987654321".
                    fone = fone.Replace("(", "").Replace(")", "").Replace(".", "").Replace("-", "").Replace(" ", "").Replace("\r", "").Replace("\n", "");
                    // A "+55" prefix only loses its plus sign, so the country code is not added
                    // twice.
                    if (fone.StartsWith("+55"))
                        fone = fone.Replace("+", "");
                    else if (!fone.StartsWith("55"))
                        fone = "55" + fone;

                    await Launcher.OpenAsync("https://wa.me/" + fone);
                }
                else if (contato.TipoContato == 50)//Email
                {
                    try
                    {
                        // This inner catch shows email failures with an empty alert title, not the
                        // "Erro" title used below.
                        await Xamarin.Essentials.Email.ComposeAsync(new EmailMessage { To = { contato.DescricaoContato } });
                    }
                    catch (Exception e1)
                    {
                        await DisplayAlert("", e1.Message, "OK");
                    }
                }
                else if (contato.TipoContato == 51)//Site
                    await Xamarin.Essentials.Browser.OpenAsync(new Uri("https://" + contato.DescricaoContato));
            }
            catch (Exception e1)
            {
                await DisplayAlert("Erro", e1.Message, "OK");
            }
            finally
            {
                (sender as ListView).SelectedItem = null;
            }
        }

    }
}
