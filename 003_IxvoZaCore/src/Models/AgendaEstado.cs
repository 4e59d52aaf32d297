namespace IxvoZa.Core.Models
{
    /// <summary>
    /// State offered by the appointment booking filters; the lists show its abbreviation.
    /// </summary>
    public class AgendaEstado
    {
        public int id { get; set; }
        public string nome { get; set; }
        public string sigla { get; set; }
    }
}
