/*
 * Holds a text Descricao and a Tipo; Utilizacao builds one with only Descricao set.
 */
namespace IxvoZa.Core.Models
{
    public class SolicitanteExecutante
    {
        public string Descricao { get; set; }
        public string Tipo { get; set; }
    }
}
