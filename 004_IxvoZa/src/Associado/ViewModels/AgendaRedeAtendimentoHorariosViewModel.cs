/*
 * Shows the free time slots of one provider on one date and books the one the user selects.
 * OnCarregarItens parses AgendaRedeAtendimento.data, fetches slots for DependenteId,
 * EspecialidadeId and the provider's filialId and funcionarioId, and fills Itens. OnConfirmar
 * books HorarioSelecionado after one or two confirmations. DependenteId, EspecialidadeId,
 * AgendaRedeAtendimento and observacao must be set before loading. After a booking, the three
 * pages beneath this one are removed and this page is popped.
 */
using IxvoZa.Associado.Apis;
using IxvoZa.Core;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels
{
    public class AgendaRedeAtendimentoHorariosViewModel : PageViewModel
    {
        #region Persistencia
        /// <summary>
        /// Both ids are sent with every slot query, and both are used again by the booking call.
        /// </summary>
        public int DependenteId { get; set; }
        public int EspecialidadeId { get; set; }
        #endregion

        private AgendaRedeAtendimento agendaRedeAtendimento;
        public AgendaRedeAtendimento AgendaRedeAtendimento
        {
            get { return agendaRedeAtendimento; }
            set
            {
                agendaRedeAtendimento = value;
                OnPropertyChanged("AgendaRedeAtendimento");
            }
        }

        private ObservableCollection<AgendaRedeAtendimentoHorario> itens;
        public ObservableCollection<AgendaRedeAtendimentoHorario> Itens
        {
            get { return itens; }
            set
            {
                itens = value;
                OnPropertyChanged("Itens");
            }
        }

        private AgendaRedeAtendimentoHorario horarioSelecionado;
        public AgendaRedeAtendimentoHorario HorarioSelecionado
        {
            get { return horarioSelecionado; }
            set
            {
                horarioSelecionado = value;
                OnPropertyChanged("HorarioSelecionado");
            }
        }




        public ICommand AbrirMapa { get; set; }
        public ICommand Confirmar { get; set; }

        #region Atributos para persistir entre telas

        /// <summary>
        /// When not empty, this text is shown as an extra yes/no prompt before booking, and
        /// answering "Não" stops the booking.
        /// </summary>
        public string observacao { get; set; }

        #endregion Atributos para persistir entre telas

        #region Construtores do ViewModel

        private void inicializador()
        {
            AbrirMapa = new Command(OnAbrirMapa);
            Confirmar = new Command(OnConfirmar);
        }

        public AgendaRedeAtendimentoHorariosViewModel() : base()
        {
            inicializador();
        }

        public AgendaRedeAtendimentoHorariosViewModel(ContentPage pagina) : base(pagina)
        {
            inicializador();
        }
        #endregion Construtores do ViewModel

        #region Métodos
        /// <summary>
        /// data must be split by '/' into day, month and year, in that order: part 0 is the day,
        /// part 1 the month and part 2 the year. A missing part or a non-numeric part throws. Like
        /// an API failure, it shows an alert and then pops this page.
        /// </summary>
        public async void OnCarregarItens()
        {
            try
            {
                this.ExibirCaixaProcessamento();

                var api = new APIAgenda();
                var data = new DateTime(
                    int.Parse(this.AgendaRedeAtendimento.data.Split('/')[2]),
                    int.Parse(this.AgendaRedeAtendimento.data.Split('/')[1]),
                    int.Parse(this.AgendaRedeAtendimento.data.Split('/')[0])
                    );
                var itens = await api.recuperarRedeAtendimentoHorarios(DependenteId, EspecialidadeId, AgendaRedeAtendimento.filialId, AgendaRedeAtendimento.funcionarioId, data);
                this.Itens = new ObservableCollection<Core.Models.AgendaRedeAtendimentoHorario>(itens);
            }
            catch (Exception erro)
            {
                await this.pagina.DisplayAlert("Erro", erro.Message, "OK");
                await this.pagina.Navigation.PopAsync();
            }
            finally
            {
                this.OcultarCaixaProcessamento();
            }

        }

        /// <summary>
        /// Joins the address and the district with '+' after the same " - " and space replacements.
        /// For example, "Street - 10" and "Old Town" give "Street+10+Old+Town". A null endereco or
        /// bairro throws and shows the error alert.
        /// </summary>
        public async void OnAbrirMapa()
        {

            try
            {
                String string_formatada_maps = this.AgendaRedeAtendimento.endereco.Replace(" - ", " ").Replace(" ", "+") + "+" + this.AgendaRedeAtendimento.bairro.Replace(" ", "+");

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
                await this.pagina.DisplayAlert("Erro", erro.Message, "OK");
            }
        }

        /// <summary>
        /// Needs a selected slot, then a "Confirmar" answer, then "Sim" on the observacao prompt
        /// when observacao is set; only then does it book and navigate back. The finally hides the
        /// overlay on every path.
        /// </summary>
        public virtual async void OnConfirmar()
        {
            try
            {
                if (HorarioSelecionado == null)
                {
                    await this.pagina.DisplayAlert("", "Selecione o horário", "OK");
                }
                else
                {
                    var confirma = await this.pagina.DisplayAlert("Confirmar nova consulta para o horário selecionado ?", HorarioSelecionado.hora, "Confirmar", "Cancelar");

                    if (confirma)
                    {
                        // Stays false unless observacao is empty or the user accepts its prompt.
                        var prosseguirMarcacao = false;
                        if (string.IsNullOrEmpty(this.observacao))
                        {

                            prosseguirMarcacao = true;

                        }
                        else
                        {
                            prosseguirMarcacao = await pagina.DisplayAlert("Consulta", this.observacao, "Sim", "Não");
                        }
                        if (prosseguirMarcacao)
                        {
                            this.ExibirCaixaProcessamento();
                            var api = new APIAgenda();
                            var resultado = await api.marcar(DependenteId, HorarioSelecionado.id, EspecialidadeId);

                            await pagina.DisplayAlert("", resultado, "OK");

                            // Both branches remove the same pages and pop; they differ only in the
                            // rating prompt, which is asked before navigating, with the rating
                            // call made after the pop. Each RemovePage takes the page directly
                            // under this one. For example, [Root, P1, P2, P3, P4, This] becomes
                            // [Root, P1, This], and the pop leaves [Root, P1]. The stack needs at
                            // least five pages for this.
                            if (BaseApp.configuracoes.aplicacao.avaliarAppConsultaConfirmada)
                            {

                                var avaliar = await this.pagina.DisplayAlert("Avaliar APP", "Deseja avaliar nosso app agora?", "Sim", "Não");
                                this.pagina.Navigation.RemovePage((this.pagina.Navigation.NavigationStack[this.pagina.Navigation.NavigationStack.Count - 2]));
                                this.pagina.Navigation.RemovePage((this.pagina.Navigation.NavigationStack[this.pagina.Navigation.NavigationStack.Count - 2]));
                                this.pagina.Navigation.RemovePage((this.pagina.Navigation.NavigationStack[this.pagina.Navigation.NavigationStack.Count - 2]));
                                await this.pagina.Navigation.PopAsync();
                                if (avaliar)
                                {
                                    DependencyService.Get<IAplicacao>().avaliarApp(AppInfo.PackageName);
                                }
                            }
                            else
                            {
                                this.pagina.Navigation.RemovePage((this.pagina.Navigation.NavigationStack[this.pagina.Navigation.NavigationStack.Count - 2]));
                                this.pagina.Navigation.RemovePage((this.pagina.Navigation.NavigationStack[this.pagina.Navigation.NavigationStack.Count - 2]));
                                this.pagina.Navigation.RemovePage((this.pagina.Navigation.NavigationStack[this.pagina.Navigation.NavigationStack.Count - 2]));
                                await this.pagina.Navigation.PopAsync();
                            }
                        }
                    }
                }
            }
            catch (Exception erro)
            {
                await this.pagina.DisplayAlert("", erro.Message, "OK");
            }
            finally
            {
                this.OcultarCaixaProcessamento();
            }
        }
        #endregion Métodos
    }
}
