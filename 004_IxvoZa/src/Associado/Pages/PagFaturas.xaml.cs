/*
 * Shows a list of invoices through a FaturasViewModel that the page creates, gives a reference to
 * itself and sets as its binding context. Each time the page appears, the view model reloads its
 * items. Tapping an open invoice pushes a PagFatura built from that invoice's id, due date, amount
 * and a Pix flag. Tapping an invoice that is not open can show an alert instead.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Configuracao;
using IxvoZa.Core.Models;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagFaturas : ContentPage
    {
        private FaturasViewModel faturasViewModel;
        public PagFaturas()
        {
            InitializeComponent();
            faturasViewModel = new FaturasViewModel();
            NavigationPage.SetBackButtonTitle(this, "");
            // The title comes from the configured menu entry whose Tipo is this page's type. If
            // any link in that chain is null or the title is empty, the title from the XAML stays.
            var titulo = Planos.Associado.BaseApp.configuracoes?.aplicacao?.menu?.itens?.FirstOrDefault(obj => obj.Tipo == this.GetType())?.Titulo;
            if (!string.IsNullOrEmpty(titulo))
            {
                Title = titulo;
            }
            faturasViewModel.pagina = this;
            BindingContext = faturasViewModel;
        }
        public PagFaturas(bool expandeFaturasEmAberto = false, bool expandeFaturasPagas = false)
        {
            InitializeComponent();
            faturasViewModel = new FaturasViewModel();
            NavigationPage.SetBackButtonTitle(this, "");
            var titulo = Planos.Associado.BaseApp.configuracoes?.aplicacao?.menu?.itens?.FirstOrDefault(obj => obj.Tipo == this.GetType())?.Titulo;
            if (!string.IsNullOrEmpty(titulo))
            {
                Title = titulo;
            }
            // The expansion flags are copied onto the view model before it is assigned as the
            // binding context.
            faturasViewModel.ExpandeParcelasPagas = expandeFaturasPagas;
            faturasViewModel.ExpandeParcelasEmAberto = expandeFaturasEmAberto;
            faturasViewModel.pagina = this;
            BindingContext = faturasViewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, so returning from PagFatura reloads the list.
            faturasViewModel.OnCarregarItens();
        }

        /// <summary>
        /// The finally block clears the selection so the same row can be tapped again. Clearing it
        /// fires this handler with a null item, which the first check ignores.
        /// </summary>
        async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                try
                {
                    Fatura fatura = ((Fatura)e.SelectedItem);
                    // The detail page opens only when tipoRecebimento is exactly "ABERTO" and the
                    // invoice is either a boleto or card display is enabled in the app
                    // configuration.
                    if ((fatura.IsBoleto && fatura.tipoRecebimento.Equals("ABERTO")) || (Planos.Associado.BaseApp.configuracoes.ConfigApp.ExibeCartao && fatura.tipoRecebimento.Equals("ABERTO")))
                    {
                        string _valor = "";


                        // When valorFinal is empty, valores is split on '|' and the first segment
                        // starting with one of the three labels loses its label. For example, "(=)
                        // Valor: 10,00|x" yields "10,00". If no segment matches, an empty amount
                        // is passed.
                        if (string.IsNullOrEmpty(fatura.valorFinal))
                        {
                            string[] _valores = fatura.valores.Split('|');
                            foreach (string valor in _valores)
                            {
                                if ((valor.StartsWith("(=) Valor:") || valor.StartsWith("(=) Valor final:") || valor.StartsWith("(=) Título:")) && string.IsNullOrEmpty(_valor))
                                {
                                    _valor = valor.Replace("(=) Valor:", "").Replace("(=) Valor final:", "").Trim().Replace("(=) Título:", "").Trim();
                                }
                            }
                        }
                        else
                        {
                            _valor = fatura.valorFinal;
                        }
                        // Pix options are shown only for a positive idTipoPagamentoPix.
                        bool _exibeOpcoesPix = fatura.idTipoPagamentoPix > 0;
                        PagFatura PagFatura = new PagFatura(fatura.id, fatura.vencimento, _valor, fatura.IsBoleto, _exibeOpcoesPix);
                        await Navigation.PushAsync(PagFatura);

                    }
                    else
                    {
                        // A non-open invoice gets the alert only under the same boleto-or-card
                        // condition; otherwise the tap does nothing.
                        if ((fatura.IsBoleto && !fatura.tipoRecebimento.Equals("ABERTO")) || (Planos.Associado.BaseApp.configuracoes.ConfigApp.ExibeCartao && !fatura.tipoRecebimento.Equals("ABERTO")))
                        {
                            await DisplayAlert("Atenção", "A fatura selecionada já foi paga", "OK");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, such as one from a null tipoRecebimento or valores, is shown
                    // to the user as an error alert.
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
