using IxvoZa.Core.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace IxvoZa.Associado.ViewModels
{
    /// <summary>
    /// Dentists of one clinic.
    /// </summary>
    public class DentistaViewModel : PageViewModel
    {
        private ObservableCollection<Funcionarios> funcionariosCollection;
        public ObservableCollection<Funcionarios> FuncionariosCollection
        {
            get { return funcionariosCollection; }
            set { funcionariosCollection = value; OnPropertyChanged(nameof(FuncionariosCollection)); }
        }

        public DentistaViewModel(List<Funcionarios> funcionarios) : this(funcionarios, false)
        {
        }

        /// <summary>
        /// Each cell shows its rating row from its own item's exibeAvaliacao, set here for all.
        /// </summary>
        public DentistaViewModel(List<Funcionarios> funcionarios, bool exibeAvaliacao)
        {
            funcionarios.ForEach(funcionario => funcionario.exibeAvaliacao = exibeAvaliacao);
            FuncionariosCollection = new ObservableCollection<Funcionarios>(funcionarios);
        }
    }
}
