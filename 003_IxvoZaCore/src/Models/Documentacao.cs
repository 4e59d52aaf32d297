/*
 * Describes one documentation entry linked to a dependent and a dentist, with flags saying whether
 * it can be printed or uploaded.
 */
namespace IxvoZa.Core.Models
{
    public class Documentacao
    {
        public int id { get; set; }
        public string nome { get; set; }
        public int sequencial { get; set; }
        public string gto { get; set; }
        public int dependenteId { get; set; }
        public string dependenteNome { get; set; }
        public int dentistaId { get; set; }
        public bool impressao { get; set; }
        public bool upload { get; set; }
    }
}
