using Xamarin.Forms;

namespace IxvoZa.Core.Configuracao
{
    /// <summary>
    /// opacidade should stay between 0 and 1 and starts fully opaque. exibir is false by default.
    /// </summary>
    public class MarcaDagua
    {
        /// Nome da Imagem que ficará na Raiz da Pasta Resources
        public string imagem { get; set; }
        /// Aspecto do componente - AspectFit, AspectFill e Fill
        public Aspect aspecto { get; set; }
        /// Opções Verticais - Start, End, Center, Fill, StartAndExpand, CenterAndExpand, EndAndExpand
        public LayoutOptions opcoesVerticais { get; set; }
        /// Opacidade do objeto - Valores deve ser entre 0 e 1 (Ex.: 0.5)
        public double opacidade { get; set; } = 1;
        /// Habilitar Marca d'água
        public bool exibir { get; set; }
    }
}
