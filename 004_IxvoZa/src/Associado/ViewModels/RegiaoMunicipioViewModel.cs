using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using IxvoZa.Core.Models;
using IxvoZa.Associado.Apis;

namespace IxvoZa.Associado.ViewModels
{
    /// <summary>
    /// Lists the regions of one city and filters them locally by name.
    /// </summary>
    public class RegiaoMunicipioViewModel : PageViewModel
    {
        /// <summary>
        /// Last full list from the API; a non-blank filter searches in it.
        /// </summary>
        public List<RegiaoMunicipio> RegioesOriginal { get; set; }
        public int CidadeId { get; set; }

        private ObservableCollection<RegiaoMunicipio> regiaoMunicipioCollection;
        public ObservableCollection<RegiaoMunicipio> RegiaoMunicipioCollection
        {
            get { return regiaoMunicipioCollection; }
            set
            {
                regiaoMunicipioCollection = value;
                OnPropertyChanged(nameof(RegiaoMunicipioCollection));
            }
        }

        public RegiaoMunicipioViewModel(int cidadeId)
        {
            CidadeId = cidadeId;
        }

        /// <summary>
        /// A blank filter reloads from the API; any other text matches names case-insensitively
        /// against the last full list.
        /// </summary>
        public async void CarregaRegiaoMunicipio(string filtro = "")
        {
            try
            {
                ExibirCaixaProcessamento();

                var lista = new List<RegiaoMunicipio>();
                if (!string.IsNullOrWhiteSpace(filtro))
                {
                    lista = RegioesOriginal.Where(x => x.Nome.ToUpper().Contains(filtro.ToUpper())).ToList();
                }
                else
                {
                    lista = await new APIRegiaoMunicipio().RegioesMunicipio(CidadeId);
                    RegioesOriginal = lista;
                }

                RegiaoMunicipioCollection = new ObservableCollection<RegiaoMunicipio>(lista);
            }
            catch (Exception)
            {
                await pagina.DisplayAlert("", "Sistema indisponível, por favor tente mais tarde!", "Ok");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }
    }
}
