/*
 * Names a service by Id and Nome, with its date kept as a string.
 */
namespace IxvoZa.Core.Models
{
    public class Servico
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public string DataServico { get; set; }
    }
}
