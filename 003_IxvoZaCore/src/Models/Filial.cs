/*
 * Maps an id and a name plus biometriaFacial, which stays null when the JSON omits it.
 */
using Newtonsoft.Json;

namespace IxvoZa.Core.Models
{
    public class Filial
    {
        public int id { get; set;}
        public string nome { get; set; }

        [JsonProperty("biometriaFacial")]

        public bool? biometriaFacial { get; set; }
    }
}
