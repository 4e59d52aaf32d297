/*
 * Holds a clinic user's data from JSON, using the same attributed login fields as Usuario. It adds
 * a tree of Clinicas, where each LoginClinica lists its funcionarios as LoginDentistaClinica
 * entries. Fields without attributes match JSON keys by their own names.
 */
using System.Collections.Generic;

namespace IxvoZa.Core.Models
{
    public class UsuarioClinica
    {

        /// <summary>
        /// Not initialized, unlike listaPlanos, so it is null when the payload has no Clinicas key.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Clinicas")]
        public List<LoginClinica> Clinicas { get; set; }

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
		/// <summary>
		/// Typed with Usuario's nested AssociadoPlanos, so plan lists have the same shape for both
		/// user kinds; starts empty.
		/// </summary>
		public List<Usuario.AssociadoPlanos> listaPlanos { get; set; } = new List<Usuario.AssociadoPlanos>();
    }

	/// <summary>
	/// One clinic, identified by cd_Filial and nm_Filial, with its staff listed under it;
	/// funcionarios is null if absent.
	/// </summary>
	public class LoginClinica
	{
        public int cd_Filial { get; set; }
        public string nm_Filial { get; set; }      
        public List<LoginDentistaClinica> funcionarios { get; set; }
    }

	/// <summary>
	/// One staff member of a clinic; the JSON keys match these property names.
	/// </summary>
	public class LoginDentistaClinica
	{
        public int cdFuncionario { get; set; }
        public string nmEmpregado { get; set; }
        public string cpf { get; set; }
        public int cdCargo { get; set; }
    }
}
