/*
 * Request body for a card payment, with buyer and card objects, amount, transaction type and
 * installment count; isApp starts true and Id is written as "id".
 */
using Newtonsoft.Json;

namespace IxvoZa.Core.Models
{
     public class PagamentoCartaoCredito
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        public double valor { get; set; }
        public Comprador comprador { get; set; }
        public CartaoDeCredito cartao { get; set; }
        public int tipoTransacao { get; set; }
        public int quantidadeParcelas { get; set; }
        public string Token { get; set; }
        public string Color { get; set; }
        public bool isApp { get; set; } = true;
    }
}
