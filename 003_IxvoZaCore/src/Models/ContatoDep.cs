namespace IxvoZa.Core.Models
{
    /// <summary>
    /// A member's phone or e-mail as the member record lists it. tteSequencial: 1 phone,
    /// 8 mobile, 50 e-mail.
    /// </summary>
    public class ContatoDep
    {
        public bool Ativo { get; set; }
        public int Codigo { get; set; }
        public int CodigoSequencial { get; set; }
        public int OrigemInformacao { get; set; }
        public string sNmContato { get; set; }
        public string Telefone { get; set; }
        public int tteSequencial { get; set; }
    }
}
