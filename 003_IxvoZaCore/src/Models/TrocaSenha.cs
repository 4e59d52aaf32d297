/*
 * Carries Cpf together with the new and the current password.
 */
namespace IxvoZa.Core.Models
{
    public class TrocaSenha
    {
        public string Cpf { get; set; }
        public string SenhaNova { get; set; }
        public string SenhaAtual { get; set; }
    }
}
