using Xamarin.Forms;

namespace IxvoZa.Core.Configuracao
{
    /// <summary>
    /// Any setting left unset keeps its initial value here. Camera and library access start on, GPS
    /// and nearby network start off. marcaDagua starts null, so check it before use. menu starts as
    /// a new instance. corPadrao is a hex colour string, white by default.
    /// </summary>
    public class Aplicacao
    {
        /// Nome da Aplicação
        public string nome { get; set; } = "OBROVAN App";
        /// Descrição
        public string descricao { get; set; } = "ANS nº 00.000-0";
        /// Site da Aplicação
        public string site { get; set; } = "http://www.portal.example";
        /// Link da página contendo os termos de uso do App
        public string siteLogin { get; set; } = "http://www.portal.example";
        /// Cor padrão da aplicação
        public string corPadrao { get; set; } = "#ffffff";
        /// Habilitar Acesso à Câmera
        public bool habilitarAcessoCamera { get; set; } = true;
        /// (Apenas iOS) Habilitar Acesso a Biblioteca de Imagens
        public bool habilitarAcessoBiblioteca { get; set; } = true;
        /// Habilitar Rede de Atendimento Próxima
        public bool habilitarRedeAtendimentoProxima { get; set; }
        /// Habilitar Localização GPS
        public bool habilitarLocalizacaoGPS { get; set; }
        /// Marca d'água da Montagem da Carteirinha
        public MarcaDagua marcaDagua { get; set; }
        /// Indice do menu do app para ativar a troca de plano
        public int indiceMenuTrocaPlano { get; set; }
        /// Mensagem que vai aparecer na Tela de Login para trocar a senha
        public string observacaoTrocaSenha { get; set; }
        /// Informar se a lógica de avaliação do paciente na Teleconsulta aparecerá no final do Atendimento ou ao acessar a Sala de Atendimento
        public bool avaliarAppConsultaConfirmada { get; set; }
        /// Menu do Aplicativo
        public Menu menu { get; set; } = new Menu();
    }
}
