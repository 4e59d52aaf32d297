namespace IxvoZa.Core.Models
{
    /// <summary>
    /// One message of a support ticket and who wrote it.
    /// </summary>
    public class ChamadoMensagem
    {
        public string data { get; set; }
        public string mensagem { get; set; }
        public string responsavel { get; set; }
    }
}
