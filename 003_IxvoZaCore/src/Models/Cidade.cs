namespace IxvoZa.Core.Models
{
    /// <summary>
    /// City for the provider network search. ExigeRegiaoCep asks for a district region as well.
    /// </summary>
    public class Cidade
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public bool ExigeRegiaoCep { get; set; }
    }
}
