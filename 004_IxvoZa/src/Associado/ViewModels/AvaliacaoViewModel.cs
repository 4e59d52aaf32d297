/*
 * Backs a page where the user rates a procedure: the rating, comment and the procedure's display
 * fields are bindable properties, and the Avaliar command validates them and posts them through
 * APIAvaliacao. One constructor fills the display fields from a given Procedimento. The other
 * leaves them empty, so verificaProcedimentoAvaliacaoPush must fill them later from the
 * consultation it finds in the user's clinical record. The view model listens to its own
 * PropertyChanged event so that changes to Rating toggle the "not attended" button. Each user
 * action shows the processing overlay and reports failures as alerts on the bound page.
 */
using System;
using System.Collections.Generic;

using IxvoZa.Associado.Apis;
using System.Globalization;

using IxvoZa.Core.Http;
using IxvoZa.Core.Models;
using System.Windows.Input;
using Xamarin.Forms;
using IxvoZa.Associado.Pages;
using System.Timers;
using IxvoZa.Planos.Associado;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace IxvoZa.Associado.ViewModels
{
    public class AvaliacaoViewModel : PageViewModel
    {
        /// <summary>
        /// Set to a new APIAvaliacao on each Avaliacao call; nothing else reads it.
        /// </summary>
        APIAvaliacao _avaliacaoApi { get; set; }

        int id { get; set; }
        public int Id
        {
            get { return id; }
            set
            {
                id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        string nomeProcedimento { get; set; }
        public string NomeProcedimento
        {
            get { return nomeProcedimento; }
            set
            {
                nomeProcedimento = value;
                OnPropertyChanged(nameof(NomeProcedimento));
            }
        }

        string nomeExecutante { get; set; }
        public string NomeExecutante
        {
            get { return nomeExecutante; }
            set
            {
                nomeExecutante = value;
                OnPropertyChanged(nameof(NomeExecutante));
            }
        }

        string dataProcedimento { get; set; }
        public string DataProcedimento
        {
            get { return dataProcedimento; }
            set
            {
                dataProcedimento = value;
                OnPropertyChanged(nameof(DataProcedimento));
            }
        }

        public string Comentario { get; set; }

        bool habilitarBotaoNaoFuiAtendido;
        public bool HabilitarBotaoNaoFuiAtendido
        {
            get { return habilitarBotaoNaoFuiAtendido; }
            set
            {
                habilitarBotaoNaoFuiAtendido = value;
                OnPropertyChanged(nameof(HabilitarBotaoNaoFuiAtendido));
            }
        }

        bool isVisibleBtnFechar;
        public bool IsVisibleBtnFechar
        {
            get { return isVisibleBtnFechar; }
            set
            {
                isVisibleBtnFechar = value;
                OnPropertyChanged(nameof(IsVisibleBtnFechar));
            }
        }

        bool isVisibleLblPadrao = true;
        public bool IsVisibleLblPadrao
        {
            get { return isVisibleLblPadrao; }
            set { isVisibleLblPadrao = value; OnPropertyChanged(nameof(IsVisibleLblPadrao)); }
        }
        bool isVisibleImagemAvaliacao { get; set; }
        public bool IsVisibleImagemAvaliacao
        {
            get { return isVisibleImagemAvaliacao; }
            set
            {
                isVisibleImagemAvaliacao = value;
                OnPropertyChanged(nameof(IsVisibleImagemAvaliacao));
            }
        }

        bool isVisibleMenuPadrao { get; set; } = true;
        public bool IsVisibleMenuPadrao
        {
            get { return isVisibleMenuPadrao; }
            set { isVisibleMenuPadrao = value; OnPropertyChanged(nameof(IsVisibleMenuPadrao)); }
        }

        /// <summary>
        /// Read only by verificaProcedimentoAvaliacaoPush; when true, a consultation that already
        /// has a rating is loaded instead of being rejected.
        /// </summary>
        bool imagemAvaliacao { get; set; }

        public ICommand Avaliar { get; protected set; }
        public ICommand Fechar { get; set; }

        /// <summary>
        /// Requires procedimento and its Servico to be non-null; a null or empty Dentista becomes
        /// an empty string. DataProcedimento is not set by this constructor.
        /// </summary>
        public AvaliacaoViewModel(Procedimento procedimento)
        {
            Id = procedimento.Id;
            NomeProcedimento = procedimento.Servico.Nome;
            NomeExecutante = !string.IsNullOrEmpty(procedimento.Dentista) ? procedimento.Dentista : string.Empty;
            this.Avaliar = new Command(this.OnAvaliarAsync);
            this.Fechar = new Command(this.OnFechar);
            this.HabilitarBotaoNaoFuiAtendido = true;
            // Subscribing to its own event is what lets a change to Rating, raised through
            // SetProperty, update HabilitarBotaoNaoFuiAtendido.
            this.PropertyChanged += AvaliacaoViewModel_PropertyChanged;
            this.IsVisibleBtnFechar = false;
        }

        /// <summary>
        /// Id, NomeProcedimento and NomeExecutante stay at their defaults here, and the default
        /// label is hidden, until verificaProcedimentoAvaliacaoPush fills them in.
        /// </summary>
        public AvaliacaoViewModel(bool avaliacaoPush, bool imagemAvaliacao = false)
        {
            IsVisibleLblPadrao = false;
            this.Avaliar = new Command(this.OnAvaliarAsync);
            this.Fechar = new Command(this.OnFechar);
            this.HabilitarBotaoNaoFuiAtendido = true;
            this.PropertyChanged += AvaliacaoViewModel_PropertyChanged;
            this.IsVisibleBtnFechar = avaliacaoPush;
            this.imagemAvaliacao = imagemAvaliacao;
        }

        /// <summary>
        /// The button stays enabled only while no positive rating is chosen. For example, Rating 3
        /// gives false, and setting it back to 0 gives true again.
        /// </summary>
        private void AvaliacaoViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Rating")
            {
                HabilitarBotaoNaoFuiAtendido = Rating <= 0;
            }
        }

        /// <summary>
        /// Runs as the Avaliar command handler, so every exception is caught here. A rating of 2 or
        /// less with a blank comment produces a prompt and returns early; the finally block still
        /// hides the overlay.
        /// </summary>
        public async void OnAvaliarAsync()
        {
            try
            {
                ExibirCaixaProcessamento();
                if (Rating <= 2 && string.IsNullOrWhiteSpace(Comentario))
                {
                    await pagina.DisplayAlert("Avaliação", "Por favor comente sua avaliação.", "Ok");
                    return;
                }

                // The request goes out with foiAtendido set to 1; Avaliacao's default of 0 is not
                // used on this path.
                await Avaliacao(1);
            }
            catch (HttpException htex)
            {
                await pagina.DisplayAlert("", htex.Message, "Ok");
            }
            catch (Exception ex)
            {
                // The server's error text is compared exactly, in two wordings, so that an
                // already-rated consultation gets a short warning instead of the raw message.
                if (ex.Message == "Erro ao avaliar consulta: Erro: Consulta já avaliada." || ex.Message == "Erro: Consulta já avaliada.")
                {
                    await pagina.DisplayAlert("Atenção", "Consulta já avaliada.", "Ok");
                    return;
                }
                await pagina.DisplayAlert("", ex.Message, "Ok");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }

        public async void OnFechar()
        {
            await pagina.Navigation.PopAsync();
        }

        /// <summary>
        /// Sends the rating with Id used both as Id and as ConsultaId, plus the logged-in user's
        /// session token. On a true result it thanks the user and removes the current page from the
        /// navigation stack; a false result changes nothing on screen. Exceptions are not caught
        /// here and reach the caller.
        /// </summary>
        public async Task Avaliacao(int foiAtendido = 0)
        {
            _avaliacaoApi = new APIAvaliacao();

            AvaliacaoConsulta avaliacaoConsulta = new AvaliacaoConsulta
            {
                Id = Id,
                Avaliacao = Rating,
                ComentarioAvaliacao = Comentario,
                Token = BaseApp.usuarioLogado.tokenSessao,
                FoiAtendido = foiAtendido,
                ConsultaId = Id
            };

            bool avaliacaoResult = await _avaliacaoApi.Avaliar(avaliacaoConsulta);

            if (avaliacaoResult)
            {
                await pagina.DisplayAlert("", "Obrigado por avaliar o seu procedimento.", "Ok");
                pagina.Navigation.RemovePage(pagina);
            }
        }

        /// <summary>
        /// Loads the user's clinical record, picks the consultation to rate and fills the display
        /// fields. If nothing suitable is found, it pops the page. Errors from any step, including
        /// parsing, are shown as an alert.
        /// </summary>
        public virtual async Task verificaProcedimentoAvaliacaoPush(string clickActionValue)
        {
            try
            {
                ExibirCaixaProcessamento();

                Utilizacoes resultadoAPI = new Utilizacoes();

                APIFichaClinica APIFichaClinica = new APIFichaClinica();

                // The CPF is sent with its dots and hyphens removed, so "123.456.789-09" becomes
                // "12345678909".
                resultadoAPI = await APIFichaClinica.fichaClinicaV2(BaseApp.usuarioLogado.cpf.Replace(".", "").Replace("-", ""));

                List<Utilizacao> consultasRealizadas = new List<Utilizacao>();

                if (resultadoAPI.Realizados.Count > 0)
                {
                    foreach (Utilizacao utilizacao in resultadoAPI.Realizados)
                    {
                        utilizacao.TipoExecutante = "Dentista";
                        consultasRealizadas.Add(utilizacao);
                    }

                    string data = "";
                    // For a value such as "x-data=VALUE", the date filter becomes "VALUE". If
                    // there are more '=' signs, only the text between the first and second one is
                    // kept.
                    if (clickActionValue.Contains("-data="))
                    {
                        string[] separadorData = clickActionValue.Split('=');
                        data = separadorData.Count() > 1 ? separadorData[1] : string.Empty;
                    }

                    APIAvaliacao apiAvaliacao = new APIAvaliacao();

                    var listaServicos = await apiAvaliacao.buscaServicoQueNaoRecebePushAvaliacao();

                    // Newest first, with each date parsed as dd/MM/yyyy in pt-BR culture. Entries
                    // with an empty date map to DateTime.MaxValue, so they sort ahead of all dated
                    // ones.
                    var consultasOrdenada = consultasRealizadas.OrderByDescending(x => !string.IsNullOrEmpty(x.servicoData) ? DateTime.ParseExact(x.servicoData, "dd/MM/yyyy", CultureInfo.CreateSpecificCulture("pt-BR")) : DateTime.MaxValue);
                    // With a date, the first entry whose servicoData equals it exactly as a string
                    // is taken, and services returned by buscaServicoQueNaoRecebePushAvaliacao are
                    // skipped when that list is non-empty. Without a date, the first entry whose
                    // service is not in that list is taken.
                    var consultaRealizada = !string.IsNullOrEmpty(data) ? consultasOrdenada.Where(x => listaServicos != null && listaServicos.Count > 0 ? !listaServicos.Contains(x.servicoId) && x.servicoData.Equals(data) : x.servicoData.Equals(data)).FirstOrDefault() :
                        consultasOrdenada.Where(x => !listaServicos.Contains(x.servicoId)).FirstOrDefault();

                    // codigoConsulta must parse as an int; otherwise int.Parse throws and the
                    // catch below shows the message.
                    var consulta = consultaRealizada != null ? new Procedimento() { Id = int.Parse(consultaRealizada.codigoConsulta), Servico = new Servico() { Nome = consultaRealizada.Servico.Nome, DataServico = consultaRealizada.servicoData }, Dentista = consultaRealizada.dentista } : null;

                    if (consulta != null)
                    {
                        // A positive avaliacao means the consultation already has a rating;
                        // outside image mode the user is told so and the page is popped.
                        if (!imagemAvaliacao && consultaRealizada.avaliacao > 0)
                        {
                            await pagina.DisplayAlert("", "Consulta já avaliada!", "Ok");
                            await pagina.Navigation.PopAsync();
                        }
                        else
                        {
                            Id = consulta.Id;
                            NomeProcedimento = consulta.Servico.Nome;
                            NomeExecutante = !string.IsNullOrEmpty(consulta.Dentista) ? consulta.Dentista : string.Empty;
                            DataProcedimento = !string.IsNullOrEmpty(consulta.Servico.DataServico) ? consulta.Servico.DataServico : string.Empty;
                        }
                    }
                    else
                    {
                        await pagina.Navigation.PopAsync();
                    }
                }
                else
                {
                    await pagina.Navigation.PopAsync();
                }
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
        #region SetProperty        
        /// <summary>
        /// Returns false and raises no notification when the new value equals the stored one under
        /// the default comparer, so re-selecting the same rating does not rerun the Rating handler.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            this.OnPropertyChanged(propertyName);
            return true;
        }

        private int _rating;
        public int Rating
        {
            get { return _rating; }
            set { this.SetProperty(ref this._rating, value); }
        }
        #endregion

    }
}
