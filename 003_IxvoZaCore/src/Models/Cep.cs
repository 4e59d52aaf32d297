namespace IxvoZa.Core.Models
{
    /// <summary>
    /// Address found for a postal code (CEP).
    /// </summary>
    public class Cep
    {
        public string Endereco { get; set; }
        public string CepRua { get; set; }
        public string Uf { get; set; }
        public string Municipio { get; set; }
        public string Bairro { get; set; }
    }
}
