namespace IxvoZa.Core.Models
{
    /// <summary>
    /// Detailed subject of a support ticket.
    /// </summary>
    public class ChamadoAssuntoDetalhado
    {
        public int id { get; set; }
        public string descricao { get; set; }
    }
}
