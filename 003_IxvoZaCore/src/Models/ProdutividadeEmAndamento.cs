/*
 * Holds one in-progress productivity entry. valorFormatado renders valor as pt-BR currency on
 * every read, so 1234.5 shows as R$ 1.234,50. Its empty setter drops any value assigned to it.
 */
using System.Globalization;

namespace IxvoZa.Core.Models
{
    public class ProdutividadeEmAndamento
    {
        public int id { get; set; }
        public string data { get; set; }
        public string associado { get; set; }
        public string servico { get; set; }
        public decimal valor { get; set; }
        public string valorFormatado {
            get
            {
                return valor.ToString("C", CultureInfo.CreateSpecificCulture("pt-BR"));
            }
            set { }
        }
    }
}
