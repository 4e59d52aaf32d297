/*
 * Loads the products attended for the filial id given to the constructor and exposes them through
 * ProdutosAtendidosCollection for binding. CarregaProdutos is async void, so callers cannot await
 * it. It shows the processing box, fetches by filialId and replaces the collection. Errors are
 * alerted on pagina, and the box is hidden in finally.
 */
using IxvoZa.Associado.Apis;
using IxvoZa.Core.Models;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels
{
    public class ProdutosAtendidosViewModel : PageViewModel
    {

        private ObservableCollection<ProdutosAtendidos> produtosAtendidosCollection;
        public ObservableCollection<ProdutosAtendidos> ProdutosAtendidosCollection
        {
            get { return produtosAtendidosCollection; }
            set { produtosAtendidosCollection = value; OnPropertyChanged(nameof(ProdutosAtendidosCollection)); }
        }

        public int filialId { get; set; }

        public ProdutosAtendidosViewModel(int filialId)
        {
            this.filialId = filialId;
        }

        public async void CarregaProdutos()
        {
            try
            {
                ExibirCaixaProcessamento();
                APIProdutosAtendidos api = new APIProdutosAtendidos();
                // filialId is read when this runs, so a value set after construction is the one
                // queried.
                var produtos = await api.ProdutosAtendidos(filialId);
                ProdutosAtendidosCollection = new ObservableCollection<ProdutosAtendidos>(produtos);
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "Ok");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }
    }
}
