/*
 * Holds an address as names, abbreviations and optional numeric ids. Localizacao fills only the
 * name, abbreviation and cep fields from geocoding, so every id stays null there.
 */
namespace IxvoZa.Core.Models
{
    public class Endereco
    {
        public string logradouro { get; set; }
        public string bairro { get; set; }
        public int? bairroId { get; set; }
        public string municipio { get; set; }
        public int? municipioId { get; set; }
        public string estadoNome { get; set; }
        public string estadoSigla { get; set; }
        public int? estadoId { get; set; }
        public string paisNome { get; set; }
        public string paisSigla { get; set; }
        public string cep { get; set; }
    }
}
