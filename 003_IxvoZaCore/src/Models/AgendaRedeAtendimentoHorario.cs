namespace IxvoZa.Core.Models
{
    /// <summary>
    /// A free slot of a clinic's day.
    /// </summary>
    public class AgendaRedeAtendimentoHorario
    {
        public int id { get; set; }
        public string hora { get; set; }
    }
}
