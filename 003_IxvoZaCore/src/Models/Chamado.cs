namespace IxvoZa.Core.Models
{
    /// <summary>
    /// A support ticket. situacaoId is text: "1" not opened, "2" in progress, "3" closed.
    /// </summary>
    public class Chamado
    {
        public int id { get; set; }
        public string protocolo { get; set; }
        public string assunto { get; set; }
        public string assuntoDetalhado { get; set; }
        public string data { get; set; }
        public string situacao { get; set; }
        public string situacaoId { get; set; }
    }
}
