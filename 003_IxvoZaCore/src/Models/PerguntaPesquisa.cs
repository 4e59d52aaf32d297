/*
 * Maps one survey entry from camel-case JSON keys, with idTipoRespostaBanner read into
 * TiposPesquisaPergunta. Selecionado has no JsonProperty, so it goes by its own name and defaults
 * to false.
 */
namespace IxvoZa.Core.Models
{
    public class PerguntaPesquisa
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public int Id { get; set; }

        [Newtonsoft.Json.JsonProperty("idTipoRespostaBanner")]
        public TiposPesquisaPergunta IdTipoRespostaBanner { get; set; }

        [Newtonsoft.Json.JsonProperty("idTBanner")]
        public string IdTBanner { get; set; }

        [Newtonsoft.Json.JsonProperty("descricaoResposta")]
        public string DescricaoResposta { get; set; }

        [Newtonsoft.Json.JsonProperty("pergunta")]
        public string Pergunta { get; set; }

        public bool Selecionado { get; set; }
    }
}
