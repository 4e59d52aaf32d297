/*
 * Loads a clinical record, splits it into pending and performed procedures and decides which of
 * the two lists the page shows. atualizarFichaClinica checks the app configuration, then calls
 * recuperarFichaClinica with the mode properties set on the instance. Those modes are: an
 * evaluation mode that keeps only performed items from one date, a performed-only mode, and a
 * normal mode that either asks the user through the filter action sheet or follows the
 * configuration flags. Tapping an item builds a Procedimento from it and opens the evaluation
 * page, whose type BaseApp.configuracoes can replace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Collections.ObjectModel;
using IxvoZa.Associado;
using IxvoZa.Associado.Pages;
using IxvoZa.Associado.Apis;
using IxvoZa.Planos.Associado;
using IxvoZa.Core.Models;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels
{
    public class FichaClinicaViewModel : PageViewModel
    {
        public ObservableCollection<Utilizacao> procedimentosPendentesCollection { get; set; }
        public ObservableCollection<Utilizacao> ProcedimentosPendentesCollection
        {
            get
            {
                return procedimentosPendentesCollection;
            }
            set
            {
                procedimentosPendentesCollection = value;
                OnPropertyChanged(nameof(ProcedimentosPendentesCollection));
            }
        }

        public ObservableCollection<Utilizacao> procedimentosRealizadosCollection { get; set; }
        public ObservableCollection<Utilizacao> ProcedimentosRealizadosCollection
        {
            get
            {
                return procedimentosRealizadosCollection;
            }
            set
            {
                procedimentosRealizadosCollection = value;
                OnPropertyChanged(nameof(ProcedimentosRealizadosCollection));
            }
        }

        public bool isProcedimentosRealizadosVisible { get; set; }
        public bool IsProcedimentosRealizadosVisible
        {
            get
            {
                return isProcedimentosRealizadosVisible;
            }
            set
            {
                isProcedimentosRealizadosVisible = value;
                OnPropertyChanged(nameof(IsProcedimentosRealizadosVisible));
            }
        }

        public bool isProcedimentosPendentesVisible { get; set; }
        public bool IsProcedimentosPendentesVisible
        {
            get
            {
                return isProcedimentosPendentesVisible;
            }
            set
            {
                isProcedimentosPendentesVisible = value;
                OnPropertyChanged(nameof(IsProcedimentosPendentesVisible));
            }
        }

        private bool exibirFiltro;
        /// <summary>
        /// Set by recuperarFichaClinica to true only when configuration enables both lists, so the
        /// filter is offered only when there is a choice to make.
        /// </summary>
        public bool ExibirFiltro
        {
            get
            {
                return exibirFiltro;
            }
            set
            {
                exibirFiltro = value;
                OnPropertyChanged("ExibirFiltro");
            }
        }

        private bool isVisibleBtnAvaliar;
        public bool IsVisibleBtnAvaliar
        {
            get
            {
                return isVisibleBtnAvaliar;
            }
            set
            {
                isVisibleBtnAvaliar = value;
                OnPropertyChanged(nameof(IsVisibleBtnAvaliar));
            }
        }

        /// <summary>
        /// These four properties are set before atualizarFichaClinica runs, which passes them on as
        /// the arguments of recuperarFichaClinica. An empty data lets the evaluation mode pick the
        /// date itself.
        /// </summary>
        public string data { get; set; } = "";
        public Procedimento itemProcedimento { get; set; }

        public bool todosRealizados { get; set; }

        public bool avaliarUltimosProcedimentos { get; set; }
        public int idDependente { get; set; }

        public ICommand ClickDetailsCommand { get; set; }
        public ICommand Filtrar { get; set; }

        void inicializador()
        {
            ClickDetailsCommand = new Command<object>(ClickedDetails);
            Filtrar = new Command(OnFiltrar);
        }

        public FichaClinicaViewModel()
        {
            inicializador();
        }

        /// <summary>
        /// Each choice makes exactly one list visible. Any other result, such as a dismissed sheet,
        /// leaves both flags as they were.
        /// </summary>
        public async void OnFiltrar()
        {
            var action = await pagina.DisplayActionSheet("Filtrar por", null, null, new[] { "Procedimentos Realizados", "Procedimentos Pendentes" });

            switch (action)
            {
                case "Procedimentos Pendentes":
                    IsProcedimentosPendentesVisible = true;
                    IsProcedimentosRealizadosVisible = false;
                    break;
                case "Procedimentos Realizados":
                    IsProcedimentosPendentesVisible = false;
                    IsProcedimentosRealizadosVisible = true;
                    break;
                default:
                    break;
            }
        }

        public async void atualizarFichaClinica()
        {
            // When configuration disables both lists there is nothing to show, so the page closes
            // before any request is made.
            if (!BaseApp.configuracoes.ConfigApp.ExibeProcedimentosPendentes && !BaseApp.configuracoes.ConfigApp.ExibeProcedimentosRealizados)
            {
                await pagina.DisplayAlert("", "Nenhuma informação para listagem.", "Ok");
                await pagina.Navigation.PopAsync();
                return;
            }

            await recuperarFichaClinica(todosRealizados, avaliarUltimosProcedimentos, data, idDependente);
        }

        /// <summary>
        /// Listar os itens da Ficha Clinica (pendentes e realizados)
        /// </summary>
        /// <param name="todosRealizados">Apresenta apenas os procedimentos realizados.</param>
        /// <param name="avaliarUltimosProcedimentos">Apresenta apenas os procedimentos realizados do último dia.</param>
        /// <param name="data">Se transmitido, busca os itens desta data.</param>
        public virtual async System.Threading.Tasks.Task recuperarFichaClinica(bool todosRealizados = false, bool avaliarUltimosProcedimentos = false, string data = "", int idDependente = 0)
        {
            try
            {
                ExibirCaixaProcessamento();

                APIFichaClinica api = new APIFichaClinica();

                // The first argument is an empty string here; the data parameter only affects the
                // evaluation branch further down.
                var utilizacoes = await api.fichaClinicaV2("", idDependente);

                List<Utilizacao> procedimentosPendentes = new List<Utilizacao>();
                List<Utilizacao> consultasRealizados = new List<Utilizacao>();
                // Every item of either list gets TipoExecutante "Dentista", and Pendente records
                // which list it came from. A null or empty list from the API just leaves the local
                // list empty.
                if(utilizacoes.Pendentes != null && utilizacoes.Pendentes.Count > 0)
                {
                    foreach (var pendente in utilizacoes.Pendentes)
                    {
                        pendente.TipoExecutante = "Dentista";
                        pendente.Pendente = true;
                        procedimentosPendentes.Add(pendente);
                    }
                }
                if (utilizacoes.Realizados != null && utilizacoes.Realizados.Count > 0)
                {
                    foreach (var realizado in utilizacoes.Realizados)
                    {
                        realizado.TipoExecutante = "Dentista";
                        realizado.Pendente = false;
                        consultasRealizados.Add(realizado);
                    }
                }

                if (procedimentosPendentes.Count > 0)
                {
                    // Sorted newest first by servicoData parsed as dd/MM/yyyy. Items with no date
                    // map to DateTime.MaxValue and therefore come first, and a date in any other
                    // format makes ParseExact throw into the catch. When a list is empty, its
                    // collection is not replaced and keeps its earlier contents.
                    ProcedimentosPendentesCollection = new ObservableCollection<Utilizacao>(procedimentosPendentes.OrderByDescending(x => !string.IsNullOrEmpty(x.servicoData) ? DateTime.ParseExact(x.servicoData, "dd/MM/yyyy", System.Globalization.CultureInfo.CreateSpecificCulture("pt-BR")) : DateTime.MaxValue));
                }

                if (consultasRealizados.Count > 0)
                {
                    ProcedimentosRealizadosCollection = new ObservableCollection<Utilizacao>(consultasRealizados.OrderByDescending(x => !string.IsNullOrEmpty(x.servicoData) ? DateTime.ParseExact(x.servicoData, "dd/MM/yyyy", System.Globalization.CultureInfo.CreateSpecificCulture("pt-BR")) : DateTime.MaxValue));
                }

                // The page is closed only when both lists are empty.
                if (procedimentosPendentes.Count == 0 && consultasRealizados.Count == 0)
                {
                    await pagina.DisplayAlert("", "Nenhuma informação para listagem.", "Ok");
                    await pagina.Navigation.PopAsync();
                    return;
                }

                // Evaluation mode narrows the performed list to one date, provided performed items
                // exist. The date is the data argument when given; otherwise it is the servicoData
                // of the first newest-first item whose service is absent from the list returned by
                // buscaServicoQueNaoRecebePushAvaliacao. If every performed item is in that list,
                // FirstOrDefault yields null, and reading servicoData throws into the catch, which
                // alerts and closes the page.
                if (avaliarUltimosProcedimentos)
                {
                    if (ProcedimentosRealizadosCollection != null && ProcedimentosRealizadosCollection.Count > 0)
                    {
                        APIAvaliacao apiAvaliacao = new APIAvaliacao();
                        List<int> listaServicos = await apiAvaliacao.buscaServicoQueNaoRecebePushAvaliacao();
                        var dataProcedimento = !String.IsNullOrEmpty(data) ? data : ProcedimentosRealizadosCollection.Where(x => !listaServicos.Contains(x.servicoId)).FirstOrDefault().servicoData;

                        // Built from consultasRealizados, so the narrowed list keeps the API order
                        // rather than the date sort, and it again drops the services in
                        // listaServicos.
                        ProcedimentosRealizadosCollection = new ObservableCollection<Utilizacao>(consultasRealizados.Where(x => x.servicoData.Equals(dataProcedimento) && !listaServicos.Contains(x.servicoId)));

                        // Returning skips the visibility and filter setup below, so both
                        // visibility flags keep their earlier values. Without performed items, the
                        // method falls through to the next branches instead.
                        return;
                    }
                }

                if (todosRealizados)
                {
                    IsProcedimentosPendentesVisible = false;
                    IsProcedimentosRealizadosVisible = true;
                    return;
                }

                ExibirFiltro = BaseApp.configuracoes.ConfigApp.ExibeProcedimentosPendentes && BaseApp.configuracoes.ConfigApp.ExibeProcedimentosRealizados;

                if (ExibirFiltro)
                {
                    // OnFiltrar is async void and not awaited, so finally hides the processing box
                    // while the action sheet is still open.
                    this.OnFiltrar();
                }
                else
                {
                    IsProcedimentosPendentesVisible = BaseApp.configuracoes.ConfigApp.ExibeProcedimentosPendentes;
                    IsProcedimentosRealizadosVisible = BaseApp.configuracoes.ConfigApp.ExibeProcedimentosRealizados;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including date parsing and the API calls, shows its message and
                // closes the page.
                await pagina.DisplayAlert("", ex.Message, "OK");
                await pagina.Navigation.PopAsync();
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }

        /// <summary>
        /// Exibe a página de detalhes do procedimento
        /// </summary>
        /// <param name="item">Utilizacao</param>
        public async void ClickedDetails(Object item)
        {
            // The bound item must be a Utilizacao and its codigoConsulta must be numeric text;
            // otherwise the cast or int.Parse throws, and this method has no catch.
            Utilizacao selectedItem = (Utilizacao)item;

            itemProcedimento = new Procedimento
            {
                Id = int.Parse(selectedItem.codigoConsulta),
                Servico = new Servico() { Nome = selectedItem.Servico.Nome },
                Dentista = selectedItem.dentista,
            };

            if (itemProcedimento != null)
            {
                // A configured pagAvaliacao type must be a ContentPage with a constructor taking
                // the Procedimento; with none configured, the built-in PagAvaliacao is pushed.
                await pagina.Navigation.PushAsync(BaseApp.configuracoes.pagAvaliacao != null ?
                                                                  (ContentPage)Activator.CreateInstance(BaseApp.configuracoes.pagAvaliacao, itemProcedimento) :
                                                                  new PagAvaliacao(itemProcedimento));
            }
        }
    }
}
