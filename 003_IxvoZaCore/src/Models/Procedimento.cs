/*
 * Holds a procedure's JSON fields, including nested Servico and SolicitanteExecutante objects.
 * ConsultaId and Dentista are marked JsonIgnore, so they are neither written to JSON nor read from
 * it.
 */
namespace IxvoZa.Core.Models
{
    public class Procedimento
    {
        [Newtonsoft.Json.JsonProperty("Id")]
        public int Id { get; set; }

        [Newtonsoft.Json.JsonProperty("Informacoes")]
        public string Informacoes { get; set; }

        [Newtonsoft.Json.JsonProperty("Servico")]
        public Servico Servico { get; set; }

        [Newtonsoft.Json.JsonProperty("SolicitanteExecutante")]
        public SolicitanteExecutante SolicitanteExecutante { get; set; }

        [Newtonsoft.Json.JsonIgnore()]
        public int ConsultaId { get; set; }

        [Newtonsoft.Json.JsonIgnore()]
        public string Dentista { get; set; }
    }
}
