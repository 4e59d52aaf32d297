using System;
using System.Collections.ObjectModel;
using IxvoZa.Associado.Apis;

namespace IxvoZa.Associado.ViewModels
{
    /// <summary>
    /// Years that have an income-tax statement; the page opens the chosen year.
    /// </summary>
    public class IrViewModel : PageViewModel
    {
        ObservableCollection<string> irList;
        public ObservableCollection<string> IrList { get => irList; set { irList = value; OnPropertyChanged(nameof(IrList)); } }

        public IrViewModel() { }

        /// <summary>
        /// An empty list or an error shows a message and pops this page, so the page must have
        /// been pushed onto a navigation stack.
        /// </summary>
        public async void CarregaIrImpostosAnos()
        {
            try
            {
                ExibirCaixaProcessamento();
                var api = new APIIr();
                var ir = await api.Irs();

                if (ir.ImpostosAnos != null && ir.ImpostosAnos.Count > 0)
                {
                    IrList = new ObservableCollection<string>(ir.ImpostosAnos);
                }
                else
                {
                    await pagina.DisplayAlert("", "Nenhuma informação para listagem", "Ok");
                    await pagina.Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "OK");
                await pagina.Navigation.PopAsync();
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }
    }
}
