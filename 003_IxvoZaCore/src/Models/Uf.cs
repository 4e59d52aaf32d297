namespace IxvoZa.Core.Models
{
    /// <summary>
    /// Classe que representa uma unidade federativa.
    /// </summary>
    public class Uf
    {
        /// <summary>
        /// State code, mapped to the lowercase JSON names.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id")]
        public int Id { get; set; }

        [Newtonsoft.Json.JsonProperty("sigla")]
        public string sigla { get; set; }
    }
}
