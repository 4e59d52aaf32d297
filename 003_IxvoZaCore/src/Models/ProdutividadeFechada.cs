/*
 * ProdutividadeFechada holds a closing with its lote, loteFinanceiro and decimal valorBruto.
 * ProdutividadeFechadaLote has the same fields as ProdutividadeEmAndamento. Each class derives a
 * read-only pt-BR currency text from its decimal amount.
 */
using System.Globalization;

namespace IxvoZa.Core.Models
{
    public class ProdutividadeFechada
    {
        public string dataPagamento { get; set; }
        public string dataFechamento { get; set; }
        public int procedimentos { get; set; }
        public decimal valorBruto { get; set; }
        public string dentista { get; set; }
        public string clinica { get; set; }
        public int lote { get; set; }
        public int loteFinanceiro { get; set; }
        /// <summary>
        /// Builds a new pt-BR culture and formats valorBruto on each read, so 0.5 shows as R$ 0,50.
        /// Any assigned value is discarded.
        /// </summary>
        public string valorBrutoFormatado
        {
            get
            {
                return valorBruto.ToString("C", CultureInfo.CreateSpecificCulture("pt-BR"));
            }
            set { }
        }
    }
    public class ProdutividadeFechadaLote
    {
        public int id { get; set; }
        public string data { get; set; }
        public string associado { get; set; }
        public string servico { get; set; }
        public decimal valor { get; set; }
        /// <summary>
        /// Uses the same currency rule as valorBrutoFormatado, applied to valor.
        /// </summary>
        public string valorFormatado
        {
            get
            {
                return valor.ToString("C", CultureInfo.CreateSpecificCulture("pt-BR"));
            }
            set { }
        }
    }
}
