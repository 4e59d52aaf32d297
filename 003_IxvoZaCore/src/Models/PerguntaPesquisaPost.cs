/*
 * Request body: Id is written to JSON as IdBanner, and Token keeps its own name.
 */
namespace IxvoZa.Core.Models
{
    public class PerguntaPesquisaPost
    {
        [Newtonsoft.Json.JsonProperty("IdBanner")]
        public int Id { get; set; }
        public string Token { get; set; }
    }
}
