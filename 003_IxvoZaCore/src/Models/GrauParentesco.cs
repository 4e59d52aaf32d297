using Newtonsoft.Json;

namespace IxvoZa.Core.Models
{
    /// <summary>
    /// Maps the server's relationship-degree keys to Id and Descricao.
    /// </summary>
    public class GrauParentesco
    {
        [JsonProperty("cd_grau_parentesco")]
        public int Id { get; set; }

        [JsonProperty("nm_grau_parentesco")]
        public string Descricao { get; set; }
    }
}
