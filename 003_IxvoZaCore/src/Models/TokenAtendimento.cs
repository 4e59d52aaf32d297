/*
 * Carries a service token record from JSON. The ids are plain ints that read as 0 when absent, and
 * every date or time is kept as an unparsed string.
 */
namespace IxvoZa.Core.Models
{
    public class TokenAtendimento
    {
        public int id { get; set; }

        public int idDependente { get; set; }

        public string dataCadastro { get; set; }

        public int usuarioCadastro { get; set; }

        public string token { get; set; }

        public string telefone { get; set; }

        public int idDentista { get; set; }

        public int idFilial { get; set; }

        public string dataAutenticacao { get; set; }

        public string dataExclusao { get; set; }

        public int idElegibilidade { get; set; }

        public int meioEnvioToken { get; set; }

        public string dataHoraAtual { get; set; }

        public int tempoValidadeTokenAppAssociado { get; set; }
    }
}
