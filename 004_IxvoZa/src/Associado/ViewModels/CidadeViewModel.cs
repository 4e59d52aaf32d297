/*
 * Provides the city list for UfId and EspecialidadeId through APICidade.Cidades. The constructor
 * starts the load without awaiting it, so CidadeCollection is null until the call completes. Each
 * later call queries the API again and can keep only the cities whose name contains the filter
 * text, ignoring case.
 */
using System;
using System.Linq;
using IxvoZa.Core.Models;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using IxvoZa.Associado.Apis;

namespace IxvoZa.Associado.ViewModels
{
    public class CidadeViewModel : PageViewModel
    {
        private ObservableCollection<Cidade> cidadeCollection;

        /// <summary>
        /// Set by the constructor, with -1 as the default.
        /// </summary>
        public int UfId { get; set; }
        public int EspecialidadeId { get; set; }
        public ObservableCollection<Cidade> CidadeCollection
        {
            get { return cidadeCollection; }
            set { cidadeCollection = value; OnPropertyChanged(nameof(CidadeCollection)); }
        }

        /// <summary>
        /// CarregaCidades is async void, so construction returns before any data arrives.
        /// </summary>
        public CidadeViewModel(int ufId = -1, int especialidadeId = 0)
        {
            UfId = ufId;
            EspecialidadeId = especialidadeId;
            CarregaCidades();
        }

        public async void CarregaCidades(string filtro = "")
        {
            try
            {
                Uf uf = new Uf { Id = UfId };
                var API = new APICidade();
                var retorno = await API.Cidades(uf, EspecialidadeId);

                // Example: filtro "rio" against Nome "Rio Claro" compares "RIO" with "RIO CLARO",
                // so the city is kept.
                if (!string.IsNullOrEmpty(filtro))
                {
                    // Id, Nome and ExigeRegiaoCep are copied into the filtered items.
                    var lista = retorno.Where(x => x.Nome.ToUpper().Contains(filtro.ToUpper())).Select(x => new Cidade { Id = x.Id, Nome = x.Nome, ExigeRegiaoCep = x.ExigeRegiaoCep }).ToList();
                    CidadeCollection = new ObservableCollection<Cidade>(lista);
                }
                else
                {
                    CidadeCollection = new ObservableCollection<Cidade>(retorno);
                }
            }
            catch (Exception)
            {
                // Every failure shows the same generic message; the exception detail is not shown.
                await pagina.DisplayAlert("Erro", "Sistema indisponível, por favor tente mais tarde!", "Ok");
            }
        }
    }
}
