/*
 * Holds the search filters for booking an appointment for a dependent (specialty, state, city,
 * neighborhood, date range, note) and turns them into either a filter-picker modal or the results
 * page. OnAbrirFiltro clears the field being picked and the fields that depend on it, then opens
 * PagFiltros with the parent ids it needs. The picker reports back through OnFiltroSelecionado,
 * which fills the matching property. AtualizarLocalizacao can instead fill Estado and Cidade from
 * an address by matching it against the API's state and city lists. OnProcurar checks the required
 * filters in order and pushes PagAgendaRedeAtendimento.
 */
using IxvoZa.Associado.Apis;
using IxvoZa.Associado.Pages;
using IxvoZa.Core.Models;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels
{
    public class AgendaFiltrosViewModel : PageViewModel
    {
        /// <summary>
        /// Backing fields for the notifying properties below. Each setter raises OnPropertyChanged
        /// with the property name as a literal string, so renaming a property means updating that
        /// string too.
        /// </summary>
        private AgendaEspecialidade especialidade;
        private AgendaEstado estado;
        private AgendaCidade cidade;
        private AgendaBairro bairro;

        private DateTime dataInicial;
        private DateTime dataFinal;

        private bool outrosLocais;
        private bool bairros;
        private bool proximosAMim;

        #region Properties
        /// <summary>
        /// This property does not raise change notifications. Its id is passed to every picker and
        /// to the results page, so it must be assigned before OnAbrirFiltro or OnProcurar runs.
        /// </summary>
        public AgendaDependente Dependente { get; set; }

        public AgendaEspecialidade Especialidade
        {
            get => especialidade;
            set
            {
                especialidade = value; OnPropertyChanged("Especialidade");
            }
        }

        public AgendaEstado Estado
        {
            get => estado;
            set
            {
                estado = value; OnPropertyChanged("Estado");
            }
        }

        public AgendaCidade Cidade
        {
            get => cidade;
            set
            {
                cidade = value; OnPropertyChanged("Cidade");
            }
        }

        public AgendaBairro Bairro
        {
            get => bairro;
            set
            {
                bairro = value; OnPropertyChanged("Bairro");
            }
        }

        public DateTime DataInicial
        {
            get => dataInicial;
            set { dataInicial = value; OnPropertyChanged("DataInicial"); }
        }

        public DateTime DataFinal
        {
            get => dataFinal;
            set { dataFinal = value; OnPropertyChanged("DataFinal"); }
        }

        /// <summary>
        /// Free-text note that OnProcurar passes unchanged to the results page.
        /// </summary>
        public string observacao { get; set; }
        /// <summary>
        /// Takes the filter kind as its string parameter: "especialidade", "estado", "cidade" or
        /// "bairro". Any other value clears nothing but still opens a picker with all parent ids at
        /// 0.
        /// </summary>
        public ICommand AbrirFiltro { get; set; }
        public ICommand Procurar { get; set; }

        public bool OutrosLocais
        {
            get => outrosLocais;
            set { outrosLocais = value; OnPropertyChanged("OutrosLocais"); }
        }

        public bool Bairros
        {
            get => bairros;
            set { bairros = value; OnPropertyChanged("Bairros"); }
        }

        public bool ProximosAMim
        {
            get => proximosAMim;
            set { proximosAMim = value; OnPropertyChanged("ProximosAMim"); }
        }
        #endregion

        #region Class Create
        /// <summary>
        /// Shared by both constructors. It wires the commands and sets the default search window
        /// from today to 45 days ahead, so a session opened on day D searches D through D+45.
        /// </summary>
        private void inicializador()
        {
            AbrirFiltro = new Xamarin.Forms.Command<string>(OnAbrirFiltro);
            Procurar = new Command(OnProcurar);
            DataInicial = DateTime.Today;
            DataFinal = DateTime.Today.AddDays(45);
        }
        public AgendaFiltrosViewModel() : base()
        {
            inicializador();
        }
        public AgendaFiltrosViewModel(Xamarin.Forms.ContentPage pagina) : base(pagina)
        {
            inicializador();
        }
        #endregion
       
        /// <summary>
        /// Clears the field being re-picked before the modal opens, so that field stays null unless
        /// the picker reports an item back.
        /// </summary>
        public virtual async void OnAbrirFiltro(string tipo)
        {
            try
            {
                switch (tipo)
                {
                    // A neighborhood list needs a city to filter by. Only Bairro is cleared here,
                    // because the state, city and specialty stay valid.
                    case "bairro":
                        if (Cidade == null)
                        {
                            await pagina.DisplayAlert("", "Selecione uma cidade.", "OK");
                            return;
                        }

                        Bairro = null;

                        break;
                    case "especialidade":
                        Especialidade = null;
                        break;
                    // Changing the state invalidates any city and neighborhood chosen under the
                    // old one, so all three are cleared.
                    case "estado":
                        Estado = null;
                        Cidade = null;
                        Bairro = null;
                        break;
                    // The city picker is filtered by both state and specialty, so both must be
                    // chosen first. The neighborhood is cleared along with the city it belonged
                    // to.
                    case "cidade":
                        if (Estado == null)
                        {
                            await pagina.DisplayAlert("", "Selecione um estado.", "OK");
                            return;
                        }

                        if (Especialidade == null)
                        {
                            await pagina.DisplayAlert("", "Selecione uma especialidade", "OK");
                            return;
                        }

                        Cidade = null;
                        Bairro = null;
                        break;
                }

                // Parent ids are sent only to the cidade and bairro pickers. For example, tipo
                // "cidade" with Estado.id 26 and Especialidade.id 7 gives (26, 0, 7), while tipo
                // "estado" or "especialidade" gives (0, 0, 0).
                int filtroEstadoId = ((tipo.Equals("cidade") || tipo.Equals("bairro")) ? Estado.id : 0);
                int filtroCidadeId = (tipo.Equals("bairro") ? Cidade.id : 0);
                int filtroCodigoEspecialidade = (tipo.Equals("cidade") || tipo.Equals("bairro")) ? Especialidade?.id ?? 0 : 0;

                // The picker kind is prefixed with "agenda_", and OnFiltroSelecionado matches
                // those prefixed names, so the two sets of names must stay in step.
                PagFiltros filtros = new PagFiltros("agenda_" + tipo, Dependente.id, filtroEstadoId, filtroCidadeId, filtroCodigoEspecialidade);
                filtros.ItemSelecionado += OnFiltroSelecionado;
                await pagina.Navigation.PushModalAsync(filtros);
            }
            catch (System.Exception e)
            {
                // Any failure along this path, such as a null Dependente, is shown as an alert
                // instead of escaping the async void method.
                await pagina.DisplayAlert("Erro", e.Message, "OK");
            }
        }

        /// <summary>
        /// Receives the picker's choice and builds a fresh model from the item's id and nome. Kinds
        /// that are not listed are ignored.
        /// </summary>
        private async void OnFiltroSelecionado(string filtroTipo, FiltroItem filtroItem)
        {
            switch (filtroTipo)
            {
                case "agenda_especialidade":
                    DateTime? dataCarencia = null;
                    // The carência date arrives as text in the item's chaves and is parsed with
                    // pt-BR culture, so a value in dd/MM/yyyy form is read day first.
                    if (!String.IsNullOrEmpty(filtroItem.chaves["dataCarencia"]))
                    {
                        dataCarencia = Convert.ToDateTime(filtroItem.chaves["dataCarencia"], new CultureInfo("pt-BR"));
                    }

                    // A carência ending after today blocks the pick: the alert is shown and
                    // Especialidade, already cleared when the picker opened, stays null. A
                    // carência date equal to today is allowed.
                    if (dataCarencia != null && dataCarencia.Value > DateTime.Today)
                    {
                        await pagina.DisplayAlert("", $"Carência: Marcações para a especialidade {filtroItem.nome} permitidas a partir de {dataCarencia.Value:dd/MM/yyyy}", "OK");
                    }
                    else
                    {
                        Especialidade = new AgendaEspecialidade() { id = filtroItem.id, nome = filtroItem.nome };
                    }

                    break;
                case "agenda_estado":
                    // The state picker's nome is stored as the sigla, and nome on the model is
                    // left unset.
                    Estado = new AgendaEstado() { id = filtroItem.id, sigla = filtroItem.nome };
                    break;
                case "agenda_cidade":
                    Cidade = new AgendaCidade() { id = filtroItem.id, nome = filtroItem.nome };
                    break;
                case "agenda_bairro":
                    Bairro = new AgendaBairro() { id = filtroItem.id, nome = filtroItem.nome };
                    break;
            }
        }

        /// <summary>
        /// Fills Estado and then Cidade by looking each one up in the API lists. The state must
        /// resolve first because the city list is requested for Estado.id. Bairro and Especialidade
        /// are left untouched, and a match can come from either the id or the case-insensitive
        /// text, whichever the first list entry satisfies.
        /// </summary>
        public virtual async void AtualizarLocalizacao(Localizacao localizacao)
        {
            try
            {
                ExibirCaixaProcessamento();

                var apiAgenda = new APIAgenda();

                //Buscando o estado a partir do id e sigla informados no objeto endereco.
                var apiEstado = (await apiAgenda.recuperarEstados()).FirstOrDefault(obj => (localizacao.Endereco.estadoId != null && obj.id == localizacao.Endereco.estadoId)
                                                                                        || (!string.IsNullOrEmpty(localizacao.Endereco.estadoSigla) &&
                                                                                            obj.sigla.ToLower() == localizacao.Endereco.estadoSigla.ToLower()));
                // With no matching state, the user is told and the page is popped. Off the main
                // thread, the alert and pop are posted to the main thread, and the method returns
                // without waiting for them.
                if (apiEstado == null)
                {
                    if (MainThread.IsMainThread)
                    {
                        await pagina.DisplayAlert("", "Estado não encontrado para a sua localização.", "OK");
                        await pagina.Navigation.PopAsync();
                        return;
                    }

                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        await pagina.DisplayAlert("", "Estado não encontrado para a sua localização.", "OK");
                        await pagina.Navigation.PopAsync();
                    });
                    return;
                }

                // The model is built from the API record rather than the address, so id, nome and
                // sigla all come from the same source.
                Estado = new AgendaEstado()
                {
                    id = apiEstado.id,
                    nome = apiEstado.nome,
                    sigla = apiEstado.sigla
                };


                //Buscando o município a partir do id e nome informados no objeto endereco.
                var apiMunicipio = (await apiAgenda.recuperarCidades(Estado.id, null)).FirstOrDefault(obj => (localizacao.Endereco.municipioId != null && obj.id == localizacao.Endereco.municipioId)
                                                                                                    || (!string.IsNullOrEmpty(localizacao.Endereco.municipio) &&
                                                                                                        obj.nome.ToLower() == localizacao.Endereco.municipio.ToLower()));
                // Same handling as for a missing state: alert and pop, either directly on the main
                // thread or posted to it.
                if (apiMunicipio == null)
                {
                    if (MainThread.IsMainThread)
                    {
                        await pagina.DisplayAlert("", "Cidade não encontrada para a sua localização.", "OK");
                        await pagina.Navigation.PopAsync();
                        return;
                    }

                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        await pagina.DisplayAlert("", "Cidade não encontrada para a sua localização.", "OK");
                        await pagina.Navigation.PopAsync();
                    });
                    return;
                }

                Cidade = new AgendaCidade()
                {
                    id = apiMunicipio.id,
                    nome = apiMunicipio.nome
                };
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "OK");
            }
            finally
            {
                // Runs on every exit, including the early returns and the error path, so the
                // processing box is hidden in each case.
                OcultarCaixaProcessamento();
            }
        }

        /// <summary>
        /// Validates specialty, state, city and then dates, stopping at the first failure with its
        /// own alert. Ids below 1 count as unselected, so a model with id 0 is rejected.
        /// </summary>
        public virtual async void OnProcurar()
        {
            try
            {
                ExibirCaixaProcessamento();

                if (Especialidade == null || Especialidade.id < 1)
                {
                    await pagina.DisplayAlert("", "Selecione uma especialidade.", "OK");
                    return;
                }

                if (Estado == null || Estado.id < 1)
                {
                    await pagina.DisplayAlert("", "Selecione um estado.", "OK");
                    return;
                }

                if (Cidade == null || Cidade.id < 1)
                {
                    await pagina.DisplayAlert("", "Selecione uma cidade.", "OK");
                    return;
                }

                // Equal start and end dates pass; only an end date before the start is refused.
                if (DataFinal < DataInicial)
                {
                    await pagina.DisplayAlert("", "A data final não pode ser menor que a data inicial.", "OK");
                    return;
                }

                // The neighborhood is optional and is sent as 0 when none is chosen. The results
                // page is pushed onto the navigation stack rather than shown modally like the
                // pickers.
                var plRede = new PagAgendaRedeAtendimento(Dependente.id,
                                                           Especialidade.id,
                                                           Estado.id,
                                                           Cidade.id,
                                                           Bairro?.id ?? 0,
                                                           DataInicial,
                                                           DataFinal,
                                                           observacao);

                await pagina.Navigation.PushAsync(plRede);
            }
            catch (Exception e)
            {
                await pagina.DisplayAlert("Erro", e.Message, "OK");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }
    }
}
