namespace IxvoZa.Core.Models
{
    /// <summary>
    /// An agreement offered to the member.
    /// </summary>
    public class Convenio
    {
        public string DescricaoConvenio { get; set; }
    }
}
