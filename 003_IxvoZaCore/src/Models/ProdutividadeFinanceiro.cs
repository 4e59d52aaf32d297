/*
 * Holds a financial batch result for a dentist and provider. Unlike the other productivity types,
 * every amount (valorPago, valorLiquido, acerto, glosa) stays a string as received, with no
 * decimal or culture handling here.
 */
namespace IxvoZa.Core.Models
{
    public class ProdutividadeFinanceiro
    {
        public int loteFinanceiro { get; set; }
        public string competencia { get; set; }
        public string dataPagamento { get; set; }
        public string valorPago { get; set; }
        public string valorLiquido { get; set; }
        public string acerto { get; set; }
        public string motivoAcerto { get; set; }
        public string glosa { get; set; }
        public string dentista { get; set; }
        public string prestador { get; set; }
        public string convenio { get; set; }
        public string analise { get; set; }
    }
}
