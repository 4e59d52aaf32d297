/*
 * Popup where the logged-in user reviews and updates their email and phone. Each constructor calls
 * inicializador, which creates the Atualizar command and queues CarregaContatoDependente to
 * prefill the fields. Loading and saving both first try to give BaseApp.usuarioLogado a dependent
 * code, taken from the first dependent that recuperarDependentes returns. Saving sends the contact
 * with that code and shows the server message. It then writes dataAtualizacao and
 * primeiroAcessoApp back to BaseApp.usuarioLogado and closes the popup. ContatoAtualizacao is a
 * separate plain holder of three strings.
 */
using Rg.Plugins.Popup.Services;
using IxvoZa.Associado.Apis;
using IxvoZa.Core;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels
{
    public class AtualizarContatoViewModel : PopupPageViewModel
    {
        /// <summary>
        /// These contact records are chosen by CarregaContatoDependente. Only EmailText and
        /// TelefoneText are sent by OnAtualizar.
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
        /// <summary>
        /// The mobile option starts checked and the landline option starts unchecked.
        /// </summary>
        bool isCheckedCelular = true;
        bool isCheckedTelefone;

        public string TelefoneText
        {
            get => telefoneText;
            set
            {
                telefoneText = value;
                OnPropertyChanged("TelefoneText");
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

        public bool IsCheckedCelular
        {
            get => isCheckedCelular;
            set
            {
                isCheckedCelular = value;
                OnPropertyChanged("IsCheckedCelular");
            }
        }

        public bool IsCheckedTelefone
        {
            get => isCheckedTelefone;
            set
            {
                isCheckedTelefone = value;
                OnPropertyChanged("IsCheckedTelefone");
            }
        }


        /// <summary>
        /// Virtual, so a subclass can replace both the command setup and the queued prefill.
        /// </summary>
        public virtual void inicializador()
        {
            Atualizar = new Command(OnAtualizar);

            // Loading is queued on the main thread, so property changes and the processing box are
            // raised on the UI thread, once the constructor has returned.
            Device.BeginInvokeOnMainThread(async () => await CarregaContatoDependente());
        }



        public AtualizarContatoViewModel() : base()
        {
            inicializador();
        }

        public AtualizarContatoViewModel(Rg.Plugins.Popup.Pages.PopupPage pagina) : base(pagina)
        {
            inicializador();
        }

        public ICommand Atualizar { set; get; }
        public ICommand TipoSelecionado { set; get; }

        /// <summary>
        /// Only emptiness is checked here. TelefoneText may hold either a mobile or a landline
        /// number, as the error message states.
        /// </summary>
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

                if (string.IsNullOrEmpty(TelefoneText))
                {
                    throw new Exception("Celular ou fixo inválido.");
                }

                var webApi = new APIAutenticacao();

                /*Código necessário para manter o requisito que uma vez que o usuário já tenha sido logado em seu cadastro por outro app, 
                 deve ser lembrado (pela linha de código) o código do dependente atualizado e não de um titular.*/
                if (BaseApp.usuarioLogado.codigoDependente == null || BaseApp.usuarioLogado.codigoDependente <= 0)
                {
                    // This lookup runs when codigoDependente is null or at most 0. The load method
                    // only checks null or 0, so a negative code is treated differently in the two
                    // paths.
                    var apiAutenticacao = new APIAutenticacao();
                    var dependentesTitular = await apiAutenticacao.recuperarDependentes();
                    Usuario novoUsuario = BaseApp.usuarioLogado;

                    if (dependentesTitular != null && dependentesTitular.Count > 0)
                    {
                        var primeiroDependente = dependentesTitular.FirstOrDefault();
                        // BaseApp.usuarioLogado is reassigned only when the first dependent's id
                        // is positive.
                        novoUsuario.codigoDependente = primeiroDependente.id > 0 ? primeiroDependente.id : 0;

                        if (novoUsuario.codigoDependente > 0)
                        {
                            BaseApp.usuarioLogado = novoUsuario;
                        }
                    }
                }
                //fim da correção

                // Atualizar
                var msg = await webApi.atualizarContato(EmailText, TelefoneText, (int)BaseApp.usuarioLogado.codigoDependente, "", "", "", "", 0);


               

                // msg comes from atualizarContato. If codigoDependente was still null, the (int)
                // cast throws before the call, and the catch shows it as an alert.
                await pagina.DisplayAlert("", msg, "OK");

                /*Código necessário para manter o requisito que uma vez que o usuário já tenha sido logado em seu cadastro por outro app, 
                 deve ser lembrado (pela linha de código) a data de atualização dos dados.*/
                Usuario usuarioAtualizado = BaseApp.usuarioLogado;
                // DateTime.Today.ToString() formats today's date at midnight in the current
                // culture. Clearing primeiroAcessoApp marks the user's data as updated.
                usuarioAtualizado.dataAtualizacao = DateTime.Today.ToString();
                usuarioAtualizado.primeiroAcessoApp = false;
                BaseApp.usuarioLogado = usuarioAtualizado;
                //fim da correção

                await PopupNavigation.Instance.PopAsync(true);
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
        /// Virtual and returns a Task. If codigoDependente is still null after the lookup, .Value
        /// throws and the catch shows it as an "Erro" alert.
        /// </summary>
        public virtual async Task CarregaContatoDependente()
        {
            try
            {
                ExibirCaixaProcessamento();

                var apiContato = new APIContato();

                /*Código necessário para manter o requisito que uma vez que o usuário já tenha sido logado em seu cadastro por outro app, 
                 deve ser lembrado (pela linha de código) o código do dependente atualizado e não de um titular.*/

                if (BaseApp.usuarioLogado.codigoDependente == null || BaseApp.usuarioLogado.codigoDependente == 0)
                {
                    var apiAutenticacao = new APIAutenticacao();
                    var dependentesTitular = await apiAutenticacao.recuperarDependentes();
                    Usuario novoUsuario = BaseApp.usuarioLogado;

                    if (dependentesTitular != null && dependentesTitular.Count > 0)
                    {
                        var primeiroDependente = dependentesTitular.FirstOrDefault();

                        // Only a positive id is stored. Otherwise codigoDependente keeps its
                        // previous value.
                        if (primeiroDependente.id > 0)
                        {
                            novoUsuario.codigoDependente = primeiroDependente.id;
                            BaseApp.usuarioLogado = novoUsuario;
                        }
                    }
                }
                //fim da correção

                var retornoDadosContato = await apiContato.Contatos(BaseApp.usuarioLogado.codigoDependente.Value, 5);


                // An empty result leaves every contact and text property unchanged.
                if (retornoDadosContato.Count > 0)
                {
                    // Sorting newest first makes each FirstOrDefault below pick the most recent
                    // record of its kind.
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
                    // A record with 2 matches none.
                    Telefone = contatos.Where(x => x.tteSequencial == 1).FirstOrDefault();
                    Email = contatos.Where(x => x.tteSequencial == 50).FirstOrDefault();
                    Celular = contatos.Where(x => x.tteSequencial > 2 && x.tteSequencial <= 10).FirstOrDefault();

                    // A Celular number is preferred. Telefone is used only when no Celular exists,
                    // and "" when neither does. The email address is read from the record's
                    // Telefone field.
                    TelefoneText = Telefone != null && Celular == null ? Telefone.Telefone
                        : Celular != null ? Celular.Telefone : "";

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

    /// <summary>
    /// Plain data holder with three string properties and no logic.
    /// </summary>
    public class ContatoAtualizacao
    {
        public string Telefone { get; set; }
        public string Email { get; set; }
        public string Celular { get; set; }
    }
}
