/*
 * Adds no members to FaturaViewModel; its constructor forwards all three arguments unchanged to
 * the base constructor.
 */
using IxvoZa.Core.Models;

namespace IxvoZa.Associado.ViewModels
{
    public class FaturaBoletoViewModel : FaturaViewModel
    {
        public FaturaBoletoViewModel(Fatura fatura, string valorFinal, bool isBoleto) : base(fatura, valorFinal, isBoleto)
        {
        }
    }
}
