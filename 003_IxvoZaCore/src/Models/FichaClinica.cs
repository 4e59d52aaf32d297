/*
 * Reads a JSON key/value pair into a status string and its list of Procedimento entries, keeping
 * the __type marker; Id is excluded from serialization.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxvoZa.Core.Models
{
    public class FichaClinica
    {
        [JsonIgnore]
        public int Id { get; set; }

        [JsonProperty("__type")]
        public string Type { get; set; }

        [JsonProperty("key")]
        public string Status { get; set; }

        [JsonProperty("value")]
        public List<Procedimento> Consultas { get; set; }
    }
}
