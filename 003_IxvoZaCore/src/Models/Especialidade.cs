/*
 * Maps a specialty's id and name to the lowercase JSON keys.
 */
using Newtonsoft.Json;

namespace IxvoZa.Core.Models
{
    public class Especialidade
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("nome")]
        public string Nome { get; set; }
    }
}
