/*
 * Collects a dependent's email (typed twice), phone and WhatsApp during first access. OnAtualizar
 * sends them with APIAutenticacao.atualizarContato, then calls EsqueciSenha for the dependent's
 * CPF and returns to the root page. CarregaContatoDependente can prefill the email and phone texts
 * from APIContato, choosing records by their tteSequencial value. Both methods read id, cpf and
 * parentage from the dependente field, so it must hold the right dependent before either runs. The
 * processing box is shown and hidden around each operation, and any exception ends as an alert.
 */
using Rg.Plugins.Popup.Services;
using IxvoZa.Associado.Apis;
using IxvoZa.Core;
using IxvoZa.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;

using Xamarin.Essentials;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels
{
    public class AtualizarContatoPrimeiroAcessoViewModel : PageViewModel
    {
        /// <summary>
        /// These contact records are picked by CarregaContatoDependente. The *Text properties are
        /// what the form edits and what OnAtualizar sends.
        /// </summary>
        ContatoDep email;
        public ContatoDep Email
        {
            get => email;
            set
            {
                email = value;
                OnPropertyChanged("Email");
            }
        }

        ContatoDep telefone;
        public ContatoDep Telefone
        {
            get => telefone;
            set
            {
                telefone = value;
                OnPropertyChanged("Telefone");
            }
        }


        ContatoDep celular;
        public ContatoDep Celular
        {
            get => celular;
            set
            {
                celular = value;
                OnPropertyChanged("Celular");
            }
        }

        string emailText;
        string telefoneText;
        string celularText;
        string whatsappText;

        public string TelefoneText
        {
            get => telefoneText;
            set
            {
                telefoneText = value;
                OnPropertyChanged("TelefoneText");
            }
        }

        public string WhatsappText
        {
            get => whatsappText;
            set
            {
                whatsappText = value;
                OnPropertyChanged("WhatsappText");
            }
        }

        public string CelularText
        {
            get => celularText;
            set
            {
                celularText = value;
                OnPropertyChanged("CelularText");
            }
        }

        public string EmailText
        {
            get => emailText;
            set
            {
                emailText = value;
                OnPropertyChanged("EmailText");
            }
        }

        public string ConfirmarEmailText
        {
            get => confirmarEmailText;
            set
            {
                confirmarEmailText = value;
                OnPropertyChanged("ConfirmarEmailText");
            }
        }
        public bool PrimeiroAcesso;

        /// <summary>
        /// Creates the Atualizar command and stores the dependent that OnAtualizar and
        /// CarregaContatoDependente read.
        /// </summary>
        public virtual void inicializador(Dependente dependente)
        {
            Atualizar = new Command(OnAtualizar);
            this.dependente = dependente;
        }
        /// <summary>
        /// The field initializer runs before any constructor body. The page constructor therefore
        /// passes this default instance to inicializador, which assigns it back unchanged.
        /// </summary>
        public Dependente dependente = new Dependente();

        public AtualizarContatoPrimeiroAcessoViewModel(Dependente dependente) : base()
        {
            inicializador(dependente); //Carrega os comandos nos botões da página
        }

        /// <summary>
        /// Construtor da página
        /// </summary>
        /// <param name="pagina">Página que está utilizando o Popup</param>
        public AtualizarContatoPrimeiroAcessoViewModel(ContentPage pagina) : base(pagina)
        {
            inicializador(dependente); //Carrega os comandos nos botões da página
        }

        public ICommand Atualizar { set; get; }
        public ICommand TipoSelecionado { set; get; }
        /// <summary>
        /// Private backing store for ConfirmarEmailText.
        /// </summary>
        string confirmarEmailText { get; set; }
        public async virtual void OnAtualizar()
        {
            try
            {
                ExibirCaixaProcessamento();

                //Validar campos
                if (string.IsNullOrEmpty(EmailText))
                {
                    throw new Exception("Email inválido.");
                }
                if (string.IsNullOrEmpty(ConfirmarEmailText))
                {
                    throw new Exception("Por gentileza confirmar o email.");
                }
                if (!ConfirmarEmailText.Equals(EmailText))
                {
                    throw new Exception("'Email' e 'Confirmar Email' estão diferentes, por gentileza conferir e tentar novamente.");
                }
                if (string.IsNullOrEmpty(TelefoneText))
                {
                    throw new Exception("Telefone inválido.");
                }

                var webApi = new APIAutenticacao();

                // Atualizar
                var cdAssociadoTitular = (dependente.cdGrauParentesco == 1) ? dependente.cdAssociadoTitular : 0;
                // The titular code is passed only when cdGrauParentesco is 1, and the dependent id
                // argument is then 0. Grau 1 with titular 123 sends id 0 and titular 123. Grau 2
                // sends dependente.id and titular 0. Grau 1 with titular 0 sends dependente.id and
                // 0.
                await webApi.atualizarContato(emailText, telefoneText, cdAssociadoTitular <= 0 ? dependente.id : 0, "", "", "", whatsappText, cdAssociadoTitular);


                var api = new APIEsqueciMinhaSenha();
                // The regex keeps only digits and commas, so "123.456.789-09" becomes
                // "12345678909".
                var result = await api.EsqueciSenha(Regex.Replace(dependente.cpf, "[^0-9,]", ""), false, true, dependente.id, dependente.cdAssociadoTitular);

                // The server's message is shown first, then PopToRootAsync leaves the whole
                // first-access flow.
                await pagina.DisplayAlert("", result.Message, "Ok");
                await pagina.Navigation.PopToRootAsync();
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Alerta", ex.Message, "OK");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }
        /// <summary>
        /// Returns a Task so the caller can await the prefill. It reads dependente.id, so the field
        /// must be set first.
        /// </summary>
        public async Task CarregaContatoDependente()
        {
            try
            {
                ExibirCaixaProcessamento();

                var apiContato = new APIContato();
                var retornoDadosContato = await apiContato.Contatos(dependente.id, 5);

                // An empty result leaves every contact and text property as it was.
                if (retornoDadosContato.Count > 0)
                {
                    // Sorting newest first by tusDtAtualizacao makes each FirstOrDefault below
                    // pick the most recent record of its kind.
                    var contatos = retornoDadosContato.OrderByDescending(x => x.tusDtAtualizacao)
                        .Select(x => new ContatoDep
                        {
                            Ativo = x.Ativo,
                            Codigo = x.Codigo,
                            CodigoSequencial = x.CodigoSequencial,
                            OrigemInformacao = x.OrigemInformacao,
                            sNmContato = x.NmContato,
                            Telefone = x.Telefone,
                            tteSequencial = x.tteSequencial
                        }).ToList();

                    // tteSequencial 1 goes to Telefone, 50 to Email, and 3 through 10 to Celular.
                    // A record with 2 matches none of them.
                    Telefone = contatos.Where(x => x.tteSequencial == 1).FirstOrDefault();
                    Email = contatos.Where(x => x.tteSequencial == 50).FirstOrDefault();
                    Celular = contatos.Where(x => x.tteSequencial > 2 && x.tteSequencial <= 10).FirstOrDefault();

                    // Celular wins over Telefone. With both, TelefoneText gets the Celular number.
                    // With only Telefone, it gets that number. With neither, it gets "".
                    TelefoneText = Telefone != null && Celular == null ? Telefone.Telefone
                        : Celular != null ? Celular.Telefone : "";

                    // The email address is read from the record's Telefone property, the same
                    // field that carries the numbers.
                    EmailText = Email != null ? Email.Telefone : "";
                }
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "Ok");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }

        }
    }
}
