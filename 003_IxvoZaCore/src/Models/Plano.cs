/*
 * Maps the JSON keys id and nome onto Id and Nome.
 */
namespace IxvoZa.Core.Models
{
    public class Plano
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public int Id { get; set; }

        [Newtonsoft.Json.JsonProperty("nome")]
        public string Nome { get; set; }
    }
}
