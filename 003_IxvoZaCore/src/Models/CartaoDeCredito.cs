namespace IxvoZa.Core.Models
{
    /// <summary>
    /// A payment card. The masked number and code and the logo name are worked out from the
    /// stored fields for display.
    /// </summary>
    public class CartaoDeCredito
    {
        private string validade;

        public string Numero { get; set; }
        public string Nome { get; set; }
        public string CodigoSeguranca { get; set; }
        public string ExpiracaoMes { get; set; }
        public string ExpiracaoAno { get; set; }
        public string CpfTitular { get; set; }
        public string Bandeira { get; set; }

        /// <summary>
        /// The expiry as given, else "MM/AA" from the month and year.
        /// </summary>
        public string Validade
        {
            get
            {
                if (validade != null || (string.IsNullOrEmpty(ExpiracaoMes) && string.IsNullOrEmpty(ExpiracaoAno)))
                    return validade;
                return ExpiracaoMes + "/" + ExpiracaoAno;
            }
            set { validade = value; }
        }

        /// <summary>
        /// Every digit but the last four masked with '*'.
        /// </summary>
        public string NumeroOfuscado
        {
            get
            {
                var numero = Numero?.Replace(" ", "");
                if (numero == null || numero.Length <= 4)
                    return numero;
                return new string('*', numero.Length - 4) + numero.Substring(numero.Length - 4);
            }
        }

        public string CodigoSegurancaOfuscado
        {
            get { return CodigoSeguranca == null ? null : new string('*', CodigoSeguranca.Length); }
        }

        public string ImagemLogo
        {
            get { return string.IsNullOrEmpty(Bandeira) ? "" : Bandeira.ToLower() + "_logo"; }
        }
    }
}
