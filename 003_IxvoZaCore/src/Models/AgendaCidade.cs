namespace IxvoZa.Core.Models
{
    /// <summary>
    /// City offered by the appointment booking filters.
    /// </summary>
    public class AgendaCidade
    {
        public int id { get; set; }
        public string nome { get; set; }
    }
}
