/*
 * Fetches the plan list from APIPlano and publishes it through PlanoCollection for binding,
 * optionally narrowed by a name filter. CarregaPlanos shows the processing box, awaits the API,
 * filters, then replaces the collection. Any exception becomes an alert on pagina, and the box is
 * hidden in finally on both paths.
 */
using IxvoZa.Associado.Apis;
using IxvoZa.Core.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels
{
    public class PlanoViewModel : PageViewModel
    {
        private ObservableCollection<Plano> planoCollection;
        public ObservableCollection<Plano> PlanoCollection
        {
            get { return planoCollection; }
            set { planoCollection = value;  OnPropertyChanged(nameof(PlanoCollection)); }
        }

        public PlanoViewModel()
        {
        }

        public async Task CarregaPlanos(string filtro = "")
        {
            try
            {
                ExibirCaixaProcessamento();
                APIPlano api = new APIPlano();
                var ret = await api.Planos();


                if (!string.IsNullOrEmpty(filtro))
                {
                    // Case-insensitive substring match: filter "ouro" keeps "Plano Ouro". Kept
                    // items are rebuilt with only Id and Nome set.
                    ret = ret.Where(x => x.Nome.ToUpper().Contains(filtro.ToUpper())).Select(x => new Plano
                    {
                        Id = x.Id,
                        Nome = x.Nome
                    }).ToList();
                }

                PlanoCollection = new ObservableCollection<Plano>(ret);

            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "OK");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }
    }
}
