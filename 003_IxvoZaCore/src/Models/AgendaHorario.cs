namespace IxvoZa.Core.Models
{
    /// <summary>
    /// A booked appointment. clinica reads "Clinic - Street - District"; the text after the first
    /// "-" is what the map opens.
    /// </summary>
    public class AgendaHorario
    {
        public int id { get; set; }
        public string clinica { get; set; }
        public string dentista { get; set; }
        public string data { get; set; }
        public string protocolo { get; set; }
    }
}
