/*
 * Supplies the list of federative units for a picker. With no filter text it loads the list from
 * the API and caches it in UfsOriginal. With text it filters that cache locally by sigla.
 */
using IxvoZa.Associado.Apis;
using IxvoZa.Core.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.ViewModels
{
    public class UfViewModel : PageViewModel
    {
        private ObservableCollection<Uf> ufCollection;
        public List<Uf> UfsOriginal { get; set; }
        public ObservableCollection<Uf> UfCollection { get => ufCollection; set { ufCollection = value; OnPropertyChanged("UfCollection"); } }

        public UfViewModel()
        {

        }

        /// <summary>
        /// Each call replaces UfCollection with a new collection, so bindings refresh through its
        /// property change. Failures are shown as an alert.
        /// </summary>
        public async System.Threading.Tasks.Task CarregaUf(string nome = "")
        {
            try
            {
                ExibirCaixaProcessamento();
                var api = new APIUf();
                var lista = new List<Uf>();
                if (!string.IsNullOrWhiteSpace(nome))
                {
                    // Case-insensitive substring match on sigla, copying only Id and sigla.
                    // Example: "s" matches "SP" and "RS". An unfiltered load must run first, since
                    // a null UfsOriginal makes Where throw.
                    lista = UfsOriginal.Where(x => x.sigla.ToUpper().Contains(nome.ToUpper())).Select(x => new Uf
                    {
                        Id = x.Id,
                        sigla = x.sigla
                    }).ToList();
                }
                else
                {
                    lista = await api.Ufs();
                    // The cache is refreshed only on an unfiltered load.
                    UfsOriginal = lista;
                }

                UfCollection = new ObservableCollection<Uf>(lista);
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "OK");
            }
            finally { OcultarCaixaProcessamento(); }

        }
    }
}
