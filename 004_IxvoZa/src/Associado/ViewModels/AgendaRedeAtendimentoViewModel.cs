/*
 * Searches the provider network for schedules that match the filter properties for DependenteId
 * and lists them. The filters are specialty, state, city, district and date range. When the search
 * returns nothing, it offers to open the network page instead or to go back to the root. The
 * filters must be set before OnCarregarItens runs. inicializador is empty and no commands are
 * created here, so loading happens only when OnCarregarItens is called.
 */
using IxvoZa.Associado.Apis;
using IxvoZa.Associado.Pages;
using IxvoZa.Core.Models;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels
{
    public class AgendaRedeAtendimentoViewModel : PageViewModel
    {
        #region Persistencia
        public int DependenteId { get; set; }
        #endregion

        #region Filtros
        public int EspecialidadeId { get; set; }
        public int EstadoId { get; set; }
        public int CidadeId { get; set; }
        public int BairroId { get; set; }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
        #endregion

        #region Itens do componente

        private ObservableCollection<AgendaRedeAtendimento> itens;
        public ObservableCollection<AgendaRedeAtendimento> Itens
        {
            get { return itens; }
            set
            {
                itens = value;
                OnPropertyChanged("Itens");
            }
        }
        #endregion

        #region Exibições

        private bool exibirListagem = false;
        private bool exibirMensagem = false;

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

        public string observacao { get; set; }


        #endregion Atributos para persistir entre telas

        #region Construtores do ViewModel
        private void inicializador()
        {

        }

        public AgendaRedeAtendimentoViewModel() : base()
        {
            inicializador();
        }

        /// <summary>
        /// Calls the parameterless base constructor implicitly and assigns pagina afterwards,
        /// instead of passing it to base(pagina) as the other view models do.
        /// </summary>
        public AgendaRedeAtendimentoViewModel(ContentPage pagina)
        {
            this.pagina = pagina;
            inicializador();
        }
        #endregion Construtores do ViewModel

        #region Métodos
        public virtual async void OnCarregarItens()
        {
            try
            {
                this.ExibirCaixaProcessamento();

                var api = new APIAgenda();
                // The 0 and the two empty strings are fixed, so only this class's filter
                // properties change the search.
                var itens = await api.recuperarRedeAtendimento(DependenteId, EspecialidadeId, EstadoId, CidadeId, BairroId, 0, DataInicial, DataFinal,"", "");
                this.Itens = new ObservableCollection<Core.Models.AgendaRedeAtendimento>(itens);

                ExibirListagem = Itens.Count > 0;
                ExibirMensagem = Itens.Count == 0;

                // Choosing "REDE CREDENCIADA" returns true and "INÍCIO" returns false.
                if (Itens.Count == 0)
                {
                    var rede = await pagina.DisplayAlert("ATENÇÃO", "Favor acessar os telefones da Rede Credenciada", "REDE CREDENCIADA", "INÍCIO");

                    if (rede)
                    {
                        if (IxvoZa.Planos.Associado.BaseApp.configuracoes.aplicacao.habilitarRedeAtendimentoProxima)
                        {
                            // Cancelar, or any other result, leaves outrosLocais false, the same
                            // as choosing the city.
                            var tipo_localidade = await pagina.DisplayActionSheet("Desejo clínica:", "Cancelar", null, "Minha cidade/município", "Outros locais");

                            bool outrosLocais = false;

                            switch (tipo_localidade)
                            {
                                case "Minha cidade/município":
                                    outrosLocais = false;
                                    break;
                                case "Outros locais":
                                    outrosLocais = true;
                                    break;
                            }

                            // This removes the three pages under this one, pushes the network
                            // page, and then removes this page, which is now second from the top.
                            // For example, [Root, A, B, C, D, This] becomes [Root, A, Rede].
                            // minhaCidade is false in both branches.
                            this.pagina.Navigation.RemovePage((this.pagina.Navigation.NavigationStack[this.pagina.Navigation.NavigationStack.Count - 2]));
                            this.pagina.Navigation.RemovePage((this.pagina.Navigation.NavigationStack[this.pagina.Navigation.NavigationStack.Count - 2]));
                            this.pagina.Navigation.RemovePage((this.pagina.Navigation.NavigationStack[this.pagina.Navigation.NavigationStack.Count - 2]));
                            await pagina.Navigation.PushAsync(new PagRedeAtendimento(outrosLocais: outrosLocais, minhaCidade: false));
                            this.pagina.Navigation.RemovePage((this.pagina.Navigation.NavigationStack[this.pagina.Navigation.NavigationStack.Count - 2]));


                        }
                        else
                        {
                            // With the feature flag off, the network page is pushed over this one
                            // without removing any page, and always with outrosLocais set to true.
                            await pagina.Navigation.PushAsync(new PagRedeAtendimento(outrosLocais: true, minhaCidade: false));

                        }

                    }
                    else
                    {
                        await pagina.Navigation.PopToRootAsync();
                    }

                }

            }
            catch (Exception erro)
            {
                // A failed search closes this page after the alert, so the user goes back to the
                // previous screen.
                await pagina.DisplayAlert("Erro", erro.Message, "OK");
                await pagina.Navigation.PopAsync();
            }
            finally
            {
                this.OcultarCaixaProcessamento();
            }

        }
        #endregion Métodos
    }
}
