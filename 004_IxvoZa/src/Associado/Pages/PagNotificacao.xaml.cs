/*
 * Shows notifications from a view model that is also the page's binding context, reloads them each
 * time the page appears, and pushes a detail page for the item the user taps.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagNotificacao : ContentPage
    {
        NotificacaoViewModel notificacaoViewModel;
        protected override void OnAppearing()
        {
            notificacaoViewModel.CarregaNotificacoes();
        }

        public PagNotificacao()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // The field and the binding context point to the same instance, so OnAppearing reloads
            // the data the XAML is bound to.
            BindingContext = notificacaoViewModel = new NotificacaoViewModel();
        }

        void ListView_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            // The item is read before the selection is cleared, which removes the list's highlight
            // when the user returns.
            Notificacao notificacao = (sender as Xamarin.Forms.ListView).SelectedItem as Notificacao;
            (sender as Xamarin.Forms.ListView).SelectedItem = null;

            Navigation.PushAsync(new PagNotificacaoDetalhe(notificacao));
        }
    }
}
