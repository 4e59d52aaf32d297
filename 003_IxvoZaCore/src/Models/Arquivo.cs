namespace IxvoZa.Core.Models
{
    /// <summary>
    /// A downloadable file; caminhoCompletoArquivo is the address the browser opens.
    /// </summary>
    public class Arquivo
    {
        public string nome { get; set; }
        public string extensao { get; set; }
        public string caminhoCompletoArquivo { get; set; }
    }
}
