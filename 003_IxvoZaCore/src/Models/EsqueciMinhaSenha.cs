/*
 * Holds identifying values (Id, Cpf, Token) alongside display values (Color, Titulo, Message) as
 * plain settable properties.
 */
namespace IxvoZa.Core.Models
{
    public class EsqueciMinhaSenha
    {
        public int Id { get; set; }
        public string Cpf { get; set;}
        public string Token { get; set; }
        public string Color { get; set; }
        public string Message { get; set; }
        public string Titulo { get; set; }
    }
}
