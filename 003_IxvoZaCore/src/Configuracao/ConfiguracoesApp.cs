namespace IxvoZa.Core.Configuracao
{
    /// <summary>
    /// The app's settings as the server sends them: which features show, what the member may
    /// change, what is masked, and the chat and social links.
    /// </summary>
    public class ConfiguracoesApp
    {
        public bool AlteraCartaoRecorrente { get; set; }
        public bool AlteraContatosCadastroUsuario { get; set; }
        public bool AlteraNomeCadastroUsuario { get; set; }
        public bool AlteraDataNascimentoCadastroUsuario { get; set; }
        public bool AlteraNomeMaeCadastroUsuario { get; set; }
        public bool AlteraEnderecoCadastroUsuario { get; set; }
        public bool ExibeAvaliacaoApp { get; set; }
        public bool ExibeCartao { get; set; }
        public bool? ExibePix { get; set; }
        public bool ExibeInclusaoDependente { get; set; }
        public bool ExibeProcedimentosPendentes { get; set; }
        public bool ExibeProcedimentosRealizados { get; set; }
        public bool ExibirParcelasPagas { get; set; }
        public bool ExigeAtualizacaoContatosAppAssociado { get; set; }
        /// <summary>
        /// Days between the prompts to confirm the member's contacts.
        /// </summary>
        public int? DiasIntervaloAtualizacaoContatos { get; set; }
        /// <summary>
        /// Months before the app rating is asked for again.
        /// </summary>
        public int? QtdMesesEnvioAvaliacaoApp { get; set; }
        public bool MascaraNomeBeneficiarioAppAssociado { get; set; }
        public bool MascaraCpfBeneficiarioAppAssociado { get; set; }
        public bool MascaraNomeMaeBeneficiarioAppAssociado { get; set; }
        /// <summary>
        /// Sent with the login, which the server accepts for these companies only.
        /// </summary>
        public string EmpresasQuePermitemLoginAppAssociado { get; set; }
        public bool exibirAjudaSenha { get; set; }
        public string URLChat { get; set; }
        public string facebook { get; set; }
        public string instagram { get; set; }
        public string linkedin { get; set; }
        public string twitter { get; set; }
    }
}
