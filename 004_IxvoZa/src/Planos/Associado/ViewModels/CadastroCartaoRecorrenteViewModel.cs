/*
 * Validates the card form fields inherited from the base card view model, packs them into a card
 * object with separators removed, and sends them to the payment API as the card for recurring
 * charges. The command built in the constructor is the only entry point. It shows the processing
 * box first, and the finally block hides it again on every exit, including the early validation
 * returns. On success it shows the text the API returns and pops the page; an exception shows its
 * message instead.
 */
using System;
using System.Windows.Input;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using IxvoZa.Associado.ViewModels;
using IxvoZa.Associado.Apis;
using IxvoZa.Core.Models;
using IxvoZa.Core;
using Rg.Plugins.Popup.Services;

namespace IxvoZa.Planos.Associado.ViewModels
{
    public class CadastroCartaoRecorrenteViewModel : DadosCartaoUsuarioViewModel
    {
        public ICommand AdicionarCartaoRecorrente { get; set; }
        public PagamentoCartaoCredito pagamentoCartaoCredito { get; set; }

        public CadastroCartaoRecorrenteViewModel()
        {
            AdicionarCartaoRecorrente = new Command(OnAdicionarCartaoRecorrenteAsync);
        }

        /// <summary>
        /// Checks run in order and stop at the first field that fails. For example, "4111 1111
        /// 1111" has 12 digits once spaces are removed, so it fails the 13-digit minimum before the
        /// name is ever looked at.
        /// </summary>
        public virtual async void OnAdicionarCartaoRecorrenteAsync()
        {
            try
            {
                ExibirCaixaProcessamento();
                CartaoDeCredito cartao = new CartaoDeCredito();

                if (string.IsNullOrEmpty(NumeroCartao) || NumeroCartao.Replace(" ", "").Length < 13)
                {
                    await pagina.DisplayAlert("", "Por gentileza, preencha o número do cartão corretamente.", "OK");
                    return;
                }

                if (string.IsNullOrEmpty(NomeImpresso))
                {
                    await pagina.DisplayAlert("", "Por gentileza, preencha o nome impresso no cartão.", "OK");
                    return;
                }

                // The length is counted after the slash is removed, so "12/25" gives 4 and passes,
                // while "1/25" gives 3 and is rejected.
                if (string.IsNullOrEmpty(AnoMesVencimento) || AnoMesVencimento.Replace("/", "").Length < 4)
                {
                    await pagina.DisplayAlert("", "Por gentileza, preencha o mês e ano de vencimento do cartão no formato MM/AA.", "OK");
                    return;
                }

                if (string.IsNullOrEmpty(CodigoSeguranca))
                {
                    await pagina.DisplayAlert("", "Por gentileza, preencha o CVV do cartão.", "OK");
                    return;
                }

                // preenche os dados para gravação do cartão
                cartao.CodigoSeguranca = !string.IsNullOrEmpty(codigoSeguranca) ? codigoSeguranca : "";
                // Validade is sent as MMAA without the slash, so "12/25" becomes "1225". The CPF
                // is optional: when empty it goes as an empty string, otherwise dots and dashes
                // are stripped.
                cartao.Validade = !string.IsNullOrEmpty(AnoMesVencimento) ? $"{AnoMesVencimento.Replace("/", "")}" : "";
                cartao.Nome = !string.IsNullOrEmpty(NomeImpresso) ? NomeImpresso.ToUpper() : "";
                cartao.Numero = !string.IsNullOrEmpty(NumeroCartao) ? NumeroCartao.Replace(" ", "") : "";
                cartao.CpfTitular = !string.IsNullOrEmpty(CpfTitularCartao) ? CpfTitularCartao.Replace(".", "").Replace("-", "") : "";

                // realiza a autorização das cobranças recorrentes
                APIPagamentoCartao apiPagamentoCartao = new APIPagamentoCartao();
                // The returned string is shown to the user as it is, whatever outcome it reports.
                // Only an exception takes the catch path.
                string alteracaoPagamentoRecorrente = await apiPagamentoCartao.AlteraCartaoRecorrente(cartao.Numero, cartao.Nome, cartao.CpfTitular, cartao.CodigoSeguranca, cartao.Validade);
                await pagina.DisplayAlert("", alteracaoPagamentoRecorrente, "Ok");
                // The page is popped only after the user dismisses the result alert.
                await pagina.Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("", ex.Message, "Ok");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }
    }
}
