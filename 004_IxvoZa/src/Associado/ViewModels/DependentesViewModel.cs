/*
 * Loads the logged-in member's dependents, masks personal fields when the app configuration asks
 * for it, and then either lists them or replaces the current page with the single page the chosen
 * action leads to. Acao selects which of five flows OnCarregarItens takes, and pull-to-refresh
 * reloads the same masked list. A second group of methods drives a new-dependent form: each one
 * opens an action sheet, stores the pick in an observable collection and returns its text.
 * OnSelecionarCidades needs Uf to have been filled by OnSelecionarUF first. OnIncluirDependente
 * submits the form and, on success, rebuilds the navigation stack.
 */
using IxvoZa.Associado.Apis;
using IxvoZa.Associado.Pages;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using IxvoZa.Planos.Associado.Pages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels
{
    /// <summary>
    /// Every method works through pagina, the page handed to the base constructor, for navigation
    /// and dialogs. Long-running work is wrapped in the base class's ExibirCaixaProcessamento and
    /// OcultarCaixaProcessamento pair.
    /// </summary>
    public class DependentesViewModel : PageViewModel
    {
        /// <summary>
        /// OnCarregarItens reads this only when the command runs, so it must be set before
        /// CarregarItens executes.
        /// </summary>
        AcoesDependente acao;
        ObservableCollection<Dependente> itens;
        ObservableCollection<Plano> plano;
        /// <summary>
        /// After OnSelecionarSexo this holds exactly one value: true for MASCULINO, and false for
        /// FEMININO or a cancelled pick.
        /// </summary>
        ObservableCollection<bool> sexo;
        ObservableCollection<GrauParentesco> parentesco;
        ObservableCollection<Uf> uf;
        ObservableCollection<Cidade> cidade;
        /// <summary>
        /// The command never sets this field directly; it is set through AtualizandoItens so that
        /// the change notification fires.
        /// </summary>
        bool atualizandoItens;

        #region ACESSORS
        /// <summary>
        /// Each property below raises OnPropertyChanged with its own name, so a bound view
        /// refreshes when the whole value is replaced. The methods always assign new collections
        /// rather than editing the existing ones.
        /// </summary>
        public AcoesDependente Acao
        { 
            get => acao;
            set
            {
                acao = value;
                OnPropertyChanged("Acao");
            } 
        }
        
        public ObservableCollection<Dependente> Itens
        { 
            get => itens; 
            set
            {
                itens = value;
                OnPropertyChanged("Itens");
            } 
        }

        public ObservableCollection<Plano> Plano
        { 
            get => plano; 
            set
            {
                plano = value;
                OnPropertyChanged("Plano");
            } 
        }

        public ObservableCollection<bool> Sexo
        { 
            get => sexo; 
            set
            {
                sexo = value;
                OnPropertyChanged("Sexo");
            }  
        }

        public ObservableCollection<GrauParentesco> Parentesco
        { 
            get => parentesco; 
            set
            {
                parentesco = value;
                OnPropertyChanged("Parentesco");
            }
        }

        public ObservableCollection<Uf> Uf
        { 
            get => uf; 
            set
            {
                uf = value;
                OnPropertyChanged("Uf");
            }
        }

        public ObservableCollection<Cidade> Cidade
        {
            get => cidade;
            set
            {
                cidade = value;
                OnPropertyChanged("Cidade");
            }
        }

        public bool AtualizandoItens
        {
            get => atualizandoItens;
            set
            {
                atualizandoItens = value;
                OnPropertyChanged("AtualizandoItens");
            }
        }

        /// <summary>
        /// The commands are created in inicializador, so they are null until a constructor has run.
        /// </summary>
        public ICommand CarregarItens { get; set; }
        public ICommand AtualizarItens { get; set; }

        public ICommand IncluirDependentePag { get; set; }

        /// <summary>
        /// This is a typed Command, so the view must pass an IncluirDependente object as the
        /// command parameter.
        /// </summary>
        public ICommand IncluirDependente { get; set; }

        #endregion

        #region CONSTRUTOR
        /// <summary>
        /// This is virtual and both constructors call it, so an override runs before a derived
        /// class's own constructor body.
        /// </summary>
        public virtual void inicializador()
        {
            CarregarItens = new Command(OnCarregarItens);
            AtualizarItens = new Command(OnAtualizarItens);
            IncluirDependentePag = new Command(OnIncluirDependentePag);
            IncluirDependente = new Command<IncluirDependente>(OnIncluirDependente);
        }
        public DependentesViewModel()
        {
            inicializador();
        }

        /// <summary>
        /// Use this overload when the view model has to navigate or show dialogs; without it,
        /// pagina is not supplied here.
        /// </summary>
        public DependentesViewModel(ContentPage pagina) : base(pagina)
        {
            inicializador();
        }
        #endregion

        #region METODOS PUBLICOS

        /// <summary>
        /// This is async void, so callers cannot await it. Every failure is handled inside the
        /// method. Each branch either fills Itens or swaps this page for a destination page,
        /// depending on who is logged in and how many dependents come back.
        /// </summary>
        public virtual async void OnCarregarItens()
        {
            try
            {
                // The finally block hides the box again, whether the load succeeds or fails.
                ExibirCaixaProcessamento();

                if (Acao == AcoesDependente.CARTAO_VIRTUAL)
                {
                    // The responsible-party check runs before the dependent list is fetched, so a
                    // user who takes the direct path never triggers that request.
                    APICarteira cart = new APICarteira();
                    var isResponsavel = await cart.IsResponsavel();
                    // Both conditions must hold to skip the list: the user's grau is not 1 and the
                    // user is not a responsible party.
                    if ((int)BaseApp.usuarioLogado.codigoGrauParentesco != 1 && !isResponsavel)
                    {

                        // InsertPageBefore followed by PopAsync(false) replaces this page without
                        // animation, so Back returns to the page that opened the list, not to the
                        // list.
                        PagCarteira pagCartVirtual = new PagCarteira((int)BaseApp.usuarioLogado.codigoDependente);
                        pagina.Navigation.InsertPageBefore(pagCartVirtual, pagina);
                        await pagina.Navigation.PopAsync(false);

                    }
                    else
                    {
                        APIAutenticacao api = new APIAutenticacao();
                        // Masking edits the fetched objects in place before they are bound, so the
                        // unmasked values never reach Itens.
                        List<Dependente> dependentes = await api.recuperarDependentes(); ;
                        // The two spellings of each field are masked together, so neither one
                        // keeps the raw value. Names and the mother's name use mode 1 and the CPF
                        // uses mode 2.
                        if (BaseApp.configuracoes.ConfigApp.MascaraNomeBeneficiarioAppAssociado)
                            dependentes.ForEach(item =>
                            {
                                item.nome = BaseApp.LGPDMascaraDado(item.nome, 1);
                                item.Nome = BaseApp.LGPDMascaraDado(item.Nome, 1);
                            });
                        if (BaseApp.configuracoes.ConfigApp.MascaraCpfBeneficiarioAppAssociado)
                            dependentes.ForEach(item =>
                            {
                                item.cpf = BaseApp.LGPDMascaraDado(item.cpf, 2);
                            });
                        if (BaseApp.configuracoes.ConfigApp.MascaraNomeMaeBeneficiarioAppAssociado)
                            dependentes.ForEach(item =>
                            {
                                item.NomeDaMae = BaseApp.LGPDMascaraDado(item.NomeDaMae, 1);
                                item.nomeMae = BaseApp.LGPDMascaraDado(item.nomeMae, 1);
                            });
                        // With no dependents, the card opens for the logged-in user's own
                        // codigoDependente.
                        if (dependentes.Count.Equals(0))
                        {
                            PagCarteira cartVirtual = new PagCarteira((int)BaseApp.usuarioLogado.codigoDependente);
                            pagina.Navigation.InsertPageBefore(cartVirtual, pagina);
                            await pagina.Navigation.PopAsync(false);
                        }
                        else if (dependentes.Count.Equals(1))
                        {
                            // With exactly one dependent, the list is skipped and that dependent's
                            // id is used. For two or more, the list is shown and the user picks.
                            PagCarteira pagCartVirtual = new PagCarteira(dependentes[0].id);
                            pagina.Navigation.InsertPageBefore(pagCartVirtual, pagina);
                            await pagina.Navigation.PopAsync(false);
                        }
                        else
                        {
                            Itens = new ObservableCollection<Dependente>(dependentes);
                        }
                    }
                }
                else if (acao == AcoesDependente.LISTA_NORMAL)
                {
                    // The plain list always shows every dependent, whatever the count, and never
                    // navigates away.
                    APIAutenticacao api = new APIAutenticacao();
                    List<Dependente> dependentes = await api.recuperarDependentes(); ;
                    if (BaseApp.configuracoes.ConfigApp.MascaraNomeBeneficiarioAppAssociado)
                        dependentes.ForEach(item =>
                        {
                            item.nome = BaseApp.LGPDMascaraDado(item.nome, 1);
                            item.Nome = BaseApp.LGPDMascaraDado(item.Nome, 1);
                        });
                    if (BaseApp.configuracoes.ConfigApp.MascaraCpfBeneficiarioAppAssociado)
                        dependentes.ForEach(item =>
                        {
                            item.cpf = BaseApp.LGPDMascaraDado(item.cpf, 2);
                        });
                    if (BaseApp.configuracoes.ConfigApp.MascaraNomeMaeBeneficiarioAppAssociado)
                        dependentes.ForEach(item =>
                        {
                            item.NomeDaMae = BaseApp.LGPDMascaraDado(item.NomeDaMae, 1);
                            item.nomeMae = BaseApp.LGPDMascaraDado(item.nomeMae, 1);
                        });
                    Itens = new ObservableCollection<Dependente>(dependentes);
                }
                else if (Acao == AcoesDependente.TOKEN_ATENDIMENTO)
                {
                    // Token flow follows the card flow exactly, with PagTokenAtendimento as the
                    // destination.
                    APICarteira cart = new APICarteira();
                    var isResponsavel = await cart.IsResponsavel();
                    if ((int)BaseApp.usuarioLogado.codigoGrauParentesco != 1 && !isResponsavel)
                    {

                        PagTokenAtendimento pagToken = new PagTokenAtendimento((int)BaseApp.usuarioLogado.codigoDependente);
                        pagina.Navigation.InsertPageBefore(pagToken, pagina);
                        await pagina.Navigation.PopAsync(false);

                    }
                    else
                    {
                        APIAutenticacao api = new APIAutenticacao();
                        List<Dependente> dependentes = await api.recuperarDependentes(); ;
                        if (BaseApp.configuracoes.ConfigApp.MascaraNomeBeneficiarioAppAssociado)
                            dependentes.ForEach(item =>
                            {
                                item.nome = BaseApp.LGPDMascaraDado(item.nome, 1);
                                item.Nome = BaseApp.LGPDMascaraDado(item.Nome, 1);
                            });
                        if (BaseApp.configuracoes.ConfigApp.MascaraCpfBeneficiarioAppAssociado)
                            dependentes.ForEach(item =>
                            {
                                item.cpf = BaseApp.LGPDMascaraDado(item.cpf, 2);
                            });
                        if (BaseApp.configuracoes.ConfigApp.MascaraNomeMaeBeneficiarioAppAssociado)
                            dependentes.ForEach(item =>
                            {
                                item.NomeDaMae = BaseApp.LGPDMascaraDado(item.NomeDaMae, 1);
                                item.nomeMae = BaseApp.LGPDMascaraDado(item.nomeMae, 1);
                            });
                        // The zero, one and many cases match the card branch: the user's own code,
                        // the single dependent's id, or the list.
                        if (dependentes.Count.Equals(0))
                        {

                            PagTokenAtendimento pagToken = new PagTokenAtendimento((int)BaseApp.usuarioLogado.codigoDependente);
                            pagina.Navigation.InsertPageBefore(pagToken, pagina);
                            await pagina.Navigation.PopAsync(false);
                        }
                        else if (dependentes.Count.Equals(1))
                        {
                            PagTokenAtendimento pagToken = new PagTokenAtendimento(dependentes[0].id);
                            pagina.Navigation.InsertPageBefore(pagToken, pagina);
                            await pagina.Navigation.PopAsync(false);
                        }
                        else
                        {
                            Itens = new ObservableCollection<Dependente>(dependentes);
                        }
                    }
                }
                else if (Acao == AcoesDependente.COBERTURA)
                {
                    // Coverage skips the responsible-party check and passes the whole Dependente
                    // object, not just its id.
                    APIAutenticacao api = new APIAutenticacao();
                    List<Dependente> dependentes = await api.recuperarDependentes(); ;
                    if (BaseApp.configuracoes.ConfigApp.MascaraNomeBeneficiarioAppAssociado)
                        dependentes.ForEach(item =>
                        {
                            item.nome = BaseApp.LGPDMascaraDado(item.nome, 1);
                            item.Nome = BaseApp.LGPDMascaraDado(item.Nome, 1);
                        });
                    if (BaseApp.configuracoes.ConfigApp.MascaraCpfBeneficiarioAppAssociado)
                        dependentes.ForEach(item =>
                        {
                            item.cpf = BaseApp.LGPDMascaraDado(item.cpf, 2);
                        });
                    if (BaseApp.configuracoes.ConfigApp.MascaraNomeMaeBeneficiarioAppAssociado)
                        dependentes.ForEach(item =>
                        {
                            item.NomeDaMae = BaseApp.LGPDMascaraDado(item.NomeDaMae, 1);
                            item.nomeMae = BaseApp.LGPDMascaraDado(item.nomeMae, 1);
                        });
                    // Only a count of one jumps straight to PagCobertura. Zero dependents leaves
                    // an empty list on screen.
                    if (dependentes.Count.Equals(1))
                    {
                        PagCobertura pagCobertura = new PagCobertura(dependentes[0]);
                        pagina.Navigation.InsertPageBefore(pagCobertura, pagina);
                        await pagina.Navigation.PopAsync(false);
                    }
                    else
                    {
                        Itens = new ObservableCollection<Dependente>(dependentes);
                    }
                    
                }
                else if (Acao == AcoesDependente.FICHA_CLINICA)
                {
                    APICarteira cart = new APICarteira();
                    var isResponsavel = await cart.IsResponsavel();
                    // A user who is not grau 1 and not a responsible party goes straight to
                    // their own clinical record.
                    if ((int)BaseApp.usuarioLogado.codigoGrauParentesco != 1 && !isResponsavel)
                    {

                        PagFichaClinica pag = new PagFichaClinica((int)BaseApp.usuarioLogado.codigoDependente);
                        pagina.Navigation.InsertPageBefore(pag, pagina);
                        await pagina.Navigation.PopAsync(false);

                    }
                    else
                    {
                        APIAutenticacao api = new APIAutenticacao();
                        List<Dependente> dependentes = await api.recuperarDependentes(); ;
                        if (BaseApp.configuracoes.ConfigApp.MascaraNomeBeneficiarioAppAssociado)
                            dependentes.ForEach(item =>
                            {
                                item.nome = BaseApp.LGPDMascaraDado(item.nome, 1);
                                item.Nome = BaseApp.LGPDMascaraDado(item.Nome, 1);
                            });
                        if (BaseApp.configuracoes.ConfigApp.MascaraCpfBeneficiarioAppAssociado)
                            dependentes.ForEach(item =>
                            {
                                item.cpf = BaseApp.LGPDMascaraDado(item.cpf, 2);
                            });
                        if (BaseApp.configuracoes.ConfigApp.MascaraNomeMaeBeneficiarioAppAssociado)
                            dependentes.ForEach(item =>
                            {
                                item.NomeDaMae = BaseApp.LGPDMascaraDado(item.NomeDaMae, 1);
                                item.nomeMae = BaseApp.LGPDMascaraDado(item.nomeMae, 1);
                            });
                        if (dependentes.Count.Equals(0))
                        {
                            // Unlike the other flows, an empty list opens the clinical record with
                            // no dependent code at all.
                            PagFichaClinica pag = new PagFichaClinica();
                            pagina.Navigation.InsertPageBefore(pag, pagina);
                            await pagina.Navigation.PopAsync(false);
                        }
                        else if (dependentes.Count.Equals(1))
                        {
                            PagFichaClinica pag = new PagFichaClinica(dependentes[0].id);
                            pagina.Navigation.InsertPageBefore(pag, pagina);
                            await pagina.Navigation.PopAsync(false);
                        }
                        else
                        {
                            Itens = new ObservableCollection<Dependente>(dependentes); ;
                        }
                    }

                }
            }
            catch (Exception e)
            {
                // After showing the error, the page is popped, so a failed load returns the user
                // to where they came from.
                await pagina.DisplayAlert("Erro", e.Message, "OK");
                await pagina.Navigation.PopAsync();
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }
        /// <summary>
        /// Pull-to-refresh reloads the list with the same masking that OnCarregarItens applies. It
        /// ignores Acao and only rebuilds the list.
        /// </summary>
        public async void OnAtualizarItens()
        {
            try
            {
                // This is raised before the request and cleared in finally, so the refresh
                // indicator stops even when the request fails.
                AtualizandoItens = true;

                APIAutenticacao api = new APIAutenticacao();
                List<Dependente> dependentes = await api.recuperarDependentes(); ;
                if (BaseApp.configuracoes.ConfigApp.MascaraNomeBeneficiarioAppAssociado)
                    dependentes.ForEach(item =>
                    {
                        item.nome = BaseApp.LGPDMascaraDado(item.nome, 1);
                        item.Nome = BaseApp.LGPDMascaraDado(item.Nome, 1);
                    });
                if (BaseApp.configuracoes.ConfigApp.MascaraCpfBeneficiarioAppAssociado)
                    dependentes.ForEach(item =>
                    {
                        item.cpf = BaseApp.LGPDMascaraDado(item.cpf, 2);
                    });
                if (BaseApp.configuracoes.ConfigApp.MascaraNomeMaeBeneficiarioAppAssociado)
                    dependentes.ForEach(item =>
                    {
                        item.NomeDaMae = BaseApp.LGPDMascaraDado(item.NomeDaMae, 1);
                        item.nomeMae = BaseApp.LGPDMascaraDado(item.nomeMae, 1);
                    });

                // The list is replaced even if the result is empty, and no navigation happens
                // here.
                Itens = new ObservableCollection<Dependente>(dependentes);

            }
            catch (Exception e)
            {
                await pagina.DisplayAlert("Erro", e.Message, "OK");
            }
            finally
            {
                AtualizandoItens = false;
            }
        }

        

        /// <summary>
        /// This only opens the form page. Submitting the form runs through IncluirDependente.
        /// </summary>
        public virtual async void OnIncluirDependentePag()
        {
            try
            {
                await pagina.Navigation.PushAsync(new PagIncluirDependente());
            }
            catch (Exception e)
            {
                await pagina.DisplayAlert("Atenção", e.Message, "OK");
            }
        }

        /// <summary>
        /// Also async void. Any exception thrown by the API call or by navigation is shown as an
        /// "Atenção" alert.
        /// </summary>
        public async void OnIncluirDependente(IncluirDependente incluirDependente)
        {
            try
            {
                ExibirCaixaProcessamento();

                var result = await new APIDependente().IncluirDependente(incluirDependente);
                // Only a 200 status counts as success. Any other status gets the same generic
                // message, whatever the server returned.
                if (result.status.Equals(HttpStatusCode.OK))
                {
                    await pagina.DisplayAlert("", BaseApp.configuracoes.Mensagem.InclusaoDependente, "OK");
                    
                    // The stack is copied first, so the loop below walks a separate list rather
                    // than the stack it is changing.
                    var pages = new List<Page>();
                    foreach (var page in pagina.Navigation.NavigationStack)
                    {
                        pages.Add(page);
                    }

                    // Each copied page is removed in turn. When the loop reaches the current page,
                    // a new PagInicial is inserted just in front of it before it goes, so this
                    // page is replaced by PagInicial.
                    foreach (var page in pages)
                    {
                        if (pagina == page)
                            pagina.Navigation.InsertPageBefore(new PagInicial(), pagina);
                        pagina.Navigation.RemovePage(page);
                    }
                    // PagUsuarios is pushed on top of the rebuilt stack and becomes the visible
                    // page.
                    await pagina.Navigation.PushAsync(new PagUsuarios());
                }
                else
                    await pagina.DisplayAlert("Atenção", "Não é possível realizar a inclusão do dependente. Se o problema persistir favor entrar em contato com a operadora!", "OK");
            }
            catch (Exception e)
            {
                await pagina.DisplayAlert("Atenção", e.Message, "OK");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }

        /// <summary>
        /// Fills Plano from the dependent records instead of calling a plans endpoint.
        /// </summary>
        public async void OnSelecionarPlano()
        {
            try
            {
                ExibirCaixaProcessamento();

                APIAutenticacao apiAutenticacao = new APIAutenticacao();
                // Only records whose parentesco is "TITULAR" in any letter case are kept. Each one
                // becomes a Plano built from its idPlano and plano fields. If two holders exist,
                // Plano gets two entries.
                var plan = (await apiAutenticacao.recuperarDependentes()).Where(x => x.parentesco.ToUpper().Equals("TITULAR")).Select(sel => new Plano()
                {
                    Id = sel.idPlano,
                    Nome = sel.plano
                }).ToList();

                Plano = new ObservableCollection<Plano>(plan);
            }
            catch (Exception e)
            {
                // The alert is shown directly on the main thread, or marshalled to it when the
                // continuation resumes elsewhere, because dialogs must be raised from the UI
                // thread.
                if (MainThread.IsMainThread)
                    await pagina.DisplayAlert("Erro", e.Message, "OK");
                else
                    MainThread.BeginInvokeOnMainThread(async () =>
                        await pagina.DisplayAlert("Erro", e.Message, "OK"));
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }

        public async Task<string> OnSelecionarGrauParentesco()
        {
            try
            {
                ExibirCaixaProcessamento();

                var apiGrauParentesco = new Planos.Associado.Apis.APIGrauParentesco();
                var parentescos = await apiGrauParentesco.Parentescos();
                // The grau with Id 1 is never offered as a choice for a new dependent.
                var descricoes = parentescos.Where(f => f.Id != 1).Select(f => f.Descricao).ToArray();
                var nomeParentesco = "";

                nomeParentesco = await pagina.DisplayActionSheet("Por favor, Informe o grau parentesco.", "Cancelar", null, descricoes);
                // A dismissed sheet returns null, which is treated the same as pressing Cancelar.
                nomeParentesco = nomeParentesco == null ? "Cancelar" : nomeParentesco;

                if (nomeParentesco.Equals("Cancelar"))
                {
                    Parentesco = null;
                    // Returning here still runs the finally block, so the processing box is hidden
                    // on cancel as well.
                    return "";
                }

                // Descriptions are matched exactly. If two graus share a description, both are
                // kept and the first one's text is returned.
                Parentesco = new ObservableCollection<GrauParentesco>(parentescos.Where(f => f.Descricao.Equals(nomeParentesco)).ToList());
            }
            catch (Exception e)
            {
                if (MainThread.IsMainThread)
                    await pagina.DisplayAlert("Erro", e.Message, "OK");
                else
                    MainThread.BeginInvokeOnMainThread(async () =>
                        await pagina.DisplayAlert("Erro", e.Message, "OK"));
            }
            finally
            {
                OcultarCaixaProcessamento();
            }

            // After a failed load, Parentesco may be null or hold an earlier pick; null gives "",
            // as a cancelled pick does.
            return Parentesco?.FirstOrDefault()?.Descricao ?? "";
        }

        public async Task<string> OnSelecionarUF()
        {
            try
            {
                ExibirCaixaProcessamento();

                var apiUf = new APIUf();
                // The sheet lists every UF sigla the API returns, in the order returned.
                var ufs = await apiUf.Ufs();
                var siglas = ufs.Select(f => f.sigla).ToArray();
                var sigla = "";

                sigla = await pagina.DisplayActionSheet("Por favor, Informe a UF.", "Cancelar", null, siglas);
                sigla = sigla == null ? "Cancelar" : sigla;

                if (sigla.Equals("Cancelar"))
                {
                    Uf = null;
                    return "";
                }

                // As with the other pickers, a cancelled pick sets Uf to null. OnSelecionarCidades
                // depends on that field.
                Uf = new ObservableCollection<Uf>(ufs.Where(u => u.sigla.Equals(sigla)).ToList());
            }
            catch (Exception e)
            {
                if (MainThread.IsMainThread)
                    await pagina.DisplayAlert("Erro", e.Message, "OK");
                else
                    MainThread.BeginInvokeOnMainThread(async () =>
                        await pagina.DisplayAlert("Erro", e.Message, "OK"));
            }
            finally
            {
                OcultarCaixaProcessamento();
            }

            // The sigla is upper-cased only in the return value. The stored Uf entry keeps its
            // original case.
            return Uf?.FirstOrDefault()?.sigla.ToUpper() ?? "";
        }

        public async Task<string> OnSelecionarCidades()
        {
            try
            {
                ExibirCaixaProcessamento();

                var apiCidades = new APICidade();
                // This relies on OnSelecionarUF having run. If Uf is null, this line throws, the
                // catch shows the message, and the method returns the earlier Cidade name or "".
                var cidades = await apiCidades.Cidades(Uf.FirstOrDefault(), 0);
                var nomeCidades = cidades.Select(c => c.Nome).ToArray();
                var nome = "";

                nome = await pagina.DisplayActionSheet("Por favor, Informe a naturalidade.", "Cancelar", null, nomeCidades);
                nome = nome == null ? "Cancelar" : nome;

                if (nome.Equals("Cancelar"))
                {
                    Cidade = null;
                    return "";
                }

                // Cities are matched by exact name, so the returned Nome is the one the user
                // tapped.
                Cidade = new ObservableCollection<Cidade>(cidades.Where(c => c.Nome.Equals(nome)).ToList());
            }
            catch (Exception e)
            {
                if (MainThread.IsMainThread)
                    await pagina.DisplayAlert("Erro", e.Message, "OK");
                else
                    MainThread.BeginInvokeOnMainThread(async () =>
                        await pagina.DisplayAlert("Erro", e.Message, "OK"));
            }
            finally
            {
                OcultarCaixaProcessamento();
            }

            // On cancel or error, the caller gets "" rather than null, so it can compare the
            // result without a null check.
            return Cidade?.FirstOrDefault()?.Nome ?? "";
        }

        public async Task<string> OnSelecionarSexo()
        {
            var descricao = "";

            try
            {
                ExibirCaixaProcessamento();
                
                // The processing box is shown while the sheet is open, even though no request is
                // made.
                var sex = await pagina.DisplayActionSheet("Por favor, Informe o sexo.", "Cancelar", null, new string[] { "FEMININO", "MASCULINO" });
                // The starting value is [false], so Sexo is never left empty once this method
                // completes normally.
                var sexoList = new List<bool>() { false };
                sex = sex == null ? "Cancelar" : sex;

                // A cancel stores false, just like FEMININO, so callers must look at the returned
                // text to tell the two apart. For example, a cancel returns "--Selecione--" while
                // FEMININO returns "FEMININO".
                if (sex.Equals("Cancelar"))
                {
                    descricao = "--Selecione--";
                    sexoList = new List<bool>() { false };
                }
                else if (sex.Equals("MASCULINO"))
                {
                    // Only MASCULINO maps to true. Any other non-cancel answer falls through to
                    // FEMININO.
                    sexoList = new List<bool>() { true };
                    descricao = "MASCULINO";
                }
                else
                {
                    sexoList = new List<bool>() { false };
                    descricao = "FEMININO";
                }
                Sexo = new ObservableCollection<bool>(sexoList);
            }
            catch (Exception e)
            {
                if (MainThread.IsMainThread)
                    await pagina.DisplayAlert("Erro", e.Message, "OK");
                else
                    MainThread.BeginInvokeOnMainThread(async () =>
                        await pagina.DisplayAlert("Erro", e.Message, "OK"));
            }
            finally
            {
                OcultarCaixaProcessamento();
            }

            // If the dialog throws, descricao is still "", so the caller gets an empty string and
            // Sexo keeps its earlier value.
            return descricao;
        }
        #endregion
    }
}
