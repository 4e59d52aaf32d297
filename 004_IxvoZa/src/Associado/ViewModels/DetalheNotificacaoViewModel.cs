/*
 * Shows the details of one notification, marks it as read in the shared BaseApp.Notificacoes list,
 * and can run a survey question attached to it. The constructor fills the title, text and date,
 * and sets up an optional action button from the notification's click action. CarregaPerguntaAsync
 * then requests the questions using the notification Id and the session token, sets the check,
 * radio and text flags, and fills the answer collections. Responder reads those flags in the order
 * check, then radio, then free text, and posts the chosen answers as RespostaPergunta items with
 * origem_informacao 5. AbreAcaoPush passes the click action to BaseApp.AcionaCampanha. Every async
 * handler reports failures as an alert on the current main page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Newtonsoft.Json;
using IxvoZa.Associado.Apis;
using IxvoZa.Core.Models;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels
{
    public class DetalheNotificacaoViewModel : PageViewModel
    {
        #region Attributes
        /// <summary>
        /// Request object for APIPergunta. Its Id is also sent as idRespostaBanner when the answer
        /// is free text.
        /// </summary>
        private PerguntaPesquisaPost PerguntaPesquisaPost { get; set; }

        /// <summary>
        /// Read by Responder in the free-text branch. Its setter raises no change notification.
        /// </summary>
        public string PerguntaText { get; set; }

        private bool isMensagem { get; set; }

        public bool IsMensagem
        {
            get { return isMensagem; }
            set
            {
                isMensagem = value;
                OnPropertyChanged("IsMensagem");
            }
        }

        private string titulo { get; set; }

        public string Titulo
        {
            get { return titulo; }
            set
            {
                titulo = value;
                OnPropertyChanged("Titulo");
            }
        }

        private DateTime dataCadastro;

        public DateTime DataCadastro
        {
            get { return dataCadastro; }
            set
            {
                dataCadastro = value;
                OnPropertyChanged("DataCadastro");
            }

        }

        /// <summary>
        /// The constructor normalises this to an empty string when the notification has none, so it
        /// is never null once the object is built.
        /// </summary>
        private string clickActionValue { get; set; }
        private int idDependente { get; set; }
        private string fontColor { get; set; }

        public string FontColor
        {
            get { return fontColor; }
            set
            {
                fontColor = value;
                OnPropertyChanged("FontColor");
            }
        }

        private string descricao { get; set; }

        public string Descricao
        {
            get { return descricao; }
            set
            {
                descricao = value;
                OnPropertyChanged("Descricao");
            }
        }

        private bool isBanner { get; set; }

        public bool IsBanner
        {
            get { return isBanner; }
            set
            {
                isBanner = value;
                OnPropertyChanged("IsBanner");
            }
        }

        private bool isBotao { get; set; }

        public bool IsBotao
        {
            get { return isBotao; }
            set
            {
                isBotao = value;
                OnPropertyChanged("IsBotao");
            }
        }

        private string pergunta { get; set; }

        public string Pergunta
        {
            get { return pergunta; }
            set
            {
                pergunta = value;
                OnPropertyChanged("Pergunta");
            }
        }

        /// <summary>
        /// Maps each radio answer's Id to its trimmed description. It is filled only from items
        /// whose type is RADIO.
        /// </summary>
        private Dictionary<int, string> myListRadio;
        public Dictionary<int, string> MyListRadio
        {
            get { return myListRadio; }
            set
            {
                myListRadio = value;
                OnPropertyChanged("MyListRadio");
            }
        }


        private ObservableCollection<PerguntaPesquisa> perguntasCheck { get; set; }

        public ObservableCollection<PerguntaPesquisa> PerguntasCheck
        {
            get { return perguntasCheck; }
            set
            {
                perguntasCheck = value;
                OnPropertyChanged("PerguntasCheck");
            }
        }

        private ObservableCollection<PerguntaPesquisa> perguntasRadio { get; set; }

        public ObservableCollection<PerguntaPesquisa> PerguntasRadio
        {
            get { return perguntasRadio; }
            set
            {
                perguntasRadio = value;
                OnPropertyChanged("PerguntasRadio");
            }
        }

        /// <summary>
        /// HabilitarCheck, HabilitarRadio and HabilitarText are only set to true, by
        /// CarregaPerguntaAsync. Responder uses the first one that is true, in that order.
        /// </summary>
        private bool habilitarCheck;
        public bool HabilitarCheck
        {
            get { return habilitarCheck; }
            set
            {
                habilitarCheck = value;
                OnPropertyChanged("HabilitarCheck");
            }

        }

        private bool habilitarRadio;
        public bool HabilitarRadio
        {
            get { return habilitarRadio; }
            set
            {
                habilitarRadio = value;
                OnPropertyChanged("HabilitarRadio");
            }

        }

        private bool habilitarText;
        public bool HabilitarText
        {
            get { return habilitarText; }
            set
            {
                habilitarText = value;
                OnPropertyChanged("HabilitarText");
            }

        }

        private string textBtnAcaoPush { get; set; }
        public string TextBtnAcaoPush
        {
            get { return textBtnAcaoPush; }
            set
            {
                textBtnAcaoPush = value;
                OnPropertyChanged("TextBtnAcaoPush");
            }

        }
        #endregion
        #region Encapsulation
        public ICommand Avancar { get; set; }
        public ICommand AcaoPush { get; set; }
        #endregion
        #region "Constructor"
        public DetalheNotificacaoViewModel(Notificacao notificacao)
        {

            PerguntaPesquisaPost = new PerguntaPesquisaPost { Id = notificacao.Id, Token = Planos.Associado.BaseApp.usuarioLogado.tokenSessao };
            Descricao = notificacao.Descricao;
            IsMensagem = true;
            Titulo = notificacao.Titulo;
            DataCadastro = notificacao.DataCadastro;
            // Turning null into an empty string keeps the Contains checks below from throwing.
            clickActionValue = !string.IsNullOrEmpty(notificacao.clickActionValue) ? notificacao.clickActionValue : string.Empty;
            IsBotao = !string.IsNullOrEmpty(clickActionValue);
            if (IsBotao)
            {
                // Contains is case-sensitive. For example, "pagAvaliacao_ultimo?x=1" labels the
                // button "Avaliar", while any other non-empty action such as "pagPerfil" gets
                // "CLIQUE AQUI".
                if ((clickActionValue.Contains("pagAvaliacao_ultimo") || clickActionValue.Contains("pagfichaclinica_realizados")))
                {
                    TextBtnAcaoPush = "Avaliar";
                }
                else
                {
                    TextBtnAcaoPush = "CLIQUE AQUI";
                }
            }


            // The items are changed in place on the shared list, and the list is then assigned
            // back to BaseApp.Notificacoes. Items with Id 0 are skipped, so a notification whose
            // Id is 0 is never marked as read.
            List<Notificacao> notificacoes = Planos.Associado.BaseApp.Notificacoes;
            notificacoes.ForEach(item =>
            {
                if (item.Id != 0)
                    if (item.Id.Equals(notificacao.Id))
                    {
                        item.Lida = true;
                    }
            });

            Planos.Associado.BaseApp.Notificacoes = notificacoes;
            Avancar = new Command(Responder);
            AcaoPush = new Command(AbreAcaoPush);

        }
        #endregion

        #region Override
        /// <summary>
        /// Builds one answer per selected item, or a single free-text answer, and posts them in one
        /// call. In the check and radio branches, selecting nothing posts an empty list. A null
        /// codigoDependente makes Value throw. That exception, like every other, ends in the
        /// generic "unavailable" alert, and the exception message is not shown.
        /// </summary>
        async void Responder()
        {
            try
            {
                ExibirCaixaProcessamento();



                APIRespostaPergunta apiRespPergunta = new APIRespostaPergunta();
                List<RespostaPergunta> listaPost = new List<RespostaPergunta>();

                if (this.HabilitarCheck)
                {
                    foreach (var item in PerguntasCheck.Where(x => x.Selecionado))
                    {
                        listaPost.Add(new RespostaPergunta()
                        {
                            idRespostaBanner = item.Id,
                            respostaTexto = item.DescricaoResposta,
                            codigo = Planos.Associado.BaseApp.usuarioLogado.codigoDependente.Value,
                            Token = Planos.Associado.BaseApp.usuarioLogado.tokenSessao,
                            origem_informacao = 5
                        });
                    }
                }
                else if (this.HabilitarRadio)
                {
                    foreach (PerguntaPesquisa item in PerguntasRadio.Where(x => x.Selecionado))
                    {
                        listaPost.Add(new RespostaPergunta()
                        {
                            idRespostaBanner = item.Id,
                            respostaTexto = item.DescricaoResposta,
                            codigo = Planos.Associado.BaseApp.usuarioLogado.codigoDependente.Value,
                            Token = Planos.Associado.BaseApp.usuarioLogado.tokenSessao,
                            origem_informacao = 5
                        });
                    }
                }
                else
                {
                    // When neither check nor radio is enabled, the notification Id stands in as
                    // the answer id and the typed text is sent as the answer.
                    listaPost.Add(new RespostaPergunta()
                    {
                        idRespostaBanner = PerguntaPesquisaPost.Id,
                        respostaTexto = this.PerguntaText,
                        codigo = Planos.Associado.BaseApp.usuarioLogado.codigoDependente.Value,
                        Token = Planos.Associado.BaseApp.usuarioLogado.tokenSessao,
                        origem_informacao = 5
                    });
                }


                await apiRespPergunta.RespostaPerguntasAsync(listaPost);
                // The thank-you alert appears only after the post completes without throwing.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Sucesso", "Agradecemos sua participação.", "Ok");

            }
            catch (Exception)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro", "Sistema indisponível, por favor tente mais tarde!", "Ok");

            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }

        /// <summary>
        /// Starts the notification's campaign action. An empty action produces a "not found" alert
        /// and no navigation.
        /// </summary>
        private async void AbreAcaoPush()
        {
            try
            {
                if (!string.IsNullOrEmpty(clickActionValue))
                {
                    await Planos.Associado.BaseApp.AcionaCampanha(clickActionValue,true);
                }
                else
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "Avaliação não encontrada.", "Ok");
                }

            }
            catch (Exception ex)
            {

                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro", ex.Message, "Ok");
            }

        }

        #endregion
        #region  Methods
        /// <summary>
        /// Fetches the survey for this notification and sets up the bindings. An empty result
        /// leaves IsBanner false and leaves every answer collection unset.
        /// </summary>
        public async void CarregaPerguntaAsync()
        {
            try
            {
                ExibirCaixaProcessamento();

                APIPergunta apiPerg = new APIPergunta();

                List<PerguntaPesquisa> perguntasPesquisa = await apiPerg.PerguntasAsync(PerguntaPesquisaPost);
                if (perguntasPesquisa.Count > 0)
                {
                    IsBanner = true;
                    Dictionary<int, string> keyValuePairs = new Dictionary<int, string>();
                    ObservableCollection<PerguntaPesquisa> lista = new ObservableCollection<PerguntaPesquisa>();
                    foreach (PerguntaPesquisa item in perguntasPesquisa)
                    {
                        // The question text is overwritten whenever an item's text differs, so
                        // Pergunta ends up holding the last item's text. A null item.Pergunta
                        // throws here and is reported by the catch block.
                        if (!item.Pergunta.Equals(this.Pergunta))
                        {
                            this.Pergunta = item.Pergunta;
                        }

                        // Flags are set per item, so a response that mixes types can turn on more
                        // than one flag. The collection assignment below still picks only one of
                        // them.
                        switch (item.IdTipoRespostaBanner)
                        {
                            case TiposPesquisaPergunta.CHECK:
                                this.HabilitarCheck = true;

                                break;
                            case TiposPesquisaPergunta.RADIO:
                                this.HabilitarRadio = true;
                                break;
                            case TiposPesquisaPergunta.TEXT:
                                this.HabilitarText = true;
                                break;
                            default:
                                break;
                        }

                        if (item.IdTipoRespostaBanner == TiposPesquisaPergunta.RADIO)
                        {
                            // Dictionary.Add throws ArgumentException on a duplicate Id. The catch
                            // block reports it, and the collections are then never assigned.
                            keyValuePairs.Add(item.Id, item.DescricaoResposta.Trim());
                        }
                        // The trimmed text is stored back on the item, so both the display and
                        // respostaTexto in Responder use it.
                        item.DescricaoResposta = item.DescricaoResposta.Trim();
                        lista.Add(item);
                    }
                    // Check takes priority over radio. lista holds every returned item whatever
                    // its type. A text-only survey assigns no collection and relies on
                    // PerguntaText.
                    if (this.HabilitarCheck)
                    {
                        this.PerguntasCheck = new ObservableCollection<PerguntaPesquisa>(lista);
                    }
                    else if (this.HabilitarRadio)
                    {
                        this.MyListRadio = new Dictionary<int, string>(keyValuePairs);
                        this.PerguntasRadio = new ObservableCollection<PerguntaPesquisa>(lista);
                    }
                }
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro", ex.Message, "Ok");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }
        #endregion
    }
}
