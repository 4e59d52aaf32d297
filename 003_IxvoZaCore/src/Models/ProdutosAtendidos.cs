/*
 * Maps a product entry from the JSON keys id, nome, situacao and tipoContrato; every field is text
 * except the integer Id.
 */
using Newtonsoft.Json;

namespace IxvoZa.Core.Models
{
    public class ProdutosAtendidos
    {
        [JsonProperty("id")]
        public int Id { get; set; }
 
        [JsonProperty("nome")]
        public string nome { get; set; }
 
        [JsonProperty("situacao")]
        public string situacao { get; set; }
 
        [JsonProperty("tipoContrato")]
        public string tipoContrato { get; set; }
 
    }
}
