/*
 * Backs the screen that shows and edits one dependant. CarregaDadosDependente fetches the
 * dependant and its contacts, fills the Dependente property and sets the Is* flags that the page
 * binds to, which decide which fields and sections may be edited. CarregaDadosEndereco fills the
 * address from a postal-code lookup. OnSelecionarTipo sets Tipo and one of IsFixo, IsCelular or
 * IsEmail from the user's choice. IncluirContato, DesativarContatoDependente and EditarDependente
 * send changes back through the APIs. Most methods show the busy box first, hide it in finally,
 * and report exceptions in an alert on pagina instead of rethrowing them.
 */
using IxvoZa.Associado.Apis;
using IxvoZa.Associado.Pages;
using IxvoZa.Core;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels
{
    public class EditarDependenteViewModel : PageViewModel
    {
        /// <summary>
        /// Backing store for Dependente. Methods that change address or contact fields write
        /// through this object and then reassign Dependente, so bindings receive a change
        /// notification even though the reference is the same.
        /// </summary>
        private Dependente dependente { get; set; }

        public Dependente Dependente
        { 
            get => dependente;
            set
            {
                dependente = value;
                OnPropertyChanged(nameof(Dependente));
            }
        }

        private bool isContatos { get; set; }

        public bool IsContatos
        {
            get => isContatos;
            set
            {
                isContatos = value;
                OnPropertyChanged(nameof(IsContatos));
            }
        }

        private bool isEndereco { get; set; }

        public bool IsEndereco
        {
            get => isEndereco;
            set
            {
                isEndereco = value;
                OnPropertyChanged(nameof(IsEndereco));
            }
        }

        private bool isNomeDependente { get; set; }

        public bool IsNomeDependente
        {
            get => isNomeDependente;
            set 
            { 
                isNomeDependente = value;
                OnPropertyChanged(nameof(IsNomeDependente));
            }
        }

        private bool isDataNascimento { get; set; }

        public bool IsDataNascimento
        {
            get => isDataNascimento;
            set
            {
                isDataNascimento = value;
                OnPropertyChanged(nameof(IsDataNascimento));
            }
        }

        private bool isNomeMae { get; set; }

        public bool IsNomeMae
        {
            get => isNomeMae;
            set
            {
                isNomeMae = value;
                OnPropertyChanged(nameof(IsNomeMae));
            }
        }

        /// <summary>
        /// Contact type code set by OnSelecionarTipo: 0 when cancelled, 1 for FIXO, 8 for CELULAR
        /// and 50 for E-MAIL.
        /// </summary>
        private short tipo;

        public short Tipo
        {
            get => tipo;

            set
            {
                tipo = value;
                OnPropertyChanged(nameof(Tipo));
            }

        }

        /// <summary>
        /// Cleared at the start of each load and not set to true anywhere in this class.
        /// </summary>
        private bool isComplemento { get; set; }

        public bool IsComplemento
        {
            get => isComplemento;
            set
            {
                isComplemento = value;
                OnPropertyChanged(nameof(IsComplemento));
            }
        }

        private bool isFixo { get; set; }

        public bool IsFixo
        {
            get => isFixo;
            set
            {
                isFixo = value;
                OnPropertyChanged(nameof(IsFixo));
            }
        }

        private bool isCelular { get; set; }

        public bool IsCelular
        {
            get => isCelular;
            set
            {
                isCelular = value;
                OnPropertyChanged(nameof(IsCelular));
            }
        }

        private bool isEmail { get; set; }

        public bool IsEmail
        {
            get => isEmail;
            set
            {
                isEmail = value;
                OnPropertyChanged(nameof(IsEmail));
            }
        }

        /// <summary>
        /// Bound command that opens the contact-add page for the dependant currently held in
        /// Dependente.
        /// </summary>
        public ICommand IncluirContatosUsuarioPag { get; set; }

        public EditarDependenteViewModel()
        {
            IncluirContatosUsuarioPag = new Command(OnIncluirContatosUsuarioPag);
        }

        /// <summary>
        /// Loads the full record for the given dependant and mutates the object passed in, which
        /// then becomes Dependente. A null or empty nome counts as no dependant: the user gets an
        /// alert and the app's main page is replaced by the home page, so the user leaves this
        /// screen. Otherwise the contacts are fetched, and the titular's address contacts and
        /// address fields are merged in. cpf, nome and nomeMae are then overwritten with the
        /// server's values.
        /// </summary>
        public async virtual void CarregaDadosDependente(Dependente dependente)
        {
            try
            {
                ExibirCaixaProcessamento();
                APIContato apiContato = new APIContato();
                APIDependente apiDependente = new APIDependente();

                // Sections start hidden on every load and are switched on further down only when
                // the loaded data supports them, so a reload never keeps a stale true.
                IsEndereco = false;
                IsContatos = false;
                IsComplemento = false;

                // modulo de configuração de alteração dos dados do proprio cadastro
                IsNomeMae = IxvoZa.Planos.Associado.BaseApp.configuracoes.ConfigApp.AlteraNomeMaeCadastroUsuario ? true : false;
                // These three flags come only from app configuration. They are the same whether
                // the dependant is the titular or anyone else.
                IsNomeDependente = IxvoZa.Planos.Associado.BaseApp.configuracoes.ConfigApp.AlteraNomeCadastroUsuario ? true : false;
                IsDataNascimento = IxvoZa.Planos.Associado.BaseApp.configuracoes.ConfigApp.AlteraDataNascimentoCadastroUsuario ? true : false;

                if (!string.IsNullOrEmpty(dependente.nome))
                {
                    // The two calls run one after the other. The contact list is always requested
                    // with second argument 5, and the titular gets a second request further down.
                    var contatosDep = await apiContato.Contatos(dependente.id, 5);
                    var dep = await apiDependente.BuscaDependente(dependente.id);

                    // ToUpper makes the comparison case-insensitive, so 'Titular' also matches. A
                    // null parentesco throws here and ends in the catch alert.
                    if (dependente.parentesco.ToUpper().Equals("TITULAR"))
                    {
                        //Se for titular, busca os contatos de endereço e os coloca na lista
                        contatosDep.AddRange(await apiContato.Contatos(dependente.id, 1));
                        // Address fields are copied only for the titular. Other dependants keep
                        // whatever address values the caller's object already had.
                        dependente.EndLogradouro = dep.EndLogradouro;
                        dependente.EndComplemento = dep.EndComplemento;
                        dependente.LogCep = dep.LogCep;
                        dependente.Uf = dep.Uf;
                        dependente.Cidade = dep.Cidade;
                        dependente.Bairro = dep.Bairro;
                        dependente.EndNumero = dep.EndNumero;
                    }

                    // Contacts are sorted newest first by tusDtCadastro and projected into
                    // ContatoDep, with the phone formatted for display. Sorting happens after the
                    // titular's extra contacts are appended, so those are interleaved by date with
                    // the rest.
                    List<ContatoDep> lsContatos = contatosDep.OrderByDescending(x => x.tusDtCadastro)
                                                             .Select(x => new ContatoDep()
                                                             {
                                                                 Ativo = x.Ativo,
                                                                 Codigo = x.Codigo,
                                                                 CodigoSequencial = x.CodigoSequencial,
                                                                 OrigemInformacao = x.OrigemInformacao,
                                                                 sNmContato = x.NmContato,
                                                                 Telefone = Utils.FormatarTelefone(x.Telefone)
                                                             }).ToList( );
                  

                    dependente.cpf = dep.cpf;
                    dependente.nome = dep.Nome;
                    dependente.nomeMae = dep.NomeDaMae;
                    dependente.Contatos = lsContatos;
                    // Assigning the property rather than the field raises PropertyChanged, so the
                    // page rebinds to the updated object.
                    Dependente = dependente;
                    // Address editing needs all three conditions: the logged-in user's
                    // codigoGrauParentesco is 1, the dependant shown is the titular, and
                    // configuration allows address changes.
                    if (BaseApp.usuarioLogado.codigoGrauParentesco == 1 && dependente.parentesco.ToUpper().Equals("TITULAR") && IxvoZa.Planos.Associado.BaseApp.configuracoes.ConfigApp.AlteraEnderecoCadastroUsuario)
                    {
                        IsEndereco = true;
                    }

                    // The contact list is shown only when at least one contact was returned.
                    if (dependente.Contatos.Count > 0)
                    {
                        IsContatos = true;
                    }
                }
                else
                {
                    // The alert is awaited before the main page is swapped, so the user sees the
                    // message on this screen first.
                    await pagina.DisplayAlert("", "Dependente nao encontrado.", "Ok");
                    // Configuration decides whether the app restarts in a master-detail shell or
                    // in a plain navigation page.
                    if (BaseApp.configuracoes.usarMasterPage)
                    {
                        Application.Current.MainPage = new PagMaster { Detail = new NavigationPage(new PagInicial()) };
                    }
                    else
                    {
                        Application.Current.MainPage = new NavigationPage(new PagPrincipal());
                    }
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

        /// <summary>
        /// Deactivates one contact and then reloads the current dependant, so the list no longer
        /// shows it. The reload is queued on the main thread, so it starts after this method's
        /// finally has hidden the busy box, and shows its own.
        /// </summary>
        public async void DesativarContatoDependente(ContatoDep contatoDep)
        {
            try
            {
                ExibirCaixaProcessamento();
                APIContato apiContato = new APIContato();                
                // Contacts are addressed by Codigo only. The dependant id is not sent with the
                // deactivation.
                await apiContato.DesativarContato(contatoDep.Codigo);                
                Device.BeginInvokeOnMainThread(() => CarregaDadosDependente(dependente));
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

        /// <summary>
        /// Looks up a postal code and copies the returned street, code, state, city and district
        /// into the current dependant. A null result clears those same five fields instead of
        /// keeping the old address, then warns that the code was not found. EndNumero and
        /// EndComplemento are left untouched in both cases.
        /// </summary>
        public async void CarregaDadosEndereco(string cep)
        {
            try
            {
                ExibirCaixaProcessamento();
                APICep apiCep = new APICep();
                var dadosCep = await apiCep.Cep(cep);
                if (dadosCep != null)
                {
                    dependente.EndLogradouro = dadosCep.Endereco;
                    dependente.LogCep = dadosCep.CepRua;
                    dependente.Uf = dadosCep.Uf;
                    dependente.Cidade = dadosCep.Municipio;
                    dependente.Bairro = dadosCep.Bairro;
                    Dependente = dependente;
                }
                else
                {
                    dependente.EndLogradouro = string.Empty;
                    dependente.LogCep = string.Empty;
                    dependente.Uf = string.Empty;
                    dependente.Cidade = string.Empty;
                    dependente.Bairro = string.Empty;
                    Dependente = dependente;
                    await pagina.DisplayAlert("Atenção", "CEP não encontrado.", "Ok");                    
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

        /// <summary>
        /// Sends a new contact. Only HTTP 200 counts as success and closes this page; any other
        /// status keeps the user here with a generic warning.
        /// </summary>
        public async void IncluirContato(ContatoCompleto contatoCompleto)
        {
            try
            {
                ExibirCaixaProcessamento();
                APIContato apiContato = new APIContato();
                var resposta = await apiContato.IncluirContato(contatoCompleto);
                if (resposta.status == System.Net.HttpStatusCode.OK)
                {
                    await pagina.DisplayAlert("", "Contato incluído com sucesso!", "OK");
                    // The page is popped after the success alert is closed, returning to the page
                    // that pushed it.
                    await pagina.Navigation.PopAsync();
                }
                else
                {
                    await pagina.DisplayAlert("Atenção", "Não é possível realizar a inclusão do contato. Se o problema persistir favor entrar em contato com a operadora!", "OK");
                }
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Atenção", ex.Message, "OK");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }

        /// <summary>
        /// Only navigates, so it does not show the busy box.
        /// </summary>
        public async void OnIncluirContatosUsuarioPag()
        {
            try
            {
                await pagina.Navigation.PushAsync(new IxvoZa.Planos.Associado.Pages.PagContatosUsuarioIncluir(Dependente));
            }
            catch (Exception ex)
            {

                await pagina.DisplayAlert("Atenção", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Asks for a contact type in an action sheet and returns the text for the type selector.
        /// All three type flags are cleared first, so at most one is true afterwards. A dismissed
        /// sheet returns null and is treated like Cancelar, giving '--Selecione--' and Tipo 0.
        /// Example: choosing CELULAR sets Tipo to 8 and IsCelular to true, and returns 'CELULAR'.
        /// </summary>
        public async Task<string> OnSelecionarTipo()
        {
            string descricao = "";
            try
            {
                ExibirCaixaProcessamento();

                string answer = await pagina.DisplayActionSheet("Por favor, Informe o tipo.", "Cancelar", null, new[] { "CELULAR", "FIXO", "E-MAIL" });

                short tipo = 0;
                IsFixo = false;
                IsCelular = false;
                IsEmail= false;

                answer = answer == null ? "Cancelar" : answer;

                if (answer.Equals("Cancelar"))
                {
                    descricao = "--Selecione--";
                    tipo = 0;
                }
                else if (answer.Equals("FIXO"))
                {
                    tipo = 1;
                    descricao = "FIXO";
                    IsFixo = true;
                }
                else if (answer.Equals("CELULAR"))
                {
                    tipo = 8;
                    descricao = "CELULAR";
                    IsCelular = true;
                }
                else if (answer.Equals("E-MAIL"))
                {
                    tipo = 50;
                    descricao = "E-MAIL";
                    IsEmail = true;
                }

                // Tipo is assigned once after the branch, so the page gets a single change
                // notification.
                Tipo = tipo;
            }
            catch (Exception ex)
            {

                // On the main thread the alert is awaited. Otherwise it is queued onto the main
                // thread and the method goes on to return without waiting for it.
                if (Xamarin.Essentials.MainThread.IsMainThread)
                {
                    await pagina.DisplayAlert("Erro", ex.Message, "OK");
                    return descricao;
                }
                else
                {
                    Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(async () => {
                        await pagina.DisplayAlert("Erro", ex.Message, "OK");
                        return;
                    });
                }
            }
            finally
            {
                OcultarCaixaProcessamento();
            }

            return descricao;
        }

        /// <summary>
        /// Saves the edited dependant. On HTTP 200 it rebuilds the navigation stack so the user
        /// lands on a freshly loaded dependants list.
        /// </summary>
        public async virtual Task EditarDependente(DependenteEditar editarDependente)
        {
           try
            {
                ExibirCaixaProcessamento();

                APIDependente apiDependente = new APIDependente();
                APIAutenticacao apiAutenticacao = new APIAutenticacao();

                var resposta = await apiDependente.EditarDependente(editarDependente);
                // Any status other than 200 keeps the user on the form with the entered data.
                if (resposta.status == System.Net.HttpStatusCode.OK)
                {
                    await pagina.DisplayAlert("Atenção", "Atualização realizada com sucesso!", "OK");

                    //atualizar a lista de dependentes ! 
                    pagina.Navigation.RemovePage(pagina.Navigation.NavigationStack[1]);
                    // For a stack of root, P1, P2 and this page, the two removals at index 1 leave
                    // root and this page. Pushing a new PagDependentes and removing index 1 again
                    // leaves root and the new list, so Back from the list goes to root. At least
                    // two pages must sit between root and this page.
                    pagina.Navigation.RemovePage(pagina.Navigation.NavigationStack[1]);
                    await pagina.Navigation.PushAsync(new PagDependentes(AcoesDependente.LISTA_NORMAL));
                    pagina.Navigation.RemovePage(pagina.Navigation.NavigationStack[1]);
                    
                }
                else
                {
                    await pagina.DisplayAlert("Atenção", "Não foi possível alterar o dependente. Se o problema persistir favor entrar em contato com a operadora!", "OK");
                }
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Atenção", ex.Message, "OK");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }
    }
}
