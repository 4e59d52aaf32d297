/*
 * Backs a list page of Chamado items. OnCarregarItens and OnAtualizarItens fetch every item
 * through APIChamados.recuperar and keep the full result in listaItensOriginal. Itens then shows
 * either all items or only those matching SituacaoId. OnFiltrarChamados re-filters that cached
 * list locally without calling the API, so it only has data after a load has succeeded.
 * OnCriarChamado opens PagNovoChamado, passing along whichever of AssuntoId and AssuntoDetalhadoId
 * are set.
 */
using IxvoZa.Associado.Pages;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado.Apis;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using System.Collections.ObjectModel;

namespace IxvoZa.Associado.ViewModels
{
    public class ChamadosViewModel : PageViewModel
    {
        //o que nao for binding nao precisa de private.
        private List<Chamado> listaItensOriginal;
        /// <summary>
        /// The bound list. It is always rebuilt from listaItensOriginal and never edited in place.
        /// </summary>
        private ObservableCollection<Chamado> itens;
        public ObservableCollection<Chamado> Itens { get { return itens; } set { itens = value; OnPropertyChanged(nameof(Itens)); } }

        private bool atualizandoItens;
        /// <summary>
        /// Raised only by OnAtualizarItens, for the refresh indicator.
        /// </summary>
        public bool AtualizandoItens { get { return atualizandoItens; } set { atualizandoItens = value; OnPropertyChanged(nameof(AtualizandoItens)); } }

        public ICommand CarregarItens { get; set; }
        public ICommand AtualizarItens { get; set; }
        public ICommand CriarChamado { get; set; }
        public ICommand FiltrarChamados { get; set; }

        /// <summary>
        /// AssuntoId and AssuntoDetalhadoId are read only by OnCriarChamado to choose the
        /// PagNovoChamado constructor.
        /// </summary>
        public int? AssuntoId { get; set; }
        public int? AssuntoDetalhadoId { get; set; }
        /// <summary>
        /// A preset status filter applied on load and refresh. It is compared as text against each
        /// item's situacaoId.
        /// </summary>
        public int? SituacaoId { get; set; }

        private void Inicializador()
        {
            CarregarItens = new Command(OnCarregarItens);
            AtualizarItens = new Command(OnAtualizarItens);
            CriarChamado = new Command(OnCriarChamado);
            FiltrarChamados = new Command(OnFiltrarChamados);
        }

        public ChamadosViewModel()
        {
            Inicializador();
        }

        public ChamadosViewModel(ContentPage pagina) : base(pagina)
        {
            Inicializador();
        }

        /// <summary>
        /// async void: errors are caught and shown, and the processing box is hidden in the
        /// finally.
        /// </summary>
        public async void OnCarregarItens()
        {
            try
            {
                this.ExibirCaixaProcessamento();

                var api = new APIChamados();

                // The cache is replaced on every load, so a later local filter works on the newest
                // data.
                listaItensOriginal = await api.recuperar();


                // SituacaoId 2 becomes the text "2", and only items whose situacaoId equals "2"
                // are kept.
                if (this.SituacaoId != null)
                    Itens = new ObservableCollection<Chamado>(listaItensOriginal.Where(obj => obj.situacaoId.Equals(this.SituacaoId.Value.ToString())));
                else
                    Itens = new ObservableCollection<Chamado>(listaItensOriginal);
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "OK");
            }
            finally
            {
                this.OcultarCaixaProcessamento();
            }
        }

        /// <summary>
        /// Same fetch and filter as OnCarregarItens. Only the busy indicator differs:
        /// AtualizandoItens, cleared in the finally.
        /// </summary>
        public async void OnAtualizarItens()
        {
            try
            {
                this.AtualizandoItens = true;

                var api = new APIChamados();

                listaItensOriginal = await api.recuperar();

                if (this.SituacaoId != null)
                    Itens = new ObservableCollection<Chamado>(listaItensOriginal.Where(obj => obj.situacaoId.Equals(this.SituacaoId.Value.ToString())));
                else
                    Itens = new ObservableCollection<Chamado>(listaItensOriginal);
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "OK");
            }
            finally
            {
                this.AtualizandoItens = false;
            }
        }

        /// <summary>
        /// An AssuntoDetalhadoId without an AssuntoId falls through to the parameterless page, so
        /// the detail id is dropped.
        /// </summary>
        public virtual async void OnCriarChamado()
        {
            try
            {
                if (this.AssuntoId != null && this.AssuntoDetalhadoId == null) await pagina.Navigation.PushAsync(new PagNovoChamado(this.AssuntoId.Value));
                else if (this.AssuntoId != null && this.AssuntoDetalhadoId != null) await pagina.Navigation.PushAsync(new PagNovoChamado(this.AssuntoId.Value, this.AssuntoDetalhadoId.Value));
                else await pagina.Navigation.PushAsync(new PagNovoChamado());
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "OK");
            }
        }

        public async void OnFiltrarChamados()
        {
            try
            {
                // Cancelling returns "Cancelar", which matches no case, so Itens is left
                // unchanged.
                var result = await pagina.DisplayActionSheet("Filtrar por:", "Cancelar", null, "Não aberto", "Em andamento", "Fechado", "Todos");
                switch (result)
                {
                    case "Não aberto":
                        // listaItensOriginal stays null until a load succeeds. Until then each
                        // option only shows the alert.
                        if (listaItensOriginal != null)
                            Itens = new ObservableCollection<Chamado>(listaItensOriginal.Where(obj => obj.situacaoId.Equals("1")));
                        else
                            await pagina.DisplayAlert("", "Nenhum chamado encontrado.", "Ok");
                        break;

                    case "Em andamento":
                        if (listaItensOriginal != null)
                            Itens = new ObservableCollection<Chamado>(listaItensOriginal.Where(obj => obj.situacaoId.Equals("2")));
                        else
                            await pagina.DisplayAlert("", "Nenhum chamado encontrado.", "Ok");
                        break;

                    case "Fechado":
                        if (listaItensOriginal != null)
                            Itens = new ObservableCollection<Chamado>(listaItensOriginal.Where(obj => obj.situacaoId.Equals("3")));
                        else
                            await pagina.DisplayAlert("", "Nenhum chamado encontrado.", "Ok");
                        break;

                    case "Todos":
                        if (listaItensOriginal != null)
                            Itens = new ObservableCollection<Chamado>(listaItensOriginal);
                        else
                            await pagina.DisplayAlert("", "Nenhum chamado encontrado.", "Ok");
                        break;
                }
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "OK");
            }
        }
    }
}
