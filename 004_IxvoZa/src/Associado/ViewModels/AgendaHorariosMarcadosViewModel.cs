/*
 * Lists the booked appointment slots of the dependent in Dependente and lets the user cancel one,
 * confirm one, open a slot's address in the device's maps app, or start booking a new one.
 * carregaDependentesEHorarios picks Dependente by matching a date string against the API's
 * dependents and then calls OnCarregarItens, which fetches the slots and fills Itens and the two
 * display flags. Cancelling and confirming both reload through OnCarregarItens. Every API action
 * reads Dependente.id, so Dependente must be set before the commands run. Errors in each handler
 * are caught and shown in an alert on pagina.
 */
using IxvoZa.Associado.Apis;
using IxvoZa.Associado.Pages;
using IxvoZa.Core;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels
{
    /// <summary>
    /// pagina, used here for alerts and navigation, is not declared in this class and comes through
    /// PageViewModel.
    /// </summary>
    public class AgendaHorariosMarcadosViewModel : PageViewModel
    {

        /// <summary>
        /// Holds the last list returned by the API. Itens is rebuilt from it as a new
        /// ObservableCollection on each load, so both hold the same entries in separate
        /// collections.
        /// </summary>
        public List<AgendaHorario> listaItensOriginal;

        private ObservableCollection<AgendaHorario> itens;
        /// <summary>
        /// True while a load or refresh is in flight. The finally blocks reset it, so it also
        /// clears after an error.
        /// </summary>
        private bool atualizandoItens;

        public ObservableCollection<AgendaHorario> Itens
        {
            get { return itens; }
            set
            {
                itens = value;
                OnPropertyChanged("Itens");
            }
        }

        public bool AtualizandoItens
        {
            get { return atualizandoItens; }
            set
            {
                atualizandoItens = value;
                OnPropertyChanged("AtualizandoItens");
            }
        }

        public ICommand CarregarItens { get; set; }
        public ICommand AtualizarItens { get; set; }
        public ICommand Desmarcar { get; set; }
        public ICommand AbrirMapa { get; set; }
        public ICommand Marcar { get; set; }

        #region Exibições

        /// <summary>
        /// Both flags start false, so neither the list nor the empty message shows until the first
        /// load finishes.
        /// </summary>
        private bool exibirListagem { get; set; } = false;
        private bool exibirMensagem { get; set; } = false;

        public bool ExibirListagem
        {
            get { return exibirListagem; }
            set
            {
                exibirListagem = value;
                OnPropertyChanged("ExibirListagem");
            }
        }

        public bool ExibirMensagem
        {
            get { return exibirMensagem; }
            set
            {
                exibirMensagem = value;
                OnPropertyChanged("ExibirMensagem");
            }
        }

        #endregion Exibições

        #region Atributos para persistir entre telas

        /// <summary>
        /// Must be non-null before OnCarregarItens, OnAtualizarItens, OnDesmarcar or OnConfirmar
        /// run, since each reads Dependente.id. A null value throws inside the method's try and is
        /// shown as an error alert.
        /// </summary>
        public AgendaDependente Dependente { get; set; }

        #endregion Atributos para persistir entre telas

        #region Construtores do ViewModel

        /// <summary>
        /// Both constructors call this, so the commands exist whichever constructor builds the view
        /// model. Desmarcar expects an int slot id as its parameter and AbrirMapa a string holding
        /// the address text.
        /// </summary>
        private void inicializador()
        {
            CarregarItens = new Command(OnCarregarItens);
            AtualizarItens = new Command(OnAtualizarItens);
            Desmarcar = new Command<int>(OnDesmarcar);
            AbrirMapa = new Command<string>(OnAbrirMapa);
            Marcar = new Command(OnMarcar);
        }

        public AgendaHorariosMarcadosViewModel() : base()
        {
            inicializador();
        }

        public AgendaHorariosMarcadosViewModel(ContentPage pagina) : base(pagina)
        {
            inicializador();
        }

        #endregion Construtores do ViewModel

        #region Métodos
        /// <summary>
        /// Sets exactly one of the two display flags from the slot count. With 2 slots
        /// ExibirListagem is true and ExibirMensagem false; with 0 slots it is the reverse. Being
        /// async void, callers such as OnDesmarcar go on without waiting for the reload.
        /// </summary>
        public virtual async void OnCarregarItens()
        {
            try
            {

                AtualizandoItens = true;
                var api = new APIAgenda();

                // This local itens hides the field of the same name; the field changes only
                // through the Itens property below.
                var itens = await api.recuperarHorariosMarcados(Dependente.id);
                listaItensOriginal = itens;

                this.Itens = new ObservableCollection<AgendaHorario>(listaItensOriginal);

                ExibirListagem = Itens.Count > 0;
                ExibirMensagem = Itens.Count == 0;

            }
            catch (Exception erro)
            {
                await pagina.DisplayAlert("Erro", erro.Message, "OK");
            }
            finally
            {
                AtualizandoItens = false;
            }
        }

        /// <summary>
        /// Matches dataAgenda against each dependent's dataConsulta by exact string equality. With
        /// one dependent only that one is checked, and a mismatch leaves any earlier Dependente in
        /// place. With several, the first match wins, and no match sets Dependente to null. With
        /// zero dependents, or an empty or null dataAgenda, Dependente is left as it was and
        /// nothing loads.
        /// </summary>
        public async void carregaDependentesEHorarios(String dataAgenda, bool AçaoAoAbrirApp = true)
        {
            try
            {
                this.ExibirCaixaProcessamento();

                var api = new APIAgenda();
                var itens = await api.recuperarDependentes();
                if (!string.IsNullOrEmpty(dataAgenda))
                {
                    if (itens.Count == 1)
                    {
                        if (dataAgenda.Equals(itens[0].dataConsulta))
                            Dependente = itens[0];
                    }
                    else if (itens.Count > 1)
                    {
                        Dependente = itens.FirstOrDefault(x => dataAgenda.Equals(x.dataConsulta));
                    }

                    if (Dependente != null)
                    {
                        // Not awaited, so the finally below can hide the processing overlay while
                        // the slot load is still running; that load drives its own
                        // AtualizandoItens flag.
                        OnCarregarItens();

                    }
                    else
                    {
                        // When called at app launch (the default), a missing match silently
                        // returns to the root page. Otherwise the user is told and this page is
                        // popped.
                        if (AçaoAoAbrirApp)
                        {
                            await pagina.Navigation.PopToRootAsync(false);
                        }
                        else
                        {

                            await pagina.DisplayAlert("", "Consulta já realizada ou não encontrada.", "OK");
                            await pagina.Navigation.PopAsync();
                        }
                    }
                }

            }
            catch (Exception erro)
            {
                await pagina.DisplayAlert("Erro", erro.Message, "OK");
            }
            finally
            {
                this.OcultarCaixaProcessamento();
            }
        }

        /// <summary>
        /// Runs the same fetch-and-fill as OnCarregarItens behind the AtualizarItens command. Being
        /// non-virtual, it is unaffected by a subclass that overrides OnCarregarItens.
        /// </summary>
        public async void OnAtualizarItens()
        {
            try
            {
                AtualizandoItens = true;
                var api = new APIAgenda();
                var itens = await api.recuperarHorariosMarcados(Dependente.id);
                listaItensOriginal = itens;

                this.Itens = new ObservableCollection<AgendaHorario>(listaItensOriginal);

                ExibirListagem = Itens.Count > 0;
                ExibirMensagem = Itens.Count == 0;
            }
            catch (Exception erro)
            {
                await pagina.DisplayAlert("Erro", erro.Message, "OK");
            }
            finally
            {
                AtualizandoItens = false;
            }
        }

        /// <summary>
        /// Asks for confirmation first; answering "Não" skips the API call. On "Sim", the text
        /// returned by the API is shown as is, and then the list reloads.
        /// </summary>
        public virtual async void OnDesmarcar(int horarioId)
        {
            try
            {
                var confirma = await pagina.DisplayAlert("", "Deseja desmarcar a consulta?", "Sim", "Não");

                if (confirma)
                {
                    this.ExibirCaixaProcessamento();
                    var api = new APIAgenda();
                    var resultado = await api.desmarcar(Dependente.id, horarioId);

                    await pagina.DisplayAlert("", resultado, "OK");
                    this.OnCarregarItens();
                }
            }
            catch (Exception erro)
            {
                await pagina.DisplayAlert("Erro", erro.Message, "OK");
            }
            finally
            {
                this.OcultarCaixaProcessamento();
            }
        }

        /// <summary>
        /// Confirms without asking the user first and is not bound to any command here, so it runs
        /// only when called directly. It shows the API reply and reloads the list.
        /// </summary>
        public async void OnConfirmar(int horarioId)
        {
            try
            {
                this.ExibirCaixaProcessamento();
                var api = new APIAgenda();
                var resultado = await api.confirmarHorario(Dependente.id, horarioId);

                await pagina.DisplayAlert("", resultado, "OK");
                this.OnCarregarItens();
            }
            catch (Exception erro)
            {
                await pagina.DisplayAlert("Erro", erro.Message, "OK");
            }
            finally
            {
                this.OcultarCaixaProcessamento();
            }
        }

        /// <summary>
        /// Drops everything up to and including the first hyphen. For example, "Label - Street 10 -
        /// District" becomes "Street 10 - District". The remaining " - " then becomes a space and
        /// the other spaces become '+', giving "Street+10+District". With no hyphen, IndexOf
        /// returns -1, so Substring(0) keeps the whole text. A null parametro throws and shows the
        /// error alert.
        /// </summary>
        public async void OnAbrirMapa(string parametro)
        {
            try
            {

                parametro = parametro.Substring(parametro.IndexOf("-") + 1).Trim();

                String string_formatada_maps = parametro.Replace(" - ", " ").Replace(" ", "+");

                // Each platform gets its own maps URI scheme. On any other platform no branch
                // matches, and nothing opens and no alert is shown.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    await Launcher.OpenAsync("http://maps.apple.com/?" + string_formatada_maps);
                    return;
                }
                else if (Device.RuntimePlatform == Device.Android)
                {
                    await Launcher.OpenAsync("geo:0,0?q=" + string_formatada_maps);
                    return;
                }
                else if (Device.RuntimePlatform == Device.UWP)
                {
                    await Launcher.OpenAsync("bingmaps:?where=" + string_formatada_maps);
                    return;
                }


            }
            catch (Exception erro)
            {
                await pagina.DisplayAlert("Erro", erro.Message, "OK");
            }
        }

        /// <summary>
        /// Asks where to search, builds a Localizacao for the chosen option and pushes
        /// PagAgendaFiltros with it. When a slot is already booked, it also passes a warning
        /// message.
        /// </summary>
        public virtual async void OnMarcar()
        {
            try
            {

                // The switch below compares the exact button texts, so a label changed here must
                // also change in the case labels.
                var tipo_localidade = await pagina.DisplayActionSheet("Desejo procurar clínicas:", "Cancelar", null, "Na minha cidade/município", "Outros locais");


                Localizacao local = null;

                switch (tipo_localidade)
                {
                    case "Na minha cidade/município":

                        // With GPS enabled, the device position must yield both coordinates and
                        // then an address, or an exception ends the flow in the catch alert. With
                        // GPS off, only the state and municipality ids from the account info are
                        // filled in, with no coordinates.
                        if (BaseApp.configuracoes.aplicacao.habilitarLocalizacaoGPS)
                        {
                            var localizacao = await BaseApp.LocalizacaoUsuario();
                            if (localizacao == null || string.IsNullOrEmpty(localizacao.Latitude) || string.IsNullOrEmpty(localizacao.Longitude))
                            {
                                throw new Exception("Ocorreu um erro ao recuperar a sua localização.");
                            }

                            await localizacao.recuperarEnderecoGoogleMaps(BaseApp.configuracoes.googleMapsApiChave);

                            if (localizacao.Endereco == null)
                            {
                                throw new Exception("Ocorreu um erro ao recuperar o endereço da sua localização.");
                            }


                            local = localizacao;
                        }
                        else
                        {

                            var api = new APIAutenticacao();
                            var info = await api.recuperarInformacao();
                            local = new Localizacao()
                            {
                                Endereco = new Endereco()
                                {
                                    estadoId = info.ufId,
                                    municipioId = info.municipioId
                                }
                            };
                        }
                        break;
                    // This option leaves local null, so the filter page gets no location.
                    case "Outros locais":
                        break;
                }


                // Any result other than the exact "Cancelar" text goes on to the filter page.
                if (tipo_localidade != "Cancelar")
                {

                    string mensagem = null;
                    // The message names only Itens[0]. With no booked slot, mensagem stays null
                    // and PagAgendaFiltros receives null.
                    if (null != this.Itens && this.Itens.Count > 0)
                    {
                        mensagem = "Ao marcar essa consulta, você estará desmarcando a consulta do dia " + this.Itens[0].data + " com o(a) " + this.Itens[0].dentista + ".";
                    }

                    PagAgendaFiltros pag = new PagAgendaFiltros(Dependente, local, mensagem);

                    await pagina.Navigation.PushAsync(pag);

                }

            }
            catch (Exception erro)
            {
                await pagina.DisplayAlert("Erro", erro.Message, "OK");
            }
        }

        #endregion Métodos
    }

}
