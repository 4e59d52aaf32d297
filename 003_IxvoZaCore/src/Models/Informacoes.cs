/*
 * Holds a state and municipality by id, name and abbreviation, coordinates as strings, and a
 * Google Places flag with its key.
 */
namespace IxvoZa.Core.Models
{
    public class Informacoes
    {
        public int ufId { get; set; }
        public int municipioId { get; set; }
        public bool googlePlacesApi { get; set; }
        public string googlePlacesApiKey { get; set; }
        public string latitude { get; set; }
        public string longitude { get; set; }
        public string nomeMunicipio { get; set; }
        public string nomeUF { get; set; }
        public string siglaUF { get; set; }
    }
}
