using IxvoZa.Core.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace IxvoZa.Associado.ViewModels
{
    /// <summary>
    /// Result list of the provider network search.
    /// </summary>
    public class RedeAtendimentoFiltroViewModel : PageViewModel
    {
        private ObservableCollection<RedeAtendimento> redeAtendimentoCollection;
        public ObservableCollection<RedeAtendimento> RedeAtendimentoCollection
        {
            get { return redeAtendimentoCollection; }
            set { redeAtendimentoCollection = value; OnPropertyChanged(nameof(RedeAtendimentoCollection)); }
        }

        /// <summary>
        /// exibeAvaliacao is copied to every clinic, as DentistaViewModel does for the dentists.
        /// </summary>
        public RedeAtendimentoFiltroViewModel(List<RedeAtendimento> redeAtendimento, bool exibeAvaliacao)
        {
            redeAtendimento.ForEach(item => item.exibeAvaliacao = exibeAvaliacao);
            RedeAtendimentoCollection = new ObservableCollection<RedeAtendimento>(redeAtendimento);
        }
    }
}
