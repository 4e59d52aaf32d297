/*
 * Adds or edits a credit card kept in the app-wide list BaseApp.DadosCartao; nothing is sent to a
 * server. The edit command checks the form through CartaoPreenchido, removes the matching old
 * entry, overwrites the record in pagamentoCartaoCredito with the form values, and appends it
 * back. The overridden save handler does its own validation and appends a new record. Both build a
 * Comprador from the stored email, the address fields, and the first and last words of the printed
 * name, then show a success alert and pop the page. Exceptions show their message, and neither
 * handler shows a processing box.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core;
using IxvoZa.Core.Models;
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Planos.Associado.ViewModels
{
    public class EditarCartaoUsuarioViewModel : DadosCartaoUsuarioViewModel
    {
        public ICommand EditarCartao { get; set; }
        public PagamentoCartaoCredito pagamentoCartaoCredito { get; set; }

        public EditarCartaoUsuarioViewModel()
        {
            EditarCartao = new Command(OnEditarCartaoAsync);
        }

        private async void OnEditarCartaoAsync()
        {
            try
            {
                PagamentoCartaoCredito pagamentoCartao = pagamentoCartaoCredito;

                if (!await CartaoPreenchido())
                    return;

                // remove a entrada antiga do cartão na tela de detalhes caso exista
                System.Collections.Generic.List<PagamentoCartaoCredito> pagamentoCartoesCredito = BaseApp.DadosCartao;

                // A match needs the number, name and security code all to be equal. Only the first
                // match is removed, and when nothing matches the list is left unchanged.
                if(pagamentoCartaoCredito != null)
                {
                    for (int i = 0; i < pagamentoCartoesCredito.Count; i++)
                    {
                        if (pagamentoCartaoCredito.cartao.Numero == pagamentoCartoesCredito[i].cartao.Numero && pagamentoCartaoCredito.cartao.Nome == pagamentoCartoesCredito[i].cartao.Nome &&
                            pagamentoCartaoCredito.cartao.CodigoSeguranca == pagamentoCartoesCredito[i].cartao.CodigoSeguranca)
                        {
                            pagamentoCartoesCredito.RemoveAt(i);
                            break;
                        }
                    }
                }
                
                // preenche os dados para gravação do cartão
                pagamentoCartao.cartao.CodigoSeguranca = codigoSeguranca;
                // The expiry "MM/AA" is split on the slash, so "12/25" gives month "12" and year
                // "25".
                pagamentoCartao.cartao.ExpiracaoAno = AnoMesVencimento.Split('/')[1];
                pagamentoCartao.cartao.ExpiracaoMes = AnoMesVencimento.Split('/')[0];
                // Unlike the add path, the name is stored as typed rather than uppercased.
                pagamentoCartao.cartao.Nome = NomeImpresso;
                pagamentoCartao.cartao.Numero = NumeroCartao.Replace(" ", "");
                pagamentoCartao.cartao.Bandeira = Bandeira;
                // Split() with no arguments splits on whitespace, so "X Y Z" gives first name "X"
                // and last name "Z". A one-word name gives the same word for both.
                pagamentoCartao.comprador = new Comprador()
                {
                    email = BaseApp.Email,
                    enderecoCidade = Cidade,
                    enderecoLogradouro = Endereco,
                    primeiroNome = NomeImpresso.Split().First(),
                    ultimoNome = NomeImpresso.Split().Last()
                };

                // The edited record is appended to the end, so its position moves relative to the
                // other cards.
                pagamentoCartoesCredito.Add(pagamentoCartao);
                BaseApp.DadosCartao = pagamentoCartoesCredito;

                await pagina.DisplayAlert("Sucesso", "O cartão foi alterado !", "Ok");
                await pagina.Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "Ok");
            }
        }

        /// <summary>
        /// Validates the name, the number, an expiry containing a slash and the security code, in
        /// that order, and stops at the first field that fails. It then appends a brand-new record.
        /// </summary>
        public override async void OnSalvarCartaoAsync()
        {
            try
            {

                if (string.IsNullOrEmpty(NomeImpresso))
                {
                    await pagina.DisplayAlert("", "Por favor, preencha o nome impresso do cartão", "OK");
                    return;
                }

                if (string.IsNullOrEmpty(NumeroCartao))
                {
                    await pagina.DisplayAlert("", "Por favor, preencha o número do cartão", "OK");
                    return;
                }

                // Only the presence of a slash is required. "1/2" passes and splits into month "1"
                // and year "2".
                if (string.IsNullOrEmpty(AnoMesVencimento) || !AnoMesVencimento.Contains("/"))
                {
                    await pagina.DisplayAlert("", "Por favor, preencha o mês de vencimento do cartão", "OK");
                    return;
                }

                if (string.IsNullOrEmpty(CodigoSeguranca))
                {
                    await pagina.DisplayAlert("", "Por favor, preencha o código do cartão", "OK");
                    return;
                }

                // preenche os dados para gravação do cartão
                PagamentoCartaoCredito pagamentoCartao = new PagamentoCartaoCredito()
                {
                    cartao = new CartaoDeCredito()
                    {
                        CodigoSeguranca = CodigoSeguranca,
                        ExpiracaoAno = AnoMesVencimento.Split('/')[1],
                        ExpiracaoMes = AnoMesVencimento.Split('/')[0],
                        Nome = NomeImpresso.ToUpper(),
                        Numero = NumeroCartao.Replace(" ", "")
                    },
                    comprador = new Comprador()
                    {
                        email = BaseApp.Email,
                        enderecoCidade = Cidade,
                        enderecoLogradouro = Endereco,
                        primeiroNome = NomeImpresso.Split().First(),
                        ultimoNome = NomeImpresso.Split().Last()
                    },
                };

                System.Collections.Generic.List<PagamentoCartaoCredito> pagamentoCartoesCredito = BaseApp.DadosCartao;

                // When no list is stored yet, a new one is created so the first card can be saved.
                if (pagamentoCartoesCredito == null)
                {
                    pagamentoCartoesCredito = new System.Collections.Generic.List<PagamentoCartaoCredito>();
                }

                pagamentoCartoesCredito.Add(pagamentoCartao);
                // Assigning back stores the list in BaseApp, including one that was newly created
                // above.
                BaseApp.DadosCartao = pagamentoCartoesCredito;

                await pagina.DisplayAlert("Sucesso", "O cartão foi adicionado !", "Ok");
                await pagina.Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "Ok");
            }
        }
    }
}
