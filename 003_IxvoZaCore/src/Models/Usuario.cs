/*
 * Holds a user's session and profile data from JSON. The attributed properties read keys such as
 * userName and sessionToken into differently named members, and the rest match keys by their own
 * names. The nullable codes stay null when the key is missing or null, while the plain ints fall
 * back to 0.
 */
using System.Collections.Generic;

namespace IxvoZa.Core.Models
{
    public class Usuario
    {
		[Newtonsoft.Json.JsonProperty("userName")]
		public string nome { get; set; }
		[Newtonsoft.Json.JsonProperty("authenticationToken")]
		public string tokenAutenticacao { get; set; }
		[Newtonsoft.Json.JsonProperty("sessionToken")]
		public string tokenSessao { get; set; }
		[Newtonsoft.Json.JsonProperty("agenda")]
		public bool agenda { get; set; }
		[Newtonsoft.Json.JsonProperty("carteira")]
		public bool carteira { get; set; }
		[Newtonsoft.Json.JsonProperty("email")]
		public string email { get; set; }
		[Newtonsoft.Json.JsonProperty("planos")]
		public string planos { get; set; }
		[Newtonsoft.Json.JsonProperty("site")]
		public string site { get; set; }
		[Newtonsoft.Json.JsonProperty("telefone")]
		public string telefone { get; set; }
		[Newtonsoft.Json.JsonProperty("codigoDependente")]
		public int? codigoDependente { get; set; }
		[Newtonsoft.Json.JsonProperty("codigoGrauParentesco")]
		public int? codigoGrauParentesco { get; set; }
		[Newtonsoft.Json.JsonProperty("codigoUsuario")]
		public int? codigoUsuario { get; set; }
		[Newtonsoft.Json.JsonProperty("tipoEmpresa")]
		public int? tipoEmpresa { get; set; }
		public string cpf { get; set; }
        public int idPlano { get; set; }
        public string dataAtualizacao { get; set; }
        public string dataAtualizacaoContatoTit { get; set; }
        public string dataAtualizacaoContatoDep { get; set; }
        /// <summary>
        /// Nullable, so a missing value can be told apart from false.
        /// </summary>
        public bool? primeiroAcessoApp { get; set; }
        public int codigoFilial { get; set; }
        public string nomeFilial { get; set; }
        public bool trocaFilial { get; set; }
        public bool biometriaFacialFilial { get; set; }
        /// <summary>
        /// Starts as an empty list, so a payload without listaPlanos leaves it empty rather than
        /// null.
        /// </summary>
        public List<AssociadoPlanos> listaPlanos { get; set; }  = new List<AssociadoPlanos>();
        public bool isClinica { get; set; }
        public int cdCargo { get; set; }
        /// <summary>
        /// Pairs an associadoId with a plan name; UsuarioClinica reuses this type for its own
        /// listaPlanos.
        /// </summary>
        public class AssociadoPlanos
        {
            public int associadoId { get; set; }
            public string planoNome { get; set; }
        }
    }
}
