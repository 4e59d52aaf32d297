/*
 * Names a documentation file by id, name and extension.
 */
namespace IxvoZa.Core.Models
{
    public class DocumentacaoArquivo
    {
        public int id { get; set; }
        public string nome { get; set; }
        public string extensao { get; set; }
    }
}
