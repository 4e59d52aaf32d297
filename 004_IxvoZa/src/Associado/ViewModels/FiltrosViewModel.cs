/*
 * Drives a searchable selection list for the agenda. OnCarregarItens chooses, by Tipo, to load
 * specialties, states, cities or neighbourhoods, maps them to FiltroItem entries sorted by name
 * and keeps them in listaItensOriginal. The view model listens to its own PropertyChanged, so each
 * change of TextoFiltro rebuilds Itens from that full list, and Cancelar closes the modal page.
 * Tipo and the ids that the chosen load reads must be set before OnCarregarItens runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using IxvoZa.Associado.Apis;
using IxvoZa.Associado.Pages;
using IxvoZa.Core.Models;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels
{
    public class FiltrosViewModel : PageViewModel
    {
        string textoFiltro;
        public string TextoFiltro {
			get {
				return textoFiltro;
			}
			set {
				textoFiltro = value;
                OnPropertyChanged(nameof(TextoFiltro));
			}
		}

        public ObservableCollection<FiltroItem> Itens { 
            get{
                return itens;
            }
            set{
                itens = value;
                OnPropertyChanged(nameof(Itens));
            }
        }

        /// <summary>
        /// Full list from the last load. Every assignment of Itens in this class derives from it,
        /// so clearing the filter restores every item.
        /// </summary>
        List<FiltroItem> listaItensOriginal = new List<FiltroItem>();
        private ObservableCollection<FiltroItem> itens;

        /// <summary>
        /// Specialties use DependenteId, cities use EstadoId and neighbourhoods use CidadeId;
        /// EspecialidadeId narrows both cities and neighbourhoods.
        /// </summary>
        public int DependenteId { get; set; }
        public int EstadoId { get; set; }
        public int CidadeId { get; set; }
        public int EspecialidadeId { get; set; }
        public string Tipo { get; set; }

        public ICommand Cancelar { get; set; }

        void inicializador()
        {
            Cancelar = new Command(OnCancelar);

            // Subscribing to its own event makes the filter run after every TextoFiltro
            // assignment, including ones made by the view's binding.
            PropertyChanged += FiltrosViewModel_PropertyChanged;
        }

        private void FiltrosViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The string matches nameof(TextoFiltro) as raised by the setter. The match is a
            // case-insensitive substring test on nome; for example, "cen" matches "Centro".
            if(e.PropertyName == "TextoFiltro"){
                if(!string.IsNullOrEmpty(TextoFiltro))
                {
                    Itens = new ObservableCollection<FiltroItem>(listaItensOriginal.Where(obj => obj.nome.ToLower().Contains(TextoFiltro.ToLower())));
                    return;
                }

                // A null or empty filter restores the whole list.
                Itens = new ObservableCollection<FiltroItem>(listaItensOriginal);
            }
        }

        public FiltrosViewModel()
        {
            inicializador();
        }

        public async Task OnCarregarItens()
        {
            try
            {
                ExibirCaixaProcessamento();

                // Any Tipo not listed below leaves both lists as they were.
                switch (Tipo)
                {
                    case "agenda_especialidade":
                        List<AgendaEspecialidade> especialidades = await new APIAgenda().recuperarEspecialidade(DependenteId);
                        listaItensOriginal = especialidades.Select(sel => new FiltroItem()
                        {
                            id = sel.id,
                            nome = sel.nome
                        }).OrderBy(sel => sel.nome).ToList();

                        //Para que seja possível o filtro de exibição de valores de coparticipação ou parcial.
                        foreach (var item in listaItensOriginal)
                        {
                            // Takes the specialty with the item's id (the first one if ids repeat)
                            // and stores its dataCarencia and its cobParcial as text under fixed
                            // keys.
                            var especialidade = especialidades.FirstOrDefault(obj => obj.id == item.id);
                            item.chaves.Add("dataCarencia", especialidade.dataCarencia);
                            item.chaves.Add("cobParcial", especialidade.cobParcial.ToString());
                        }

                        Itens = new ObservableCollection<FiltroItem>(listaItensOriginal);
                        break;
                    case "agenda_estado":
                        List<AgendaEstado> estados = await new APIAgenda().recuperarEstados();

                        // States use their sigla as the displayed and searchable name.
                        listaItensOriginal = estados.Select(sel => new FiltroItem()
                        {
                            id = sel.id,
                            nome = sel.sigla
                        }).OrderBy(sel => sel.nome).ToList();

                        Itens = new ObservableCollection<FiltroItem>(listaItensOriginal);
                        break;
                    case "agenda_cidade":
                        List<AgendaCidade> cidades = await new APIAgenda().recuperarCidades(EstadoId, EspecialidadeId);

                        listaItensOriginal = cidades.Select(sel => new FiltroItem()
                        {
                            id = sel.id,
                            nome = sel.nome
                        }).OrderBy(sel => sel.nome).ToList();

                        Itens = new ObservableCollection<FiltroItem>(listaItensOriginal);
                        break;
                    case "agenda_bairro":
                        List<AgendaBairro> bairros = await new APIAgenda().recuperarBairros(CidadeId, EspecialidadeId);

                        listaItensOriginal = bairros.Select(sel => new FiltroItem()
                        {
                            id = sel.id,
                            nome = sel.nome
                        }).OrderBy(sel => sel.nome).ToList();

                        Itens = new ObservableCollection<FiltroItem>(listaItensOriginal);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors from any load show their message, and Itens keeps its previous contents.
                await pagina.DisplayAlert("Erro", ex.Message, "OK");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }

        public async void OnCancelar()
        {
            // Closes the modal page with animation.
            await pagina.Navigation.PopModalAsync(true);
        }
    }
}
