/*
 * Maps a company record, binding its properties to the JSON keys cd_Empresa, empresa and
 * tipoPagamentoEmpresa.
 */
using Newtonsoft.Json;

namespace IxvoZa.Core.Models
{
    public class Empresa
    {
        [JsonProperty("cd_Empresa")]
        public int Id { get; set; }

        [JsonProperty("empresa")]
        public string Nome { get; set; }

        [JsonProperty("tipoPagamentoEmpresa")]
        public int TipoPagamentoEmpresa { get; set; }
    }
}
