/*
 * Wraps a response with codigo, an untyped mensagem and erros, and a Dados object holding three
 * amounts as strings.
 */
namespace IxvoZa.Core.Models
{
    public class ValorUtilizacao
    {
        public int codigo { get; set; }
        public  object mensagem { get; set; }
        public Dados dados { get; set; }
        public  object erros { get; set; }
    }
    public class Dados
    {
        public string valorTotal { get; set; }
        public string valorPlanoDependente { get; set; }
        public string valorEconomia { get; set; }
    }
}
