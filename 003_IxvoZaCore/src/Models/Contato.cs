namespace IxvoZa.Core.Models
{
    /// <summary>
    /// A contact of the plan or of a clinic. TipoContato: 1 phone, 8 mobile, 10 WhatsApp,
    /// 50 e-mail, 51 site.
    /// </summary>
    public class Contato
    {
        public int TipoContato { get; set; }
        public string DescricaoContato { get; set; }
        public string Icone { get; set; }
        public string Obs { get; set; }
    }
}
