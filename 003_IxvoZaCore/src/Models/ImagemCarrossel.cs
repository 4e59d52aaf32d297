using System;

namespace IxvoZa.Core.Models
{
    /// <summary>
    /// Carousel image. The nullable flags let a missing value differ from false.
    /// </summary>
    public class ImagemCarrossel
    {
        public string Imagem { get; set; }
        public bool? ExibeAPP { get; set; }

        public bool? exibirAssociado { get; set; }
        public bool? ativo { get; set; }
        public DateTime? dataExclusao { get; set; }
        public bool? exibirDentista { get; set; }
        public string url { get; set; }

    }
}
