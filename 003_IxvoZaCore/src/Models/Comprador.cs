namespace IxvoZa.Core.Models
{
    /// <summary>
    /// Buyer of a card payment.
    /// </summary>
    public class Comprador
    {
        public string email { get; set; }
        public string primeiroNome { get; set; }
        public string ultimoNome { get; set; }
        public string enderecoCidade { get; set; }
        public string enderecoLogradouro { get; set; }
    }
}
