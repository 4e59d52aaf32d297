/*
 * Edits the card used for recurring charges. The constructor copies an existing payment record's
 * card into the form fields, including masked forms of the number and security code. The command
 * then validates the form and sends the card to the payment API. When the request is built, a
 * masked value is sent only if it contains no asterisk; otherwise the value kept from the record
 * is used. Missing values are sent as the literal text "NULL". The processing box is shown at the
 * start and hidden in finally on every exit.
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
    public class EditarCartaoRecorrenteUsuarioViewModel : DadosCartaoUsuarioViewModel
    {
        public ICommand EditarCartaoRecorrente { get; set; }
        public PagamentoCartaoCredito pagamentoCartaoCredito { get; set; }

        public EditarCartaoRecorrenteUsuarioViewModel(PagamentoCartaoCredito pagamentoCartao)
        {
            EditarCartaoRecorrente = new Command(OnEditarCartaoRecorrenteAsync);

            // preenche os dados do cartão
            NumeroCartao = pagamentoCartao.cartao.Numero.Replace(" ", "");
            numeroCartaoOfuscado = pagamentoCartao.cartao.NumeroOfuscado.Replace(" ", "");
            CodigoSeguranca = pagamentoCartao.cartao.CodigoSeguranca;
            CodigoSegurancaOfuscado = pagamentoCartao.cartao.CodigoSegurancaOfuscado;
            NomeImpresso = pagamentoCartao.cartao.Nome;
            // Month and year are concatenated without a slash, so "12" and "25" give "1225", which
            // passes the 4-character expiry check below.
            AnoMesVencimento = pagamentoCartao.cartao.ExpiracaoMes + pagamentoCartao.cartao.ExpiracaoAno;
            pagamentoCartaoCredito = pagamentoCartao;
            ImagemLogo = pagamentoCartao.cartao.ImagemLogo;
            CpfTitularCartao = pagamentoCartao.cartao.CpfTitular;
        }

        public virtual async void OnEditarCartaoRecorrenteAsync()
        {
            try
            {

                ExibirCaixaProcessamento();
                // The number check reads the masked field. A masked value such as
                // "************1111" still has 16 characters and passes. Unlike the add flow,
                // there is no security-code check here.
                if (string.IsNullOrEmpty(NumeroCartaoOfuscado) || NumeroCartaoOfuscado.Replace(" ", "").Length < 13)
                {
                    await pagina.DisplayAlert("", "Por favor, preencha o número do cartão corretamente.", "OK");
                    return;
                }

                if (string.IsNullOrEmpty(NomeImpresso))
                {
                    await pagina.DisplayAlert("", "Por favor, preencha o nome impresso no cartão.", "OK");
                    return;
                }

                if (string.IsNullOrEmpty(AnoMesVencimento) || AnoMesVencimento.Replace("/", "").Length < 4)
                {
                    await pagina.DisplayAlert("", "Por favor, preencha o mês e ano de vencimento do cartão no formato MM/AA", "OK");
                    return;
                }


                // preenche os dados para gravação do cartão
                PagamentoCartaoCredito pagamentoCartao = pagamentoCartaoCredito;

                // The masked code is sent only when it has no asterisk; otherwise the stored code
                // is used, and "NULL" if that is empty too. So "***" falls back to the stored
                // code, while "123" is sent as shown.
                pagamentoCartao.cartao.CodigoSeguranca = !string.IsNullOrEmpty(codigoSegurancaOfuscado) && !codigoSegurancaOfuscado.Contains("*") ? codigoSegurancaOfuscado :
                    (!string.IsNullOrEmpty(codigoSeguranca) ? codigoSeguranca : "NULL");
                pagamentoCartao.cartao.Validade = !string.IsNullOrEmpty(AnoMesVencimento) ? $"{AnoMesVencimento.Replace("/", "")}" : "NULL";
                pagamentoCartao.cartao.Nome = !string.IsNullOrEmpty(NomeImpresso) ? NomeImpresso.ToUpper() : "NULL";
                // The number follows the same rule as the code: the masked field is used when it
                // has no asterisk, otherwise the stored number without spaces, otherwise "NULL".
                pagamentoCartao.cartao.Numero = !string.IsNullOrEmpty(numeroCartaoOfuscado) && !numeroCartaoOfuscado.Contains("*") ? numeroCartaoOfuscado : (!string.IsNullOrEmpty(NumeroCartao) ? NumeroCartao.Replace(" ", "") : "NULL");
                pagamentoCartao.cartao.CpfTitular = !string.IsNullOrEmpty(CpfTitularCartao) ? CpfTitularCartao.Replace(".", "").Replace("-", "") : "NULL";

                // realiza a autorização das cobranças recorrentes
                APIPagamentoCartao apiPagamentoCartao = new APIPagamentoCartao();
                string alteracaoPagamentoRecorrente = await apiPagamentoCartao.AlteraCartaoRecorrente(pagamentoCartao.cartao.Numero, pagamentoCartao.cartao.Nome, pagamentoCartao.cartao.CpfTitular,
                    pagamentoCartao.cartao.CodigoSeguranca, pagamentoCartao.cartao.Validade);
                
                // The API's reply text is shown whether it reports success or refusal, and the
                // page is then popped in either case.
                await pagina.DisplayAlert("", alteracaoPagamentoRecorrente, "Ok");
                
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
