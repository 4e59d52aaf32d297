namespace IxvoZa.Core.Models
{
    /// <summary>
    /// District offered by the appointment booking filters.
    /// </summary>
    public class AgendaBairro
    {
        public int id { get; set; }
        public string nome { get; set; }
    }
}
