namespace IxvoZa.Core.Models
{
    /// <summary>
    /// Specialty that can be booked. dataCarencia is a pt-BR date, or empty when there is no
    /// waiting period; a future date blocks the booking.
    /// </summary>
    public class AgendaEspecialidade
    {
        public int id { get; set; }
        public string nome { get; set; }
        public string dataCarencia { get; set; }
        /// <summary>
        /// Partial coverage of the specialty.
        /// </summary>
        public bool cobParcial { get; set; }
    }
}
